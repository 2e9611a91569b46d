/*
 * Holds the data from a knowledge base click: app and click type, URL, operation and UI language.
 * It also declares product fields that match ProductReporting's, since it does not derive from it
 * or from JsonPingVersion.
 */
#region

using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;

#endregion

namespace Alvovio.Diag.Reporting
{
    // Information from a kb click call
    public class KbClick : IKbClick
    {
        public AppType AppType { get; set; }
        public KbClickType KbClickType { get; set; }
        public string Url { get; set; }
        public string Operation { get; set; }
        public string UiLanguage { get; set; }
        // IProductReporting
        public string ShortName { get; set; }
        /// <summary>
        /// Qualified because Alvovio.Diag.Reporting has its own ProductStatus class, which would
        /// otherwise win over the imported Database type.
        /// </summary>
        public Database.ProductStatus Status { get; set; }
        public ProductType ProdType { get; set; }
        public string Version { get; set; }
        public int? RVersion { get; set; }
        public int? RId { get; set; }
    }
}
