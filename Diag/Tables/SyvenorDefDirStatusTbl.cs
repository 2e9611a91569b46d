/*
 * Declares SyvenorDefDirStatusTbl's columns, with a static Field accessor for each. There is one
 * indexed BigInteger column, GuidFK, and six string columns. Those string columns include the two
 * count columns MissingCnt and CorruptedCnt.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table SyvenorDefDirStatusTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class SyvenorDefDirStatusTbl : Table
    {
        private const string _tableName = "SyvenorDefDirStatusTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field GuidFK { get { return new Field(_tableName, Fields.GuidFK); } }
        public static Field OsArch { get { return new Field(_tableName, Fields.OsArch); } }
        public static Field MissingFiles { get { return new Field(_tableName, Fields.MissingFiles); } }
        public static Field MissingCnt { get { return new Field(_tableName, Fields.MissingCnt); } }
        public static Field CorruptedFiles { get { return new Field(_tableName, Fields.CorruptedFiles); } }
        public static Field CorruptedCnt { get { return new Field(_tableName, Fields.CorruptedCnt); } }
        public static Field Sections { get { return new Field(_tableName, Fields.Sections); } }

        public enum Fields
        {
            /// <summary>
            /// GuidFK is the only indexed column.
            /// </summary>
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            GuidFK,
            [FieldEnum(FieldType.String)]
            OsArch,
            [FieldEnum(FieldType.String)]
            MissingFiles,
            /// <summary>
            /// MissingCnt and CorruptedCnt are String columns, so comparing or sorting them is a
            /// text comparison unless a reader converts them; as text, "10" sorts before "9".
            /// </summary>
            [FieldEnum(FieldType.String)]
            MissingCnt,
            [FieldEnum(FieldType.String)]
            CorruptedFiles,
            [FieldEnum(FieldType.String)]
            CorruptedCnt,
            [FieldEnum(FieldType.String)]
            Sections,
        }
    }
}
