/*
 * Runs the tax-check libraries once for the taxpayer number, name and period given as arguments,
 * and prints every result. Setup first makes sure the SQLite schema exists. CWBBTJ then collects
 * data before its queries run, with getWCJSJ taking the BBPZ_FB rows as input and the validation
 * error count going to UploadActions. A paint delegate drawing onto a bitmap ends the run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using DORMELIA.NSRTJ.Base;
using DORMELIA.NSRTJ.CWBB;
using DORMELIA.NSRTJ.SqlLite;
using FenmeRex.RecordUserActions;
using FenmeRex.SoftWareInfos;
using RalreRio;

namespace Example
{
    // The host's part: creates the parts' real classes, sets every job going and prints what comes back.
    static class Program
    {
        static int Main(string[] args)
        {
            // Fewer than three arguments prints the usage line and exits with code 1; any extra
            // arguments are ignored.
            if (args.Length < 3)
            {
                Console.WriteLine("usage: mono Example.exe <taxpayer number> <taxpayer name> <period yyyyMM>");
                return 1;
            }
            string nsrsbm = args[0], nsrmc = args[1], ssny = args[2];

            SQLiteHelp db = SQLiteHelp.CreateSQLiteHelp();
            // The schema script runs only when sqlite_master holds no object named BBPZ_ZB, so a
            // database that already has that table is left as it is.
            if (db.getTableBySql("select name from sqlite_master where name='BBPZ_ZB'").Rows.Count == 0)
                db.ExecuteQuery(File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "cwbb.sql"));

            var cwbb = new CWBBTJ();
            cwbb.SJCJ(nsrsbm, nsrmc, ssny, out string error);
            Console.WriteLine("SJCJ error: " + (error == "" ? "none" : error));
            Print("getYCJBB", cwbb.getYCJBB(nsrsbm, ssny));
            var configured = new Hashtable();
            // Assigning through the indexer means a repeated BB_DM keeps the name from the last
            // row, instead of throwing as Hashtable.Add would.
            foreach (DataRow row in db.getTableBySql("select BB_DM, BBDM_MC from BBPZ_FB").Rows)
                configured[row[0]] = row[1];
            Print("getWCJSJ", cwbb.getWCJSJ(nsrsbm, ssny, configured));
            Print("getJCMX", cwbb.getJCMX("gn001", nsrsbm, ssny));
            IList<ErrorMX> errors = cwbb.vaildate(ssny, "gn001", nsrsbm);
            Console.WriteLine("vaildate: " + errors.Count + " error(s)");
            foreach (ErrorMX mx in errors)
                Console.WriteLine("  " + mx.BbMc + " " + mx.JcxMc + ": " + mx.ErrMsg + ", " + mx.CwYy);

            // The directory is read once, and the same string is passed to every later ZRRS call.
            string zrrs = GetInfosFromZRRS.getZRRSDirectory();
            Console.WriteLine("getZRRSDirectory: " + zrrs);
            Console.WriteLine("isZRRSStarted: " + GetInfosFromZRRS.isZRRSStarted());
            Console.WriteLine("isZRRSLogged: " + GetInfosFromZRRS.isZRRSLogged(zrrs));
            Console.WriteLine("getLoggedUser: " + GetInfosFromZRRS.getLoggedUser(zrrs));
            Console.WriteLine("getETAXDirectory: " + GetInfosFromZRRS.getETAXDirectory(zrrs));
            Console.WriteLine("_getETAXDirectory: " + GetInfosFromZRRS._getETAXDirectory(zrrs));
            Console.WriteLine("uploadActionToZrrs: " + UploadActions.uploadActionToZrrs("财务报表检查 " + ssny, errors.Count + " error(s)", zrrs));

            using (var bitmap = new Bitmap(100, 20))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                UpDownButtonPaintEventHandler paint = (sender, e) => e.Graphics.FillRectangle(Brushes.Blue, e.ClipRectangle);
                // The clip rectangle spans x 80 to 99, so pixel (90,10) comes back blue, while
                // (10,10), outside it, keeps the new bitmap's transparent black.
                paint(null, new UpDownButtonPaintEventArgs(graphics, new Rectangle(80, 0, 20, 20)));
                Console.WriteLine("UpDownButtonPaintEventHandler: pixel (90,10) " + bitmap.GetPixel(90, 10) + ", pixel (10,10) " + bitmap.GetPixel(10, 10));
            }
            return 0;
        }

        /// <summary>
        /// Prints the entry count, then one key = value line per entry, in the Hashtable's
        /// enumeration order, which need not match insertion order.
        /// </summary>
        static void Print(string call, Hashtable table)
        {
            Console.WriteLine(call + ": " + table.Count);
            foreach (DictionaryEntry entry in table)
                Console.WriteLine("  " + entry.Key + " = " + entry.Value);
        }
    }
}
