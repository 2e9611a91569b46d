/*
 * Describes the table of named product values: its name, the ValueType kinds a value can have, and
 * five columns, each with a static Field accessor pairing it with the table name. ShortName and
 * Name are the indexed columns.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Named values a product's collectors store (SdProdVar rows).
    /// </summary>
    public class SdProdVarTbl : Table
    {
        private const string _tableName = "SdProdVarTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// String, File and Object take 0, 1 and 2 in declared order; inserting a member ahead of
        /// one would change that member's number.
        /// </summary>
        public enum ValueType
        {
            String,
            File,
            Object,
        }

        public static Field ShortName { get { return new Field(_tableName, Fields.ShortName); } }
        public static Field Name { get { return new Field(_tableName, Fields.Name); } }
        public static Field ValueTypeI { get { return new Field(_tableName, Fields.ValueTypeI); } }
        public static Field ValueType_LTHD { get { return new Field(_tableName, Fields.ValueType_LTHD); } }
        public static Field Value { get { return new Field(_tableName, Fields.Value); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            ShortName,
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            Name,
            [FieldEnum(FieldType.Integer)]
            ValueTypeI,
            [FieldEnum(FieldType.String)]
            ValueType_LTHD,
            /// <summary>
            /// Value is the only Text column; the other text columns are String.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            Value,
        }
    }
}
