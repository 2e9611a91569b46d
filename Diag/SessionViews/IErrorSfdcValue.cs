/*
 * Declares settable properties for an error record's message, product, version and product name.
 */
using Alvovio.Diag.Reporting;

namespace Alvovio.Diag.SessionViews
{
    public interface IErrorSfdcValue
    {
        string Message { get; set; }
        string SfdcProduct { get; set; }
        string SfdcVersion { get; set; }
        ProductShortName Product { get; set; }
    }
}
