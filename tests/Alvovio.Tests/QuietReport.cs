using System.Configuration;
using System.IO;
using System.Linq;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui;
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
            return Start("/quite");
        }

        /// <summary>The same start with the given command line (Start() is the one of "/quite").</summary>
        public static SdbFile Start(params string[] args)
        {
            new StartupSymHelp(Program.Start(args)).Init();
            SdbFile sdb = SdbFile.Create();
            Assert.NotNull(sdb);
            UserSdb.Current.Sdb = sdb;
            return sdb;
        }

        /// <summary>
        /// The report that a run of Alvovio.exe saved in evtDir (its one .sdbz), opened as the program opens a
        /// saved report; gives the path of its database, copied to a temporary file.
        /// </summary>
        public static string OpenSaved(string evtDir)
        {
            Program.Start(new[] { "/quite" });
            Db.DbFactory = DbFactory.Init(SymHelpProperties.Current.ExecutionDir, OsProperties.Current.CodePlatform);
            var report = new ReportFile(Directory.GetFiles(evtDir, "*.sdbz").Single(), false);
            Assert.True(report.TryOpenFile() && report.TryCopySdbToTemp(null, false));
            return report.SdbFileInTemp;
        }

        /// <summary>
        /// Status and error pings of the run go to a closed port on this machine (the test host's
        /// configuration file).
        /// </summary>
        public static void PingsToClosedPort()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            string[] pings = SettingsDomain.PingsTo(SettingsDomain.ClosedPort);
            for (int i = 0; i + 1 < pings.Length; i += 2)
            {
                config.AppSettings.Settings.Remove(pings[i]);
                config.AppSettings.Settings.Add(pings[i], pings[i + 1]);
            }
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }
    }

    /// <summary>The main window's part that the plug-ins and the open-file code use (navigation), without WPF.</summary>
    class NoWindowUi : AppUi
    {
        public override void Navigate(string button_name, string subcommand = null) { }
    }
}
