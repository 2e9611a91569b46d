using System.Configuration;
using Alvovio.Diag;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The start of a quiet run (Program.Start, then StartupSymHelp.Init as Program.CollectSilent does),
    /// and a new report made from the template that becomes the user's report.
    /// </summary>
    static class QuietReport
    {
        public static SdbFile Start()
        {
            new StartupSymHelp(Program.Start(new[] { "/quite" })).Init();
            SdbFile sdb = SdbFile.Create();
            Assert.NotNull(sdb);
            UserSdb.Current.Sdb = sdb;
            return sdb;
        }

        /// <summary>
        /// Status and error pings of the run go to a closed port on this machine (the test host's
        /// configuration file).
        /// </summary>
        public static void PingsToClosedPort()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove("CedServer");
            config.AppSettings.Settings.Add("CedServer", "127.0.0.1:9");
            config.AppSettings.Settings.Remove("TelemetryUrl");
            config.AppSettings.Settings.Add("TelemetryUrl", "http://127.0.0.1:9/n/p");
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
