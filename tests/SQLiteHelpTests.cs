using System.Collections;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using DORMELIA.NSRTJ.SqlLite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EnterpriseApplications.Tests
{
    public class SQLiteHelpTests
    {
        [Fact]
        public void RunsStatementsQueriesTransactionsAndParametersOnTestDll()
        {
            string dir = TestHost.Dir;
            SQLiteHelp db = SQLiteHelp.CreateSQLiteHelp();
            db.ExecuteQuery("drop table if exists t_help");
            db.ExecuteQuery("create table t_help(id integer, mc text)");

            Assert.True(db.ExecutePrc(new ArrayList { "insert into t_help values(1,'a')", "insert into t_help values(2,'b')" }));
            Assert.Equal(1, db.ExecuteNonQueryByParam("insert into t_help values(@id,@mc)",
                new SQLiteParameter("id", 3), new SQLiteParameter("mc", "c")));
            // ExecuteQuery returns the rows changed: all three.
            Assert.Equal(3, db.ExecuteQuery("update t_help set mc = mc || 'x'"));

            var dt = db.getTableBySql("select mc from t_help order by id");
            Assert.Equal(new[] { "ax", "bx", "cx" }, new[] { dt.Rows[0][0], dt.Rows[1][0], dt.Rows[2][0] });
            // A failing query yields an empty table instead of throwing.
            Assert.Equal(0, db.getTableBySql("select * from no_such_table").Rows.Count);
            Assert.True(System.IO.File.Exists(dir + "test.dll"));
        }

        [DllImport("libc")]
        static extern int readlink(string path, byte[] buffer, int size);

        // The process's open handles on test.dll, read off /proc/self/fd.
        static int OpenHandles() => Directory.GetFiles("/proc/self/fd").Count(fd =>
        {
            var target = new byte[4096];
            // readlink writes no terminating zero, so only length bytes are decoded.
            int length = readlink(fd, target, target.Length);
            return length > 0 && Encoding.UTF8.GetString(target, 0, length).EndsWith("/test.dll");
        });

        [Fact]
        public void LeavesNoHandleOnTestDllOpen_AndRollsBackAFailingTransaction()
        {
            SQLiteHelp db = SQLiteHelp.CreateSQLiteHelp();
            db.ExecuteQuery("drop table if exists t_help");
            db.ExecuteQuery("create table t_help(id integer primary key)");
            db.getTableBySql("select * from t_help");
            db.getTableBySql("select * from no_such_table");
            db.ExecuteNonQueryByParam("insert into t_help values(@id)", new SQLiteParameter("id", 1));
            // Every call, failing or not, must close its connection to test.dll.
            Assert.Equal(0, OpenHandles());

            // The second insert repeats key 1, so the batch fails and the first insert is rolled
            // back, leaving one row.
            Assert.False(db.ExecutePrc(new ArrayList { "insert into t_help values(2)", "insert into t_help values(1)" }));
            Assert.Equal(0, OpenHandles());
            Assert.Equal(1, db.getTableBySql("select * from t_help").Rows.Count);
        }
    }
}
