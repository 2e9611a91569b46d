/*
 * Declares the ProcessThreadTbl schema. The static properties each return a new Field that names
 * this table and a Fields member, and each member's FieldEnum attribute sets the column type.
 * Threads are tied to a process through ProcessIDFK, which is the table's one indexed column.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table ProcessThreadTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class ProcessThreadTbl : Table
    {
        private const string _tableName = "ProcessThreadTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field ProcessIDFK { get { return new Field(_tableName, Fields.ProcessIDFK); } }
        public static Field ThreadID_LTH { get { return new Field(_tableName, Fields.ThreadID_LTH); } }
        public static Field BasePriority_LTH { get { return new Field(_tableName, Fields.BasePriority_LTH); } }
        public static Field ThreadState_LTH { get { return new Field(_tableName, Fields.ThreadState_LTH); } }
        public static Field StartTime_LTH { get { return new Field(_tableName, Fields.StartTime_LTH); } }
        public static Field TotalProcessorTimeSecs_LTH { get { return new Field(_tableName, Fields.TotalProcessorTimeSecs_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            ProcessIDFK,
            [FieldEnum(FieldType.BigInteger)]
            ThreadID_LTH,
            [FieldEnum(FieldType.Integer)]
            BasePriority_LTH,
            [FieldEnum(FieldType.String)]
            ThreadState_LTH,
            [FieldEnum(FieldType.DateTime)]
            StartTime_LTH,
            /// <summary>
            /// A String column here, whereas the column of the same name in ProcessTbl is
            /// BigInteger, so values read from the two tables are not of one type.
            /// </summary>
            [FieldEnum(FieldType.String)]
            TotalProcessorTimeSecs_LTH,
        }
    }
}
