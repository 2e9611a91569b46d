/*
 * Declares the profile table, a RowId and an indexed Name, with Field accessors; SdViewPath.Lookup
 * filters on Name and joins RowId to ProfileRowIdFK.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// The view profiles that the view paths belong to.
    /// </summary>
    public class SdViewProfileTbl : Table
    {
        private const string _tableName = "SdViewProfileTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        public static Field Name { get { return new Field(_tableName, Fields.Name); } }

        public enum Fields
        {
            [FieldEnum(FieldType.ROWID)]
            RowId,
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            Name,
        }
    }
}
