/*
 * Declares the three columns of SmrLpServiceTbl, two strings and an indexed BigInteger, with a
 * static Field accessor for each that pairs the table name with its Fields member.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table SmrLpServiceTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class SmrLpServiceTbl : Table
    {
        private const string _tableName = "SmrLpServiceTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field KeyName_LTH { get { return new Field(_tableName, Fields.KeyName_LTH); } }
        public static Field ImagePath_LTH { get { return new Field(_tableName, Fields.ImagePath_LTH); } }
        public static Field LpFileIdFK { get { return new Field(_tableName, Fields.LpFileIdFK); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            KeyName_LTH,
            [FieldEnum(FieldType.String)]
            ImagePath_LTH,
            /// <summary>
            /// LpFileIdFK is the only indexed column; the two string columns carry no FieldIndex.
            /// </summary>
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            LpFileIdFK,
        }
    }
}
