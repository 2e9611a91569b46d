using System;
using System.IO;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Alvovio.Stubs;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The clock check against the telemetry stand-in on 127.0.0.1, which answers both
    /// the telemetry request and the web page compared with it. The program reads its settings once a
    /// process, so the collector runs in an app domain whose config points CedServer and the shipped
    /// DateTimeAccuracyUrl at the stand-in.
    /// </summary>
    public class DateTimeAccuracyTests
    {
        [Fact]
        public void ClockOffsetFromTheStandInIsStored()
        {
            using (var server = new TelemetryServer())
            using (var domain = new SettingsDomain("Part015", "CedServer", "127.0.0.1:" + server.Port,
                "DateTimeAccuracyUrl", SettingsDomain.Shipped("DateTimeAccuracyUrl", 18701, server.Port)))
            {
                domain.Run(RunCheck);
                Assert.InRange((double)domain["offset"], -5.0, 5.0);   // both clocks are this machine's
            }
        }

        static void RunCheck()
        {
            var sdb = QuietReport.Start();
            new ScDateTimeAccuracy().DirectCmd(new ObjectName("Part015"));
            using (Db db = sdb.OpenDb())
                AppDomain.CurrentDomain.SetData("offset", DbVar.Get<double>(db, "TimeOffBySeconds", double.NaN));
        }
    }
}
