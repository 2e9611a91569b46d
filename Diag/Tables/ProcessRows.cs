/*
 * Maps rows of ProcessTbl and ProcessModuleTbl onto typed objects. Each property's FieldProperty
 * attribute names the table type and the column that the property reads and writes. The generic
 * TableRow base takes the row type and the table type as its two arguments. Only some of
 * ProcessTbl's columns are mapped, so columns such as PriorityClassI, ModuleCount_LTH or
 * UserName_LTH have no property here.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// A running process as ScProcessAll writes it to ProcessTbl.
    /// </summary>
    public class Process : TableRow<Process, ProcessTbl>
    {
        /// <summary>
        /// The column is declared BigInteger in ProcessTbl, but this property holds it as an int.
        /// </summary>
        [FieldProperty(typeof(ProcessTbl), ProcessTbl.Fields.ProcessID_LTH)]
        public int ProcessId { get; set; }

        [FieldProperty(typeof(ProcessTbl), ProcessTbl.Fields.ProcessName_LTH)]
        public string Name { get; set; }

        [FieldProperty(typeof(ProcessTbl), ProcessTbl.Fields.FileIdFK)]
        public long FileId { get; set; }

        /// <summary>32 or 64; 0 when it could not be told.</summary>
        [FieldProperty(typeof(ProcessTbl), ProcessTbl.Fields.Bit_LTH)]
        public int Bit { get; set; }

        [FieldProperty(typeof(ProcessTbl), ProcessTbl.Fields.MainWindowTitle_LTH)]
        public string WindowTitle { get; set; }

        /// <summary>The priority class as stored (a translation id).</summary>
        [FieldProperty(typeof(ProcessTbl), ProcessTbl.Fields.PriorityClass_LTHD)]
        public string PriorityClass { get; set; }

        [FieldProperty(typeof(ProcessTbl), ProcessTbl.Fields.HandleCount_LTH)]
        public int HandleCount { get; set; }

        [FieldProperty(typeof(ProcessTbl), ProcessTbl.Fields.WorkingSet64_LTH)]
        public long WorkingSet { get; set; }

        [FieldProperty(typeof(ProcessTbl), ProcessTbl.Fields.VirtualMemorySize64_LTH)]
        public long VirtualMemorySize { get; set; }

        [FieldProperty(typeof(ProcessTbl), ProcessTbl.Fields.NonpagedSystemMemorySize64_LTH)]
        public long NonpagedSystemMemorySize { get; set; }

        [FieldProperty(typeof(ProcessTbl), ProcessTbl.Fields.StartTime_LTH)]
        public System.DateTime StartTime { get; set; }

        /// <summary>
        /// The three processor-time columns are BigInteger counts of seconds, read here as long, so
        /// no fraction of a second is carried in this row.
        /// </summary>
        [FieldProperty(typeof(ProcessTbl), ProcessTbl.Fields.TotalProcessorTimeSecs_LTH)]
        public long TotalProcessorTimeSecs { get; set; }

        [FieldProperty(typeof(ProcessTbl), ProcessTbl.Fields.UserProcessorTimeSecs_LTH)]
        public long UserProcessorTimeSecs { get; set; }

        [FieldProperty(typeof(ProcessTbl), ProcessTbl.Fields.PrivilegedProcessorTimeSecs_LTH)]
        public long PrivilegedProcessorTimeSecs { get; set; }
    }

    /// <summary>
    /// A module loaded in a process, in ProcessModuleTbl.
    /// </summary>
    public class ProcessModule : TableRow<ProcessModule, ProcessModuleTbl>
    {
        /// <summary>
        /// Indexed in ProcessModuleTbl, so the modules of one process can be selected by this id
        /// through the index; as in Process, the BigInteger column is held in an int.
        /// </summary>
        [FieldProperty(typeof(ProcessModuleTbl), ProcessModuleTbl.Fields.ProcessIDFK)]
        public int ProcessID { get; set; }

        [FieldProperty(typeof(ProcessModuleTbl), ProcessModuleTbl.Fields.ModuleName_LTH)]
        public string Name { get; set; }

        [FieldProperty(typeof(ProcessModuleTbl), ProcessModuleTbl.Fields.FileUidFK)]
        public long FileId { get; set; }
    }
}
