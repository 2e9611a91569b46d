/*
 * Handles unhandled exceptions by reporting them and sending an error ping. Exception objects and
 * non-Exception objects take separate paths. On a terminating exception it waits a bounded time
 * for posted pings, then exits with code 1.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;

namespace Alvovio.Help.Startup
{
    static class UnhandledExceptionHandler
    {
        internal static void Handle(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                Exception exception = e.ExceptionObject as Exception;
                if (exception != null)
                {
                    exception.ReportToAlvovio("The exception information has been sent to Alvovio:", "UnhandledException", ExceptionReportType.UncaughtException);
                    // Only the first 200 characters of the stack trace go into the ping; the
                    // message is kept whole.
                    SelsarexTelemetry.SendErrorPing(exception.Message + " StackTrace " + exception.StackTrace.Substring(0, Math.Min(200, exception.StackTrace.Length)));
                }
                else
                {
                    // An object that is not an Exception is wrapped for reporting, sent in a ping,
                    // and shown to the user in a message box.
                    new UnCaughtException(e.ExceptionObject, "UnhandledException");
                    SelsarexTelemetry.SendErrorPing("The exception information has been sent to Alvovio:" + Environment.NewLine + e.ExceptionObject);
                    SdMessageBox.Show("The exception information has been sent to Alvovio:" + Environment.NewLine + e.ExceptionObject);
                }
            }
            catch (Exception exception)
            {
                // A failure while reporting is shown to the user and not rethrown, so the finally
                // block still runs.
                exception.ReportToUser("Exception in exception handler");
            }
            finally
            {
                // In finally so the process still exits when reporting itself fails; the report
                // is posted on its own thread, so it is given time to go out first.
                if (e.IsTerminating)
                {
                    EnttTelemetry.WaitForPostedPings(10000);
                    Environment.Exit(1);
                }
            }
        }
    }
}
