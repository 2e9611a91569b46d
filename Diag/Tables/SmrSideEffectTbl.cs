/*
 * Declares SmrSideEffectTbl's three columns, an indexed BigInteger key and two strings, each with
 * a static Field accessor built from the table name.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table SmrSideEffectTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class SmrSideEffectTbl : Table
    {
        private const string _tableName = "SmrSideEffectTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field SmrFileRowIdFK { get { return new Field(_tableName, Fields.SmrFileRowIdFK); } }
        public static Field Target { get { return new Field(_tableName, Fields.Target); } }
        public static Field SmrSideEffect { get { return new Field(_tableName, Fields.SmrSideEffect); } }

        public enum Fields
        {
            /// <summary>
            /// SmrFileRowIdFK is the only column marked FieldIndex.Index.
            /// </summary>
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            SmrFileRowIdFK,
            [FieldEnum(FieldType.String)]
            Target,
            [FieldEnum(FieldType.String)]
            SmrSideEffect,
        }
    }
}
