using System.Collections;
using System.Data.SQLite;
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
            Assert.Equal(3, db.ExecuteQuery("update t_help set mc = mc || 'x'"));

            var dt = db.getTableBySql("select mc from t_help order by id");
            Assert.Equal(new[] { "ax", "bx", "cx" }, new[] { dt.Rows[0][0], dt.Rows[1][0], dt.Rows[2][0] });
            Assert.Equal(0, db.getTableBySql("select * from no_such_table").Rows.Count);
            Assert.True(System.IO.File.Exists(dir + "test.dll"));
        }
    }
}
