/*
 * Declares a table of paths, each with an integer status and type, a deletion mark and a
 * modification time, plus static Field accessors pairing each column with the table name. It has
 * no RowId column and no indexed column.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table SelsarexCleanupTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class SelsarexCleanupTbl : Table
    {
        private const string _tableName = "SelsarexCleanupTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field Path { get { return new Field(_tableName, Fields.Path); } }
        public static Field Status { get { return new Field(_tableName, Fields.Status); } }
        public static Field Type { get { return new Field(_tableName, Fields.Type); } }
        public static Field IsMarkedForDeletion { get { return new Field(_tableName, Fields.IsMarkedForDeletion); } }
        public static Field ModifiedOn { get { return new Field(_tableName, Fields.ModifiedOn); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            Path,
            /// <summary>
            /// Status and Type are plain integers; no enum here names their values.
            /// </summary>
            [FieldEnum(FieldType.Integer)]
            Status,
            [FieldEnum(FieldType.Integer)]
            Type,
            [FieldEnum(FieldType.Boolean)]
            IsMarkedForDeletion,
            [FieldEnum(FieldType.DateTime)]
            ModifiedOn,
        }
    }
}
