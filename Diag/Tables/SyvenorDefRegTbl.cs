/*
 * Names the columns of SyvenorDefRegTbl as Field values, each built from the table name and a
 * Fields member whose FieldEnum attribute sets its type.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table SyvenorDefRegTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class SyvenorDefRegTbl : Table
    {
        private const string _tableName = "SyvenorDefRegTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field RegValueIdFK { get { return new Field(_tableName, Fields.RegValueIdFK); } }
        public static Field DirUidFK { get { return new Field(_tableName, Fields.DirUidFK); } }
        public static Field DefTypeIFK { get { return new Field(_tableName, Fields.DefTypeIFK); } }
        public static Field Product_LTH { get { return new Field(_tableName, Fields.Product_LTH); } }

        public enum Fields
        {
            /// <summary>
            /// The three BigInteger columns carry FieldIndex.Index; Product_LTH is the only String
            /// column and has no index mark.
            /// </summary>
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            RegValueIdFK,
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            DirUidFK,
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            DefTypeIFK,
            [FieldEnum(FieldType.String)]
            Product_LTH,
        }
    }
}
