/*
 * Declares the columns of SmrFileTbl to the framework: a Fields enum whose attributes give each
 * column's storage type and index flag, and a static Field accessor for every column in that enum.
 * Each accessor pairs the table name with the matching Fields member. The row classes elsewhere
 * build their SqlWhere filters and Sql orderings from accessors of this kind. The static ToString
 * gives the table name when called on the type.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table SmrFileTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class SmrFileTbl : Table
    {
        private const string _tableName = "SmrFileTbl";

        /// <summary>
        /// Static, so SmrFileTbl.ToString() yields the table name without an instance; the new
        /// modifier hides the ToString inherited from object.
        /// </summary>
        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Each accessor builds a new Field on every read from the table name and the matching
        /// Fields member, so callers never share one Field object.
        /// </summary>
        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        public static Field Name { get { return new Field(_tableName, Fields.Name); } }
        public static Field Status_LTHD { get { return new Field(_tableName, Fields.Status_LTHD); } }
        public static Field SmrTarget { get { return new Field(_tableName, Fields.SmrTarget); } }
        public static Field SmrType { get { return new Field(_tableName, Fields.SmrType); } }
        public static Field SmrReason { get { return new Field(_tableName, Fields.SmrReason); } }
        public static Field SmrDisposition { get { return new Field(_tableName, Fields.SmrDisposition); } }
        public static Field StatusI { get { return new Field(_tableName, Fields.StatusI); } }

        public static Field FileIdFK { get { return new Field(_tableName, Fields.FileIdFK); } }
        public static Field FileCompany_LTH { get { return new Field(_tableName, Fields.FileCompany_LTH); } }
        public static Field FileProduct_LTH { get { return new Field(_tableName, Fields.FileProduct_LTH); } }
        public static Field FileVersion_LTH { get { return new Field(_tableName, Fields.FileVersion_LTH); } }
        public static Field SmrMD5 { get { return new Field(_tableName, Fields.SmrMD5); } }
        public static Field SmrSHA256 { get { return new Field(_tableName, Fields.SmrSHA256); } }
        public static Field SmrRecommendedAction { get { return new Field(_tableName, Fields.SmrRecommendedAction); } }
        public static Field VIDs { get { return new Field(_tableName, Fields.VIDs); } }

        /// <summary>
        /// Members take implicit values 0, 1, 2 and so on in declared order (RowId 0, Name 1, VIDs
        /// 15), so inserting one in the middle renumbers every member after it.
        /// </summary>
        public enum Fields
        {
            /// <summary>
            /// RowId is the only column typed FieldType.ROWID; the others are String, Integer or
            /// BigInteger.
            /// </summary>
            [FieldEnum(FieldType.ROWID)]
            RowId,
            [FieldEnum(FieldType.String)]
            Name,
            [FieldEnum(FieldType.String)]
            Status_LTHD,
            [FieldEnum(FieldType.String)]
            SmrTarget,
            [FieldEnum(FieldType.String)]
            SmrType,
            [FieldEnum(FieldType.String)]
            SmrReason,
            [FieldEnum(FieldType.String)]
            SmrDisposition,
            /// <summary>
            /// StatusI is the only Integer column here.
            /// </summary>
            [FieldEnum(FieldType.Integer)]
            StatusI,
            /// <summary>
            /// FileIdFK and SmrMD5 are the two columns marked FieldIndex.Index; every other
            /// attribute passes a type alone.
            /// </summary>
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            FileIdFK,
            [FieldEnum(FieldType.String)]
            FileCompany_LTH,
            [FieldEnum(FieldType.String)]
            FileProduct_LTH,
            [FieldEnum(FieldType.String)]
            FileVersion_LTH,
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            SmrMD5,
            [FieldEnum(FieldType.String)]
            SmrSHA256,
            [FieldEnum(FieldType.String)]
            SmrRecommendedAction,
            [FieldEnum(FieldType.String)]
            VIDs,
        }
    }
}
