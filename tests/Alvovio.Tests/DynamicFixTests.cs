using System;
using System.IO;
using System.Linq;
using System.Threading;
using Alvovio.Diag.Framework;
using Alvovio.Diag.QuavoTiaTools;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The dynamic-fix list of the agent tools, fetched from stubs/DynamicFixServer on 127.0.0.1.
    /// The list address is a setting read once per app domain, so each case runs in a domain whose
    /// config file points DynamicFixesDataFileLocation at the stand-in.
    /// </summary>
    public class DynamicFixTests : IClassFixture<DynamicFixServerStandIn>
    {
        const string FixList = "[" +
            "{\"Iso\":null,\"MenuItem\":\"P012_FixForAll_LT\",\"ExecutableName\":\"Cleanup_LTTool\\\\p012tool.exe\",\"CommandArguments\":\"/quiet\"," +
            "\"InitialPrompt\":\"P012_Prompt_LT\",\"SuccessMessage\":\"P012_Done_LT\",\"IsRebootRequired\":true,\"IsInverseReturnCode\":false}," +
            "{\"Iso\":\"xx\",\"MenuItem\":\"P012_FixForOtherLanguage_LT\",\"ExecutableName\":\"other.exe\"}," +
            "{\"MenuItem\":\"P012_FixForFutureWindows_LT\",\"ExecutableName\":\"future.exe\",\"MinimumOsMajorVersion\":99}]";

        readonly DynamicFixServerStandIn _Server;

        public DynamicFixTests(DynamicFixServerStandIn server)
        {
            _Server = server;
        }

        /// <summary>A domain that reads the fix list from listLocation; its pings go to a closed port.</summary>
        internal static SettingsDomain FixListDomain(string listLocation)
        {
            return new SettingsDomain("Part012", SettingsDomain.PingsTo(SettingsDomain.ClosedPort, "DynamicFixesDataFileLocation", listLocation));
        }

        /// <summary>A fresh user temp folder (%TEMP%), so no list downloaded earlier is read again.</summary>
        static string FreshTemp()
        {
            string temp = Path.Combine(Path.GetTempPath(), "Part012Temp" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(temp);
            SettingsDomain.Set("savedTemp", Environment.GetEnvironmentVariable("TEMP"));
            Environment.SetEnvironmentVariable("TEMP", temp);
            return temp;
        }

        static void RemoveTemp(string temp)
        {
            Environment.SetEnvironmentVariable("TEMP", (string)AppDomain.CurrentDomain.GetData("savedTemp"));
            Directory.Delete(temp, true);
        }

        static void ReadListAndBuildMenu()
        {
            string temp = FreshTemp();
            try
            {
                // Every agent tool, the fixes of the list too, is agent-only: listed with /AllTools.
                QuietReport.Start("/quite", "/AllTools");
                var fixes = DynamicFixDataLoader.GetDynamicFixData().ToList();
                SettingsDomain.Set("count", fixes.Count);
                SettingsDomain.Set("executable", fixes[0].ExecutableName);
                SettingsDomain.Set("reboot", fixes[0].IsRebootRequired);
                SettingsDomain.Set("minimumOs", fixes[2].MinimumOsMajorVersion);

                CustomMenuItem group = AgentToolsMenu.getInstance.MenuItems.FirstOrDefault(i => i != null && i.LTID == "ToolMenuDynamicFixes_LT");
                SettingsDomain.Set("offered", group == null ? new string[0] : group.SubMenuItems.Select(i => i.LTID).ToArray());
            }
            finally
            {
                RemoveTemp(temp);
            }
        }

        [Fact]
        public void FixListFromTheStandInIsReadAndItsFixesAreOffered()
        {
            _Server.Publish("MAT_DynamicFixes.json", FixList);
            using (var domain = FixListDomain(_Server.Url))
            {
                domain.Run(ReadListAndBuildMenu);

                Assert.Equal(3, domain["count"]);
                Assert.Equal("Cleanup_LTTool\\p012tool.exe", domain["executable"]);
                Assert.Equal(true, domain["reboot"]);
                Assert.Equal(99, domain["minimumOs"]);
                // Only the fix for every language that this Windows can run is offered.
                Assert.Equal(new[] { "P012_FixForAll_LT" }, (string[])domain["offered"]);
            }
        }

        static void ReadMissingList()
        {
            string temp = FreshTemp();
            try
            {
                var sdb = QuietReport.Start();
                SettingsDomain.Set("count", DynamicFixDataLoader.GetDynamicFixData().Count());
                SettingsDomain.Set("offered", AgentToolsMenu.getInstance.MenuItems.Any(i => i != null && i.LTID == "ToolMenuDynamicFixes_LT"));

                // The failures are logged to the report from the thread pool.
                int errors = 0;
                for (int wait = 0; wait < 50 && errors < 2; wait++)
                {
                    Thread.Sleep(100);
                    using (Db db = sdb.OpenDb())
                    {
                        errors = SdCmdLog.LookupList(db, new SqlWhere().And(SdCmdLogTbl.EntryTypeI, SqlWhere.Operator.Equal, (int)SdCmdLogTbl.EntryType.Error)).Count;
                    }
                }
                SettingsDomain.Set("errors", errors);
            }
            finally
            {
                RemoveTemp(temp);
            }
        }

        [Fact]
        public void ListThatCannotBeFetchedIsLoggedAndOffersNothing()
        {
            // The stand-in answers 404: its folder has no list under this name.
            using (var domain = FixListDomain(_Server.Url + "missing/"))
            {
                domain.Run(ReadMissingList);

                Assert.Equal(0, domain["count"]);
                Assert.Equal(false, domain["offered"]);
                // The failed download and the missing file are both logged as errors.
                Assert.True((int)domain["errors"] >= 2);
            }
        }
    }
}
