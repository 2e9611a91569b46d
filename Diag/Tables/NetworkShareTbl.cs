/*
 * Describes table NetworkShareTbl: its name, a static Field for each of its six columns and the
 * Fields enum that marks all six as strings. Each property passes its own Fields member to Field,
 * so a column added to the enum also needs a property here before code can name it this way.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table NetworkShareTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class NetworkShareTbl : Table
    {
        private const string _tableName = "NetworkShareTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }
        public static Field Type_LTHD { get { return new Field(_tableName, Fields.Type_LTHD); } }
        public static Field Remark_LTH { get { return new Field(_tableName, Fields.Remark_LTH); } }
        /// <summary>
        /// Connection counts are stored in String columns, like every column of this table.
        /// </summary>
        public static Field Connections_LTH { get { return new Field(_tableName, Fields.Connections_LTH); } }
        public static Field MaxConnections_LTH { get { return new Field(_tableName, Fields.MaxConnections_LTH); } }
        public static Field Path_LTH { get { return new Field(_tableName, Fields.Path_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            Name_LTH,
            [FieldEnum(FieldType.String)]
            Type_LTHD,
            [FieldEnum(FieldType.String)]
            Remark_LTH,
            [FieldEnum(FieldType.String)]
            Connections_LTH,
            [FieldEnum(FieldType.String)]
            MaxConnections_LTH,
            [FieldEnum(FieldType.String)]
            Path_LTH,
        }
    }
}
