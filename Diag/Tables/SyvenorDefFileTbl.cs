/*
 * Names the columns of SyvenorDefFileTbl so readers and writers can address them as typed Field
 * values instead of raw strings. Each static property pairs the table name with one member of
 * Fields, and the FieldEnum attribute on that member sets the column's type. Only the two
 * BigInteger key columns also carry FieldIndex.Index.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table SyvenorDefFileTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class SyvenorDefFileTbl : Table
    {
        private const string _tableName = "SyvenorDefFileTbl";

        /// <summary>
        /// Static and declared new, so SyvenorDefFileTbl.ToString() yields the table name. A call
        /// through a Table or object reference still runs the inherited ToString, because a static
        /// method cannot override.
        /// </summary>
        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// How a definition file's SHA-1 compares with the one its catalog gives.
        /// </summary>
        public enum Sha1Status
        {
            /// <summary>
            /// Members take 0 to 3 in declaration order, so inserting or reordering one changes the
            /// number each converts to.
            /// </summary>
            Match,
            Mismatch,
            NotChecked,
            NotCollected,
        }

        /// <summary>
        /// Each getter builds a fresh Field on every read, so two reads give separate objects that
        /// name the same column.
        /// </summary>
        public static Field DirUidFK { get { return new Field(_tableName, Fields.DirUidFK); } }
        public static Field FileUidFK { get { return new Field(_tableName, Fields.FileUidFK); } }
        public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }
        public static Field Sections_LTH { get { return new Field(_tableName, Fields.Sections_LTH); } }
        public static Field Source_LTH { get { return new Field(_tableName, Fields.Source_LTH); } }
        public static Field Sha1_LTH { get { return new Field(_tableName, Fields.Sha1_LTH); } }
        public static Field Sha1StatusI { get { return new Field(_tableName, Fields.Sha1StatusI); } }
        public static Field Sha1Status_LTHD { get { return new Field(_tableName, Fields.Sha1Status_LTHD); } }
        public static Field InDir { get { return new Field(_tableName, Fields.InDir); } }
        public static Field InCat { get { return new Field(_tableName, Fields.InCat); } }
        public static Field InVGrd { get { return new Field(_tableName, Fields.InVGrd); } }

        public enum Fields
        {
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            DirUidFK,
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            FileUidFK,
            [FieldEnum(FieldType.String)]
            Name_LTH,
            [FieldEnum(FieldType.String)]
            Sections_LTH,
            [FieldEnum(FieldType.String)]
            Source_LTH,
            [FieldEnum(FieldType.String)]
            Sha1_LTH,
            [FieldEnum(FieldType.Integer)]
            Sha1StatusI,
            [FieldEnum(FieldType.String)]
            Sha1Status_LTHD,
            [FieldEnum(FieldType.Boolean)]
            InDir,
            [FieldEnum(FieldType.Boolean)]
            InCat,
            [FieldEnum(FieldType.Boolean)]
            InVGrd,
        }
    }
}
