/*
 * Declares the RegistryValueTbl schema. The static properties each return a new Field for this
 * table and one Fields member, and FieldEnum gives each column its type. UID_LTH is unique and
 * ParentKey_LTH is an indexed BigInteger, so the rows sharing a given ParentKey_LTH value can be
 * selected through the index.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table RegistryValueTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class RegistryValueTbl : Table
    {
        private const string _tableName = "RegistryValueTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field UID_LTH { get { return new Field(_tableName, Fields.UID_LTH); } }
        public static Field ParentKey_LTH { get { return new Field(_tableName, Fields.ParentKey_LTH); } }
        public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }
        public static Field TypeI { get { return new Field(_tableName, Fields.TypeI); } }
        public static Field TypeName_LTH { get { return new Field(_tableName, Fields.TypeName_LTH); } }
        public static Field Value_LTH { get { return new Field(_tableName, Fields.Value_LTH); } }
        public static Field Data_LTH { get { return new Field(_tableName, Fields.Data_LTH); } }
        public static Field ErrorI { get { return new Field(_tableName, Fields.ErrorI); } }

        public enum Fields
        {
            [FieldEnum(FieldType.Integer, FieldIndex.Unique)]
            UID_LTH,
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            ParentKey_LTH,
            [FieldEnum(FieldType.Text)]
            Name_LTH,
            [FieldEnum(FieldType.Integer)]
            TypeI,
            [FieldEnum(FieldType.Text)]
            TypeName_LTH,
            /// <summary>
            /// A value has both a Text column and a Blob column, Data_LTH, so raw bytes can be kept
            /// beside a text form. TypeI and TypeName_LTH likewise hold the type both as a number
            /// and as text.
            /// </summary>
            [FieldEnum(FieldType.Text)]
            Value_LTH,
            [FieldEnum(FieldType.Blob)]
            Data_LTH,
            [FieldEnum(FieldType.Integer)]
            ErrorI,
        }
    }
}
