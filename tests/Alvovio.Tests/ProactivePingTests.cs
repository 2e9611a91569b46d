/*
 * Each test starts a local TelemetryServer, runs a sending method inside a SettingsDomain whose
 * ping settings name that server's port, then waits for a matching record and checks its fields.
 * The sending methods start their own quiet report, because they run inside the domain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Products;
using Alvovio.Stubs;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// RPS_SendProactiveServicePing and the self-help ping send to the telemetry stand-in (stubs/TelemetryServer):
    /// the program runs in an app domain whose TelemetryUrl and CedServer settings name the stand-in.
    /// </summary>
    public class ProactivePingTests
    {
        /// <summary>
        /// Runs inside the domain: a quiet start, then the ping reporter for Part024 with the short
        /// name P024PING.
        /// </summary>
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
                // Besides ScanPO, the c query value must hold ok, and d carries the SetShortName
                // value.
                Assert.Contains("ok", got.Query["c"]);
                Assert.Equal("P024PING", got.Query["d"]);
            }
        }

        static void SendSelfHelpPing()
        {
            QuietReport.Start();
            // A score of 87.5 and a single sub-test result, dns with value 1.
            PsReports.SendProactiveServiceSelfHelpPing("P024SELF", 87.5, new List<NameValuePair> { new NameValuePair("dns", 1) });
        }

        [Fact]
        public void SelfHelpPingCarriesScoreAndSubTestResults()
        {
            using (var server = new TelemetryServer())
            using (var domain = new SettingsDomain("Part024SelfHelp", SettingsDomain.PingsTo(server.Port)))
            {
                domain.Run(SendSelfHelpPing);
                // This ping is a form post with module PsScore; its json field holds the payload
                // parsed below.
                TelemetryRecord got = server.WaitFor(r => r.Form["module"] == "PsScore");
                Assert.NotNull(got);
                JObject sent = JObject.Parse(got.Form["json"]);
                Assert.Equal("P024SELF", (string)sent["ShortName"]);
                Assert.Equal(87.5, (double)sent["Score"]);
                Assert.Equal("dns", (string)sent["AdditionalData"][0]["Name"]);
            }
        }
    }
}
