/*
 * Declares the columns of the management-server test table and hands out Field handles for them.
 * Each static property builds a fresh Field that pairs the table name with one Fields member, so
 * callers can name a column without an instance; ResultI and Result_LTHD carry the outcome that
 * ResultType spells out.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// One row per management-server test (secars "hello" request): the address and port tried,
    /// the server's answer and the outcome.
    /// </summary>
    public class EPClientSecarsTestTbl : Table
    {
        private const string _tableName = "EPClientSecarsTestTbl";
        /// <summary>
        /// Static, so the table name is available as EPClientSecarsTestTbl.ToString() with no row
        /// at hand.
        /// </summary>
        public static new string ToString() { return _tableName; }

        public EPClientSecarsTestTbl.Fields Columns { get; private set; }

        public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
        public static Field Address_LTH { get { return new Field(_tableName, Fields.Address_LTH); } }
        public static Field Port_LTH { get { return new Field(_tableName, Fields.Port_LTH); } }
        public static Field Response_LTH { get { return new Field(_tableName, Fields.Response_LTH); } }
        public static Field ResultI { get { return new Field(_tableName, Fields.ResultI); } }
        public static Field Result_LTHD { get { return new Field(_tableName, Fields.Result_LTHD); } }

        public enum Fields
        {
            [FieldEnum(FieldType.Long)]     RowId,
            [FieldEnum(FieldType.String)]   Address_LTH,
            [FieldEnum(FieldType.Int)]      Port_LTH,
            [FieldEnum(FieldType.String)]   Response_LTH,
            [FieldEnum(FieldType.Int)]      ResultI,
            [FieldEnum(FieldType.String)]   Result_LTHD,
        }

        /// <summary>
        /// By declaration order, passed is 0 and failed is 1.
        /// </summary>
        public enum ResultType
        {
            passed,
            failed,
        }
    }
}
