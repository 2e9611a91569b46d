/*
 * Gives ProductReporting its own "product_status" ping table without adding members.
 * ProductStatusList wraps those rows; unlike the LicensingStatusList and ProductScanList wrappers,
 * it derives from JsonPingVersion and so carries a JsonVersion of 0.
 */
#region

using System.Collections;
using System.Collections.Generic;

#endregion

namespace Alvovio.Diag.Reporting
{
    [ReportTable("product_status", IsForLuna = true,
        Options = ReportTable.OptionsType.PingColumns | ReportTable.OptionsType.InheritProperties,
        Comment = "Status for a product")]
    public class ProductStatus : ProductReporting, IProductStatus
    {
        
    }

    public class ProductStatusList : JsonPingVersion, IJsonList<ProductStatus>
    {
        public override int CurrentJsonVersion
        {
            get { return 0; }
        }

        public List<ProductStatus> List { get; set; }

        public IEnumerator GetEnumerator()
        {
            // Throws NullReferenceException if List was not set.
            return List.GetEnumerator();
        }
    }
}
