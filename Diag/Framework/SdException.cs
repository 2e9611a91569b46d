/*
 * Formats a caught exception into a multi-line report and supplies an empty placeholder method.
 */
using System;

namespace Alvovio.Diag.Framework
{
    public class SdException
    {
        public static string Message(string caughtIn, Exception ex)
        {
            // Argument 0 is the newline, so the content placeholders start at 1.
            return string.Format(@"Exception Caught in: {1}{0}Exception source: {2}{0}Exception Message: {3}{0}Stack Trace:{0}{4}",
                Environment.NewLine,
                caughtIn,
                ex.Source,
                ex.Message,
                ex.StackTrace);
        }

        public static void DoNothing()
        {
        }
    }
}
