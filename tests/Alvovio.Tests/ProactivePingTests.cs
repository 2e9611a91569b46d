using System;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Products;
using Alvovio.Stubs;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// RPS_SendProactiveServicePing sends its ping to the telemetry stand-in (stubs/TelemetryServer):
    /// the program runs in an app domain whose TelemetryUrl and CedServer settings name the stand-in.
    /// </summary>
    public class ProactivePingTests
    {
        static void SendPing()
        {
            QuietReport.Start();
            new RPS_SendProactiveServicePing { SetShortName = "P024PING" }.DirectCmd(new ObjectName("Part024"), "RPS_SendProactiveServicePingP024");
        }

        [Fact]
        public void ProactiveServicePingReachesTheTelemetryStandIn()
        {
            using (var server = new TelemetryServer())
            using (var domain = new SettingsDomain("Part024Ping", SettingsDomain.PingsTo(server.Port)))
            {
                domain.Run(SendPing);
                // The scan status is not Completed, so an error ping names ScanPO and the status.
                TelemetryRecord got = server.WaitFor(r => r.Path == "/n/p" && r.Query["c"] != null && r.Query["c"].Contains("ScanPO"));
                Assert.NotNull(got);
                Assert.Contains("ok", got.Query["c"]);
                Assert.Equal("P024PING", got.Query["d"]);
            }
        }
    }
}
