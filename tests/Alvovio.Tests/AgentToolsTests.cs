using System.Linq;
using Alvovio.Diag.Framework;

using Alvovio.Diag.QuavoTiaTools;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Help.DC;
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
            return DynamicFixTests.FixListDomain("http://127.0.0.1:" + SettingsDomain.ClosedPort + "/");
        }

        static void ListAndRunSfc()
        {
            SdbFile sdb = QuietReport.Start("/quite", "/agenttools", "/AllTools");
            AgentToolsMenu menu = AgentToolsMenu.getInstance;
            SettingsDomain.Set("groups", menu.MenuItems.Select(i => i.LTID).ToArray());
            SettingsDomain.Set("misc", menu.MenuItems.Single(i => i.LTID == "ToolMenuMisc_LT").SubMenuItems.Select(i => i.LTID).ToArray());
            menu.RunAction("SFC_LT");
            using (Db db = sdb.OpenDb())
                SettingsDomain.Set("errors", Sql.ExecuteScalar<int>(db, "SELECT COUNT(*) FROM SdCmdLogTbl WHERE Entry_LTH = 'Error performing SFC'"));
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

        static void StartN360()
        {
            SdbFile sdb = QuietReport.Start("/quite", "/agenttools");
            AppUi.Current = new NoWindowUi();
            new Alvovio.Diag.Products.N360().OnInit();
            using (Db db = sdb.OpenDb())
                SettingsDomain.Set("shown", SdVar.Get<bool>(db, "IsCtuShown", SdVarTbl.VarType.Ssvt_User, false));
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
