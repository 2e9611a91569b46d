using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Help.Globals;
using Alvovio.Stubs;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The OS_Info ping that the start-up plug-in (BeforeProductPlugins) sends after the minimal OS
    /// collectors, to the telemetry stand-in: this machine is no server, so it names a workstation.
    /// </summary>
    public class OsInfoPingTests
    {
        static void LoadStartupPlugin()
        {
            QuietReport.Start();
            new RegisterUnixTypes().BackgroundRegister(true);
            new BeforeProductPlugins().Load(new ObjectName("Part015"));
        }

        [Fact]
        public void OsInfoPingNamesThePlatformTypeOfAWorkstation()
        {
            using (var server = new TelemetryServer())
            using (var domain = new SettingsDomain("Part015OsInfo", SettingsDomain.PingsTo(server.Port)))
            {
                domain.Run(LoadStartupPlugin);
                TelemetryRecord got = server.WaitFor(r => r.Form["module"] == "OS_Info");
                Assert.NotNull(got);
                Assert.Equal("Workstation", got.Form["OsPlatformType"]);
            }
        }
    }
}
