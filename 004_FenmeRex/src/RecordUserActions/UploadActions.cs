/*
 * Records one user action in the t_xx_yhxw table of mission.mdb. It fills AccessHelper.Conn
 * through accessExists, reads the logged-in user name from UserInfos.xml, and then inserts a row
 * with the current local time and a flag of '1'. It returns false only when the directory is empty
 * or the database is absent.
 */
using System;
using System.Data.OleDb;
using FenmeRex.SoftWareInfos;

namespace FenmeRex.RecordUserActions
{
    public class UploadActions
    {
        public static bool uploadActionToZrrs(string do1, string do2, string ZRRSDirectory)
        {
            if (ZRRSDirectory.Equals(string.Empty))
            {
                return false;
            }

            if (!AccessHelper.accessExists(ref AccessHelper.Conn, ZRRSDirectory))
            {
                return false;
            }

            // Returns an empty string when no user is marked logged in, and that empty name is
            // still inserted.
            string logUser = GetInfosFromZRRS.getLoggedUser(ZRRSDirectory);
            string sql = "insert into t_xx_yhxw (username,yhxw,czsj,czby,flag) values (?,?,?,?,'1')";
            // The parameters map in order to username, yhxw, czsj and czby, and null inputs become
            // empty strings. The affected-row count is ignored, and a failing insert throws
            // instead of returning false.
            AccessHelper.ExecuteNonQuery(sql,
                new OleDbParameter("?", logUser ?? string.Empty),
                new OleDbParameter("?", do1 ?? string.Empty),
                new OleDbParameter("?", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                new OleDbParameter("?", do2 ?? string.Empty));
        
            return true;
        }
    }
}
