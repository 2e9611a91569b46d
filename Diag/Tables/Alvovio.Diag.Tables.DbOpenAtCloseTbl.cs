using Alvovio.Diag.Framework;
using System;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    ///  Wrapper class for table "DbOpenAtCloseTbl"
    /// </summary>
    public class DbOpenAtCloseTbl : Table
    {
        /// <summary>
        /// Table name as a const string.
        /// </summary>
        private const string _tableName = "DbOpenAtCloseTbl";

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
            /// Source of the database connection.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            Source = 0,

            /// <summary>
            /// Boolean indicating if multiple connections exist.
            /// </summary>
            [FieldEnum(FieldType.Int32)]
            UsingAnotherConnection = 1
        }

        /// <summary>
        /// Columns referenced in this table.
        /// </summary>
        public DbOpenAtCloseTbl.Fields Columns { get; private set; }

        /// <summary>
        /// Source of the database connection.
        /// </summary>
        public static Field Source { get { return new Field(_tableName, DbOpenAtCloseTbl.Fields.Source); } }

        /// <summary>
        /// Boolean indicating if multiple connections exist.
        /// </summary>
        public static Field UsingAnotherConnection { get { return new Field(_tableName, DbOpenAtCloseTbl.Fields.UsingAnotherConnection); } }

    }
}
