/*
 * One test opens report files inside a separate SettingsDomain whose pings go to a local
 * TelemetryServer. Open runs in that domain. It collects a quiet report, copies it and stamps a
 * version on the copy. It then opens a missing file and then the copy, storing each result as
 * domain data. The test reads those values back through the domain's indexer and waits for the
 * OpenFile UiAction ping.
 */
using System;
using System.IO;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Ui;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Stubs;
using Newtonsoft.Json;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// A report named on the command line or chosen with File > Open (OpenReportFile.OpenFile): a saved
    /// report opens into the application and, when asked, tells the OpenFile ping; a file that is no report
    /// gives the looked-up message. The program runs in an app domain whose ping servers are the stand-in.
    /// </summary>
    public class OpenReportFileTests
    {
        /// <summary>
        /// Open runs inside the other domain and shares nothing with the test but domain data: it
        /// reads "dir" and stores its results with SettingsDomain.Set.
        /// </summary>
        static void Open()
        {
            SdbFile collected = QuietReport.Start();
            AppUi.Current = new NoWindowUi();
            // With messages shown on the console and the console redirected below, the failed
            // open's message ends up in the StringWriter.
            SdMessageBox.IsDisplayedByConsole = true;
            string dir = (string)AppDomain.CurrentDomain.GetData("dir");
            string saved = Path.Combine(dir, "P019Saved.sdb");
            File.Copy(collected.FileNameInTemp, saved);
            using (var db = new Db(saved, new ObjectName("Part019")))
                DbVar.Set(db, "Version.Sd", "2.1.7", new ObjectName("Part019"));

            var console = new StringWriter();
            Console.SetOut(console);
            // The missing file is opened first, so the captured console text holds only its
            // message when it is stored.
            SettingsDomain.Set("bad", new OpenReportFile().OpenFile(Path.Combine(dir, "P019Missing.sdb"), true));
            SettingsDomain.Set("message", console.ToString());
            SettingsDomain.Set("opened", new OpenReportFile().OpenFile(saved, true));
            SettingsDomain.Set("original", App.Current.Sdb.FileNameOriginal);
        }

        [Fact]
        public void SavedReportOpensWithItsPing_AndNoReportGivesTheLookedUpMessage()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "p019_" + Guid.NewGuid().ToString("N"))).FullName;
            using (var server = new TelemetryServer())
            using (var domain = new SettingsDomain("Part019", SettingsDomain.PingsTo(server.Port)))
            try
            {
                domain["dir"] = dir;
                domain.Run(Open);

                Assert.False((bool)domain["bad"]);
                string message = (string)domain["message"];
                Assert.StartsWith(UiNames.ThisApp, message);
                // The looked-up message is expected to contain no "|".
                Assert.DoesNotContain("|", message);

                Assert.True((bool)domain["opened"]);
                Assert.EndsWith("P019Saved.sdb", (string)domain["original"]);
                // The ping arrives asynchronously, so the test waits for the first /entt UiAction
                // record whose JSON has the OpenFile activity.
                TelemetryRecord got = server.WaitFor(r => r.Path == "/entt" && r.Form["module"] == "UiAction"
                    && JsonConvert.DeserializeObject<UiAction>(r.Form["json"]).Activity == UiActivityType.OpenFile);
                Assert.NotNull(got);
                Assert.Equal(UiModeType.Ui, JsonConvert.DeserializeObject<UiAction>(got.Form["json"]).Mode);
            }
            finally
            {
                // Cleanup errors are swallowed so they cannot fail the test.
                try { Directory.Delete(dir, true); } catch (Exception) { }
            }
        }
    }
}
