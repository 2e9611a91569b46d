using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag
{
    /// <summary>
    /// A product row of the report database (SdProd) with its display name; the name stored in
    /// the row is the text id that SetTranslation translates.
    /// </summary>
    public class Product : IProduct
    {
        public long RowId { get; set; }
        public string DisplayName { get; set; }
        public string DisplayNameLTID { get; set; }
        public string DisplayNameWithVersion { get; set; }
        public string ShortName { get; set; }
        public ProductStatus Status { get; set; }
        public ProductType ProdType { get; set; }
        public string Version { get; set; }

        public Product(SdProd prod)
        {
            RowId = prod.RowId;
            ShortName = prod.ShortName;
            Status = prod.Status;
            ProdType = prod.ProductType;
            Version = prod.Version;
            DisplayNameLTID = prod.Name;
            SetDisplayName(prod.Name);
        }

        public void SetTranslation(DbLang dbLang, string iso)
        {
            SetDisplayName(LtStringEx.Translate(DisplayNameLTID, iso, dbLang));
        }

        void SetDisplayName(string name)
        {
            DisplayName = name;
            DisplayNameWithVersion = string.IsNullOrEmpty(Version) ? name : name + " " + Version;
        }
    }
}
