/*
 * Declares SmrLpTestTbl's columns and a static Field accessor for each. SmrLpTest reads and writes
 * rows through these accessors, and SmrLpFile.LookupListNotTested names this table inside a
 * subquery.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// The load point tests run on each file: test id, result, value and score.
    /// </summary>
    public class SmrLpTestTbl : Table
    {
        private const string _tableName = "SmrLpTestTbl";

        /// <summary>
        /// SmrLpFile.LookupListNotTested splices this name into its NOT IN subquery text, so the
        /// returned string has to be the table's real name.
        /// </summary>
        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field FileIdFK { get { return new Field(_tableName, Fields.FileIdFK); } }
        public static Field Test_LTHD { get { return new Field(_tableName, Fields.Test_LTHD); } }
        public static Field Result_LTHD { get { return new Field(_tableName, Fields.Result_LTHD); } }
        public static Field Value_LTHD { get { return new Field(_tableName, Fields.Value_LTHD); } }
        public static Field Information_LTHD { get { return new Field(_tableName, Fields.Information_LTHD); } }
        public static Field Score_LTH { get { return new Field(_tableName, Fields.Score_LTH); } }

        public enum Fields
        {
            /// <summary>
            /// FileIdFK is both SmrLpTest.LookupList's filter and the column that subquery selects,
            /// and it is the only indexed column.
            /// </summary>
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            FileIdFK,
            [FieldEnum(FieldType.String)]
            Test_LTHD,
            [FieldEnum(FieldType.String)]
            Result_LTHD,
            [FieldEnum(FieldType.String)]
            Value_LTHD,
            [FieldEnum(FieldType.String)]
            Information_LTHD,
            [FieldEnum(FieldType.Integer)]
            Score_LTH,
        }
    }
}
