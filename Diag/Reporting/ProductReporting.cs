/*
 * Reports one product's identity and state (short name, status, type and version) with columns for
 * a ping table, at JSON version 0. LicensingStatus, ProductScan and ProductStatus extend it with
 * their own fields.
 */
#region

using Alvovio.Diag.Database;

#endregion

namespace Alvovio.Diag.Reporting
{
    // Information about a product
    public class ProductReporting : JsonPingVersion, IProductReporting
    {
        /// <summary>
        /// The four ReportColumn attributes on ShortName make one value the source of four columns:
        /// the short name itself and, through each Lookup kind, the long name, the family and an
        /// Int product entity id.
        /// </summary>
        [ReportColumn("product_shortname", Size = 20, Default = ReportColumn.DefaultType.Null, Lookup = ReportColumn.LookupType.ShortName,
            Comment = "The product ShortName")]

        [ReportColumn("product_name", Size = 100, Default = ReportColumn.DefaultType.Null, Lookup = ReportColumn.LookupType.ShortToLongName,
            Comment = "The product name")]

        [ReportColumn("product_family", Size = 100, Default = ReportColumn.DefaultType.Null, Lookup = ReportColumn.LookupType.ShortToFamily,
            Comment = "The product name")]

        [ReportColumn("product_entity_id", Type = ReportColumn.DataType.Int, Default = ReportColumn.DefaultType.Null, Lookup = ReportColumn.LookupType.ShortToProductEntityId,
            Comment = "The product entity")]
        public string ShortName { get; set; }

        /// <summary>
        /// Qualified as Database.ProductStatus because the Reporting ProductStatus class derives
        /// from this one. The enum is declared as a String column of up to 20 characters.
        /// </summary>
        [ReportColumn("product_status", Type = ReportColumn.DataType.String, Size = 20, Default = ReportColumn.DefaultType.Null,
            Comment = "The product Status")]
        public Database.ProductStatus Status { get; set; }

        /// <summary>
        /// The ProductType enum is also declared as a String column of up to 20 characters.
        /// </summary>
        [ReportColumn("product_type", Type = ReportColumn.DataType.String, Size = 20, Default = ReportColumn.DefaultType.Null,
            Comment = "The ProductType")]
        public ProductType ProdType { get; set; }

        [ReportColumn("product_version", Size = 20, Default = ReportColumn.DefaultType.Null,
            Comment = "The ProductType")]
        public string Version { get; set; }

        /// <summary>
        /// RVersion fills product_version_entity_id; it is nullable to match that column's null
        /// default.
        /// </summary>
        [ReportColumn("product_version_entity_id",Default = ReportColumn.DefaultType.Null,
            Comment = "The product Status")]
        public int? RVersion { get; set; }

        /// <summary>
        /// RId has no ReportColumn attribute, unlike the other product fields.
        /// </summary>
        public int? RId { get; set; }

        public override int CurrentJsonVersion
        {
            get { return 0; }
        }
    }
}
