/*
 * Adds a scan identifier and a ProdScan category to the shared product fields.
 */
using Alvovio.Diag.Database;
using static Alvovio.Diag.Database.ProdScan;

namespace Alvovio.Diag.Reporting
{
    public interface IProductScan : IProductReporting
    {
        string ScanId { get; set; }
        CategoryType CategoryType { get; set; }
    }
}
