using System.Collections.Generic;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// A version of a product the program recognizes, written by the product's ProductWrite.
    /// </summary>
    public class SdProdVersion : TableRow<SdProdVersion, SdProdVersionTbl>
    {
        [FieldProperty(typeof(SdProdVersionTbl), SdProdVersionTbl.Fields.RowId)]
        public long RowId { get; set; }

        [FieldProperty(typeof(SdProdVersionTbl), SdProdVersionTbl.Fields.ShortName)]
        public string ShortName { get; set; }

        [FieldProperty(typeof(SdProdVersionTbl), SdProdVersionTbl.Fields.Version)]
        public string VersionString { get; set; }

        [FieldProperty(typeof(SdProdVersionTbl), SdProdVersionTbl.Fields.Name)]
        public string Name { get; set; }

        [FieldProperty(typeof(SdProdVersionTbl), SdProdVersionTbl.Fields.StatusI, SdProdVersionTbl.Fields.Status_LTHD)]
        public SdProdVersionTbl.VersionStatus Status { get; set; }

        [FieldProperty(typeof(SdProdVersionTbl), SdProdVersionTbl.Fields.DisplayVersion)]
        public string DisplayVersionString { get; set; }

        [FieldProperty(typeof(SdProdVersionTbl), SdProdVersionTbl.Fields.SfdcVersion)]
        public string SfdcVersion { get; set; }

        /// <summary>
        /// The version as a dotted version, for comparing.
        /// </summary>
        public SdVersion Version { get { return new SdVersion(SdVersion.Type.Dotted, VersionString); } }

        public SdProdVersion()
        {
        }

        /// <summary>
        /// A version named without a status is the product's current version.
        /// </summary>
        public SdProdVersion(string shortName, string version, string name, SdProdVersionTbl.VersionStatus status = SdProdVersionTbl.VersionStatus.Current)
        {
            ShortName = shortName;
            VersionString = version;
            Name = name;
            Status = status;
        }

        /// <summary>
        /// The versions recorded for a product.
        /// </summary>
        public static List<SdProdVersion> Lookup(Db db, string shortName)
        {
            return LookupList(db, new SqlWhere().And(SdProdVersionTbl.ShortName, SqlWhere.Operator.Equal, shortName));
        }
    }
}
