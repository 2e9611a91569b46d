/*
 * Adds a scan id and scan category to ProductReporting for a product seen in a scan.
 * ProductScanList wraps such rows for JSON lists.
 */
#region

using System.Collections;
using System.Collections.Generic;

#endregion

namespace Alvovio.Diag.Reporting
{
    public class ProductScan : ProductReporting, IProductScan
    {
        public string ScanId { get; set; }
        public Database.ProdScan.CategoryType CategoryType { get; set; }
    }

    public class ProductScanList : IJsonList<ProductScan>
    {
        public List<ProductScan> List { get; set; }

        public IEnumerator GetEnumerator()
        {
            // Throws NullReferenceException if List was not set.
            return List.GetEnumerator();
        }
    }
}
