using System;
using System.Globalization;
using System.Text;
using System.Threading;

namespace Alvovio.Help
{
    // #3045 Display Exception Type and Stack trace for Unhandled exceptions.

    /// <summary>
    /// Forward uncaught exceptions.
    /// </summary>
    internal class UnCaughtException : ExceptionPing
    {
        public UnCaughtException(Exception exception, string handlerName)
            : base( ExceptionReportType.UncaughtException, exception, handlerName, null )
        {
        }

        /// <summary>
        /// For thrown objects that are not Exception; only their text is kept.
        /// </summary>
        public UnCaughtException(object exception, string handlerName)
            : base(ExceptionReportType.UncaughtException, exception.ToString(), handlerName, null)
        {
        }
    }
    internal class ExceptionCaught : ExceptionPing
    {
        public ExceptionCaught(string source, System.Exception ex)
            : base(ExceptionReportType.ExceptionCaught, ex, source, null)
        {
        }

        public ExceptionCaught(Diag.Framework.ObjectName source, System.Exception ex)
            : base(ExceptionReportType.ExceptionCaught, ex, source.ToString(), null)
        {
        }

        public ExceptionCaught(Diag.Framework.ObjectName source, System.Exception ex, string info)
            : base(ExceptionReportType.ExceptionCaught, ex, source.ToString(), info)
        {
        }
    }

    internal abstract class ExceptionPing : Ping
    {
        #region Protected

        protected ExceptionReportType ExceptionReportType { get; set; }
        protected string Source { get; set; }
        protected Exception Exception { get; set; }
        protected string ExceptionStr { get; set; }
        protected string Info { get; set; }
        protected string Title { get; set; }

        #endregion

        #region Private

        private ExceptionPing( ExceptionReportType exceptionReportType, string source, string info )
        {
            this.ExceptionReportType = exceptionReportType;
            this.Source = source;
            this.Info = info;
        }

        #endregion

        #region Public

        // Called either by catch exception context or uncaught exception handling.
        protected ExceptionPing(ExceptionReportType exceptionReportType, Exception exception, string source, string info)
            : this( exceptionReportType, source, info )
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
            // Builds the telemetry parameters; Module is fixed by report type.
            Module = ( ExceptionReportType == ExceptionReportType.ExceptionCaught ) ? "Exception_Caught" : "UnCaughtException";

            Source = Source.IfNullOrEmpty( "No source" );
            string MD5SourceString;

            if (Exception != null)
            {
                Error = Exception.GetType().Name;
                ExceptionStr = Exception.ToString();

                // if stack trace is filled then everything fine. Send Exception type with stack trace
                // Example - SD.Telemetry.Ping.UncaughtException:System.NullReferenceException: Object reference not set to an instance of an object.        at Alvovio.Diag.Core.ValidationsRest.TestExplicitPolicyEnforcement()     
                if (Exception.StackTrace != null)
                {
                    var stackTrace = GetStacktraceInEn(6);
                    // Exception name is always included even the title is cut off.
                    Title = string.Format( "{0} {1}{2}", Module, Error, stackTrace ) // We don't want new lines.
                        .Limit( 200 ) // Rest' doesn't care about the length but PD does.
                        .Replace( "\r\n", string.Empty )
                        .Replace( "\n", string.Empty );
                    // The hash source leaves out the culture-dependent message so that repeats
                    // hash the same.
                    MD5SourceString = Module + Error + stackTrace;
                }
                else
                {
                    // Example - Global.NullPointerException
                    Title = string.Format( "{0} {1}{2}", Module, Error, ExceptionStr ) // We don't want new lines.
                        .Limit( 200 ) // Rest' doesn't care about the length but PD does.
                        .Replace( "\r\n", string.Empty )
                        .Replace( "\n", string.Empty );
                    MD5SourceString = Module + Error + Title;
                }
            }
            else if (string.IsNullOrEmpty(ExceptionStr))
            {
                // Example - Exception is always cast as proper name by Exception type. Null doesn't exist. when null is given empty string.
                Error = "null";
                ExceptionStr = "No exception information";
                Info = Info.IfNullOrEmpty( "No Information" );
                Title = string.Format( "{0}. {1}. {2}", ExceptionStr, Source, Info ).Limit( 200 ); // Rest' doesn't care about the length but PD does.
                MD5SourceString = Module + Source + Error + ExceptionStr;
            }
            else // give 'Exception' object
            {
                // Example - Global.NullPointerException
                Error = "ExceptionObject";
                Info = Info.IfNullOrEmpty( "No Information" );
                var array = ExceptionStr.Split( new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries );
                // Only the first non-empty line goes into the title; the whole text is still sent
                // as the Exception parameter.
                Title = string.Format( "{0} {1}{2}", Module, Error, array[ 0 ] ) // We don't want new lines. Use only the first line. Rest of information is stored in 'Exception' parameter anyway.
                    .Limit( 200 ); // Rest' doesn't care about the length but PD does.
                MD5SourceString = Module + Source + Error + ExceptionStr;
            }

            ParameterList.Add(new Diag.Framework.Parameter("Exception", ExceptionStr));
            // A hashing failure only omits the Md5 parameter; the rest of the record is still
            // sent.
            try
            {
                ParameterList.Add(new Diag.Framework.Parameter("Md5", new Diag.Framework.SdMd5().ComputeHash(MD5SourceString)));
            }
            catch
            {
            }
            ParameterList.Add( new Diag.Framework.Parameter( "Title", Title ) );
            ParameterList.Add( new Diag.Framework.Parameter( "Source", Source ) );
            if ( !string.IsNullOrEmpty( Info ) )
            {
                ParameterList.Add( new Diag.Framework.Parameter( "Info", Info ) );
            }
            base.Send();
        }

        private string GetStacktraceInEn( int levels )
        {
            // The UI culture is switched to en-US only while reading the trace and restored on
            // both paths.
            var cultureInfo = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo( "en-US" );
                var engString = Exception.StackTrace;
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
                return GetFirstXOfStackTrace( engString, levels );
            }
            catch ( Exception )
            {
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
                return Exception.StackTrace;
            }
        }

        private string GetFirstXOfStackTrace( string stackTrace, int levels )
        {
            var array = stackTrace.Split( new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries );
            var sb = new StringBuilder();

            var i = 0;
            foreach ( var str in array )
            {
                sb.AppendLine( str );
                // The post-increment check lets levels + 2 lines through, e.g. 8 lines for levels
                // 6.
                if ( i++ > levels )
                {
                    break;
                }
            }

            return sb.ToString();
        }

        #endregion
    }
}
