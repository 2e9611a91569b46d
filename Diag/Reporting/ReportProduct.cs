/*
 * A plain copy of the IProduct display fields, short name, status, type and version, built empty
 * or from another IProduct.
 */
#region

using Alvovio.Diag.Database;

#endregion

namespace Alvovio.Diag.Reporting
{
    public class ReportProduct : IProduct
    {
        public string DisplayName { get; set; }
        public string DisplayNameLTID { get; set; }
        public string DisplayNameWithVersion { get; set; }
        public string ShortName { get; set; }
        /// <summary>
        /// Qualified because the Reporting namespace has its own ProductStatus class.
        /// </summary>
        public Database.ProductStatus Status { get; set; }
        public ProductType ProdType { get; set; }
        public string Version { get; set; }

        public ReportProduct()
        {
        }

        /// <summary>
        /// Copies each of the seven fields; a null iProduct throws NullReferenceException on the
        /// first read.
        /// </summary>
        public ReportProduct(IProduct iProduct)
        {
            DisplayName = iProduct.DisplayName;
            DisplayNameLTID = iProduct.DisplayNameLTID;
            DisplayNameWithVersion = iProduct.DisplayNameWithVersion;
            ShortName = iProduct.ShortName;
            Status = iProduct.Status;
            ProdType = iProduct.ProdType;
            Version = iProduct.Version;
        }
    }
}
