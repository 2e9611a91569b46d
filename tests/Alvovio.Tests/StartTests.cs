using System;
using System.IO;
using System.Linq;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Help;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The start (Alvovio.Diag.Program) and the silent collection. One class, since
    /// App.Current and the Globals are process-wide.
    /// </summary>
    [Collection("App.Current")]
    public class StartTests
    {
        static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "StartTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void QuietOptionChoosesSilentPathWithoutWpf()
        {
            CmdLine cmdline = Program.Start(new[] { "/quite" });

            Assert.Same(BrileRo.Current, App.Current);
            Assert.Same(cmdline, App.Current.CmdLine);
            Assert.IsType<BrileRoCmdLine>(App.Current.CmdLine);
            Assert.False(BrileRo.Current.IsUiDisplayed());
            Assert.DoesNotContain(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == "PresentationFramework");
        }

        [Fact]
        public void ReportFolderAloneAlsoChoosesSilentPath()
        {
            Program.Start(new[] { "/reportfolder" });
            Assert.False(BrileRo.Current.IsUiDisplayed());
        }

        [Fact]
        public void NoQuietOptionChoosesWindow()
        {
            Program.Start(new[] { "/forsupport", "/evt", Path.GetTempPath() });
            Assert.True(BrileRo.Current.IsUiDisplayed());
        }

        [Fact]
        public void AgentToolsOptionIsFoundUnderTheNameTheAddInAsksFor()
        {
            // The agent-tools add-in (NAT.Load) asks for the option as a CmdLineOption value.
            CmdLine cmdline = Program.Start(new[] { "/agenttools" });
            Assert.True(cmdline.IsCmdLineOption(CmdLineOption.AgentTools));
            Assert.False(Program.Start(new[] { "/forsupport" }).IsCmdLineOption(CmdLineOption.AgentTools));
        }

        [Fact]
        public void EvtFolderIsWhereReportIsSaved()
        {
            string dir = NewFolder();
            Program.Start(new[] { "/quite", "/evt", dir });
            Assert.Equal(dir, BrileRo.DefaultSaveFolder);

            // A folder that does not exist is ignored.
            Program.Start(new[] { "/quite", "/evt", Path.Combine(dir, "missing") });
            Assert.NotEqual(Path.Combine(dir, "missing"), BrileRo.DefaultSaveFolder);
        }

        [Fact]
        public void SavedCommandLineHidesPassword()
        {
            CmdLine cmdline = Program.Start(new[] { "/quite", "/pass", "se cret" });
            Assert.Equal("/quite /pass [password]", cmdline.SafeCommandLine);
        }

        // A quiet collection with no other option saves an .sdbz in the Evt folder.
        [Fact]
        public void QuietCollectionSavesReportInEvtFolder()
        {
            string dir = NewFolder();
            CmdLine cmdline = Program.Start(new[] { "/quite", "/evt", dir });

            Assert.Equal(0, Program.CollectSilent(cmdline));
            Assert.Single(Directory.GetFiles(dir, "*.sdbz"));
        }

        // DebugState switches the debug logging of the plug-ins that have it (StartupDebug): on with
        // EnableDebug, off without it; no scan runs and nothing is saved.
        [Fact]
        public void DebugStateSwitchesPluginDebugLogging()
        {
            string dir = NewFolder();
            Assert.Equal(0, Program.CollectSilent(Program.Start(new[] { "/quite", "/DebugState", "/EnableDebug", "/debuglog", "/evt", dir })));
            Assert.Contains("Enabled cmdline debug for product: SelsarexLogs", File.ReadAllText(DebugLog.Current.FileName));

            Assert.Equal(0, Program.CollectSilent(Program.Start(new[] { "/quite", "/DebugState", "/debuglog", "/evt", dir })));
            Assert.Contains("Disabled cmdline debug for product: SelsarexLogs", File.ReadAllText(DebugLog.Current.FileName));
            Assert.Empty(Directory.GetFiles(dir, "*.sdbz"));
        }

        // LstProds lists the products and runs no scan, so nothing is saved.
        [Fact]
        public void LstProdsRunsNoScan()
        {
            string dir = NewFolder();
            CmdLine cmdline = Program.Start(new[] { "/quite", "/lstprods", "/evt", dir });

            Assert.Equal(0, Program.CollectSilent(cmdline));
            Assert.Empty(Directory.GetFiles(dir, "*.sdbz"));
        }
    }
}
