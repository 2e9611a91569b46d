namespace Alvovio.Diag
{
    /// <summary>
    /// Describes several alternate sorting methods for the console scan report.
    /// </summary>
    public enum ReportSortMethod
    {
        /// <summary>
        /// None leaves the report in its default order.
        /// </summary>
        None,
        StatusOnly,
        ReportIDOnly,
        StatusAndReportId
    }
}
