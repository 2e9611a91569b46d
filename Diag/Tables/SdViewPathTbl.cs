/*
 * Declares the view-path table: its name, four columns and a static Field accessor for each.
 * ViewRowIdFK and ProfileRowIdFK hold row ids of the view and profile tables; SdViewPath.Lookup
 * joins ProfileRowIdFK to the profile's RowId to find a path under a profile name.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// The paths of the view tree; each names a view (SdViewTbl) under a profile.
    /// </summary>
    public class SdViewPathTbl : Table
    {
        private const string _tableName = "SdViewPathTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        public static Field Path { get { return new Field(_tableName, Fields.Path); } }
        public static Field ViewRowIdFK { get { return new Field(_tableName, Fields.ViewRowIdFK); } }
        public static Field ProfileRowIdFK { get { return new Field(_tableName, Fields.ProfileRowIdFK); } }

        public enum Fields
        {
            [FieldEnum(FieldType.ROWID)]
            RowId,
            /// <summary>
            /// Path and both row-id columns are indexed; Lookup filters on Path and joins on
            /// ProfileRowIdFK.
            /// </summary>
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            Path,
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            ViewRowIdFK,
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            ProfileRowIdFK,
        }
    }
}
