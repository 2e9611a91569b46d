/*
 * Names the three columns of SyvenorDefUsageTbl as Field values: two BigInteger key columns marked
 * for indexing and one String column, Product_LTH.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table SyvenorDefUsageTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class SyvenorDefUsageTbl : Table
    {
        private const string _tableName = "SyvenorDefUsageTbl";

        /// <summary>
        /// Static and new: the type-level call returns the table name, while calls through a Table
        /// or object reference reach the inherited ToString.
        /// </summary>
        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field DefTypeIFK { get { return new Field(_tableName, Fields.DefTypeIFK); } }
        public static Field Product_LTH { get { return new Field(_tableName, Fields.Product_LTH); } }
        public static Field DirUidFK { get { return new Field(_tableName, Fields.DirUidFK); } }

        public enum Fields
        {
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            DefTypeIFK,
            [FieldEnum(FieldType.String)]
            Product_LTH,
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            DirUidFK,
        }
    }
}
