/*
 * Names the columns of the IIS property table, one row per property of a directory. DirIdFK points
 * at the directory row, Name_LTH names the property, ValueTypeI and ValueType_LTHD record its
 * kind, and Value_LTH holds the value as Text. GetValueType picks that kind from the value's
 * runtime type.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// The properties of each IIS directory (IISProperty rows).
    /// </summary>
    public class IISPropertyTbl : Table
    {
        private const string _tableName = "IISPropertyTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public enum ValueType
        {
            String,
            Int,
            Bool,
            Object,
        }

        public static Field DirIdFK { get { return new Field(_tableName, Fields.DirIdFK); } }
        public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }
        public static Field ValueTypeI { get { return new Field(_tableName, Fields.ValueTypeI); } }
        public static Field ValueType_LTHD { get { return new Field(_tableName, Fields.ValueType_LTHD); } }
        public static Field Value_LTH { get { return new Field(_tableName, Fields.Value_LTH); } }

        /// <summary>
        /// The kind of a property value: text, number, flag or any other object.
        /// </summary>
        public static ValueType GetValueType(object value)
        {
            if (value is string) { return ValueType.String; }
            // Only these four integer types count as Int; a ulong, byte or ushort, like a double
            // or null, falls through to Object.
            if (value is int || value is long || value is short || value is uint) { return ValueType.Int; }
            if (value is bool) { return ValueType.Bool; }
            return ValueType.Object;
        }

        public enum Fields
        {
            /// <summary>
            /// Indexed to find all the properties of one directory by its row id.
            /// </summary>
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            DirIdFK,
            [FieldEnum(FieldType.String)]
            Name_LTH,
            [FieldEnum(FieldType.Integer)]
            ValueTypeI,
            [FieldEnum(FieldType.String)]
            ValueType_LTHD,
            [FieldEnum(FieldType.Text)]
            Value_LTH,
        }
    }
}
