/*
 * Describes table NetworkSessionTbl for the Diag framework: the table name, one static Field per
 * column and the Fields enum whose attributes mark every column as a String. Each Field pairs the
 * same _tableName constant with one Fields member, so code that names a column goes through these
 * properties and never spells the table name itself.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table NetworkSessionTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class NetworkSessionTbl : Table
    {
        private const string _tableName = "NetworkSessionTbl";

        /// <summary>
        /// Static, so it is called on the type, as NetworkSessionTbl.ToString(), and gives the same
        /// name every Field of this class carries.
        /// </summary>
        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Each getter builds a new Field on every read; the properties differ only in the Fields
        /// member they pass.
        /// </summary>
        public static Field Computer_LTH { get { return new Field(_tableName, Fields.Computer_LTH); } }
        public static Field User_LTH { get { return new Field(_tableName, Fields.User_LTH); } }
        public static Field Transport_LTH { get { return new Field(_tableName, Fields.Transport_LTH); } }
        public static Field Opens_LTH { get { return new Field(_tableName, Fields.Opens_LTH); } }
        public static Field ActiveSecs_LTH { get { return new Field(_tableName, Fields.ActiveSecs_LTH); } }
        public static Field IdleSecs_LTH { get { return new Field(_tableName, Fields.IdleSecs_LTH); } }

        public static Field ClientType_LTH { get { return new Field(_tableName, Fields.ClientType_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            Computer_LTH,
            [FieldEnum(FieldType.String)]
            User_LTH,
            [FieldEnum(FieldType.String)]
            Transport_LTH,
            [FieldEnum(FieldType.String)]
            Opens_LTH,
            [FieldEnum(FieldType.String)]
            ActiveSecs_LTH,
            [FieldEnum(FieldType.String)]
            IdleSecs_LTH,
            [FieldEnum(FieldType.String)]
            ClientType_LTH,
        }
    }
}
