/*
 * Builds and sends exception reports through the Ping base class. The extension methods wrap a
 * caught exception in ExceptionCaught, using ObjectName.ParentMethod as the source, and send it
 * immediately; UnCaughtException holds a crash-handler exception as an object or as text. Send
 * fills Module, Error, Title and a hash from whichever of three cases applies: an Exception
 * object, exception text only, or nothing. It then adds the parameters and calls base.Send.
 */
using System;
using Alvovio.Diag.Framework;

namespace Alvovio.Help
{
    #region StaticExtensionMethods

    static class ExtensionMethods
    {
        internal static void ReportToAlvovio(this Exception ex)
        {
            new ExceptionCaught(ObjectName.ParentMethod, ex).Send();
        }

        /// <summary>
        /// Same as the overload above, plus free-text info that Send adds as the Info parameter.
        /// </summary>
        internal static void ReportToAlvovio(this Exception ex, string info)
        {
            new ExceptionCaught(ObjectName.ParentMethod, ex, info).Send();
        }
    }

    #endregion

    #region subClasses

    /// <summary>
    ///   Exceptions resulting in a crash (abnormal process termination)
    /// </summary>
    internal class UnCaughtException : ExceptionPing
    {
        internal UnCaughtException(Exception exception, string handlerName)
            : base(ExceptionReportType.UncaughtException, exception, handlerName, null)
        {
        }

        /// <summary>
        /// Stores exception.ToString() as text, so Send takes the ExceptionObject branch; a null
        /// argument throws NullReferenceException.
        /// </summary>
        internal UnCaughtException(object exception, string handlerName)
            : base(ExceptionReportType.UncaughtException, exception.ToString(), handlerName, null)
        {
        }
    }

    /// <summary>
    ///   Exceptions that are Caught and Handled
    /// </summary>
    internal class ExceptionCaught : ExceptionPing
    {
        internal ExceptionCaught(string source, Exception ex)
            : base(ExceptionReportType.ExceptionCaught, ex, source, null)
        {
        }

        internal ExceptionCaught(ObjectName source, Exception ex)
            : base(ExceptionReportType.ExceptionCaught, ex, source.ToString(), null)
        {
        }

        internal ExceptionCaught(ObjectName source, Exception ex, string info)
            : base(ExceptionReportType.ExceptionCaught, ex, source.ToString(), info)
        {
        }
    }

    #endregion

    #region Primary Exception Classes

    /// <summary>
    ///   Sends the message info about the Exception to Alvovio
    /// </summary>
    internal abstract class ExceptionPing : Ping
    {
        protected ExceptionReportType ExceptionReportType { get; set; }

        protected string Source { get; set; }
        protected Exception Exception { get; set; }
        protected string ExceptionStr { get; set; }
        protected string Info { get; set; }
        protected string Title { get; set; }

        /// <summary>
        /// Shared by both protected constructors, so type, source and info are set the same way
        /// whether the exception arrives as an object or as text.
        /// </summary>
        private ExceptionPing(ExceptionReportType exceptionReportType, string source, string info)
        {
            ExceptionReportType = exceptionReportType;
            Source = source;
            Info = info;
        }

        /// <summary>
        /// Creates the ping
        /// </summary>
        /// <param name="exceptionReportType">Whether the exception came from CrashHandler or it has been caught by the code</param>
        /// <param name="exception"></param>
        /// <param name="source">Where the exception originated - exactly where the code bombed out</param>
        /// <param name="info">Additional information necessary to fix the problem in "simple english" - source is no good for that.</param>
        protected ExceptionPing(ExceptionReportType exceptionReportType, Exception exception, string source, string info)
            : this(exceptionReportType, source, info)
        {
            Exception = exception;
        }

        protected ExceptionPing(ExceptionReportType exceptionReportType, string exceptionStr, string source, string info)
            : this(exceptionReportType, source, info)
        {
            ExceptionStr = exceptionStr;
        }

        public override void Send()
        {
            // Any report type other than ExceptionCaught is labelled UnCaughtException.
            Module = ExceptionReportType == ExceptionReportType.ExceptionCaught
                         ? "Exception_Caught"
                         : "UnCaughtException";

            Source = Source.IfNullOrEmpty("No source");

            string txtToHash = null;

            // Three cases: an Exception object, no exception text at all, or text supplied by the
            // string constructor.
            if (Exception != null)
            {
                Error = Exception.GetType().Name;
                ExceptionStr = Exception.ToString();
                var exlines = Exception.StackTrace.Split(new[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                // For a caught InvalidOperationException whose first stack line is "   at X.Y()",
                // Title is "Exception_Caught InvalidOperationException   at X.Y()", with no
                // separator after Error; it is then limited to 200 characters.
                Title = string.Format("{0} {1}{2}", Module, Error, exlines[0]).IfNullOrEmpty("No Title").Limit(200);
                // The hash text combines module, source, error and stack trace.
                txtToHash = Module + Source + Error + Exception.StackTrace;
            }
            else
            {
                if (string.IsNullOrEmpty(ExceptionStr))
                {
                    // Placeholder values keep Title and the hash non-empty when nothing about the
                    // exception is known.
                    Error = "null";
                    ExceptionStr = "No exception information";
                    Info = Info.IfNullOrEmpty("No Information");
                    Title = string.Format("{0}. {1}. {2}", ExceptionStr, Source, Info).Limit(200);
                    txtToHash = Module + Source + Error + ExceptionStr;
                }
                else
                {
                    Error = "ExceptionObject";
                    Info = Info.IfNullOrEmpty("No Information");
                    // The first non-empty line of the supplied text becomes the tail of Title.
                    var exlines = ExceptionStr.Split(new[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    Title = string.Format("{0} {1}{2}", Module, Error, exlines[0]).Limit(200);
                    txtToHash = Module + Source + Error + ExceptionStr;
                }
            }

            ParameterList.Add(new Parameter("Exception", ExceptionStr));
            try
            {
                // Hashing failures are ignored, so the report is still sent, just without Md5.
                ParameterList.Add(new Parameter("Md5", SdMd5.Current.ComputeHash(txtToHash)));
            }
            catch
            {
            }
            ParameterList.Add(new Parameter("Title", Title));
            ParameterList.Add(new Parameter("Source", Source));
            // Info is defaulted only in the two branches without an Exception object, so on the
            // Exception path it is sent only when the caller supplied it.
            if (!string.IsNullOrEmpty(Info))
                ParameterList.Add(new Parameter("Info", Info));
            // The base send runs after all parameters are added, so they are included in the ping.
            base.Send();
        }
    }

    #endregion
}
