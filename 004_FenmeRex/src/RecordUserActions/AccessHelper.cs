/*
 * Wraps access to an Access file named mission.mdb through OLE DB. accessExists checks a directory
 * for that file and, when it is found, writes a Jet 4.0 connection string into its ref argument.
 * Callers pass AccessHelper.Conn by ref, so that check must fill the shared field before
 * ExecuteNonQuery or GetDataTable runs, since both read Conn. Each query opens its own connection
 * and releases it when done.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using System.IO; 

namespace FenmeRex.RecordUserActions
{ 
    public class AccessHelper
    {
        /// <summary>
        /// Shared connection string, empty until accessExists finds the file and assigns it through
        /// its ref parameter.
        /// </summary>
        public static string Conn = ""; 

        //判断zrrs是否安装并查找access存放位置
        public static bool accessExists(ref string conn, string zrrsDirectory)
        {
            bool flag = false;

            // An empty directory returns false without assigning conn, so any earlier value of
            // Conn stays in use.
            if (!zrrsDirectory.Equals(string.Empty))
            {
                if (System.IO.File.Exists(zrrsDirectory + Path.DirectorySeparatorChar + "mission.mdb"))
                {
                    flag = true;
                    conn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + zrrsDirectory + "\\mission.mdb;Jet OLEDB:Database Password=<database-password>;";
                }
            }

            return flag;
        }

        public static int ExecuteNonQuery(string sql)
        {
           
            int val = 0;

            OleDbConnection connection = new OleDbConnection(Conn);
            // Open runs before the try, so if opening fails the exception reaches the caller and
            // Close is never reached.
            connection.Open();
            try
            {
                OleDbCommand command = new OleDbCommand(sql, connection);
                // The result is the number of rows affected.
                val = command.ExecuteNonQuery();
            }
            finally
            {
                connection.Close();
            }
            
            return val;
        }

        public static int ExecuteNonQuery(string sql, params OleDbParameter[] parameters)
        {
            int val = 0;

            OleDbConnection connection = new OleDbConnection(Conn);
            connection.Open();
            try
            {
                OleDbCommand command = new OleDbCommand(sql, connection);
                // Calling with no extra arguments passes an empty array, not null, so this only
                // skips an explicit null.
                if (parameters != null)
                {
                    // OLE DB binds parameters by position to the ? markers, so their order must
                    // match the SQL text.
                    command.Parameters.AddRange(parameters);
                }
                val = command.ExecuteNonQuery();
            }
            finally
            {
                connection.Close();
            }

            return val;
        }


        public static System.Data.DataTable GetDataTable(string sql)
        {
            // The adapter opens and closes its own connection around Fill, so no explicit Open is
            // needed.
            OleDbDataAdapter adapter = new OleDbDataAdapter(sql, Conn);
            System.Data.DataTable dataTable = new System.Data.DataTable();

            try
            {
                adapter.Fill(dataTable);

                return dataTable;
            }
            catch (Exception e1)
            {
                // Any Fill failure goes on to the caller.
                throw e1;
            }                 
        }
    }
}
