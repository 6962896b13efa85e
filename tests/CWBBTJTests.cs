using System;
using System.Collections;
using System.IO;
using System.Linq;
using DORMELIA.NSRTJ.CWBB;
using DORMELIA.NSRTJ.SqlLite;
using Xunit;

namespace EnterpriseApplications.Tests
{
    // Runs CWBBTJ on test.dll made from cwbb.sql and on the eTax@SH stand-in of stubs/etax, copied beside the tests.
    public class CWBBTJTests
    {
        const string Nsr = "310101000000001";
        static readonly string Dir = TestHost.Dir;
        readonly SQLiteHelp db = SQLiteHelp.CreateSQLiteHelp();

        public CWBBTJTests()
        {
            // The schema script runs only while BBPZ_ZB is missing, so configuration it seeds
            // stays in test.dll across tests; the deletes below clear only collected data and the
            // system setting.
            if (db.getTableBySql("select name from sqlite_master where name='BBPZ_ZB'").Rows.Count == 0)
                db.ExecuteQuery(File.ReadAllText(Dir + "cwbb.sql"));
            db.ExecutePrc(new ArrayList { "delete from BBDR_XXB", "delete from BBSJ_XXB", "delete from t_pz_xtcs" });
            // Tests start without the registry key, so each one that needs the folder has to
            // register it itself.
            TestHost.DeleteSoftware("eTax@SH");
        }

        static void RegisterETax() => TestHost.SetSoftware("eTax@SH", "Path", Dir + "etax/");

        static string Collect(string ssny = "202611")
        {
            // The out error carries the messages; an empty string means collection succeeded.
            new CWBBTJ().SJCJ(Nsr, "示例公司", ssny, out string error);
            return error;
        }

        string Count(string table) => db.getTableBySql("select count(*) from " + table).Rows[0][0].ToString();

        [Fact]
        public void CollectsSentAndToSendFilesFromTheRegistryFolderAndARerunReplacesThem()
        {
            RegisterETax();
            Assert.Equal("", Collect());

            var reports = db.getTableBySql("select SSQQ, SSQZ, BB_DM, BB_MC from BBDR_XXB order by SSQQ");
            Assert.Equal("20261101 20261130 ZCFZB 资产负债表|20261201 20261231 ZCFZB 资产负债表",
                string.Join("|", reports.Rows.Cast<System.Data.DataRow>().Select(r => string.Join(" ", r.ItemArray))));
            // Twelve figure rows over the two collected periods.
            Assert.Equal("12", Count("BBSJ_XXB"));
            var closing = db.getTableBySql("select JZ_VALUE, JZ_MC from BBSJ_XXB where SSQQ=20261201 and HC='3' and ZDBZ=2");
            Assert.Equal(800.25m, Convert.ToDecimal(closing.Rows[0][0]));
            Assert.Equal("所有者权益合计", closing.Rows[0][1]);

            // The counts below stay at 2 and 12, so a rerun replaces the period's rows rather than
            // adding to them.
            Assert.Equal("", Collect());
            Assert.Equal("2", Count("BBDR_XXB"));
            Assert.Equal("12", Count("BBSJ_XXB"));
        }

        [Fact]
        public void CollectsFromTheSystemSettingWithoutTheRegistryKey_AndSaysSoWhenNoFolderIsFound()
        {
            // With neither the registry key nor the setting, collection returns this message and
            // writes nothing.
            Assert.Contains("是否已经安装eTax@SH", Collect());
            Assert.Equal("0", Count("BBSJ_XXB"));

            // The t_pz_xtcs setting names the group folder directly and is enough without the
            // registry key.
            db.ExecuteQuery("insert into t_pz_xtcs values ('" + Dir + "etax/DefaultGroup/')");
            Assert.Equal("", Collect());
            Assert.Equal("12", Count("BBSJ_XXB"));
        }

        [Fact]
        public void SaysWhatWasNotCollected_NoSentFilesOfThePeriodOrNoSubReportConfigured()
        {
            RegisterETax();
            // 202610 has no sent files, so nothing is collected.
            Assert.Equal("未找到历史数据!", Collect("202610"));

            // A JCDL matching no check-item group leaves no sub-report configuration; the message
            // is expected twice.
            db.ExecuteQuery("update BBPZ_FB set JCDL='none'");
            try
            {
                Assert.Equal("没有找到附表配置数据！没有找到附表配置数据！", Collect());
            }
            finally
            {
                // The schema is not reloaded while BBPZ_ZB exists, so the group must be put back
                // here.
                db.ExecuteQuery("update BBPZ_FB set JCDL='gn001'");
            }
        }

        [Fact]
        public void ListsTheCollectedReportsAndThoseNotCollected()
        {
            RegisterETax();
            Collect();
            var cwbb = new CWBBTJ();

            Hashtable collected = cwbb.getYCJBB(Nsr, "202611");
            Assert.Equal("资产负债表", Assert.Single(collected.Keys.Cast<string>().Select(k => collected[k])));
            Assert.Empty(cwbb.getYCJBB(Nsr, "202610"));

            var wanted = new Hashtable { { "ZCFZB", "资产负债表" }, { "LRB", "利润表" } };
            // Only the wanted reports not collected for the period come back.
            Hashtable missing = cwbb.getWCJSJ(Nsr, "202611", wanted);
            Assert.Equal("LRB", Assert.Single(missing.Keys.Cast<string>()));
        }

        [Fact]
        public void NamesTheCheckItemsOfTheCollectedReports()
        {
            RegisterETax();
            Collect();

            Hashtable items = new CWBBTJ().getJCMX("gn001", Nsr, "202611");
            Assert.Equal("资产负债表中的[资产总计=负债合计+所有者权益合计]", Assert.Single(items.Values.Cast<string>()));
            // Keys join two numbers and the report code with "|".
            Assert.Equal("1|1|ZCFZB", items.Keys.Cast<string>().Single());
        }

        [Fact]
        public void ReportsTheUnbalancedClosingFigureOnly_AndNothingWithoutTheYearsTolerance()
        {
            RegisterETax();
            Collect();
            var cwbb = new CWBBTJ();

            var error = Assert.Single(cwbb.vaildate("202611", "gn001", Nsr));
            Assert.Equal("资产负债表|资产总计=负债合计+所有者权益合计(期末数)|100|值为100出现异常",
                string.Join("|", error.BbMc, error.JcxMc, error.JcxVal, error.ErrMsg));
            // 1300 - 500 - 700 leaves 100, outside the year's 0.01 tolerance, so 100 is reported.
            Assert.Equal("计算关系=行次(1){值:1300}-行次(2){值:500}-行次(3){值:700}", error.CwYy);
            Assert.Empty(cwbb.vaildate("202612", "gn001", Nsr));

            // With no tolerance row for the year, vaildate reports nothing at all.
            db.ExecuteQuery("delete from bbpz_ce");
            try
            {
                Assert.Empty(cwbb.vaildate("202611", "gn001", Nsr));
            }
            finally
            {
                // Restores the 2026 tolerance of 0.01 the other tests rely on.
                db.ExecuteQuery("insert into bbpz_ce values (2026, 0.01)");
            }
        }
    }
}
