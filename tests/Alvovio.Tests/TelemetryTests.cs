/*
 * Each test starts a TelemetryServer, makes a SettingsDomain whose CedServer and TelemetryUrl
 * point at the server's port, and runs program code inside that domain with Run. The test then
 * asks the server with WaitFor for the request it recorded and checks its form or query fields.
 * Values computed in the domain come back to the test through SettingsDomain.Set and domain[key],
 * because the callback runs in the other app domain. The failed-ping test first sends to a free
 * port with nothing listening, and only then starts a server on that port.
 */
using System;
using System.Net.Sockets;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Help;
using Alvovio.Stubs;
using Newtonsoft.Json;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// Pings and knowledge requests against the telemetry stand-in (stubs/TelemetryServer) on 127.0.0.1.
    /// The program reads its settings once a process, so the code under test runs in an app domain
    /// whose config file points the CedServer and TelemetryUrl settings at the stand-in.
    /// </summary>
    public class TelemetryTests
    {
        /// <summary>
        /// Adds nothing to Ping; the test sets Module, Error and the parameters itself.
        /// </summary>
        class UiActionPing : Ping
        {
        }

        /// <summary>A domain whose CED and ping servers are the stand-in on port.</summary>
        static SettingsDomain TelemetryDomain(int port)
        {
            return new SettingsDomain("Part009", SettingsDomain.PingsTo(port));
        }

        [Fact]
        public void UiActionPingReachesStandInWithDeclaredFields()
        {
            using (var server = new TelemetryServer())
            using (var domain = TelemetryDomain(server.Port))
            {
                // The callback captures nothing from the test method, and its results reach the
                // test only through SettingsDomain.Set.
                domain.Run(() =>
                {
                    // Init comes before the send; the "StDiag" passed here is the product field
                    // checked below.
                    PingSingleton.Current.Init("StDiag", "machine1");
                    var record = new UiAction { Mode = UiModeType.Silent, Activity = UiActivityType.HealthCheck, Category = ProdScan.CategoryType.HealthCheck };
                    var ping = new UiActionPing { Module = "UiAction", Error = "json" };
                    // The record travels as JSON in the "json" parameter, which the test
                    // deserializes from the form to compare the enums.
                    ping.ParameterList.Add(new Parameter("json", JsonConvert.SerializeObject(record)));
                    ping.Send();
                    // The session id is read inside the domain, since that domain's PingSingleton
                    // is not the test process's one.
                    SettingsDomain.Set("session", PingSingleton.Current.SessionId);
                });

                // WaitFor returns a recorded request matching the predicate; the NotNull that
                // follows checks that one arrived.
                TelemetryRecord got = server.WaitFor(r => r.Path == "/entt" && r.Form["module"] == "UiAction");
                Assert.NotNull(got);
                Assert.Equal("StDiag", got.Form["product"]);
                Assert.Equal("json", got.Form["error"]);
                // The "build" field carries the session id of the ping singleton.
                Assert.Equal((string)domain["session"], got.Form["build"]);
                // Both counters are zero for the first ping sent in a fresh domain.
                Assert.Equal("0", got.Form["SilentPingSeq"]);
                Assert.Equal("0", got.Form["SilentPingErrors"]);
                Assert.EndsWith("&ping", got.Body);
                var sent = JsonConvert.DeserializeObject<UiAction>(got.Form["json"]);
                Assert.Equal(UiModeType.Silent, sent.Mode);
                Assert.Equal(UiActivityType.HealthCheck, sent.Activity);
                Assert.Equal(ProdScan.CategoryType.HealthCheck, sent.Category);
            }
        }

        [Fact]
        public void ProductStatusPingListsEachProductAdded()
        {
            using (var server = new TelemetryServer())
            using (var domain = TelemetryDomain(server.Port))
            {
                domain.Run(() =>
                {
                    PingSingleton.Current.Init("StDiag", "machine1");
                    // Fully qualified because both imported namespaces have a ProductStatus: the
                    // reporting one is the record, the database one supplies the status values.
                    Alvovio.Help.DC.ProductStatusPings.Current.Add(new Alvovio.Diag.Reporting.ProductStatus { ShortName = "NAV", Status = Alvovio.Diag.Database.ProductStatus.Absent });
                    Alvovio.Help.DC.ProductStatusPings.Current.Add(new Alvovio.Diag.Reporting.ProductStatus { ShortName = "NST", Status = Alvovio.Diag.Database.ProductStatus.Installed });
                    Alvovio.Help.DC.ProductStatusPings.Current.Send();
                });

                TelemetryRecord got = server.WaitFor(r => r.Path == "/entt" && r.Form["module"] == "ProductStatusList");
                Assert.NotNull(got);
                var sent = JsonConvert.DeserializeObject<Alvovio.Diag.Reporting.ProductStatus[]>(got.Form["json"]);
                // The JSON array keeps the order of Add, NAV first and NST second.
                Assert.Equal(new[] { "NAV", "NST" }, Array.ConvertAll(sent, p => p.ShortName));
                Assert.Equal(Alvovio.Diag.Database.ProductStatus.Installed, sent[1].Status);
            }
        }

        /// <summary>
        /// A static method so it can be passed as the domain callback; QuietReport.Start prepares
        /// the program in the domain instead of an explicit PingSingleton.Init.
        /// </summary>
        static void StopTimedScan()
        {
            QuietReport.Start();
            // The activity is started and stopped at once; the stop is what the test then expects
            // to produce the timed ping.
            new TimedUiActivity(UiActivityType.HealthCheck, UiModeType.Silent, new[] { "NAV" }) { Category = ProdScan.CategoryType.HealthCheck }.Start().Stop();
        }

        [Fact]
        public void TimedActivityPingCarriesModeCategoryAndProducts()
        {
            using (var server = new TelemetryServer())
            using (var domain = TelemetryDomain(server.Port))
            {
                domain.Run(StopTimedScan);
                TelemetryRecord got = server.WaitFor(r => r.Path == "/entt" && r.Form["module"] == "UiActionProductsTimed");
                Assert.NotNull(got);
                var sent = JsonConvert.DeserializeObject<UiActionProductsTimed>(got.Form["json"]);
                Assert.Equal(UiModeType.Silent, sent.Mode);
                Assert.Equal(ProdScan.CategoryType.HealthCheck, sent.Category);
                // The products come from the array given to the activity, so the only entry is
                // "NAV".
                Assert.Equal("NAV", sent.Products[0].ShortName);
            }
        }

        /// <summary>
        /// Throwing and catching here gives the exception a stack trace through this method, which
        /// is what the Source field is expected to name.
        /// </summary>
        static void ThrowAndReport(string message)
        {
            try { throw new InvalidOperationException(message); }
            catch (Exception ex) { ex.ReportToAlvovio("while reading the report"); }
        }

        [Fact]
        public void ExceptionReportIsSentAsErrorPingWithItsFields()
        {
            using (var server = new TelemetryServer())
            using (var domain = TelemetryDomain(server.Port))
            {
                domain.Run(() =>
                {
                    PingSingleton.Current.Init("StDiag", "machine1");
                    // Two exceptions of the same type from the same place, differing only in
                    // message.
                    foreach (string message in new[] { "report db locked", "rapport verrouillé" })
                        ThrowAndReport(message);
                });

                // Filtering on "locked" picks the first exception out of the two sent.
                TelemetryRecord got = server.WaitFor(r => r.Path == "/entt" && r.Form["module"] == "Exception_Caught" && r.Form["Exception"].Contains("locked"));
                Assert.NotNull(got);
                Assert.Equal("StDiag", got.Form["product"]);
                Assert.Equal("InvalidOperationException", got.Form["error"]);
                Assert.StartsWith("System.InvalidOperationException: report db locked", got.Form["Exception"]);
                Assert.StartsWith("Exception_Caught InvalidOperationException", got.Form["Title"]);
                // Title must stay on one line even though the exception text spans several.
                Assert.DoesNotContain("\n", got.Form["Title"]);
                Assert.Equal(typeof(TelemetryTests).FullName + "." + nameof(ThrowAndReport), got.Form["Source"]);
                Assert.Equal("while reading the report", got.Form["Info"]);
                // 32 uppercase hex digits, the length of an MD5 hash written in hex.
                Assert.Matches("^[0-9A-F]{32}$", got.Form["Md5"]);
                Assert.EndsWith("&ping", got.Body);
                // The same fault with another message hashes the same.
                TelemetryRecord again = server.WaitFor(r => r.Form["module"] == "Exception_Caught" && r.Form["Exception"].Contains("verrouill"));
                Assert.NotNull(again);
                // Equal hashes for different messages show that the message does not affect the
                // hash.
                Assert.Equal(got.Form["Md5"], again.Form["Md5"]);
            }
        }

        [Fact]
        public void FailedPingIsQueuedAndSentAgainAfterNextSuccess()
        {
            // No server listens on this port yet, so the first send has to fail.
            int port = HttpStandIn.FreePort();
            using (var domain = TelemetryDomain(port))
            {
                domain.Run(() =>
                {
                    var failed = new EnttTelemetry("StDiag", "1.0", "first", "queued");
                    // Nothing is listening, so this send returns false and the ping is kept as
                    // failed.
                    SettingsDomain.Set("sent", failed.sendTelemetry(false, 3000));
                    SettingsDomain.Set("queued", EnttTelemetry.HasFailedPings);
                    SettingsDomain.Set("errors", failed.GetPingErrors());
                });
                Assert.False((bool)domain["sent"]);
                Assert.True((bool)domain["queued"]);
                // One failed send counts as one ping error.
                Assert.Equal(1, (int)domain["errors"]);

                // The server takes the same port, so the domain's unchanged settings now reach it.
                using (var server = new TelemetryServer(port))
                {
                    domain.Run(() => SettingsDomain.Set("sent", new EnttTelemetry("StDiag", "1.0", "second", "queued").sendTelemetry()));
                    Assert.True((bool)domain["sent"]);

                    // The third constructor argument is what arrives as the "error" field, so
                    // "second" identifies this ping.
                    Assert.NotNull(server.WaitFor(r => r.Form["error"] == "second"));
                    // The success posts the queued ping again.
                    Assert.NotNull(server.WaitFor(r => r.Form["error"] == "first"));
                    domain.Run(() => SettingsDomain.Set("queued", EnttTelemetry.HasFailedPings));
                    // After the resend the queue of failed pings is empty.
                    Assert.False((bool)domain["queued"]);
                }
            }
        }

        [Fact]
        public void KnowledgeRequestReturnsServersRedirectAndTimestamp()
        {
            using (var server = new TelemetryServer())
            using (var domain = TelemetryDomain(server.Port))
            {
                domain.Run(() =>
                {
                    var entt = new EnttTelemetry("StDiag", "1.0", "guid.3", "kbclick");
                    string redirect;
                    // The id "guid.3" passed to the constructor ends up as the last part of the
                    // redirect, BaseUrl + "/kb/guid.3".
                    SettingsDomain.Set("ok", entt.getKnowledgeURL(out redirect));
                    SettingsDomain.Set("redirect", redirect);
                    SettingsDomain.Set("timestamp", entt.GetResponseTimestampUTC());
                    SettingsDomain.Set("url", entt.getTelemetryURL());
                });

                Assert.True((bool)domain["ok"]);
                Assert.Equal(server.BaseUrl + "/kb/guid.3", domain["redirect"]);
                Assert.False(string.IsNullOrEmpty((string)domain["timestamp"]));
                // The telemetry URL is built from the configured server and starts with the /entt
                // path and the product.
                Assert.StartsWith(server.BaseUrl + "/entt?product=StDiag", (string)domain["url"]);
            }
        }

        [Fact]
        public void SelsarexUiPingReachesStandIn()
        {
            using (var server = new TelemetryServer())
            using (var domain = TelemetryDomain(server.Port))
            {
                // This ping goes to the /n/p path from TelemetryUrl and carries its values in the
                // query string, not in the form.
                domain.Run(() => SelsarexTelemetry.SendUiPing("HealthCheck clicked"));

                TelemetryRecord got = server.WaitFor(r => r.Path == "/n/p");
                Assert.NotNull(got);
                Assert.Equal("24003", got.Query["module"]);
                Assert.Equal("mat", got.Query["b"]);
                Assert.Equal("HealthCheck clicked", got.Query["c"]);
            }
        }
    }
}
