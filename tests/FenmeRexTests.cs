using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using FenmeRex.RecordUserActions;
using FenmeRex.SoftWareInfos;
using Xunit;

namespace EnterpriseApplications.Tests
{
    // Runs FenmeRex on a ZRRS folder made from the stand-in of stubs/zrrs, with its registry entries in the scratch registry.
    public class FenmeRexTests : IDisposable
    {
        /// <summary>
        /// A fresh random folder per test instance; Dispose deletes it with everything in it.
        /// </summary>
        readonly string zrrs = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly string etax = TestHost.Dir + "etax/";

        public FenmeRexTests()
        {
            Directory.CreateDirectory(zrrs);
            File.Copy(TestHost.Dir + "zrrs/UserInfos.xml", Path.Combine(zrrs, "UserInfos.xml"));
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(zrrs, "mission.mdb")))
            {
                connection.Open();
                // The placeholder is replaced so that mission.mdb names the etax folder of this
                // run.
                string sql = File.ReadAllText(TestHost.Dir + "zrrs/mission.sql").Replace("@ETAX@", etax);
                new SQLiteCommand(sql, connection).ExecuteNonQuery();
            }
            // The folder is expected back from the winform path under Library.
            TestHost.SetSoftware("csstax", "Library", Path.Combine(zrrs, "winform"));
            TestHost.SetSoftware("eTax@SH", "Path", etax);
        }

        public void Dispose() => Directory.Delete(zrrs, true);

        [Fact]
        public void FindsTheInstallationsFromTheRegistryAndMissionMdb()
        {
            Assert.Equal(zrrs, GetInfosFromZRRS.getZRRSDirectory());
            Assert.Equal(etax, GetInfosFromZRRS.getETAXDirectory(zrrs));
            // A missing key gives the default passed in.
            Assert.Equal("none", GetInfosFromZRRS.getLocalMachineSubKeyValue(@"SOFTWARE\NoSuchSoftware", "Library", "none"));

            Assert.Equal(etax, GetInfosFromZRRS._getETAXDirectory(zrrs));
            File.Delete(Path.Combine(zrrs, "mission.mdb"));
            // Without mission.mdb the folder comes back empty.
            Assert.Equal("", GetInfosFromZRRS._getETAXDirectory(zrrs));
        }

        [Fact]
        public void SeesTheSessionOnlyWhileWinformRunsAndAUserIsLogged()
        {
            Assert.False(GetInfosFromZRRS.isZRRSStarted());
            Assert.False(GetInfosFromZRRS.isZRRSLogged(zrrs));
            // The user is read from UserInfos.xml even while nothing runs.
            Assert.Equal("lisi", GetInfosFromZRRS.getLoggedUser(zrrs));

            string winform = Path.Combine(zrrs, "winform");
            // A copy of sleep named winform stands in for a running session for 60 seconds; the
            // finally kills it.
            File.Copy("/bin/sleep", winform);
            Process process = Process.Start(winform, "60");
            try
            {
                Assert.True(GetInfosFromZRRS.isZRRSStarted());
                Assert.True(GetInfosFromZRRS.isZRRSLogged(zrrs));

                // logged 0 means no session and no user, even while winform runs.
                File.WriteAllText(Path.Combine(zrrs, "UserInfos.xml"), "<users><user><username>lisi</username><logged>0</logged></user></users>");
                Assert.False(GetInfosFromZRRS.isZRRSLogged(zrrs));
                Assert.Equal("", GetInfosFromZRRS.getLoggedUser(zrrs));
            }
            finally
            {
                process.Kill();
            }
        }

        [Fact]
        public void LogsTheActionOfTheLoggedUserIntoMissionMdb_OnlyWhereItIsFound()
        {
            Assert.True(UploadActions.uploadActionToZrrs("财务报表检查", "202611", zrrs));

            var row = AccessHelper.GetDataTable("select username, yhxw, czsj, czby, flag from t_xx_yhxw").Rows[0];
            Assert.Equal("lisi|财务报表检查|202611|1", string.Join("|", row["username"], row["yhxw"], row["czby"], row["flag"]));
            // czsj holds the time of the call, so it must be under a minute old.
            Assert.True(DateTime.Now - DateTime.Parse(row["czsj"].ToString()) < TimeSpan.FromMinutes(1));

            // An empty folder, or one without mission.mdb, logs nothing and returns false.
            Assert.False(UploadActions.uploadActionToZrrs("a", "b", string.Empty));
            File.Delete(Path.Combine(zrrs, "mission.mdb"));
            Assert.False(UploadActions.uploadActionToZrrs("a", "b", zrrs));
        }
    }
}
