/*
 * Identifies a product by short name and session id, at JSON version 0. Autofix2, PsScore,
 * ReportStatus and WasHelpful extend it to carry those two values. ProductShortNameTimed adds a
 * count of seconds.
 */
using System;
using System.Linq;

namespace Alvovio.Diag.Reporting
{
    public class ProductShortName : JsonPingVersion, IProductShortName
    {
        /// <summary>
        /// As in ProductReporting, one ShortName value feeds four columns through four Lookup
        /// kinds: short name, long name, family and an Int entity id.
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

        // Added if there is a SessionId present
        [ReportColumn("product_sessionid", Type = ReportColumn.DataType.String, Size = 40, Default = ReportColumn.DefaultType.Null, Comment = "The session id from the SessionId property")]
        public string SessionId { get; set; }

        /// <summary>
        /// Leaves ShortName and SessionId null; the base constructor still sets JsonVersion.
        /// </summary>
        public ProductShortName()
        {
        }

        /// <summary>
        /// The base constructor runs first, so JsonVersion is already set when the two values are
        /// stored. Either argument may be null, which leaves that column at its null default.
        /// </summary>
        public ProductShortName(string shortName, string sessionid)
        {
            ShortName = shortName;
            SessionId = sessionid;
        }

        public override int CurrentJsonVersion
        {
            get { return 0; }
        }
    }

    /// <summary>
    /// Carries no ReportTable attribute of its own; it adds only Seconds.
    /// </summary>
    public class ProductShortNameTimed : ProductShortName
    {
        public int Seconds { get; set; }

        public ProductShortNameTimed()
        {
        }

        /// <summary>
        /// Passes both values straight to the ProductShortName constructor.
        /// </summary>
        public ProductShortNameTimed(string shortName, string sessionid) : base(shortName,sessionid)
        {
        }
    }
}
