/*
 * Wraps SQLite access behind IDBHelp: each call builds a connection string from setConStr, opens a
 * fresh connection, runs raw SQL text and closes the connection when done. Queries fill a
 * DataTable, non-query calls return affected row counts, ExecutePrc runs a batch of statements in
 * one transaction, and ExecuteNonQueryByParam binds parameters through PrepareCommand. Callers get
 * the single shared instance through CreateSQLiteHelp, because the constructor is private. Most
 * methods catch errors and return an empty, zero or false result instead of throwing.
 */
using DORMELIA.NSRTJ.Base;
using System;
using System.Collections;
using System.Data;
using System.Data.SQLite;

namespace DORMELIA.NSRTJ.SqlLite

{
    public class SQLiteHelp : IDBHelp
    {
        public static SQLiteHelp _SQLiteHelp = null;

        private SQLiteHelp()
        { }

        /// <summary>
        /// Creates the instance on the first call and returns that same object afterwards. The
        /// instance holds no connection, so sharing it shares only the methods.
        /// </summary>
        public static SQLiteHelp CreateSQLiteHelp()
        {
            if (_SQLiteHelp == null)
            {
                _SQLiteHelp = new SQLiteHelp();
            }
            return _SQLiteHelp;
        }

        #region 打开数据库连接

        /// <summary>
        /// Opens a new connection on each call. If opening raises a SQLiteException, it returns
        /// null, which getTableBySql and ExecuteQuery check before use.
        /// </summary>
        private SQLiteConnection getConnection()
        {
            try
            {
                SQLiteConnection conn = new SQLiteConnection(setConStr());
                conn.Open();
                return conn;
            }
            catch (SQLiteException)
            {
                return null;
            }
        }


        #endregion

        #region 查询

        /// <summary>
        /// 使用SQL语句查询数据库,返回DataTable
        /// </summary>
        public DataTable getTableBySql(string sql)
        {
            // The table is created before the try, so every exit path returns a table. It is empty
            // when the connection could not be opened.
            DataTable dt = new DataTable();

            try
            {
                // The using statement accepts a null connection, which then falls through to the
                // else branch. Otherwise the connection is disposed after the table is filled.
                using (SQLiteConnection conn = getConnection())
                if (conn != null)
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(conn)) //建立Command对象
                    {
                        cmd.CommandText = sql; //指定SQL语句为CommandText属性
                        using (SQLiteDataAdapter sda = new SQLiteDataAdapter(cmd)) //建立数据适配器
                            sda.Fill(dt); //将数据填充到DataTable中
                    }
                    return dt;
                }
                else
                {
                    return dt;
                }
            }
            catch (SQLiteException)
            {
                return dt;
            }
        }
        #endregion

        #region 执行数据库

        /// <summary>
        /// 执行查询，操作。。。返回执行的记录数
        /// 修改，删除，插入语句
        /// </summary>
        ///<parameter>string sql</parameter>
        public int ExecuteQuery(string sql)
        {
            // Stays 0 when the connection is null or any exception occurs, so a failure looks the
            // same as a statement that changed no rows.
            int count = 0;
            try
            {
                using (SQLiteConnection conn = getConnection())
                if (conn != null)
                {
                    using (SQLiteCommand sc = new SQLiteCommand(conn))
                    {
                        sc.CommandText = sql;
                        // Returns the number of rows changed, for example 3 for an UPDATE that
                        // matches three rows.
                        count = sc.ExecuteNonQuery();
                    }
                }
                return count;
            }
            catch (Exception)
            {
                return count;
            }
        }

        #endregion

        #region 执行带事务的存储过程

        /// <summary>
        /// 执行带事务的存储过程
        /// </summary>
        public bool ExecutePrc(ArrayList list)
        {
            // Opens its own connection instead of calling getConnection. A failure to open
            // therefore throws out of the method rather than returning false.
            SQLiteConnection conn = new SQLiteConnection(setConStr());
            if (conn.State != ConnectionState.Open)
                conn.Open();
            // All statements share one transaction. If the third of five fails, the rollback
            // undoes the first two and the method returns false.
            SQLiteTransaction myTrans = conn.BeginTransaction();
            SQLiteCommand myCmd = conn.CreateCommand();
            myCmd.Transaction = myTrans;
            try
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // Each list element is turned into SQL text through ToString, so the list may
                    // hold any object type.
                    myCmd.CommandText = list[i].ToString();
                    myCmd.CommandType = CommandType.Text;
                    myCmd.ExecuteNonQuery();
                    myCmd.Parameters.Clear();
                }
                myTrans.Commit();
                myCmd.Dispose();
                conn.Close();
                return true;
            }
            catch (Exception)
            {
                myTrans.Rollback();
                myCmd.Dispose();
                conn.Close();
                return false;
            }
        }

        #endregion

        #region 执行带参数的ExecuteNonQuery

        public int ExecuteNonQueryByParam(string cmdText, params SQLiteParameter[] commandParameters)
        {
            // Both the command and the connection are disposed on return, which closes the
            // connection after the row count is read.
            using (SQLiteCommand cmd = new SQLiteCommand())
            using (SQLiteConnection conn = getConnection())
            {
                PrepareCommand(cmd, conn, null, cmdText, commandParameters);
                int val = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                return val;
            }
        }

        private static void PrepareCommand(SQLiteCommand cmd, SQLiteConnection conn, SQLiteTransaction trans, string cmdText, SQLiteParameter[] cmdParms)
        {
            // Opens the connection only when it is not already open. Connections from
            // getConnection arrive already open.
            if (conn.State != ConnectionState.Open)
                conn.Open();
            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            // A transaction is attached only when one is given. ExecuteNonQueryByParam passes
            // null, so its statement runs outside any explicit transaction.
            if (trans != null)
                cmd.Transaction = trans;
            cmd.CommandType = CommandType.Text;
            // A null parameter array adds nothing. Otherwise each parameter is added in the order
            // given.
            if (cmdParms != null)
            {
                foreach (SQLiteParameter parm in cmdParms)
                    cmd.Parameters.Add(parm);
            }
        }

        #endregion 执行带参数的ExecuteNonQuery

        #region SQLITE 配置文件

        public string setConStr()
        {
            // Joins the application base directory with the file name test.dll. For example, a
            // base directory of C:\App\ gives Data Source=C:\App\test.dll;Version=3.
            return "Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "test.dll" + ";Version=3";
        }

        #endregion SQLITE 配置文件
    }
}
