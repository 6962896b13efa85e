/*
 * Collects financial-report data from XML files on disk into a local SQLite store, reads back what
 * was loaded, and checks the stored figures against weighted balance rules. SJCJ finds the root
 * folder from the registry or from t_pz_xtcs, then for each matching taxpayer subfolder runs
 * getSBYSJ over sent files and getWSBSJ over files still waiting to be sent. Both loaders map XML
 * nodes to rows through the configuration tables BBPZ_ZB, BBPZ_FB and BBPZ_MX, and replace earlier
 * BBDR_XXB and BBSJ_XXB rows for the same taxpayer, period and report code. getWCJSJ, getYCJBB and
 * getJCMX query what has been loaded, and vaildate sums BBSJ_XXB values by the weights in
 * T_JC_CWBB_PZB and reports items that exceed the yearly tolerance in bbpz_ce. Four private
 * methods each read one kind of XML record (bank details, two kinds of assessment rows, taxpayer
 * details) and upsert it with parameterised SQL.
 */
using DORMELIA.NSRTJ.Base;
using DORMELIA.NSRTJ.SqlLite;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Xml;

namespace DORMELIA.NSRTJ.CWBB
{
    /// <summary>
    /// Overrides SJCJ, getJCMX and vaildate from NsrTjBase; the other public methods serve those
    /// overrides or outside callers. The eTaxPath field read and written in geteTaxPath is not
    /// declared here, so it comes from the base class, and it serves as a cache of the install path
    /// between calls on the same object.
    /// </summary>
    public class CWBBTJ : NsrTjBase
    {
        public CWBBTJ()
        {
        }
        public CWBBTJ(string nsr, string jcxdm, string sjly)
            : base()
        {
        }
        /// <summary>
        /// Returns the install folder with DefaultGroup\ appended, read from the Path value of a
        /// key under HKEY_LOCAL_MACHINE\SOFTWARE. The return value is one of two kinds of string: a
        /// folder path on success, or a fixed message when any exception occurs. Callers must tell
        /// them apart by text, as SJCJ does by searching for part of the message.
        /// </summary>
        public string geteTaxPath()
        {
            try
            {
                // Only a non-empty cached value short-circuits the lookup, so after one successful
                // read the registry is not opened again for this object.
                if (eTaxPath != "") return eTaxPath;
                RegistryKey rk = Registry.LocalMachine;
                // OpenSubKey returns null when the key does not exist; the GetValueNames call on
                // the next line then throws, and the catch below turns that into the message
                // return.
                RegistryKey sk1 = rk.OpenSubKey(@"SOFTWARE\eTax@SH");
                string[] ss = sk1.GetValueNames();
                // Scans all value names for an exact, case-sensitive match on Path. If none
                // matches, eTaxPath keeps whatever it held and is returned as is. The suffix is
                // appended with no separator, so a stored value of C:\X\ yields
                // C:\X\DefaultGroup\, while C:\X would yield C:\XDefaultGroup\.
                for (int i = 0; i < ss.Length; i++)
                {
                    if (ss[i] == "Path")
                        eTaxPath = sk1.GetValue(ss[i]).ToString() + @"DefaultGroup\";
                }
                return eTaxPath;
            }
            catch
            {
                // This text works as a signal as well as a message: SJCJ looks for a fragment of
                // it to decide whether to fall back to the database path. Changing the wording
                // here means changing that Contains check too.
                return "请确认是否已经安装eTax@SH网上报税系统。";
            }
        }
        /// <summary>
        /// Collects the data for one taxpayer and month. It resolves the root folder, then for
        /// every immediate subfolder whose path contains nsrsbm it loads sent data for ssny and
        /// then pending data, appending both status strings to error. error stays empty both when
        /// every matched folder loads without a message and when no folder matches at all.
        /// </summary>
        public override void SJCJ(string nsrsbm, string nsrmc, string ssny, out string error)
        {
            string path = geteTaxPath();
            error = "";
            // Detects the failure message from geteTaxPath by substring. In that case the first
            // row of t_pz_xtcs supplies the root folder. If that table is empty, path still holds
            // the message, Directory.GetDirectories throws, and the catch below reports it.
            if (path.Contains("是否已经安装"))
            {
                string sql = "select etaxpath from t_pz_xtcs ";
                DataTable dt = SQLiteHelp.CreateSQLiteHelp().getTableBySql(sql);
                if (dt.Rows.Count > 0)
                {
                    path = dt.Rows[0][0].ToString();
                }
            }
            try
            {
                // Only the immediate subfolders of the root are listed; nested taxpayer folders
                // are not searched.
                string[] directorys = Directory.GetDirectories(path);
                foreach (string directory in directorys)
                {
                    // Contains tests the full path string rather than the folder name alone, so
                    // nsrsbm found anywhere in the path selects the folder. For a root path that
                    // itself contains nsrsbm, every subfolder qualifies.
                    if (directory.Contains(nsrsbm))
                    {
                        //申报数据
                        string yh = getSBYSJ(nsrsbm, directory, ssny);
                        // Runs after getSBYSJ for the same folder. Both loaders delete rows for
                        // the same taxpayer, period, BB_LX and BB_DM before inserting, so values
                        // from a pending file whose Head period matches a sent file replace the
                        // sent values.
                        string s = getWSBSJ(nsrsbm, directory);
                        // Both messages are appended with no separator, so the status from two
                        // folders reads as one continuous string; an empty string from a loader
                        // adds nothing.
                        error += yh + s;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception replaces the whole status with its own message, discarding text
                // gathered from folders handled earlier.
                error = ex.Message;
            }
        }
        #region 审核函数
        /// <summary>
        /// Returns a new Hashtable holding only the entries of ht whose key has no bbsj_xxb row for
        /// that report code in the month; ht itself is left unchanged. For example, with ht holding
        /// A and B, where only A has rows for the month, the result holds B with its original
        /// value.
        /// </summary>
        public Hashtable getWCJSJ(string nsrsbm, string ssny, Hashtable ht)
        {
            Hashtable ths = new Hashtable();
            foreach (DictionaryEntry myEntry in ht)
            {
                // ssny is spliced in unquoted, so it must be digits of the form yyyyMM. The bounds
                // then read ssqq=yyyyMM01 and ssqz<=yyyyMM31; only the end is a range, so a row
                // must start on the first day, and ending on any day of the month is accepted.
                string bbsjSql = "select * from bbsj_xxb where bb_dm='" + myEntry.Key + "' and ssqq="
                    + ssny + "01 and ssqz<=" + ssny + "31";
                DataTable dt = SQLiteHelp.CreateSQLiteHelp().getTableBySql(bbsjSql);
                if (dt.Rows.Count == 0)
                {
                    // Add cannot meet a duplicate here because the keys come from ht, which
                    // already holds each key once.
                    ths.Add(myEntry.Key, myEntry.Value);
                }
            }
            return ths;
        }

        /// <summary>
        /// Loads sent report XML for one taxpayer folder p and month ssny. It walks p\SBSJ\Sent,
        /// opens every file inside entries whose name contains ssny, matches each file to BBPZ_ZB
        /// rows by BB_LX in its name, and turns each BBPZ_MX node path into an insert. Statements
        /// are only queued while scanning and run together through one ExecutePrc call at the end.
        /// Returns an empty string on success, otherwise a message.
        /// </summary>
        public string getSBYSJ(string nsrsbm, string p, string ssny)
        {
            string error = "";
            // GetFileSystemInfos throws if the Sent folder does not exist. There is no catch
            // around the scan, so that exception passes to SJCJ, which reports it.
            string s = p + @"\SBSJ\Sent";
            ArrayList sqlList = new ArrayList();
            DirectoryInfo TheFolder = new DirectoryInfo(s);
            foreach (FileSystemInfo NextFolder in TheFolder.GetFileSystemInfos())
            {
                // Only entries whose name contains ssny are opened, so data for other months in
                // Sent is skipped. The test is a plain substring search, so ssny may appear
                // anywhere in the name.
                if (NextFolder.Name.IndexOf(ssny) >= 0)
                {
                    // Only files directly inside the matched entry are read; subfolders below it
                    // are not searched.
                    string[] xmls = Directory.GetFiles(NextFolder.FullName);
                    if (xmls.Length > 0)
                    {
                        foreach (string filename in xmls)
                        {
                            string fname = new FileInfo(filename).Name;
                            // The BBPZ_ZB query is run for each file. Each row with JCDL gn001
                            // names a report type BB_LX and a read mode DQ_LX.
                            DataTable xbbPzDt = SQLiteHelp.CreateSQLiteHelp().getTableBySql("select * from BBPZ_ZB where JCDL='gn001'");
                            if (xbbPzDt != null && xbbPzDt.Rows.Count > 0)
                            {
                                for (int k = 0; k < xbbPzDt.Rows.Count; k++)
                                {
                                    // IndexOf greater than zero requires BB_LX to occur after the
                                    // first character of the file name. For BB_LX X, the name
                                    // AX_1.xml matches and X_1.xml does not. A file whose name
                                    // contains several configured BB_LX values is parsed once for
                                    // each of them.
                                    if (fname.IndexOf(xbbPzDt.Rows[k]["BB_LX"].ToString()) > 0)
                                    {
                                        XmlDocument doc = new XmlDocument();
                                        // Load lies outside the try below, so a malformed file
                                        // throws past this method to SJCJ, and statements already
                                        // queued are not executed.
                                        doc.Load(filename);
                                        XmlNode root = doc.DocumentElement;
                                        // DocumentElement is null only for a document with no root
                                        // element. The message is set and break leaves the BB_LX
                                        // loop for this file; scanning continues with the next
                                        // file.
                                        if (root == null)
                                        {
                                            error = "读取‘" + xbbPzDt.Rows[k]["BB_LX"].ToString() + "’数据失败！";
                                            break;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // BBPZ_FB lists the report codes BB_DM that belong
                                                // to this BB_LX. Each code gets its own group of
                                                // delete and insert statements, provided BBPZ_MX has
                                                // rows for it.
                                                DataTable fbbPzDt = SQLiteHelp.CreateSQLiteHelp().getTableBySql("select * from BBPZ_FB where BB_LX='" + xbbPzDt.Rows[k]["BB_LX"].ToString() + "' and JCDL='gn001'");
                                                if (fbbPzDt != null && fbbPzDt.Rows.Count > 0)
                                                {
                                                    for (int j = 0; j < fbbPzDt.Rows.Count; j++)
                                                    {
                                                        DataTable mxbbPzDt = SQLiteHelp.CreateSQLiteHelp().getTableBySql("select * from BBPZ_MX where BB_LX='" + fbbPzDt.Rows[j]["BB_LX"].ToString() + "' and BB_DM='" + fbbPzDt.Rows[j]["BB_DM"].ToString() + "' and JCDL='gn001'");
                                                        if (mxbbPzDt != null && mxbbPzDt.Rows.Count > 0)
                                                        {
                                                            // The period comes from the file's Head/SSQS and
                                                            // Head/SSQZ elements, not from ssny, and is written
                                                            // into SQL unquoted, so both must be numeric. A file
                                                            // without a Head element throws here, and the catch
                                                            // below reports it.
                                                            XmlNodeList fbbList = root.SelectNodes("Head");
                                                            string ssqs = fbbList.Item(0).SelectSingleNode("SSQS").InnerText;
                                                            string ssqz = fbbList.Item(0).SelectSingleNode("SSQZ").InnerText;
                                                            // The order for each report code is: delete the
                                                            // BBDR_XXB row, insert a fresh one, delete the
                                                            // BBSJ_XXB values, then insert the values. Deleting
                                                            // first means loading the same file twice leaves one
                                                            // set of rows, not two.
                                                            string delfbbSql = "delete from BBDR_XXB where NSRNM='" + nsrsbm + "' and SSQQ=" + ssqs + " and SSQZ=" + ssqz + " and BB_LX='" + fbbPzDt.Rows[j]["BB_LX"].ToString() + "' and BB_DM='" + fbbPzDt.Rows[j]["BB_DM"].ToString() + "' and JCDL='gn001'";
                                                            string insertfbbSql = "insert into BBDR_XXB(NSRNM,SSQQ,SSQZ,BB_LX,BB_DM,BB_MC,JCDL) values('" + nsrsbm +
                                                                "'," + ssqs + "," + ssqz + ",'" + fbbPzDt.Rows[j]["BB_LX"].ToString() +
                                                                "','" + fbbPzDt.Rows[j]["BB_DM"].ToString() + "','" + fbbPzDt.Rows[j]["BBDM_MC"].ToString() + "','gn001')";
                                                            sqlList.Add(delfbbSql);
                                                            sqlList.Add(insertfbbSql);
                                                            string delsjSql = "delete from BBSJ_XXB where NSRNM='" + nsrsbm + "' and SSQQ=" + ssqs + " and SSQZ=" + ssqz + " and BB_LX='" + fbbPzDt.Rows[j]["BB_LX"].ToString() + "' and BB_DM='" + fbbPzDt.Rows[j]["BB_DM"].ToString() + "' and JCDL='gn001'";
                                                            sqlList.Add(delsjSql);
                                                            // Each BBPZ_MX row describes one value to extract.
                                                            // SJJD holds a '|'-separated node path, SJJD_MC
                                                            // names the value, and HJBZ and ZDBZ are copied into
                                                            // the row unquoted, so both must be numeric.
                                                            for (int fbbm = 0; fbbm < mxbbPzDt.Rows.Count; fbbm++)
                                                            {
                                                                string bblx = mxbbPzDt.Rows[fbbm]["BB_LX"].ToString();
                                                                string bbdm = mxbbPzDt.Rows[fbbm]["BB_DM"].ToString();
                                                                // Parts used: jd[0] is the element name to search
                                                                // for, jd[1] the text it must hold, jd[2] the
                                                                // element holding the value, and jd[4] either the
                                                                // sibling holding the row number (DQ_LX 1) or the
                                                                // row number itself (DQ_LX 2). For example,
                                                                // XM|5|JE||HC finds the XM element whose text is 5,
                                                                // then reads its siblings JE as the value and HC as
                                                                // the row number.
                                                                string[] jd = mxbbPzDt.Rows[fbbm]["SJJD"].ToString().Split('|');
                                                                string bbdmmc = mxbbPzDt.Rows[fbbm]["SJJD_MC"].ToString();
                                                                string hj = mxbbPzDt.Rows[fbbm]["HJBZ"].ToString();
                                                                string zd = mxbbPzDt.Rows[fbbm]["ZDBZ"].ToString();
                                                                string sjjd = "";//取得的数据
                                                                string hc = "";//行次
                                                                if (xbbPzDt.Rows[k]["DQ_LX"].ToString() == "1")//如果是报表
                                                                {
                                                                    // Searches the whole document for jd[0] elements and
                                                                    // takes the first whose trimmed text equals the
                                                                    // trimmed jd[1]; the break stops at that match. If
                                                                    // nothing matches, no row is written for this value.
                                                                    XmlNodeList list = root.SelectNodes(@"//" + jd[0]);
                                                                    foreach (XmlNode node in list)
                                                                    {
                                                                        if (node.InnerText.Trim() == jd[1].Trim())
                                                                        {
                                                                            // '..' selects the parent, so the value and the row
                                                                            // number are read from siblings of the matched
                                                                            // element. A missing jd[2] sibling makes InnerText
                                                                            // throw, and the catch reports the file.
                                                                            XmlNode parentNode = node.SelectSingleNode("..");
                                                                            XmlNode zbnode = parentNode.SelectSingleNode(jd[2]);
                                                                            sjjd = zbnode.InnerText;
                                                                            if (jd[4].Length > 0)
                                                                            {
                                                                                XmlNode hangc = parentNode.SelectSingleNode(jd[4]);
                                                                                hc = hangc.InnerText;
                                                                            }
                                                                            // JZ_VALUE is written unquoted, so an empty value
                                                                            // becomes 0 to keep the statement valid. Any other
                                                                            // text must already be numeric, such as 1234.50.
                                                                            if (sjjd.Length <= 0)
                                                                            {
                                                                                sjjd = "0";
                                                                            }

                                                                            // Values in the statement: NSRNM, BB_LX, BB_DM,
                                                                            // JZ_MC and HC are quoted strings; SSQQ, SSQZ,
                                                                            // JZ_VALUE, HJBZ and ZDBZ are bare numbers. JCDL is
                                                                            // fixed to gn001, matching the filters on the
                                                                            // configuration queries.
                                                                            string sql = "insert into BBSJ_XXB(NSRNM,SSQQ,SSQZ,BB_LX,BB_DM,JZ_MC,JZ_VALUE,HC,HJBZ,ZDBZ,JCDL) values('" + nsrsbm + "'," + ssqs + "," + ssqz + ",'" + bblx + "','" + bbdm + "','" + bbdmmc + "'," + sjjd + ",'" + hc + "'," + hj + "," + zd + ",'gn001')";
                                                                            sqlList.Add(sql);
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                                else if (xbbPzDt.Rows[k]["DQ_LX"].ToString() == "2")
                                                                {
                                                                    // For DQ_LX 2 the element name comes from the
                                                                    // BBPZ_FB column BQ instead of jd[0]. The first such
                                                                    // element that has a jd[2] child supplies the value,
                                                                    // and jd[4] is stored as the row number exactly as
                                                                    // written in SJJD.
                                                                    XmlNodeList list = root.SelectNodes(@"//" + fbbPzDt.Rows[j]["BQ"].ToString());

                                                                    foreach (XmlNode node in list)
                                                                    {
                                                                        XmlNode zbnode = node.SelectSingleNode(jd[2]);
                                                                        if (zbnode != null)
                                                                        {
                                                                            sjjd = zbnode.InnerText;
                                                                            if (sjjd.Length <= 0)
                                                                            {
                                                                                sjjd = "0";
                                                                            }
                                                                            hc = jd[4];
                                                                            string sql = "insert into BBSJ_XXB(NSRNM,SSQQ,SSQZ,BB_LX,BB_DM,JZ_MC,JZ_VALUE,HC,HJBZ,ZDBZ,JCDL) values('" + nsrsbm + "'," + ssqs + "," + ssqz + ",'" + bblx + "','" + bbdm + "','" + bbdmmc + "'," + sjjd + ",'" + hc + "'," + hj + "," + zd + ",'gn001')";
                                                                            sqlList.Add(sql);
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Returns at once when a BB_LX has no BBPZ_FB rows;
                                                    // statements queued for earlier files are not
                                                    // executed.
                                                    error = "没有找到附表配置数据！";
                                                    return error;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // The catch covers one BB_LX of one file. The break
                                                // leaves this file's BB_LX loop, while statements
                                                // already queued for it stay in sqlList and still
                                                // run in the batch below.
                                                error = "读取‘" + xbbPzDt.Rows[k]["BB_LX"].ToString() + "’数据失败！原因为：" + ex.Message;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // All queued statements run in one ExecutePrc call. On success the status is set to an
            // empty string, so the returned value reflects the batch outcome, not messages set
            // during the scan.
            if (sqlList.Count > 0)
            {
                if (SQLiteHelp.CreateSQLiteHelp().ExecutePrc(sqlList))
                {
                    error = "";
                }
                else
                {
                    error = "采集数据失败！";
                }
            }
            else
            {
                // An empty sqlList means no month entry in Sent yielded a statement: no entry
                // matched ssny, no file matched a configured BB_LX, or no BBPZ_MX rows existed.
                error = "未找到历史数据!";
            }
            return error;
        }
        /// <summary>
        /// Applies the same mapping as getSBYSJ to the files directly in p\SBSJ\ToSend, with no
        /// month filter: every file there is read and its period comes from its own Head. Loop
        /// variables i and k play the roles that k and j play in getSBYSJ. Returns an empty string
        /// on success, otherwise a message.
        /// </summary>
        public string getWSBSJ(string nsrsbm, string p)
        {
            string error = "";
            ArrayList sqlList = new ArrayList();
            // GetFiles throws if the ToSend folder does not exist; the exception reaches SJCJ,
            // which replaces the messages it has gathered with the exception text.
            string[] xmls = Directory.GetFiles(p + @"\SBSJ\ToSend");
            if (xmls.Length > 0)
            {
                foreach (string filename in xmls)
                {
                    string fname = new FileInfo(filename).Name;
                    DataTable xbbPzDt = SQLiteHelp.CreateSQLiteHelp().getTableBySql("select * from BBPZ_ZB where JCDL='gn001'");
                    if (xbbPzDt != null && xbbPzDt.Rows.Count > 0)
                    {
                        for (int i = 0; i < xbbPzDt.Rows.Count; i++)
                        {
                            // Same BB_LX test as in getSBYSJ: BB_LX must occur at a position
                            // greater than zero in the file name.
                            if (fname.IndexOf(xbbPzDt.Rows[i]["BB_LX"].ToString()) > 0)
                            {
                                XmlDocument doc = new XmlDocument();
                                // Load is outside the try, so a malformed file here also ends the
                                // method with an exception, and nothing queued is executed.
                                doc.Load(filename);
                                XmlNode root = doc.DocumentElement;
                                if (root == null)
                                {
                                    error = "读取‘" + xbbPzDt.Rows[i]["BB_LX"].ToString() + "’数据失败！";
                                    break;
                                }
                                else
                                {
                                    try
                                    {
                                        DataTable fbbPzDt = SQLiteHelp.CreateSQLiteHelp().getTableBySql("select * from BBPZ_FB where BB_LX='" + xbbPzDt.Rows[i]["BB_LX"].ToString() + "' and JCDL='gn001'");
                                        if (fbbPzDt != null && fbbPzDt.Rows.Count > 0)
                                        {
                                            for (int k = 0; k < fbbPzDt.Rows.Count; k++)
                                            {
                                                DataTable mxbbPzDt = SQLiteHelp.CreateSQLiteHelp().getTableBySql("select * from BBPZ_MX where BB_LX='" + fbbPzDt.Rows[k]["BB_LX"].ToString() + "' and BB_DM='" + fbbPzDt.Rows[k]["BB_DM"].ToString() + "' and JCDL='gn001'");
                                                if (mxbbPzDt != null && mxbbPzDt.Rows.Count > 0)
                                                {
                                                    // Head/SSQS and Head/SSQZ choose the period whose
                                                    // rows the deletes below replace, so a pending file
                                                    // overwrites stored values for its own period only.
                                                    XmlNodeList fbbList = root.SelectNodes("Head");
                                                    string ssqs = fbbList.Item(0).SelectSingleNode("SSQS").InnerText;
                                                    string ssqz = fbbList.Item(0).SelectSingleNode("SSQZ").InnerText;
                                                    string delfbbSql = "delete from BBDR_XXB where NSRNM='" + nsrsbm + "' and SSQQ=" + ssqs + " and SSQZ=" + ssqz + " and BB_LX='" + fbbPzDt.Rows[k]["BB_LX"].ToString() + "' and BB_DM='" + fbbPzDt.Rows[k]["BB_DM"].ToString() + "' and JCDL='gn001'";
                                                    string insertfbbSql = "insert into BBDR_XXB(NSRNM,SSQQ,SSQZ,BB_LX,BB_DM,BB_MC,JCDL) values('" + nsrsbm +
                                                        "'," + ssqs + "," + ssqz + ",'" + fbbPzDt.Rows[k]["BB_LX"].ToString() +
                                                        "','" + fbbPzDt.Rows[k]["BB_DM"].ToString() + "','" + fbbPzDt.Rows[k]["BBDM_MC"].ToString() + "','gn001')";
                                                    sqlList.Add(delfbbSql);
                                                    sqlList.Add(insertfbbSql);
                                                    string delsjSql = "delete from BBSJ_XXB where NSRNM='" + nsrsbm + "' and SSQQ=" + ssqs + " and SSQZ=" + ssqz + " and BB_LX='" + fbbPzDt.Rows[k]["BB_LX"].ToString() + "' and BB_DM='" + fbbPzDt.Rows[k]["BB_DM"].ToString() + "' and JCDL='gn001'";
                                                    sqlList.Add(delsjSql);
                                                    for (int fbbm = 0; fbbm < mxbbPzDt.Rows.Count; fbbm++)
                                                    {
                                                        string bblx = mxbbPzDt.Rows[fbbm]["BB_LX"].ToString();
                                                        string bbdm = mxbbPzDt.Rows[fbbm]["BB_DM"].ToString();
                                                        // Same SJJD layout as in getSBYSJ: jd[0] element,
                                                        // jd[1] text to match, jd[2] value element, jd[4]
                                                        // row-number element or literal.
                                                        string[] jd = mxbbPzDt.Rows[fbbm]["SJJD"].ToString().Split('|');
                                                        string bbdmmc = mxbbPzDt.Rows[fbbm]["SJJD_MC"].ToString();
                                                        string hj = mxbbPzDt.Rows[fbbm]["HJBZ"].ToString();
                                                        string zd = mxbbPzDt.Rows[fbbm]["ZDBZ"].ToString();
                                                        string sjjd = "";//取得的数据
                                                        string hc = "";//行次
                                                        // Mode 1 finds the element whose text equals jd[1]
                                                        // and reads its siblings; mode 2 below reads the
                                                        // first BQ element that has a jd[2] child.
                                                        if (xbbPzDt.Rows[i]["DQ_LX"].ToString() == "1")//如果是报表
                                                        {
                                                            XmlNodeList list = root.SelectNodes(@"//" + jd[0]);
                                                            foreach (XmlNode node in list)
                                                            {
                                                                if (node.InnerText.Trim() == jd[1].Trim())
                                                                {
                                                                    XmlNode parentNode = node.SelectSingleNode("..");
                                                                    XmlNode zbnode = parentNode.SelectSingleNode(jd[2]);
                                                                    sjjd = zbnode.InnerText;
                                                                    if (jd[4].Length > 0)
                                                                    {
                                                                        XmlNode hangc = parentNode.SelectSingleNode(jd[4]);
                                                                        hc = hangc.InnerText;
                                                                    }
                                                                    // An empty value is stored as 0 because JZ_VALUE
                                                                    // goes into the SQL unquoted.
                                                                    if (sjjd.Length <= 0)
                                                                    {
                                                                        sjjd = "0";
                                                                    }

                                                                    string sql = "insert into BBSJ_XXB(NSRNM,SSQQ,SSQZ,BB_LX,BB_DM,JZ_MC,JZ_VALUE,HC,HJBZ,ZDBZ,JCDL) values('" + nsrsbm + "'," + ssqs + "," + ssqz + ",'" + bblx + "','" + bbdm + "','" + bbdmmc + "'," + sjjd + ",'" + hc + "'," + hj + "," + zd + ",'gn001')";
                                                                    sqlList.Add(sql);
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                        else if (xbbPzDt.Rows[i]["DQ_LX"].ToString() == "2")
                                                        {
                                                            // BQ from the BBPZ_FB row names the elements
                                                            // searched in mode 2; jd[0] and jd[1] play no part
                                                            // in this branch.
                                                            XmlNodeList list = root.SelectNodes(@"//" + fbbPzDt.Rows[k]["BQ"].ToString());

                                                            foreach (XmlNode node in list)
                                                            {
                                                                XmlNode zbnode = node.SelectSingleNode(jd[2]);
                                                                if (zbnode != null)
                                                                {
                                                                    sjjd = zbnode.InnerText;
                                                                    if (sjjd.Length <= 0)
                                                                    {
                                                                        sjjd = "0";
                                                                    }
                                                                    hc = jd[4];
                                                                    string sql = "insert into BBSJ_XXB(NSRNM,SSQQ,SSQZ,BB_LX,BB_DM,JZ_MC,JZ_VALUE,HC,HJBZ,ZDBZ,JCDL) values('" + nsrsbm + "'," + ssqs + "," + ssqz + ",'" + bblx + "','" + bbdm + "','" + bbdmmc + "'," + sjjd + ",'" + hc + "'," + hj + "," + zd + ",'gn001')";
                                                                    sqlList.Add(sql);
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Returning here skips ExecutePrc, so statements
                                            // queued for earlier files in ToSend are discarded.
                                            error = "没有找到附表配置数据！";
                                            return error;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        error = "读取‘" + xbbPzDt.Rows[i]["BB_LX"].ToString() + "’数据失败！原因为：" + ex.Message;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // A successful batch sets the status to an empty string. An empty queue and an
                // empty folder give two different messages, the second one below.
                if (sqlList.Count > 0)
                {
                    if (SQLiteHelp.CreateSQLiteHelp().ExecutePrc(sqlList))
                    {
                        error = "";
                    }
                    else
                    {
                        error = "采集失败！";
                    }
                }
                else
                {
                    error = "没有要采集的数据！";
                }
            }
            else
            {
                // Reached only when ToSend exists but contains no files.
                error = "未找到待申报数据";
            }
            return error;

        }
        /// <summary>
        /// Maps each report code loaded into BBDR_XXB for the taxpayer and month to its name from
        /// bbpz_fb, limited to BB_LX values configured under gn001. DISTINCT spans both the code
        /// and the name, and Hashtable.Add throws on a repeated key, so each bb_dm must have a
        /// single name in bbpz_fb for this to succeed.
        /// </summary>
        public Hashtable getYCJBB(string nsrnm, string ssny)
        {
            Hashtable bbHt = new Hashtable();
            // The loaders write nsrsbm into the NSRNM column, so callers pass the same identifier
            // here. The month bounds follow the yyyyMM01 and yyyyMM31 pattern used elsewhere.
            string sql = "select DISTINCT a.BB_DM,b.bbdm_mc from BBDR_XXB a,bbpz_fb b where a.NSRNM='" + nsrnm +
                "' and a.SSQQ =" + ssny + "01 AND a.SSQZ <=" + ssny + "31 and a.BB_LX in (select bb_lx from bbpz_zb where jcdl ='gn001') and a.bb_dm = b.bb_dm";
            DataTable dt = SQLiteHelp.CreateSQLiteHelp().getTableBySql(sql);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                bbHt.Add(dt.Rows[i]["bb_dm"].ToString(), dt.Rows[i]["bbdm_mc"].ToString());
            }
            return bbHt;
        }
        /// <summary>
        /// Builds the check items for the report codes that have values in BBSJ_XXB for the
        /// taxpayer and month and are listed in BBPZ_FB under jcdm. For each code, items come from
        /// t_jc_cwbb_xmdm, limited to those configured for that code in t_jc_cwbb_pzb. Each entry
        /// is keyed xmdm|BBLX|bb_dm; for xmdm 101, BBLX 1 and bb_dm FB1 the key is 101|1|FB1.
        /// </summary>
        public override Hashtable getJCMX(string jcdm, string nsrsbm, string ssny)
        {
            Hashtable jcmxList = new Hashtable();
            string bbsql = "select BB_DM,BBDM_MC,BBLX from BBPZ_FB where BB_DM in (\r\n" +
                                "                                SELECT  DISTINCT BB_DM FROM BBSJ_XXB " +
                                "WHERE  NSRNM='" + nsrsbm + "'" +
                                " and  SSQQ =" + ssny + "01 AND SSQZ <=" + ssny +
                                "31) and JCDL='" + jcdm + "'";
            // Report codes are taken from stored values regardless of JCDL in BBSJ_XXB; jcdm
            // filters only the BBPZ_FB side.
            DataTable bbDt = SQLiteHelp.CreateSQLiteHelp().getTableBySql(bbsql);
            //遍历报表
            for (int m = 0; m < bbDt.Rows.Count; m++)
            {
                // BBLX is written unquoted and so must be numeric. An item qualifies only if it
                // exists for that BBLX and also appears in t_jc_cwbb_pzb for this code and type.
                string xmsql = "select xmdm,xmmc from t_jc_cwbb_xmdm where bb_lx=" + bbDt.Rows[m]["BBLX"].ToString() +
                                "  and xmdm in (select xmdm from t_jc_cwbb_pzb where bb_dm='" + bbDt.Rows[m]["bb_dm"].ToString()
                                + "' and bb_lx=" + bbDt.Rows[m]["BBLX"].ToString() + ")";
                DataTable xmDt = SQLiteHelp.CreateSQLiteHelp().getTableBySql(xmsql);
                for (int i = 0; i < xmDt.Rows.Count; i++)
                {
                    // The value reads as the report name followed by the item name in brackets.
                    // Hashtable.Add throws if a key repeats, so one item may appear only once per
                    // report type and code.
                    jcmxList.Add(xmDt.Rows[i]["xmdm"].ToString() + "|" + bbDt.Rows[m]["BBLX"].ToString() + "|" +
                        bbDt.Rows[m]["bb_dm"].ToString(),
                        bbDt.Rows[m]["bbdm_mc"].ToString() + "中的[" + xmDt.Rows[i]["xmmc"].ToString() + "]");
                }
            }
            return jcmxList;
        }
        #endregion

        #region 检查函数
        /// <summary>
        /// Runs the balance check for taxpayer nsrsbm, month ssny and check set jcdm. The tolerance
        /// CE comes from the first bbpz_ce row whose ND is the year part of ssny; without such a
        /// row an empty list is returned. Each flagged item gets an ErrorMX carrying its rounded
        /// sum and a formula listing the contributing row numbers and their values.
        /// </summary>
        public override IList<ErrorMX> vaildate(string ssny, string jcdm, string nsrsbm)
        {
            IList<ErrorMX> errorMXList = new List<ErrorMX>();
            // Substring(0, 4) takes the year from yyyyMM and throws if ssny is shorter than four
            // characters; the same year filters weights and item names below.
            string bbce = "select * from bbpz_ce where ND=" + ssny.Substring(0, 4);
            //报表差额
            DataTable dt = SQLiteHelp.CreateSQLiteHelp().getTableBySql(bbce);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Joins stored values to their weights by report code and row number (HC = SBBHC),
                // keeps only rows with HJBZ = 1, and sums JZ_VALUE*JSGX per item, report and ZDBZ.
                // Only SSQQ is matched to the month, and the weights are those for the year of
                // ssny.
                string sql = @"SELECT NSRNM,SSQQ,SSQZ,P.XMDM,P.BB_LX,P.BB_DM,X.ZDBZ
                            ,SUM(X.JZ_VALUE*P.JSGX) as JG
                              FROM BBSJ_XXB X
                             INNER JOIN T_JC_CWBB_PZB P
                                ON X.BB_DM = P.BB_DM
                               AND X.HC = P.SBBHC   
                             WHERE X.HJBZ = 1
                               AND X.SSQQ = " + ssny + @"01
                               AND P.PZ_ND = " + ssny.Substring(0, 4) + @"
                               AND X.NSRNM='" + nsrsbm +@"'
                               AND X.JCDL ='" + jcdm + @"'
                             GROUP BY NSRNM,SSQQ,SSQZ,P.XMDM,P.BB_LX,P.BB_DM,X.ZDBZ,p.sign_bz
                             HAVING case p.sign_bz when 0 then ABS(SUM(X.JZ_VALUE*P.JSGX))
                            when 1 then 0.1-(sum(X.JZ_VALUE*P.JSGX)) end >"+ dt.Rows[0]["CE"].ToString();
                // HAVING flags a group by sign_bz: 0 tests ABS(sum) > CE, 1 tests 0.1 - sum > CE,
                // and any other value gives NULL, which drops the group. With CE 1: sign 0 and sum
                // -3 gives 3 > 1, flagged; sign 1 and sum 0.5 gives -0.4, not flagged; sign 1 and
                // sum -2 gives 2.1, flagged.
                DataTable listDt = SQLiteHelp.CreateSQLiteHelp().getTableBySql(sql);
                if (listDt != null && listDt.Rows.Count > 0)
                {
                    string bbmc = "";
                    for (int i = 0; i < listDt.Rows.Count; i++)
                    {
                        ErrorMX errorMx = new ErrorMX();
                        errorMx.Jcxdm = listDt.Rows[i]["XMDM"].ToString();
                        // The sum is parsed with the current culture and rounded to two places
                        // using the default midpoint-to-even rule, so 3.456 becomes 3.46 and 2.345
                        // becomes 2.34.
                        errorMx.JcxVal = decimal.Round(decimal.Parse(listDt.Rows[i]["JG"].ToString()), 2).ToString();
                        errorMx.BbDm = listDt.Rows[i]["BB_DM"].ToString();
                        errorMx.BbLx = listDt.Rows[i]["BB_LX"].ToString();
                        bbmc = "";
                        string err = "";
                        // Fetches the item's name rows for its report type and year, ordered by
                        // ord1; the loop below runs once for each row returned.
                        string xmSql = @"select * from t_jc_cwbb_xmdm
                                        where bb_lx=" + listDt.Rows[i]["BB_LX"].ToString() +
                                        @" and pz_nd=" + ssny.Substring(0, 4) +
                                        @" and xmdm=" + listDt.Rows[i]["XMDM"].ToString() + @"
                                        order by ord1";
                        DataTable xmdmDt = SQLiteHelp.CreateSQLiteHelp().getTableBySql(xmSql);
                        if (xmdmDt != null && xmdmDt.Rows.Count > 0)
                        {
                            for (int j = 0; j < xmdmDt.Rows.Count; j++)
                            {
                                string gxSql = "";
                                // ZDBZ 1 selects stored values with zdbz=1 for the explanation,
                                // any other ZDBZ selects zdbz=2. Ordering by JSGX descending lists
                                // positive weights before negative ones in the formula text.
                                if (listDt.Rows[i]["ZDBZ"].ToString() == "1")
                                {
                                    gxSql = @"select a.JSGX,a.SBBHC,b.JZ_VALUE from t_jc_cwbb_pzb a,BBSJ_XXB b
                                                            where a.xmdm='" + listDt.Rows[i]["XMDM"].ToString() +
                                                        @"' and a.bb_dm='" + listDt.Rows[i]["BB_DM"].ToString() +
                                                        @"' and a.pz_nd= " + ssny.Substring(0, 4) +
                                                        @" and a.bb_lx=" + listDt.Rows[i]["BB_LX"].ToString() +
                                                        @" and a.bb_dm = b.BB_DM  and a.SBBHC = b.HC and b.JCDL='" + jcdm +
                                                        @"' and b.NSRNM ='" + nsrsbm + @"' and b.ssqq = " + ssny +
                                                        @"01 and b.ssqz <=  " + ssny + "31 and b.zdbz=1 order by JSGX desc";
                                }
                                else
                                {
                                    gxSql = @"select a.JSGX,a.SBBHC,b.JZ_VALUE from t_jc_cwbb_pzb a,BBSJ_XXB b
                                                            where a.xmdm='" + listDt.Rows[i]["XMDM"].ToString() +
                                                             @"' and a.bb_dm='" + listDt.Rows[i]["BB_DM"].ToString() +
                                                             @"' and a.pz_nd= " + ssny.Substring(0, 4) +
                                                             @" and a.bb_lx=" + listDt.Rows[i]["BB_LX"].ToString() +
                                                             @" and a.bb_dm = b.BB_DM  and a.SBBHC = b.HC and b.JCDL='" + jcdm +
                                                             @"' and b.NSRNM ='" + nsrsbm + @"' and b.ssqq = " + ssny +
                                                             @"01 and b.ssqz <=  " + ssny + "31 and b.zdbz=2 order by JSGX desc";
                                }
                                // The report name comes from the first bbpz_fb row for the code.
                                // When there is no such row, Rows[0] throws, and no catch in this
                                // method stops it.
                                string bbmcsql = "select * from bbpz_fb where bb_dm='" + listDt.Rows[i]["BB_DM"].ToString() + "'";
                                DataTable bbmcDt = SQLiteHelp.CreateSQLiteHelp().getTableBySql(bbmcsql);
                                bbmc = bbmcDt.Rows[0]["BBDM_MC"].ToString() + "  " + xmdmDt.Rows[j]["XMMC"].ToString() + ":";
                                // The label suffix depends on ZDBZ and on whether the code is
                                // FB522: ZDBZ 1 gives one of two single-period suffixes, ZDBZ 2
                                // one of two cumulative or closing suffixes, and any other ZDBZ
                                // leaves the item name bare.
                                if (listDt.Rows[i]["ZDBZ"].ToString() == "1")
                                {
                                    if (listDt.Rows[i]["BB_DM"].ToString() == "FB522")
                                    {
                                        errorMx.JcxMc = xmdmDt.Rows[j]["XMMC"].ToString() + "(本月数)";
                                    }
                                    else
                                    {
                                        errorMx.JcxMc = xmdmDt.Rows[j]["XMMC"].ToString() + "(期初数)";
                                    }
                                }
                                else
                                {
                                    if (listDt.Rows[i]["ZDBZ"].ToString() == "2")
                                    {
                                        if (listDt.Rows[i]["BB_DM"].ToString() == "FB522")
                                        {
                                            errorMx.JcxMc = xmdmDt.Rows[j]["XMMC"].ToString() + "(本年累积数)";
                                        }
                                        else
                                        {
                                            errorMx.JcxMc = xmdmDt.Rows[j]["XMMC"].ToString() + "(期末数)";
                                        }
                                    }
                                    else
                                    {
                                        errorMx.JcxMc = xmdmDt.Rows[j]["XMMC"].ToString();
                                    }
                                }

                                errorMx.BbMc = bbmcDt.Rows[0]["BBDM_MC"].ToString();
                                // Rows for the formula: each weight and row number for this item
                                // joined to the matching stored value for the taxpayer, month and
                                // check set.
                                DataTable gxDt = SQLiteHelp.CreateSQLiteHelp().getTableBySql(gxSql);
                                if (gxDt != null && gxDt.Rows.Count > 0)
                                {
                                    for (int k = 0; k < gxDt.Rows.Count; k++)
                                    {
                                        string mx = "";
                                        // JSGX 1 produces a plus sign, any other weight a minus.
                                        if (gxDt.Rows[k]["JSGX"].ToString() == "1")
                                        {
                                            mx = mx + "+";
                                        }
                                        else
                                        {
                                            mx = mx + "-";
                                        }
                                        // Each term reads sign, row number, then the rounded
                                        // value. Rows with weights 1 and -1 at rows 3 and 5
                                        // holding 10 and 4 give +行次(3){值:10}-行次(5){值:4}.
                                        err = err + mx + "行次(" + gxDt.Rows[k]["SBBHC"].ToString() + "){值:" + decimal.Round(decimal.Parse(gxDt.Rows[k]["JZ_VALUE"].ToString()), 2) + "}";
                                    }
                                    // gxDt has at least one row here, so err is never empty and
                                    // Substring is in range. A leading plus is dropped, giving
                                    // 行次(3){值:10}-行次(5){值:4}; a leading minus is kept.
                                    string mx1 = err.Substring(0, 1);
                                    if (mx1 == "+")
                                    {
                                        err = err.Substring(1, err.Length - 1);
                                    }
                                    // ErrorMX is added to the list only when contributing rows
                                    // were found, so an item with no matching stored values
                                    // produces no entry.
                                    errorMx.ErrMsg = "值为" + errorMx.JcxVal + "出现异常";
                                    errorMx.CwYy = "计算关系=" + err;
                                    errorMXList.Add(errorMx);
                                }
                            }
                        }
                    }
                    return errorMXList;
                }
                else
                {
                    return errorMXList;
                }
            }
            else
            {
                return errorMXList;
            }
        }
        #endregion
        /// <summary>
        /// Reads one bank-details record from the XML file at s and upserts it into YHXX, keyed by
        /// the NSRSBM element of the file rather than the nsrsbm argument. An existing row is
        /// updated with XGSJ and LRRY refreshed, keeping LRSJ and SBRQ from its first insert;
        /// otherwise a new row gets LRSJ and XGSJ set to now and SBRQ to the current yyyyMM.
        /// </summary>
        private void geYHXX(string s, string filename, string nsrsbm, string nsrmc, out string error)
        {
            error = "";
            XmlDocument doc = new XmlDocument();
            // Load is outside the try, so a missing or malformed file throws to the caller instead
            // of setting error.
            doc.Load(s);
            XmlNode root = doc.DocumentElement;
            if (root == null)
            {
                error = "银行信息核定数据读取失败！";
            }
            else
            {
                try
                {
                    string NSRSBM, YHHBDM, YHHBDM_MC, YHDM, YHDM_MC, YHZH, ZHLX;
                    // A missing element makes SelectSingleNode return null and InnerText throw;
                    // the catch then sets the failure message. All reads come before the first
                    // query, so nothing is written in that case.
                    NSRSBM = root.SelectSingleNode("NSRSBM").InnerText;
                    YHHBDM = root.SelectSingleNode("YHHBDM").InnerText;
                    YHHBDM_MC = root.SelectSingleNode("YHHBDM_MC").InnerText;
                    YHDM = root.SelectSingleNode("YHDM").InnerText;
                    YHDM_MC = root.SelectSingleNode("YHDM_MC").InnerText;
                    YHZH = root.SelectSingleNode("YHZH").InnerText;
                    ZHLX = root.SelectSingleNode("ZHLX").InnerText;
                    // The existence query decides between update and insert; a key appearing in
                    // several rows still takes the update path, which rewrites all of them.
                    string sql = "select * from YHXX where nsrsbm='" + NSRSBM + "'";
                    DataTable dt = SQLiteHelp.CreateSQLiteHelp().getTableBySql(sql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        string insertSql = "update YHXX " +
                            "  set YHHBDM=@YHHBDM,YHHBDM_MC=@YHHBDM_MC,YHDM=@YHDM,YHDM_MC=@YHDM_MC,YHZH=@YHZH,ZHLX=@ZHLX,XGSJ=@XGSJ,LRRY=@LRRY" +
                                        " where NSRSBM=@NSRSBM";
                        // Parameters bind by name, so their order in the array need not follow the
                        // SQL text.
                        SQLiteParameter[] para = {
                                                 new SQLiteParameter("YHHBDM",YHHBDM),
                                                 new SQLiteParameter("YHHBDM_MC",YHHBDM_MC),
                                                 new SQLiteParameter("YHDM",YHDM),
                                                 new SQLiteParameter("YHDM_MC",YHDM_MC),
                                                 new SQLiteParameter("YHZH",YHZH),
                                                 new SQLiteParameter("ZHLX",ZHLX),
                                                 new SQLiteParameter("XGSJ",DateTime.Now.ToString()),
                                                 new SQLiteParameter("LRRY",nsrmc!=""? nsrmc:""),
                                                 new SQLiteParameter("NSRSBM",NSRSBM),
                                                 };
                        SQLiteHelp.CreateSQLiteHelp().ExecuteNonQueryByParam(insertSql, para);
                    }
                    else
                    {
                        // The insert sets LRSJ and SBRQ, which the update branch never changes
                        // afterwards.
                        string insertSql = @"insert into YHXX(NSRSBM,YHHBDM,YHHBDM_MC,YHDM,YHDM_MC,YHZH,ZHLX,LRSJ,XGSJ,LRRY,SBRQ)
                                                       values(@NSRSBM,@YHHBDM,@YHHBDM_MC,@YHDM,@YHDM_MC,@YHZH,@ZHLX,@LRSJ,@XGSJ,@LRRY,@SBRQ)";
                        SQLiteParameter[] para = {
                                                 new SQLiteParameter("NSRSBM",NSRSBM),
                                                 new SQLiteParameter("YHHBDM",YHHBDM),
                                                 new SQLiteParameter("YHHBDM_MC",YHHBDM_MC),
                                                 new SQLiteParameter("YHDM",YHDM),
                                                 new SQLiteParameter("YHDM_MC",YHDM_MC),
                                                 new SQLiteParameter("YHZH",YHZH),
                                                 new SQLiteParameter("ZHLX",ZHLX),
                                                 new SQLiteParameter("LRSJ",DateTime.Now.ToString()),
                                                 new SQLiteParameter("XGSJ",DateTime.Now.ToString()),
                                                 new SQLiteParameter("LRRY",nsrmc!=""? nsrmc:""),
                                                 new SQLiteParameter("SBRQ", DateTime.Now.ToString("yyyyMM")),
                                                 };
                        SQLiteHelp.CreateSQLiteHelp().ExecuteNonQueryByParam(insertSql, para);
                    }
                }
                catch (Exception)
                {
                    error = "银行信息核定数据读取失败！";
                }
            }
        }
        /// <summary>
        /// Upserts each Row element under SZPM in the XML file at s into DJ_SZPM, keyed by NSRSBM,
        /// ZSXMDM and ZSPMDM, all three trimmed. Rows are written one at a time, so when a later
        /// row fails, the rows before it remain stored and only error is set.
        /// </summary>
        private void geHDZS(string s, string filename, string nsrsbm, string nsrmc, out string error)
        {
            error = "";
            XmlDocument doc = new XmlDocument();
            // Load is outside the try; a file that cannot be read or parsed throws to the caller.
            doc.Load(s);
            XmlNode root = doc.DocumentElement;
            if (root == null)
            {
                error = "核定数据读取失败！";
            }
            else
            {
                try
                {
                    //申报明细对应关系
                    string NSRSBM;

                    //税种税目信息
                    string ZSXMDM, ZSXMDM_MC, ZSPMDM, ZSPMDM_MC, JYXMDM, JYXMDM_MC, JSYJBZ, HDXS,
                        SSKCS, YNSE, SBQXDM, JKQXDM, NSQXDM, NSQXDM_MC, ZSFSDM, ZSFSDM_MC, KSSBNY, JSSBNY,
                        SDBZDM, SDBZDM_MC, SDHBZ, SDHBZ_MC, SL, TZBZ;
                    NSRSBM = root.SelectSingleNode("NSRSBM").InnerText.Trim();
                    // A missing SZPM element makes SelectNodes throw, ending with the failure
                    // message before any row is written.
                    XmlNode szpmXmlNode = root.SelectSingleNode("SZPM");
                    XmlNodeList rowList = szpmXmlNode.SelectNodes("Row");
                    foreach (XmlNode node in rowList)
                    {
                        ZSXMDM = node.SelectSingleNode("ZSXMDM").InnerText.Trim();
                        ZSXMDM_MC = node.SelectSingleNode("ZSXMDM_MC").InnerText;
                        ZSPMDM = node.SelectSingleNode("ZSPMDM").InnerText.Trim();
                        ZSPMDM_MC = node.SelectSingleNode("ZSPMDM_MC").InnerText;
                        JYXMDM = node.SelectSingleNode("JYXMDM").InnerText;
                        JYXMDM_MC = node.SelectSingleNode("JYXMDM_MC").InnerText;
                        JSYJBZ = node.SelectSingleNode("JSYJBZ").InnerText;
                        HDXS = node.SelectSingleNode("HDXS").InnerText;
                        SSKCS = node.SelectSingleNode("SSKCS").InnerText;
                        YNSE = node.SelectSingleNode("YNSE").InnerText;
                        SBQXDM = node.SelectSingleNode("SBQXDM ").InnerText;
                        JKQXDM = node.SelectSingleNode("JKQXDM").InnerText;
                        NSQXDM = node.SelectSingleNode("NSQXDM").InnerText;
                        NSQXDM_MC = node.SelectSingleNode("NSQXDM_MC").InnerText;
                        ZSFSDM = node.SelectSingleNode("ZSFSDM").InnerText;
                        ZSFSDM_MC = node.SelectSingleNode("ZSFSDM_MC").InnerText;
                        KSSBNY = node.SelectSingleNode("KSSBNY").InnerText;
                        JSSBNY = node.SelectSingleNode("JSSBNY").InnerText;
                        SDBZDM = node.SelectSingleNode("SDBZDM").InnerText;
                        SDBZDM_MC = node.SelectSingleNode("SDBZDM_MC").InnerText;
                        SDHBZ = node.SelectSingleNode("SDHBZ").InnerText;
                        SDHBZ_MC = node.SelectSingleNode("SDHBZ_MC").InnerText;
                        SL = node.SelectSingleNode("SL").InnerText;
                        TZBZ = node.SelectSingleNode("TZBZ").InnerText;
                        // The trimmed key fields decide between update and insert for this row.
                        string sql = "select * from DJ_SZPM where NSRSBM='" + NSRSBM + "' and ZSXMDM='" + ZSXMDM + "' and ZSPMDM='" + ZSPMDM + "'";
                        DataTable dt = SQLiteHelp.CreateSQLiteHelp().getTableBySql(sql);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // The update rewrites every column except the key, the two name
                            // columns ZSXMDM_MC and ZSPMDM_MC, and SBRQ, which keep their values
                            // from the insert.
                            string insertSql = "update DJ_SZPM set JYXMDM=@JYXMDM,JYXMDM_MC=@JYXMDM_MC,JSYJBZ=@JSYJBZ,HDXS=@HDXS,SSKCS=@SSKCS,YNSE=@YNSE,SBQXDM=@SBQXDM,JKQXDM=@JKQXDM,NSQXDM=@NSQXDM,NSQXDM_MC=@NSQXDM_MC,ZSFSDM=@ZSFSDM,ZSFSDM_MC=@ZSFSDM_MC,KSSBNY=@KSSBNY,JSSBNY=@JSSBNY,SDBZDM=@SDBZDM,SDBZDM_MC=@SDBZDM_MC,SDHBZ=@SDHBZ,SDHBZ_MC=@SDHBZ_MC,SL=@SL,TZBZ=@TZBZ where NSRSBM=@NSRSBM AND ZSXMDM=@ZSXMDM AND ZSPMDM=@ZSPMDM";
                            // HDXS, SSKCS, YNSE, KSSBNY, JSSBNY and SL are bound as DBNull when
                            // empty, so the column receives NULL instead of an empty string.
                            SQLiteParameter[] para = {
                                                     new SQLiteParameter("JYXMDM",JYXMDM),
                                                     new SQLiteParameter("JYXMDM_MC",JYXMDM_MC),
                                                     new SQLiteParameter("JSYJBZ",JSYJBZ),
                                                     HDXS.Length>0?new SQLiteParameter("HDXS",HDXS):new SQLiteParameter("HDXS",DBNull.Value ),
                                                     SSKCS.Length>0?new SQLiteParameter("SSKCS",SSKCS):new SQLiteParameter("SSKCS",DBNull.Value ),
                                                     YNSE.Length>0?new SQLiteParameter("YNSE",YNSE):new SQLiteParameter("YNSE",DBNull.Value ),
                                                     new SQLiteParameter("SBQXDM",SBQXDM),
                                                     new SQLiteParameter("JKQXDM",JKQXDM),
                                                     new SQLiteParameter("NSQXDM",NSQXDM),
                                                     new SQLiteParameter("NSQXDM_MC",NSQXDM_MC),
                                                     new SQLiteParameter("ZSFSDM",ZSFSDM),
                                                     new SQLiteParameter("ZSFSDM_MC",ZSFSDM_MC),
                                                     KSSBNY.Length>0?new SQLiteParameter("KSSBNY",KSSBNY):new SQLiteParameter("KSSBNY",DBNull.Value),
                                                     JSSBNY.Length>0?new SQLiteParameter("JSSBNY",JSSBNY):new SQLiteParameter("JSSBNY",DBNull.Value),
                                                     new SQLiteParameter("SDBZDM",SDBZDM),
                                                     new SQLiteParameter("SDBZDM_MC",SDBZDM_MC),
                                                     new SQLiteParameter("SDHBZ",SDHBZ),
                                                     new SQLiteParameter("SDHBZ_MC",SDHBZ_MC),
                                                     SL.Length>0?new SQLiteParameter("SL",SL):new SQLiteParameter("SL",DBNull.Value ),
                                                     new SQLiteParameter("TZBZ",TZBZ),
                                                     new SQLiteParameter("NSRSBM",NSRSBM),
                                                     new SQLiteParameter("ZSXMDM",ZSXMDM),
                                                     new SQLiteParameter("ZSPMDM",ZSPMDM) };
                            SQLiteHelp.CreateSQLiteHelp().ExecuteNonQueryByParam(insertSql, para);
                        }
                        else
                        {
                            // The insert records SBRQ as the current yyyyMM alongside every field
                            // read from the row.
                            string insertSql = @"insert into DJ_SZPM(NSRSBM,ZSXMDM,ZSXMDM_MC,ZSPMDM,ZSPMDM_MC,JYXMDM,JYXMDM_MC,JSYJBZ,HDXS,SSKCS,YNSE,SBQXDM,JKQXDM,NSQXDM,NSQXDM_MC,ZSFSDM,ZSFSDM_MC,KSSBNY,JSSBNY,SDBZDM,SDBZDM_MC,SDHBZ,SDHBZ_MC,SL,TZBZ,SBRQ)
                                                                     values(@NSRSBM,@ZSXMDM,@ZSXMDM_MC,@ZSPMDM,@ZSPMDM_MC,@JYXMDM,@JYXMDM_MC,@JSYJBZ,@HDXS,@SSKCS,@YNSE,@SBQXDM,@JKQXDM,@NSQXDM,@NSQXDM_MC,@ZSFSDM,@ZSFSDM_MC,@KSSBNY,@JSSBNY,@SDBZDM,@SDBZDM_MC,@SDHBZ,@SDHBZ_MC,@SL,@TZBZ,@SBRQ)";
                            SQLiteParameter[] para = {
                                                     new SQLiteParameter("NSRSBM",NSRSBM),
                                                     new SQLiteParameter("ZSXMDM",ZSXMDM),
                                                     new SQLiteParameter("ZSXMDM_MC",ZSXMDM_MC),
                                                     new SQLiteParameter("ZSPMDM",ZSPMDM),
                                                     new SQLiteParameter("ZSPMDM_MC",ZSPMDM_MC),
                                                     new SQLiteParameter("JYXMDM",JYXMDM),
                                                     new SQLiteParameter("JYXMDM_MC",JYXMDM_MC),
                                                     new SQLiteParameter("JSYJBZ",JSYJBZ),
                                                     new SQLiteParameter("HDXS",HDXS),
                                                     new SQLiteParameter("SSKCS",SSKCS),
                                                     new SQLiteParameter("YNSE",YNSE),
                                                     new SQLiteParameter("SBQXDM",SBQXDM),
                                                     new SQLiteParameter("JKQXDM",JKQXDM),
                                                     new SQLiteParameter("NSQXDM",NSQXDM),
                                                     new SQLiteParameter("NSQXDM_MC",NSQXDM_MC),
                                                     new SQLiteParameter("ZSFSDM",ZSFSDM),
                                                     new SQLiteParameter("ZSFSDM_MC",ZSFSDM_MC),
                                                     KSSBNY.Length > 0 ? new SQLiteParameter("KSSBNY", KSSBNY) : new SQLiteParameter("KSSBNY", DBNull.Value),
                                                     JSSBNY.Length > 0 ? new SQLiteParameter("JSSBNY", JSSBNY) : new SQLiteParameter("JSSBNY", DBNull.Value),
                                                     new SQLiteParameter("SDBZDM",SDBZDM),
                                                     new SQLiteParameter("SDBZDM_MC",SDBZDM_MC),
                                                     new SQLiteParameter("SDHBZ",SDHBZ),
                                                     new SQLiteParameter("SDHBZ_MC",SDHBZ_MC),
                                                     SL.Length>0?new SQLiteParameter("SL",SL):new SQLiteParameter("SL",DBNull.Value ),
                                                     new SQLiteParameter("TZBZ",TZBZ),
                                                     new SQLiteParameter("SBRQ", DateTime.Now.ToString("yyyyMM")),
                                                     };
                            SQLiteHelp.CreateSQLiteHelp().ExecuteNonQueryByParam(insertSql, para);
                        }
                    }
                }
                catch (Exception)
                {
                    error = "核定数据读取失败！";
                }
            }
        }
        /// <summary>
        /// Acts only when filename contains HD1_ followed by nsrsbm and _DJ_SZDZ; for nsrsbm A1 it
        /// looks for HD1_A1_DJ_SZDZ. Any other name returns with error empty and the file unread.
        /// Matching files have each Row under SZDZ upserted into DJ_SZDZ, keyed by NSRSBM, ZSXMDM,
        /// DZZSXMDM and DZZSPM.
        /// </summary>
        private void geHDXX(string s, string filename, string nsrsbm, string nsrmc, out string error)
        {
            error = "";
            if (filename.IndexOf("HD1_" + nsrsbm + "_DJ_SZDZ") >= 0)
            {
                XmlDocument doc = new XmlDocument();
                // Load is outside the try; a file that cannot be read or parsed throws to the
                // caller.
                doc.Load(s);
                XmlNode root = doc.DocumentElement;
                if (root == null)
                {
                    error = "核定数据读取失败！";
                }
                else
                {
                    try
                    {
                        //申报明细对应关系
                        string NSRSBM;

                        //税种税目信息
                        string ZSXMDM, ZSXMDM_MC, ZSPMDM, ZSPMDM_MC, JYXMDM, JYXMDM_MC,
                        DZZSXMDM, DZZSXMDM_MC, DZZSPM, DZZSPM_MC, KSSBNY, JSSBNY, HDSL, YNSE;
                        NSRSBM = root.SelectSingleNode("NSRSBM").InnerText.Trim();
                        XmlNode szpmXmlNode = root.SelectSingleNode("SZDZ");
                        XmlNodeList rowList = szpmXmlNode.SelectNodes("Row");
                        foreach (XmlNode node in rowList)
                        {
                            // Unlike geHDZS, these codes are not trimmed, so surrounding
                            // whitespace in the file becomes part of the key.
                            ZSXMDM = node.SelectSingleNode("ZSXMDM").InnerText;
                            ZSXMDM_MC = node.SelectSingleNode("ZSXMDM_MC").InnerText;
                            ZSPMDM = node.SelectSingleNode("ZSPMDM").InnerText;
                            ZSPMDM_MC = node.SelectSingleNode("ZSPMDM_MC").InnerText;
                            DZZSXMDM = node.SelectSingleNode("DZZSXMDM").InnerText;
                            DZZSXMDM_MC = node.SelectSingleNode("DZZSXMDM_MC").InnerText;
                            DZZSPM = node.SelectSingleNode("DZZSPM").InnerText;
                            DZZSPM_MC = node.SelectSingleNode("DZZSPM_MC").InnerText;
                            KSSBNY = node.SelectSingleNode("KSSBNY").InnerText;
                            JSSBNY = node.SelectSingleNode("JSSBNY").InnerText;
                            HDSL = node.SelectSingleNode("HDSL").InnerText;
                            YNSE = node.SelectSingleNode("YNSE").InnerText;
                            JYXMDM = node.SelectSingleNode("JYXMDM").InnerText;
                            JYXMDM_MC = node.SelectSingleNode("JYXMDM_MC").InnerText;
                            // The four key fields decide between update and insert; a row is
                            // written for each Row element in turn.
                            string sql = "select * from DJ_SZDZ where NSRSBM='" + NSRSBM + "' and ZSXMDM='" + ZSXMDM + "' and DZZSXMDM='" + DZZSXMDM + "' and DZZSPM='" + DZZSPM + "'";
                            DataTable dt = SQLiteHelp.CreateSQLiteHelp().getTableBySql(sql);
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                // The update rewrites ZSPMDM and its name but keeps ZSXMDM_MC,
                                // DZZSXMDM_MC, DZZSPM_MC and SBRQ as stored at insertion.
                                string insertSql = "update DJ_SZDZ set ZSPMDM=@ZSPMDM,ZSPMDM_MC=@ZSPMDM_MC,KSSBNY=@KSSBNY,JSSBNY=@JSSBNY,HDSL=@HDSL,YNSE=@YNSE,JYXMDM=@JYXMDM,JYXMDM_MC=@JYXMDM_MC where NSRSBM=@NSRSBM and ZSXMDM=@ZSXMDM and DZZSXMDM=@DZZSXMDM and DZZSPM=@DZZSPM";
                                // KSSBNY, JSSBNY, HDSL and YNSE become DBNull when empty, in this
                                // branch and in the insert below alike.
                                SQLiteParameter[] para = {
                                                     new SQLiteParameter("ZSPMDM",ZSPMDM),
                                                     new SQLiteParameter("ZSPMDM_MC",ZSPMDM_MC),
                                                     KSSBNY.Length>0?new SQLiteParameter("KSSBNY",KSSBNY):new SQLiteParameter("KSSBNY",DBNull.Value),
                                                     JSSBNY.Length>0?new SQLiteParameter("JSSBNY",JSSBNY):new SQLiteParameter("JSSBNY",DBNull.Value),
                                                     HDSL.Length>0?new SQLiteParameter("HDSL",HDSL):new SQLiteParameter("HDSL",DBNull.Value ),
                                                     YNSE.Length>0?new SQLiteParameter("YNSE",YNSE):new SQLiteParameter("YNSE",DBNull.Value ),
                                                     new SQLiteParameter("JYXMDM",JYXMDM),
                                                     new SQLiteParameter("JYXMDM_MC",JYXMDM_MC),
                                                     new SQLiteParameter("NSRSBM",NSRSBM),
                                                     new SQLiteParameter("ZSXMDM",ZSXMDM),
                                                     new SQLiteParameter("DZZSXMDM",DZZSXMDM),
                                                     new SQLiteParameter("DZZSPM",DZZSPM)
                                                     };
                                SQLiteHelp.CreateSQLiteHelp().ExecuteNonQueryByParam(insertSql, para);
                            }
                            else
                            {
                                // SBRQ is set only on insert, recording the yyyyMM in which the
                                // row first appeared.
                                string insertSql = @"insert into DJ_SZDZ(NSRSBM,ZSXMDM,ZSXMDM_MC,ZSPMDM,ZSPMDM_MC,DZZSXMDM,DZZSXMDM_MC,DZZSPM,DZZSPM_MC,KSSBNY,JSSBNY,HDSL,YNSE,JYXMDM,JYXMDM_MC,SBRQ)
                                                                     values(@NSRSBM,@ZSXMDM,@ZSXMDM_MC,@ZSPMDM,@ZSPMDM_MC,@DZZSXMDM,@DZZSXMDM_MC,@DZZSPM,@DZZSPM_MC,@KSSBNY,@JSSBNY,@HDSL,@YNSE,@JYXMDM,@JYXMDM_MC,@SBRQ)";
                                SQLiteParameter[] para = {
                                                     new SQLiteParameter("NSRSBM",NSRSBM),
                                                     new SQLiteParameter("ZSXMDM",ZSXMDM),
                                                     new SQLiteParameter("ZSXMDM_MC",ZSXMDM_MC),
                                                     new SQLiteParameter("ZSPMDM",ZSPMDM),
                                                     new SQLiteParameter("ZSPMDM_MC",ZSPMDM_MC),
                                                     new SQLiteParameter("DZZSXMDM",DZZSXMDM),
                                                     new SQLiteParameter("DZZSXMDM_MC",DZZSXMDM_MC),
                                                     new SQLiteParameter("DZZSPM",DZZSPM),
                                                     new SQLiteParameter("DZZSPM_MC",DZZSPM_MC),
                                                     KSSBNY.Length>0?new SQLiteParameter("KSSBNY",KSSBNY):new SQLiteParameter("KSSBNY",DBNull.Value),
                                                     JSSBNY.Length>0?new SQLiteParameter("JSSBNY",JSSBNY):new SQLiteParameter("JSSBNY",DBNull.Value),
                                                     HDSL.Length>0?new SQLiteParameter("HDSL",HDSL):new SQLiteParameter("HDSL",DBNull.Value ),
                                                     YNSE.Length>0?new SQLiteParameter("YNSE",YNSE):new SQLiteParameter("YNSE",DBNull.Value ),
                                                     new SQLiteParameter("JYXMDM",JYXMDM),
                                                     new SQLiteParameter("JYXMDM_MC",JYXMDM_MC),
                                                     new SQLiteParameter("SBRQ", DateTime.Now.ToString("yyyyMM")),
                                                     };
                                SQLiteHelp.CreateSQLiteHelp().ExecuteNonQueryByParam(insertSql, para);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        error = "核定数据读取失败！";
                    }
                }
            }
        }
        /// <summary>
        /// Upserts the single taxpayer record in the XML file at s into NSRXX, keyed by the file's
        /// NSRSBM. All 48 fields are read first, then one of two parameter arrays is built, and one
        /// ExecuteNonQueryByParam after the branch runs whichever statement was chosen.
        /// </summary>
        private void getNSRXX(string s, string filename, string nsrsbm, string nsrmc, out string error)
        {
            // Sized for the insert: 48 fields plus LRSJ, XGSJ, LRRY and SBRQ make 52. The update
            // branch replaces it with a 50-slot array. Every slot in either array is filled, so
            // adding a column means resizing the array and renumbering the indices after it.
            SQLiteParameter[] para = new SQLiteParameter[52];
            string sql = "";
            error = "";
            XmlDocument doc = new XmlDocument();
            // Load is outside the try, so an unreadable file throws to the caller rather than
            // setting error.
            doc.Load(s);
            XmlNode root = doc.DocumentElement;
            if (root == null)
            {
                error = "核定数据读取失败！";
            }
            else
            {
                try
                {
                    //NSRNM,NSRSBM,NSRMC,NSRJC,ZZJGDM,ZZJGDM_MC,DJLXDM,DJLXDM_MC,DJZTDM,DJZTDM_MC,ZCLXDM,ZCLXDM_MC,LSGXDM,LSGXDM_MC,
                    //GMJJHYDM,GMJJHYDM_MC,DKDJBZ,WTDZBZ,KGLXDM,KGLXDM_MC,DLJNLZSBZ,DLJNLZSBZ_MC,ZDSYBZ,ZDSYBZ_MC,GLJGDM,GLJGDM_MC,
                    //ZZSNSLXDM,ZZSNSLXDM_MC,FJWZBZ,FJWZBZ_MC,YSFPZKDKBZ,YSFPZKDKBZ_MC,CWBBDM,CWBBDM_MC,ZDHLXDM,ZDHLXDM_MC,ZZSQYLBDM,
                    //ZZSQYLBDM_MC,FRXM,ZCDZ,JYDZ,BCSJHYBZ,JYFW,HZNSQYLB,CYQYLB,KDQSSZHBZ,JDYJBL,BSQQNMYBZ,LRSJ,XGSJ,LRRY

                    string NSRNM, NSRSBM, NSRMC, NSRJC, ZZJGDM, ZZJGDM_MC, DJLXDM, DJLXDM_MC, DJZTDM, DJZTDM_MC, ZCLXDM, ZCLXDM_MC,
                        LSGXDM, LSGXDM_MC, GMJJHYDM, GMJJHYDM_MC, DKDJBZ, WTDZBZ, KGLXDM, KGLXDM_MC, DLJNLZSBZ, DLJNLZSBZ_MC, ZDSYBZ,
                        ZDSYBZ_MC, GLJGDM, GLJGDM_MC, ZZSNSLXDM, ZZSNSLXDM_MC, FJWZBZ, FJWZBZ_MC, YSFPZKDKBZ, YSFPZKDKBZ_MC, CWBBDM,
                        CWBBDM_MC, ZDHLXDM, ZDHLXDM_MC, ZZSQYLBDM, ZZSQYLBDM_MC, FRXM, ZCDZ, JYDZ, BCSJHYBZ, JYFW, HZNSQYLB, CYQYLB,
                        KDQSSZHBZ, JDYJBL, BSQQNMYBZ;
                    // Any missing element makes InnerText throw and the catch sets the failure
                    // message before anything is written.
                    NSRNM = root.SelectSingleNode("NSRNM").InnerText;
                    NSRSBM = root.SelectSingleNode("NSRSBM").InnerText;
                    NSRMC = root.SelectSingleNode("NSRMC").InnerText;
                    NSRJC = root.SelectSingleNode("NSRJC").InnerText;
                    ZZJGDM = root.SelectSingleNode("ZZJGDM").InnerText;
                    ZZJGDM_MC = root.SelectSingleNode("ZZJGDM_MC").InnerText;
                    DJLXDM = root.SelectSingleNode("DJLXDM").InnerText;
                    DJLXDM_MC = root.SelectSingleNode("DJLXDM_MC").InnerText;
                    DJZTDM = root.SelectSingleNode("DJZTDM").InnerText;
                    DJZTDM_MC = root.SelectSingleNode("DJZTDM_MC").InnerText;
                    ZCLXDM = root.SelectSingleNode("ZCLXDM").InnerText;
                    ZCLXDM_MC = root.SelectSingleNode("ZCLXDM_MC").InnerText;
                    LSGXDM = root.SelectSingleNode("LSGXDM").InnerText;
                    LSGXDM_MC = root.SelectSingleNode("LSGXDM_MC").InnerText;
                    GMJJHYDM = root.SelectSingleNode("GMJJHYDM").InnerText;
                    GMJJHYDM_MC = root.SelectSingleNode("GMJJHYDM_MC").InnerText;
                    DKDJBZ = root.SelectSingleNode("DKDJBZ").InnerText;
                    WTDZBZ = root.SelectSingleNode("WTDZBZ").InnerText;
                    // KGLXDM is the only field here that is trimmed.
                    KGLXDM = root.SelectSingleNode("KGLXDM").InnerText.Trim();
                    KGLXDM_MC = root.SelectSingleNode("KGLXDM_MC ").InnerText;
                    DLJNLZSBZ = root.SelectSingleNode("DLJNLZSBZ").InnerText;
                    DLJNLZSBZ_MC = root.SelectSingleNode("DLJNLZSBZ_MC ").InnerText;
                    ZDSYBZ = root.SelectSingleNode("ZDSYBZ").InnerText;
                    ZDSYBZ_MC = root.SelectSingleNode("ZDSYBZ_MC").InnerText;
                    GLJGDM = root.SelectSingleNode("GLJGDM").InnerText;
                    GLJGDM_MC = root.SelectSingleNode("GLJGDM_MC").InnerText;
                    ZZSNSLXDM = root.SelectSingleNode("ZZSNSLXDM").InnerText;
                    ZZSNSLXDM_MC = root.SelectSingleNode("ZZSNSLXDM_MC").InnerText;
                    FJWZBZ = root.SelectSingleNode("FJWZBZ").InnerText;
                    FJWZBZ_MC = root.SelectSingleNode("FJWZBZ_MC").InnerText;
                    YSFPZKDKBZ = root.SelectSingleNode("YSFPZKDKBZ").InnerText;
                    YSFPZKDKBZ_MC = root.SelectSingleNode("YSFPZKDKBZ_MC").InnerText;
                    CWBBDM = root.SelectSingleNode("CWBBDM").InnerText;
                    CWBBDM_MC = root.SelectSingleNode("CWBBDM_MC").InnerText;
                    ZDHLXDM = root.SelectSingleNode("ZDHLXDM").InnerText;
                    ZDHLXDM_MC = root.SelectSingleNode("ZDHLXDM_MC").InnerText;
                    ZZSQYLBDM = root.SelectSingleNode("ZZSQYLBDM").InnerText;
                    ZZSQYLBDM_MC = root.SelectSingleNode("ZZSQYLBDM_MC").InnerText;
                    FRXM = root.SelectSingleNode("FRXM").InnerText;
                    ZCDZ = root.SelectSingleNode("ZCDZ").InnerText;
                    JYDZ = root.SelectSingleNode("JYDZ").InnerText;
                    BCSJHYBZ = root.SelectSingleNode("BCSJHYBZ").InnerText;
                    JYFW = root.SelectSingleNode("JYFW").InnerText;
                    HZNSQYLB = root.SelectSingleNode("HZNSQYLB").InnerText;
                    CYQYLB = root.SelectSingleNode("CYQYLB").InnerText;
                    KDQSSZHBZ = root.SelectSingleNode("KDQSSZHBZ").InnerText;
                    JDYJBL = root.SelectSingleNode("JDYJBL").InnerText;
                    BSQQNMYBZ = root.SelectSingleNode("BSQQNMYBZ").InnerText;
                    // The existence query on nsrsbm picks the update or insert statement; both are
                    // run by the same call below.
                    sql = "select * from NSRXX where nsrsbm='" + NSRSBM + "'";
                    DataTable dt = SQLiteHelp.CreateSQLiteHelp().getTableBySql(sql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // The update changes NSRNM and all descriptive fields, refreshes XGSJ and
                        // LRRY, and leaves LRSJ and SBRQ as first inserted.
                        sql = @"update NSRXX set NSRNM=@NSRNM,NSRMC=@NSRMC,NSRJC=@NSRJC,ZZJGDM=@ZZJGDM,ZZJGDM_MC=@ZZJGDM_MC,DJLXDM=@DJLXDM,DJLXDM_MC=@DJLXDM_MC,DJZTDM=@DJZTDM,DJZTDM_MC=@DJZTDM_MC,ZCLXDM=@ZCLXDM,ZCLXDM_MC=@ZCLXDM_MC,LSGXDM=@LSGXDM,LSGXDM_MC=@LSGXDM_MC,
                                                                      GMJJHYDM=@GMJJHYDM,GMJJHYDM_MC=@GMJJHYDM_MC,DKDJBZ=@DKDJBZ,WTDZBZ=@WTDZBZ,KGLXDM=@KGLXDM,KGLXDM_MC=@KGLXDM_MC,DLJNLZSBZ=@DLJNLZSBZ,DLJNLZSBZ_MC=@DLJNLZSBZ_MC,ZDSYBZ=@ZDSYBZ,ZDSYBZ_MC=@ZDSYBZ_MC,GLJGDM=@GLJGDM,GLJGDM_MC=@GLJGDM_MC,
                                                                      ZZSNSLXDM=@ZZSNSLXDM,ZZSNSLXDM_MC=@ZZSNSLXDM_MC,FJWZBZ=@FJWZBZ,FJWZBZ_MC=@FJWZBZ_MC,YSFPZKDKBZ=@YSFPZKDKBZ,YSFPZKDKBZ_MC=@YSFPZKDKBZ_MC,CWBBDM=@CWBBDM,CWBBDM_MC=@CWBBDM_MC,ZDHLXDM=@ZDHLXDM,ZDHLXDM_MC=@ZDHLXDM_MC,ZZSQYLBDM=@ZZSQYLBDM,
                                                                      ZZSQYLBDM_MC=@ZZSQYLBDM_MC,FRXM=@FRXM,ZCDZ=@ZCDZ,JYDZ=@JYDZ,BCSJHYBZ=@BCSJHYBZ,JYFW=@JYFW,HZNSQYLB=@HZNSQYLB,CYQYLB=@CYQYLB,KDQSSZHBZ=@KDQSSZHBZ,JDYJBL=@JDYJBL,BSQQNMYBZ=@BSQQNMYBZ,XGSJ=@XGSJ,LRRY=@LRRY where NSRSBM=@NSRSBM
                                                                ";
                        // 50 slots: indices 0 to 46 hold the 47 SET fields other than NSRSBM, 47
                        // is XGSJ, 48 is LRRY, and 49 is NSRSBM for the WHERE clause.
                        para = new SQLiteParameter[50];
                        para[0] = new SQLiteParameter("NSRNM", NSRNM);
                        para[1] = new SQLiteParameter("NSRMC", NSRMC);
                        para[2] = new SQLiteParameter("NSRJC", NSRJC);
                        para[3] = new SQLiteParameter("ZZJGDM", ZZJGDM);
                        para[4] = new SQLiteParameter("ZZJGDM_MC", ZZJGDM_MC);
                        para[5] = new SQLiteParameter("DJLXDM", DJLXDM);
                        para[6] = new SQLiteParameter("DJLXDM_MC", DJLXDM_MC);
                        para[7] = new SQLiteParameter("DJZTDM", DJZTDM);
                        para[8] = new SQLiteParameter("DJZTDM_MC", DJZTDM_MC);
                        para[9] = new SQLiteParameter("ZCLXDM", ZCLXDM);
                        para[10] = new SQLiteParameter("ZCLXDM_MC", ZCLXDM_MC);
                        para[11] = new SQLiteParameter("LSGXDM", LSGXDM);
                        para[12] = new SQLiteParameter("LSGXDM_MC", LSGXDM_MC);
                        para[13] = new SQLiteParameter("GMJJHYDM", GMJJHYDM);
                        para[14] = new SQLiteParameter("GMJJHYDM_MC", GMJJHYDM_MC);
                        para[15] = new SQLiteParameter("DKDJBZ", DKDJBZ);
                        para[16] = new SQLiteParameter("WTDZBZ", WTDZBZ);
                        para[17] = new SQLiteParameter("KGLXDM", KGLXDM);
                        para[18] = new SQLiteParameter("KGLXDM_MC", KGLXDM_MC);
                        para[19] = new SQLiteParameter("DLJNLZSBZ", DLJNLZSBZ);
                        para[20] = new SQLiteParameter("DLJNLZSBZ_MC", DLJNLZSBZ_MC);
                        para[21] = new SQLiteParameter("ZDSYBZ", ZDSYBZ);
                        para[22] = new SQLiteParameter("ZDSYBZ_MC", ZDSYBZ_MC);
                        para[23] = new SQLiteParameter("GLJGDM", GLJGDM);
                        para[24] = new SQLiteParameter("GLJGDM_MC", GLJGDM_MC);
                        para[25] = new SQLiteParameter("ZZSNSLXDM", ZZSNSLXDM);
                        para[26] = new SQLiteParameter("ZZSNSLXDM_MC", ZZSNSLXDM_MC);
                        para[27] = new SQLiteParameter("FJWZBZ", FJWZBZ);
                        para[28] = new SQLiteParameter("FJWZBZ_MC", FJWZBZ_MC);
                        para[29] = new SQLiteParameter("YSFPZKDKBZ", YSFPZKDKBZ);
                        para[30] = new SQLiteParameter("YSFPZKDKBZ_MC", YSFPZKDKBZ_MC);
                        para[31] = new SQLiteParameter("CWBBDM", CWBBDM);
                        para[32] = new SQLiteParameter("CWBBDM_MC", CWBBDM_MC);
                        para[33] = new SQLiteParameter("ZDHLXDM", ZDHLXDM);
                        para[34] = new SQLiteParameter("ZDHLXDM_MC", ZDHLXDM_MC);
                        para[35] = new SQLiteParameter("ZZSQYLBDM", ZZSQYLBDM);
                        para[36] = new SQLiteParameter("ZZSQYLBDM_MC", ZZSQYLBDM_MC);
                        para[37] = new SQLiteParameter("FRXM", FRXM);
                        para[38] = new SQLiteParameter("ZCDZ", ZCDZ);
                        para[39] = new SQLiteParameter("JYDZ", JYDZ);
                        para[40] = new SQLiteParameter("BCSJHYBZ", BCSJHYBZ);
                        para[41] = new SQLiteParameter("JYFW", JYFW);
                        para[42] = new SQLiteParameter("HZNSQYLB", HZNSQYLB);
                        para[43] = new SQLiteParameter("CYQYLB", CYQYLB);
                        para[44] = new SQLiteParameter("KDQSSZHBZ", KDQSSZHBZ);
                        para[45] = new SQLiteParameter("JDYJBL", JDYJBL);
                        para[46] = new SQLiteParameter("BSQQNMYBZ", BSQQNMYBZ);
                        // The 's' format gives culture-independent sortable text of the form
                        // yyyy-MM-ddTHH:mm:ss.
                        para[47] = new SQLiteParameter("XGSJ", DateTime.Now.ToString("s"));
                        para[48] = new SQLiteParameter("LRRY", nsrmc != "" ? nsrmc : "");
                        para[49] = new SQLiteParameter("NSRSBM", NSRSBM);
                    }
                    else
                    {
                        sql = @"insert into NSRXX(NSRNM,NSRSBM,NSRMC,NSRJC,ZZJGDM,ZZJGDM_MC,DJLXDM,DJLXDM_MC,DJZTDM,DJZTDM_MC,ZCLXDM,ZCLXDM_MC,LSGXDM,LSGXDM_MC,GMJJHYDM,GMJJHYDM_MC,DKDJBZ,WTDZBZ,KGLXDM,KGLXDM_MC,DLJNLZSBZ,DLJNLZSBZ_MC,ZDSYBZ,ZDSYBZ_MC,GLJGDM,GLJGDM_MC,ZZSNSLXDM,ZZSNSLXDM_MC,FJWZBZ,FJWZBZ_MC,YSFPZKDKBZ,YSFPZKDKBZ_MC,CWBBDM,CWBBDM_MC,ZDHLXDM,ZDHLXDM_MC,ZZSQYLBDM,ZZSQYLBDM_MC,FRXM,ZCDZ,JYDZ,BCSJHYBZ,JYFW,HZNSQYLB,CYQYLB,KDQSSZHBZ,JDYJBL,BSQQNMYBZ,LRSJ,XGSJ,LRRY,SBRQ)
                                                                 values(@NSRNM,@NSRSBM,@NSRMC,@NSRJC,@ZZJGDM,@ZZJGDM_MC,@DJLXDM,@DJLXDM_MC,@DJZTDM,@DJZTDM_MC,@ZCLXDM,@ZCLXDM_MC,@LSGXDM,@LSGXDM_MC,@GMJJHYDM,@GMJJHYDM_MC,@DKDJBZ,@WTDZBZ,@KGLXDM,@KGLXDM_MC,@DLJNLZSBZ,@DLJNLZSBZ_MC,@ZDSYBZ,@ZDSYBZ_MC,@GLJGDM,@GLJGDM_MC,@ZZSNSLXDM,@ZZSNSLXDM_MC,@FJWZBZ,@FJWZBZ_MC,@YSFPZKDKBZ,@YSFPZKDKBZ_MC,@CWBBDM,@CWBBDM_MC,@ZDHLXDM,@ZDHLXDM_MC,@ZZSQYLBDM,@ZZSQYLBDM_MC,@FRXM,@ZCDZ,@JYDZ,@BCSJHYBZ,@JYFW,@HZNSQYLB,@CYQYLB,@KDQSSZHBZ,@JDYJBL,@BSQQNMYBZ,@LRSJ,@XGSJ,@LRRY,@SBRQ)";
                        // Indices 0 to 47 follow the insert column order, with NSRSBM at 1;
                        // binding is by name, so the order matters only for keeping the count
                        // right.
                        para[0] = new SQLiteParameter("NSRNM", NSRNM);
                        para[1] = new SQLiteParameter("NSRSBM", NSRSBM);
                        para[2] = new SQLiteParameter("NSRMC", NSRMC);
                        para[3] = new SQLiteParameter("NSRJC", NSRJC);
                        para[4] = new SQLiteParameter("ZZJGDM", ZZJGDM);
                        para[5] = new SQLiteParameter("ZZJGDM_MC", ZZJGDM_MC);
                        para[6] = new SQLiteParameter("DJLXDM", DJLXDM);
                        para[7] = new SQLiteParameter("DJLXDM_MC", DJLXDM_MC);
                        para[8] = new SQLiteParameter("DJZTDM", DJZTDM);
                        para[9] = new SQLiteParameter("DJZTDM_MC", DJZTDM_MC);
                        para[10] = new SQLiteParameter("ZCLXDM", ZCLXDM);
                        para[11] = new SQLiteParameter("ZCLXDM_MC", ZCLXDM_MC);
                        para[12] = new SQLiteParameter("LSGXDM", LSGXDM);
                        para[13] = new SQLiteParameter("LSGXDM_MC", LSGXDM_MC);
                        para[14] = new SQLiteParameter("GMJJHYDM", GMJJHYDM);
                        para[15] = new SQLiteParameter("GMJJHYDM_MC", GMJJHYDM_MC);
                        para[16] = new SQLiteParameter("DKDJBZ", DKDJBZ);
                        para[17] = new SQLiteParameter("WTDZBZ", WTDZBZ);
                        para[18] = new SQLiteParameter("KGLXDM", KGLXDM);
                        para[19] = new SQLiteParameter("KGLXDM_MC", KGLXDM_MC);
                        para[20] = new SQLiteParameter("DLJNLZSBZ", DLJNLZSBZ);
                        para[21] = new SQLiteParameter("DLJNLZSBZ_MC", DLJNLZSBZ_MC);
                        para[22] = new SQLiteParameter("ZDSYBZ", ZDSYBZ);
                        para[23] = new SQLiteParameter("ZDSYBZ_MC", ZDSYBZ_MC);
                        para[24] = new SQLiteParameter("GLJGDM", GLJGDM);
                        para[25] = new SQLiteParameter("GLJGDM_MC", GLJGDM_MC);
                        para[26] = new SQLiteParameter("ZZSNSLXDM", ZZSNSLXDM);
                        para[27] = new SQLiteParameter("ZZSNSLXDM_MC", ZZSNSLXDM_MC);
                        para[28] = new SQLiteParameter("FJWZBZ", FJWZBZ);
                        para[29] = new SQLiteParameter("FJWZBZ_MC", FJWZBZ_MC);
                        para[30] = new SQLiteParameter("YSFPZKDKBZ", YSFPZKDKBZ);
                        para[31] = new SQLiteParameter("YSFPZKDKBZ_MC", YSFPZKDKBZ_MC);
                        para[32] = new SQLiteParameter("CWBBDM", CWBBDM);
                        para[33] = new SQLiteParameter("CWBBDM_MC", CWBBDM_MC);
                        para[34] = new SQLiteParameter("ZDHLXDM", ZDHLXDM);
                        para[35] = new SQLiteParameter("ZDHLXDM_MC", ZDHLXDM_MC);
                        para[36] = new SQLiteParameter("ZZSQYLBDM", ZZSQYLBDM);
                        para[37] = new SQLiteParameter("ZZSQYLBDM_MC", ZZSQYLBDM_MC);
                        para[38] = new SQLiteParameter("FRXM", FRXM);
                        para[39] = new SQLiteParameter("ZCDZ", ZCDZ);
                        para[40] = new SQLiteParameter("JYDZ", JYDZ);
                        para[41] = new SQLiteParameter("BCSJHYBZ", BCSJHYBZ);
                        para[42] = new SQLiteParameter("JYFW", JYFW);
                        para[43] = new SQLiteParameter("HZNSQYLB", HZNSQYLB);
                        para[44] = new SQLiteParameter("CYQYLB", CYQYLB);
                        para[45] = new SQLiteParameter("KDQSSZHBZ", KDQSSZHBZ);
                        para[46] = new SQLiteParameter("JDYJBL", JDYJBL);
                        para[47] = new SQLiteParameter("BSQQNMYBZ", BSQQNMYBZ);
                        // LRSJ and XGSJ are formatted separately from the same clock and can
                        // differ if the second ticks between the two calls.
                        para[48] = new SQLiteParameter("LRSJ", DateTime.Now.ToString("s"));
                        para[49] = new SQLiteParameter("XGSJ", DateTime.Now.ToString("s"));
                        para[50] = new SQLiteParameter("LRRY", nsrmc != "" ? nsrmc : "");
                        // SBRQ holds the current year and month as yyyyMM, the same format the
                        // other upserts use.
                        para[51] = new SQLiteParameter("SBRQ", DateTime.Now.ToString("yyyyMM"));
                    }
                    // One execution serves both branches; an exception from it is caught below and
                    // reported with the same message as a read failure.
                    SQLiteHelp.CreateSQLiteHelp().ExecuteNonQueryByParam(sql, para);
                }
                catch (Exception)
                {
                    error = "核定数据读取失败！";
                }
            }
        }
    }
}
