using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// The versions of each product that the program knows (SdProdVersion rows) and their status.
    /// </summary>
    public class SdProdVersionTbl : Table
    {
        private const string _tableName = "SdProdVersionTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Stored in StatusI by value; append new members at the end. RHC_LatestVersion casts it to
        /// its own VersionStatus, so the order matches that enum.
        /// </summary>
        public enum VersionStatus
        {
            Current,
            Supported,
            EndOfLife,
            NotSupported,
            Unknown,
            EndOfLimitedSupport,
            // Other names callers use.
            Release = Supported, Unsupported = NotSupported, Unrecognized = Unknown,
        }

        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        public static Field ShortName { get { return new Field(_tableName, Fields.ShortName); } }
        public static Field Version { get { return new Field(_tableName, Fields.Version); } }
        public static Field Name { get { return new Field(_tableName, Fields.Name); } }
        public static Field StatusI { get { return new Field(_tableName, Fields.StatusI); } }
        public static Field Status_LTHD { get { return new Field(_tableName, Fields.Status_LTHD); } }
        public static Field DisplayVersion { get { return new Field(_tableName, Fields.DisplayVersion); } }
        public static Field SfdcVersion { get { return new Field(_tableName, Fields.SfdcVersion); } }

        public enum Fields
        {
            [FieldEnum(FieldType.ROWID)]
            RowId,
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            ShortName,
            [FieldEnum(FieldType.String)]
            Version,
            [FieldEnum(FieldType.String)]
            Name,
            [FieldEnum(FieldType.Integer)]
            StatusI,
            [FieldEnum(FieldType.String)]
            Status_LTHD,
            [FieldEnum(FieldType.String)]
            DisplayVersion,
            [FieldEnum(FieldType.String)]
            SfdcVersion,
        }
    }
}
