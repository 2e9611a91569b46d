/*
 * Declares the ProcessTbl schema, with one column per member of Fields, each typed by its
 * FieldEnum attribute. The static properties hand out a new Field for a column on every get,
 * pairing the table name with the enum member, so callers can name columns in queries without an
 * instance. Process maps a subset of these columns to properties. Only FileIdFK carries an index,
 * so filtering on other columns, such as ProcessID_LTH, goes without one.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table ProcessTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class ProcessTbl : Table
    {
        private const string _tableName = "ProcessTbl";

        /// <summary>
        /// Static and hiding the inherited ToString, so ProcessTbl.ToString() returns the table
        /// name wherever the table itself must be named.
        /// </summary>
        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Each getter builds a new Field rather than returning a cached one, so two reads of the
        /// same property yield two distinct objects.
        /// </summary>
        public static Field ProcessID_LTH { get { return new Field(_tableName, Fields.ProcessID_LTH); } }
        public static Field ProcessName_LTH { get { return new Field(_tableName, Fields.ProcessName_LTH); } }
        public static Field FileIdFK { get { return new Field(_tableName, Fields.FileIdFK); } }
        public static Field Bit_LTH { get { return new Field(_tableName, Fields.Bit_LTH); } }
        public static Field MainWindowTitle_LTH { get { return new Field(_tableName, Fields.MainWindowTitle_LTH); } }
        /// <summary>
        /// The priority class has an Integer column, PriorityClassI, and a String column,
        /// PriorityClass_LTHD, side by side; Process maps only the String one.
        /// </summary>
        public static Field PriorityClassI { get { return new Field(_tableName, Fields.PriorityClassI); } }
        public static Field PriorityClass_LTHD { get { return new Field(_tableName, Fields.PriorityClass_LTHD); } }
        public static Field HandleCount_LTH { get { return new Field(_tableName, Fields.HandleCount_LTH); } }
        public static Field ModuleCount_LTH { get { return new Field(_tableName, Fields.ModuleCount_LTH); } }
        public static Field ThreadCount_LTH { get { return new Field(_tableName, Fields.ThreadCount_LTH); } }
        /// <summary>
        /// The working-set limits and the 64-bit memory counters that follow are all BigInteger
        /// columns; Process reads the ones it maps into long properties.
        /// </summary>
        public static Field MaxWorkingSet_LTH { get { return new Field(_tableName, Fields.MaxWorkingSet_LTH); } }
        public static Field MinWorkingSet_LTH { get { return new Field(_tableName, Fields.MinWorkingSet_LTH); } }
        public static Field NonpagedSystemMemorySize64_LTH { get { return new Field(_tableName, Fields.NonpagedSystemMemorySize64_LTH); } }
        public static Field PagedMemorySize64_LTH { get { return new Field(_tableName, Fields.PagedMemorySize64_LTH); } }
        public static Field PagedSystemMemorySize64_LTH { get { return new Field(_tableName, Fields.PagedSystemMemorySize64_LTH); } }
        public static Field PeakPagedMemorySize64_LTH { get { return new Field(_tableName, Fields.PeakPagedMemorySize64_LTH); } }
        public static Field PeakVirtualMemorySize64_LTH { get { return new Field(_tableName, Fields.PeakVirtualMemorySize64_LTH); } }
        public static Field PeakWorkingSet64_LTH { get { return new Field(_tableName, Fields.PeakWorkingSet64_LTH); } }
        public static Field PrivateMemorySize64_LTH { get { return new Field(_tableName, Fields.PrivateMemorySize64_LTH); } }
        public static Field VirtualMemorySize64_LTH { get { return new Field(_tableName, Fields.VirtualMemorySize64_LTH); } }
        public static Field WorkingSet64_LTH { get { return new Field(_tableName, Fields.WorkingSet64_LTH); } }
        /// <summary>
        /// Processor affinity likewise has an Integer column and a String column, and neither is
        /// mapped by Process.
        /// </summary>
        public static Field ProcessorAffinityI { get { return new Field(_tableName, Fields.ProcessorAffinityI); } }
        public static Field ProcessorAffinity_LTH { get { return new Field(_tableName, Fields.ProcessorAffinity_LTH); } }
        /// <summary>
        /// A String column rather than a Boolean one, so whatever it records comes back as text.
        /// </summary>
        public static Field UIResponding_LTH { get { return new Field(_tableName, Fields.UIResponding_LTH); } }
        public static Field SessionId_LTH { get { return new Field(_tableName, Fields.SessionId_LTH); } }
        public static Field StartTime_LTH { get { return new Field(_tableName, Fields.StartTime_LTH); } }
        public static Field TotalProcessorTimeSecs_LTH { get { return new Field(_tableName, Fields.TotalProcessorTimeSecs_LTH); } }
        public static Field PrivilegedProcessorTimeSecs_LTH { get { return new Field(_tableName, Fields.PrivilegedProcessorTimeSecs_LTH); } }
        public static Field UserProcessorTimeSecs_LTH { get { return new Field(_tableName, Fields.UserProcessorTimeSecs_LTH); } }
        public static Field UserName_LTH { get { return new Field(_tableName, Fields.UserName_LTH); } }

        public enum Fields
        {
            /// <summary>
            /// The process id is BigInteger and carries no index, unlike ProcessIDFK in
            /// ProcessModuleTbl and ProcessThreadTbl, which are indexed.
            /// </summary>
            [FieldEnum(FieldType.BigInteger)]
            ProcessID_LTH,
            [FieldEnum(FieldType.String)]
            ProcessName_LTH,
            /// <summary>
            /// The only indexed column of this table.
            /// </summary>
            [FieldEnum(FieldType.BigInteger, FieldIndex.Index)]
            FileIdFK,
            [FieldEnum(FieldType.Integer)]
            Bit_LTH,
            [FieldEnum(FieldType.String)]
            MainWindowTitle_LTH,
            [FieldEnum(FieldType.Integer)]
            PriorityClassI,
            [FieldEnum(FieldType.String)]
            PriorityClass_LTHD,
            [FieldEnum(FieldType.Integer)]
            HandleCount_LTH,
            [FieldEnum(FieldType.Integer)]
            ModuleCount_LTH,
            [FieldEnum(FieldType.Integer)]
            ThreadCount_LTH,
            [FieldEnum(FieldType.BigInteger)]
            MaxWorkingSet_LTH,
            [FieldEnum(FieldType.BigInteger)]
            MinWorkingSet_LTH,
            [FieldEnum(FieldType.BigInteger)]
            NonpagedSystemMemorySize64_LTH,
            [FieldEnum(FieldType.BigInteger)]
            PagedMemorySize64_LTH,
            [FieldEnum(FieldType.BigInteger)]
            PagedSystemMemorySize64_LTH,
            [FieldEnum(FieldType.BigInteger)]
            PeakPagedMemorySize64_LTH,
            [FieldEnum(FieldType.BigInteger)]
            PeakVirtualMemorySize64_LTH,
            [FieldEnum(FieldType.BigInteger)]
            PeakWorkingSet64_LTH,
            [FieldEnum(FieldType.BigInteger)]
            PrivateMemorySize64_LTH,
            [FieldEnum(FieldType.BigInteger)]
            VirtualMemorySize64_LTH,
            [FieldEnum(FieldType.BigInteger)]
            WorkingSet64_LTH,
            [FieldEnum(FieldType.Integer)]
            ProcessorAffinityI,
            [FieldEnum(FieldType.String)]
            ProcessorAffinity_LTH,
            [FieldEnum(FieldType.String)]
            UIResponding_LTH,
            [FieldEnum(FieldType.BigInteger)]
            SessionId_LTH,
            /// <summary>
            /// StartTime is a DateTime column. The three processor-time columns after it are
            /// BigInteger, so a time of 90.7 seconds can only be held as a whole number.
            /// </summary>
            [FieldEnum(FieldType.DateTime)]
            StartTime_LTH,
            [FieldEnum(FieldType.BigInteger)]
            TotalProcessorTimeSecs_LTH,
            [FieldEnum(FieldType.BigInteger)]
            PrivilegedProcessorTimeSecs_LTH,
            [FieldEnum(FieldType.BigInteger)]
            UserProcessorTimeSecs_LTH,
            /// <summary>
            /// The last member of Fields; it has no property in Process.
            /// </summary>
            [FieldEnum(FieldType.String)]
            UserName_LTH,
        }
    }
}
