/*
 * Declares the RegistryKeyTbl schema. Each member of Fields is a column typed by its FieldEnum
 * attribute, and the static properties build a new Field for that column on every get. UID_LTH is
 * unique, while Path_LTH, ParentUID_LTH and Wow64ParentUID_LTH are indexed, so rows can be found
 * by path or by a parent value through an index. Names, paths and link targets use Text rather
 * than String columns.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table RegistryKeyTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class RegistryKeyTbl : Table
    {
        private const string _tableName = "RegistryKeyTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field UID_LTH { get { return new Field(_tableName, Fields.UID_LTH); } }
        public static Field HiveName_LTH { get { return new Field(_tableName, Fields.HiveName_LTH); } }
        public static Field Path_LTH { get { return new Field(_tableName, Fields.Path_LTH); } }
        public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }
        public static Field ParentUID_LTH { get { return new Field(_tableName, Fields.ParentUID_LTH); } }
        public static Field Wow64ParentUID_LTH { get { return new Field(_tableName, Fields.Wow64ParentUID_LTH); } }
        public static Field Wow64Name_LTH { get { return new Field(_tableName, Fields.Wow64Name_LTH); } }
        public static Field LinkUID_LTH { get { return new Field(_tableName, Fields.LinkUID_LTH); } }
        public static Field LinkTypeI { get { return new Field(_tableName, Fields.LinkTypeI); } }
        public static Field Symlink_LTH { get { return new Field(_tableName, Fields.Symlink_LTH); } }
        public static Field LastModified_LTH { get { return new Field(_tableName, Fields.LastModified_LTH); } }
        public static Field ErrorI { get { return new Field(_tableName, Fields.ErrorI); } }
        public static Field AllValuesCollected_LTHD { get { return new Field(_tableName, Fields.AllValuesCollected_LTHD); } }
        public static Field AllSubkeysCollected_LTHD { get { return new Field(_tableName, Fields.AllSubkeysCollected_LTHD); } }

        public enum Fields
        {
            /// <summary>
            /// A unique Integer column, while the parent and link columns beside it are BigInteger,
            /// so the two kinds of column differ in width.
            /// </summary>
            [FieldEnum(FieldType.Integer, FieldIndex.Unique)]
            UID_LTH,
            [FieldEnum(FieldType.Text)]
            HiveName_LTH,
            [FieldEnum(FieldType.Text, FieldIndex.Index)]
            Path_LTH,
            [FieldEnum(FieldType.Text)]
            Name_LTH,
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            ParentUID_LTH,
            /// <summary>
            /// Wow64ParentUID_LTH and Wow64Name_LTH give a row a second parent value and a second
            /// name beside ParentUID_LTH and Name_LTH. This parent column is indexed just like
            /// ParentUID_LTH.
            /// </summary>
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            Wow64ParentUID_LTH,
            [FieldEnum(FieldType.Text)]
            Wow64Name_LTH,
            [FieldEnum(FieldType.BigInteger)]
            LinkUID_LTH,
            [FieldEnum(FieldType.Integer)]
            LinkTypeI,
            [FieldEnum(FieldType.Text)]
            Symlink_LTH,
            [FieldEnum(FieldType.DateTime)]
            LastModified_LTH,
            /// <summary>
            /// ErrorI is an Integer column, and the two _LTHD flags after it are Boolean; they are
            /// the table's only Boolean columns.
            /// </summary>
            [FieldEnum(FieldType.Integer)]
            ErrorI,
            [FieldEnum(FieldType.Boolean)]
            AllValuesCollected_LTHD,
            [FieldEnum(FieldType.Boolean)]
            AllSubkeysCollected_LTHD,
        }
    }
}
