/*
 * Declares the schema that SdSecurityAdvisory rows map onto: the severity scale, the table name,
 * and one static Field accessor per column built from the Fields enum. The enum's attributes give
 * each column's storage type and index. The integer order of SeverityType is what
 * HasSecurityAdvisory compares to pick the worst severity.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    public class SdSecurityAdvisoryTbl : Table
    {
        /// <summary>
        /// The values run Na 0, Ok 1, Low 2, Medium 3, High 4, so later members rank higher in a
        /// &gt;= comparison. The lowercase aliases share those values, and unknown is 5, one above
        /// High.
        /// </summary>
        public enum SeverityType
        {
            Na,
            Ok,
            Low,
            Medium,
            High,
            // Other names callers use.
            none = Na, low = Low, moderate = Medium, critical = High, unknown = High + 1,
        }
        private const string _tableName = "SdSecurityAdvisoryTbl";
        /// <summary>
        /// A static method that hides object.ToString, so SdSecurityAdvisoryTbl.ToString() yields
        /// the table name.
        /// </summary>
        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Each getter builds a new Field that pairs the table name with a Fields member, for use
        /// in SqlWhere filters such as the Product match in Lookup.
        /// </summary>
        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        public static Field Product { get { return new Field(_tableName, Fields.Product); } }
        public static Field SinceVersion { get { return new Field(_tableName, Fields.SinceVersion); } }
        public static Field UntilVersion { get { return new Field(_tableName, Fields.UntilVersion); } }
        public static Field AdvisoryId { get { return new Field(_tableName, Fields.AdvisoryId); } }
        public static Field AdvisoryGuid { get { return new Field(_tableName, Fields.AdvisoryGuid); } }
        public static Field AdvisoryUrl { get { return new Field(_tableName, Fields.AdvisoryUrl); } }
        public static Field PatchedVersion { get { return new Field(_tableName, Fields.PatchedVersion); } }
        public static Field IsAdvisory { get { return new Field(_tableName, Fields.IsAdvisory); } }
        public static Field SeverityI { get { return new Field(_tableName, Fields.SeverityI); } }
        public static Field Severity_LTHD { get { return new Field(_tableName, Fields.Severity_LTHD); } }

        /// <summary>
        /// The numbers fix each column's position, and the FieldEnum attributes set its storage
        /// type and index.
        /// </summary>
        public new enum Fields
        {
            [FieldEnum(FieldType.ROWID)]
            RowId = 0,

            [FieldEnum(FieldType.STR)]
            Product = 1,

            [FieldEnum(FieldType.STR)]
            SinceVersion = 2,
            [FieldEnum(FieldType.STR)]
            UntilVersion = 3,
            [FieldEnum(FieldType.STR)]
            AdvisoryId = 4,
            [FieldEnum(FieldType.INT)]
            AdvisoryGuid = 5,
            [FieldEnum(FieldType.STR)]
            AdvisoryUrl = 6,
            [FieldEnum(FieldType.STR)]
            PatchedVersion = 7,
            [FieldEnum(FieldType.BOOL)]
            IsAdvisory = 8,

            [FieldEnum(FieldType.INT, FieldIndex.NONE)]
            SeverityI = 9,

            [FieldEnum(FieldType.STR, FieldIndex.NONE)]
            Severity_LTHD = 10,
        }
    }
}
