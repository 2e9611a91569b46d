using System;
using System.Linq;
using Alvovio.Diag;
using Alvovio.Diag.Framework;

using Alvovio.Diag.QuavoTiaTools;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// With /agenttools: the agent-tools page (AgentToolsVM, a WPF page)
    /// shows AgentToolsMenu's items (lstMenuItems) and runs a tool through OnMenuItemRunCommand,
    /// which calls the menu's RunAction; the N360 plug-in's start of the add-in (LoadPCTuneUp,
    /// NAT.Init) leaves the variable that NAT.Load reads to add the tune-up page. Each case runs in
    /// a domain whose fix list and pings point at a closed port on this machine.
    /// </summary>
    public class AgentToolsTests
    {
        static SettingsDomain Domain()
        {
            return new SettingsDomain("Part012Tools", "DynamicFixesDataFileLocation", "http://127.0.0.1:9/",
                "CedServer", "127.0.0.1:9", "TelemetryUrl", "http://127.0.0.1:9/n/p");
        }

        static void Set(string key, object value) { AppDomain.CurrentDomain.SetData(key, value); }

        static SdbFile Start(params string[] args)
        {
            new StartupSymHelp(Program.Start(args)).Init();
            SdbFile sdb = SdbFile.Create();
            UserSdb.Current.Sdb = sdb;
            return sdb;
        }

        static void ListAndRunSfc()
        {
            SdbFile sdb = Start("/quite", "/agenttools", "/AllTools");
            AgentToolsMenu menu = AgentToolsMenu.getInstance;
            Set("groups", menu.MenuItems.Select(i => i.LTID).ToArray());
            Set("misc", menu.MenuItems.Single(i => i.LTID == "ToolMenuMisc_LT").SubMenuItems.Select(i => i.LTID).ToArray());
            menu.RunAction("SFC_LT");
            using (Db db = sdb.OpenDb())
                Set("errors", Sql.ExecuteScalar<int>(db, "SELECT COUNT(*) FROM SdCmdLogTbl WHERE Entry_LTH = 'Error performing SFC'"));
        }

        [Fact]
        public void MenuListsTheToolsAndOneRunsFromIt()
        {
            using (var domain = Domain())
            {
                domain.Run(ListAndRunSfc);
                Assert.Equal(new[] { "ToolMenuStartup_LT", "ToolMenuFixes_LT", "ToolMenuNetworkTools_LT", "ToolMenuMisc_LT", "ToolMenuSysInternals_LT", "ToolMenuCleanup_LT" },
                    (string[])domain["groups"]);
                Assert.Equal(new[] { "SFC_LT", "DisableAutorun_LT", "WinDbg_LT" }, (string[])domain["misc"]);
                // sfc.exe is a Windows program: here the tool ends in an error, logged as coded.
                Assert.Equal(1, domain["errors"]);
            }
        }

        /// <summary>The main window's part that the plug-ins use (tools menu), without WPF.</summary>
        class HostUi : AppUi
        {
            public override void Navigate(string button_name, string subcommand = null) { }
        }

        static void StartN360()
        {
            SdbFile sdb = Start("/quite", "/agenttools");
            AppUi.Current = new HostUi();
            new Alvovio.Diag.Products.N360().OnInit();
            using (Db db = sdb.OpenDb())
                Set("shown", SdVar.Get<bool>(db, "IsCtuShown", SdVarTbl.VarType.Ssvt_User, false));
        }

        [Fact]
        public void AddInStartedForThePcTuneUpShowsTheTuneUpPage()
        {
            using (var domain = Domain())
            {
                domain.Run(StartN360);
                Assert.Equal(true, domain["shown"]);
            }
        }
    }
}
