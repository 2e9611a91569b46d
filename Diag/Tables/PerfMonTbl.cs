/*
 * Describes table PerfMonTbl: its name, six static Field accessors and the Fields enum that marks
 * every column as a String. Each accessor builds a fresh Field from the table name and one Fields
 * member.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table PerfMonTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class PerfMonTbl : Table
    {
        private const string _tableName = "PerfMonTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// None of the six columns carries a FieldIndex mark.
        /// </summary>
        public static Field Object_LTH { get { return new Field(_tableName, Fields.Object_LTH); } }
        public static Field Instance_LTH { get { return new Field(_tableName, Fields.Instance_LTH); } }
        public static Field Counter_LTH { get { return new Field(_tableName, Fields.Counter_LTH); } }
        /// <summary>
        /// Value_LTH and TimeSpan_LTH are String columns too, so ordering on them compares text:
        /// "100" sorts before "20".
        /// </summary>
        public static Field Value_LTH { get { return new Field(_tableName, Fields.Value_LTH); } }
        public static Field TimeSpan_LTH { get { return new Field(_tableName, Fields.TimeSpan_LTH); } }
        public static Field ExplainText_LTH { get { return new Field(_tableName, Fields.ExplainText_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            Object_LTH,
            [FieldEnum(FieldType.String)]
            Instance_LTH,
            [FieldEnum(FieldType.String)]
            Counter_LTH,
            [FieldEnum(FieldType.String)]
            Value_LTH,
            [FieldEnum(FieldType.String)]
            TimeSpan_LTH,
            [FieldEnum(FieldType.String)]
            ExplainText_LTH,
        }
    }
}
