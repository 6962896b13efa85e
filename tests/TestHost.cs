using System;
using System.Reflection;

namespace EnterpriseApplications.Tests
{
    // Under Mono, xunit's test domain names its base folder without the separator at its end, which a program's own
    // domain has (as .NET Framework's always has): put it back, so that SQLiteHelp's test.dll lands in the tests' folder.
    static class TestHost
    {
        internal static readonly string Dir = WithSeparator();

        static string WithSeparator()
        {
            var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance)
                ?.GetValue(AppDomain.CurrentDomain);
            if (setup != null && !setup.ApplicationBase.EndsWith("/"))
                setup.ApplicationBase += "/";
            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
