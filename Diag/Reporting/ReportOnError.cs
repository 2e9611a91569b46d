/*
 * Reports an error with the source that raised it, a module name and the error text, at JSON
 * version 0.
 */
#region


#endregion

namespace Alvovio.Diag.Reporting
{
    public class ReportOnError : JsonPingVersion, IReportOnError
    {
        public enum ErrorSource
        {
            /// <summary>
            /// Values are numbered by order (Sfdc 0 through ScanPO 5); adding new names at the end
            /// keeps the earlier numbers stable.
            /// </summary>
            Sfdc,
            UnknownVersion,
            DatabaseAuthentication,
            ProactiveScore,
            // Other names callers use.
            ProdInfo, ScanPO,
        }

        public override int CurrentJsonVersion
        {
            get { return 0; }
        }

        public ErrorSource Source { get; set; }
        public string Module { get; set; }
        public string Error { get; set; }
    }
}
