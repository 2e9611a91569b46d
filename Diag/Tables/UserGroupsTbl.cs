/*
 * Names the four String columns of UserGroupsTbl as Field values; each getter builds a new Field
 * from the table name and a Fields member.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table UserGroupsTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class UserGroupsTbl : Table
    {
        private const string _tableName = "UserGroupsTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field GroupType_LTHD { get { return new Field(_tableName, Fields.GroupType_LTHD); } }

        public static Field AccountName_LTH { get { return new Field(_tableName, Fields.AccountName_LTH); } }
        public static Field GroupSID_LTH { get { return new Field(_tableName, Fields.GroupSID_LTH); } }
        public static Field Group_LTH { get { return new Field(_tableName, Fields.Group_LTH); } }

        public enum Fields
        {
            /// <summary>
            /// None of these columns carries FieldIndex.Index, unlike the key columns of the
            /// definitions tables.
            /// </summary>
            [FieldEnum(FieldType.String)]
            GroupType_LTHD,
            [FieldEnum(FieldType.String)]
            AccountName_LTH,
            [FieldEnum(FieldType.String)]
            GroupSID_LTH,
            [FieldEnum(FieldType.String)]
            Group_LTH,
        }
    }
}
