using System;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace EnterpriseApplications.Tests
{
    static class TestHost
    {
        // Under Mono, xunit's test domain names its base folder without the separator at its end, which a program's own
        // domain has (as .NET Framework's always has): put it back, so that SQLiteHelp's test.dll lands in the tests' folder.
        internal static readonly string Dir = WithSeparator();

        static string WithSeparator()
        {
            // Through this non-public property ApplicationBase is changed in place and
            // BaseDirectory follows; where it is absent, Dir stays as it was.
            var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance)
                ?.GetValue(AppDomain.CurrentDomain);
            if (setup != null && !setup.ApplicationBase.EndsWith("/"))
                setup.ApplicationBase += "/";
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        internal static void SetSoftware(string key, string name, string value) => Software().CreateSubKey(key).SetValue(name, value);

        /// <summary>
        /// false: no exception when the key is already gone.
        /// </summary>
        internal static void DeleteSoftware(string key) => Software().DeleteSubKeyTree(key, false);

        // HKLM\SOFTWARE, only in the scratch registry that the test command names.
        static RegistryKey Software()
        {
            // Stops the tests from writing into the machine's own registry.
            Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH")), "MONO_REGISTRY_PATH must name a scratch folder");
            return Registry.LocalMachine.CreateSubKey("SOFTWARE");
        }
    }
}
