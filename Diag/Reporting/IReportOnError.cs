/*
 * Describes an error report by source kind, module and message.
 */
namespace Alvovio.Diag.Reporting
{
    public interface IReportOnError
    {
        ReportOnError.ErrorSource Source { get; set; }
        string Module { get; set; }
        string Error { get; set; }
    }
}
