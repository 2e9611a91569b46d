 using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    ///  Wrapper class for table "CurrentUserGroupsTbl"
    /// </summary>
    public class CurrentUserGroupsTbl : Table
    {
        /// <summary>
        /// Table name as a const string.
        /// </summary>
        private const string _tableName = "CurrentUserGroupsTbl";

        /// <summary>
        /// Table name returned as a string.
        /// </summary>
        public static new string ToString() { return _tableName; }

        /// <summary>
        /// Enumeration of the table's column indices.
        /// </summary>
        public enum Fields : int
        {
            /// <summary>
            /// SID of the group.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            GroupSID_LTH = 0,

            /// <summary>
            /// Group Account Name .
            /// </summary>
            [FieldEnum(FieldType.Text)]
            AccountName_LTH = 1
        }

        /// <summary>
        /// Columns referenced in this table.
        /// </summary>
        public CurrentUserGroupsTbl.Fields Columns { get; private set; }

        /// <summary>
        /// SID of the group.
        /// </summary>
        public static Field GroupSID_LTH { get { return new Field(_tableName, CurrentUserGroupsTbl.Fields.GroupSID_LTH); } }

        /// <summary>
        /// Group Account Name .
        /// </summary>
        public static Field AccountName_LTH { get { return new Field(_tableName, CurrentUserGroupsTbl.Fields.AccountName_LTH); } }

    }
}
