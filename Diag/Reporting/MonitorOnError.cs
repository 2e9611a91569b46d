/*
 * Has the same fields as ReportOnError, under its own type and IMonitorOnError.
 */
namespace Alvovio.Diag.Reporting
{
    public class MonitorOnError : ReportOnError, IMonitorOnError
    {
    }
}
