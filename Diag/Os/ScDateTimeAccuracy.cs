/*
 * Estimates how far the local clock is off by comparing it with two remote clocks: the timestamp
 * returned by the telemetry service and an HTTP server's Date header. Each offset is remote UTC
 * minus local UTC, so a positive value means the local clock is behind. The offset with the
 * smaller magnitude is stored as TimeOffBySeconds and sent in a status ping.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.HTTP;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Collects Windows date and Time for offset and timezone adjustment
    /// </summary>
    public partial class ScDateTimeAccuracy : Collector
    {
        public override string ProgressOperation
        {
            get
            {
                return "ComparingSystemClock_LT";
            }
        }

        public override SdCmdTbl.Status Run()
        {
            ResetProgress(ProgressModeType.Marquee, "ComparingSystemClock_LT");
            TimeSpan serverTimestampOffset = TimeSpan.Zero;
            TimeSpan internetOffset = TimeSpan.Zero;
            // The counter is disposed on every return path, including the error path.
            using (var _Counter = GetMaxTimeCounter(ECounterType.ScDateTimeAccuracy))
            {
                try
                {
                    // Use SERT for time stamp instead.
                    var entt = new EnttTelemetry(App.Current.Product, App.Current.Version);
                    string serertTimestamp = entt.GetResponseTimestampUTC();

                    serverTimestampOffset = DateTime.Parse(serertTimestamp).ToUniversalTime() - DateTime.UtcNow;

                    // The web server is the appSettings key DateTimeAccuracyUrl when given.
                    string timeUrl = Alvovio.Help.Settings.ApplicationSettings.Get("DateTimeAccuracyUrl", "http://www.alvovio.com");

                    // Redirects are disabled so the Date header comes from the first server that
                    // answers rather than from a redirect target.
                    using (SdWebResponse _Response = Alvovio.Help.SdWebRequest.GetHttpResponse(timeUrl, (request) => request.AllowAutoRedirect = false))
                    {
                        internetOffset = DateTime.Parse(_Response.GetResponseHeader("Date")).ToUniversalTime() - DateTime.UtcNow;
                    }

                    // A disagreement of more than 60 seconds is only logged and the run still
                    // completes; for example, offsets of +5 s and -120 s differ by 125 s and are
                    // logged.
                    if (Math.Abs(serverTimestampOffset.TotalSeconds - internetOffset.TotalSeconds) > 60)
                    {
                        new SdCmdLog(new ObjectName(), SdCmdLogTbl.EntryType.Error, "Internet clocks do not agree").Write(Db);
                    }

                    // With those offsets, +5 has the smaller magnitude, so 5 is stored.
                    double correctionNeeded = Math.Abs(serverTimestampOffset.TotalSeconds) < Math.Abs(internetOffset.TotalSeconds) ? serverTimestampOffset.TotalSeconds : internetOffset.TotalSeconds;

                    DbVar.Set(Db, "TimeOffBySeconds", correctionNeeded);

                    // Commas are replaced so the reported value uses a dot as the decimal
                    // separator whatever the current culture.
                    TestStatus.SendPing(SdRptTbl.StatusType.Info, "MsftOs", "SystemDateTimeAccuracy", correctionNeeded.ToString().Replace(',', '.'));
                    return SdCmdTbl.Status.Complete;
                }
                catch (Exception _Exception)
                {
                    // Any failure in either request or in parsing ends the run with Error and
                    // stores no offset.
                    new SdCmdLog(new ObjectName(), SdCmdLogTbl.EntryType.Error, _Exception.Message).Write(Db);
                    return SdCmdTbl.Status.Error;
                }
            }
        }
    }
}
