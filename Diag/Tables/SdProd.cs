using System.Collections.Generic;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// A product row of SdProdTbl, written by ProductWrite and looked up by short name.
    /// </summary>
    public class SdProd : TableRow<SdProd, SdProdTbl>
    {
        /// <summary>
        /// Short names of products that collectors and reports ask about.
        /// </summary>
        public enum ProductShortName
        {
            Corporate, DCS, DLP10, DLP14, DLP15, Endpoint, IIS, LiveUpdate, N360, NAM, NAV, NIS, NS,
            NSBU, NST, SCS, SDSCAN, SMG, SSHD, Sep12, Sep14, Vip,
        }

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.RowId)]
        public long RowId { get; set; }

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.Name)]
        public string Name { get; set; }

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.ShortName)]
        public string ShortName { get; set; }

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.Source)]
        public ObjectName Source { get; set; }

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.ProductType, SdProdTbl.Fields.ProductTypeName)]
        public ProductType ProductType { get; set; }

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.IsDisplayed)]
        public bool IsDisplayed { get; set; }

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.RVersion, MinDbVersion = "2.1.22")]
        public int? RVersion { get; set; }

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.RId, MinDbVersion = "2.1.22")]
        public int? RId { get; set; }

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.Version)]
        public string Version { get; set; }

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.Status, SdProdTbl.Fields.ObsoleteDownVer)]
        public ProductStatus Status { get; set; }

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.VarClassUID)]
        public long VarClassUID { get; set; }

        /// <summary>
        /// The product with this short name; throws FieldNotFound when there is none.
        /// </summary>
        public static SdProd Lookup(Db db, string shortName)
        {
            return Lookup(db, new SqlWhere().And(SdProdTbl.ShortName, SqlWhere.Operator.Equal, shortName));
        }

        /// <summary>
        /// True when the product has a row with status Installed.
        /// </summary>
        public static bool IsInstalled(Db db, string shortName)
        {
            try
            {
                return Lookup(db, shortName).Status == ProductStatus.Installed;
            }
            catch (FieldNotFound)
            {
                return false;
            }
        }

        /// <summary>
        /// The product's version, or an empty string when it has no row.
        /// </summary>
        public static string GetVersion(Db db, string shortName)
        {
            try
            {
                return Lookup(db, shortName).Version ?? string.Empty;
            }
            catch (FieldNotFound)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The product's display name; throws FieldNotFound when it has no row.
        /// </summary>
        public static string GetName(Db db, string shortName)
        {
            return Lookup(db, shortName).Name;
        }

        /// <summary>
        /// The products shown to the user (IsDisplayed).
        /// </summary>
        public static List<SdProd> LookupDisplayedProducts(Db db)
        {
            return LookupList(db, new SqlWhere().And(SdProdTbl.IsDisplayed, SqlWhere.Operator.Equal, true));
        }
    }
}
