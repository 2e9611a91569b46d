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
    /// The clock check of part 015 against the telemetry stand-in on 127.0.0.1, which answers both
    /// the telemetry request and the web page compared with it. The program reads its settings once a
    /// process, so the collector runs in an app domain whose config points CedServer and
    /// DateTimeAccuracyUrl at the stand-in.
    /// </summary>
    public class DateTimeAccuracyTests
    {
        [Fact]
        public void ClockOffsetFromTheStandInIsStored()
        {
            string config = Path.GetTempFileName();
            using (var server = new TelemetryServer())
            {
                File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration><appSettings>" +
                    "<add key=\"CedServer\" value=\"127.0.0.1:" + server.Port + "\"/>" +
                    "<add key=\"DateTimeAccuracyUrl\" value=\"http://127.0.0.1:" + server.Port + "/\"/>" +
                    "</appSettings></configuration>");
                AppDomain domain = AppDomain.CreateDomain("Part015", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
                try
                {
                    domain.DoCallBack(RunCheck);
                    Assert.InRange((double)domain.GetData("offset"), -5.0, 5.0);   // both clocks are this machine's
                }
                finally
                {
                    // Not unloaded: under Mono, unloading a domain that opened the report database makes the next domain crash.
                    File.Delete(config);
                }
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
