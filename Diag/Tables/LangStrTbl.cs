using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Texts of the language database: one row per language (Iso) and translation id (Name),
    /// read by DbLang.
    /// </summary>
    public class LangStrTbl : Table
    {
        private const string _tableName = "LangStrTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field Iso { get { return new Field(_tableName, Fields.Iso); } }
        public static Field Name { get { return new Field(_tableName, Fields.Name); } }
        public static Field Text { get { return new Field(_tableName, Fields.Text); } }

        public enum Fields
        {
            [FieldEnum(FieldType.STR, FieldIndex.NOT_UNIQUE)]
            Iso = 0,

            [FieldEnum(FieldType.STR, FieldIndex.NOT_UNIQUE)]
            Name = 1,

            [FieldEnum(FieldType.STR)]
            Text = 2,
        }
    }
}
