using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Wrapper class for table "CpuPackageFromAPI".
    /// </summary>
    public class CpuPackageFromAPI : Table
    {
        /// <summary>
        /// This name is the only link between this class and its table. ToString returns it and
        /// every static Field below is built from it, so renaming it points all queries at a
        /// different table.
        /// </summary>
        const string _tableName = "CpuPackageFromAPI";

        /// <summary>
        /// Table name.
        /// </summary>
        public static new string ToString() { return _tableName; }

        /// <summary>
        /// Enumeration of the table's column indices.
        /// </summary>
        public enum Fields : int
        {
            /// <summary>
            /// This is the 64-bit or 32-bit Windows PROCESSOR_NUMBER type which 
            /// encodes the processor's group and number.
            /// </summary>
            [FieldEnum(FieldType.Numeric)]
            Id_LTH = 0,

            /// <summary>
            /// Group number of the given processor.
            /// </summary>
            [FieldEnum(FieldType.Numeric)]
            Group_LTH = 1,

            /// <summary>
            /// Package (CPUs of a multi-core architecture) affinity mask relative to the first group of processors.
            /// </summary>
            [FieldEnum(FieldType.Fixed)]
            AffinityMask_LTH = 2
        }

        /// <summary>
        /// Columns in this table
        /// </summary>
        public CpuPackageFromAPI.Fields Columns { get; private set; }

        /// <summary>
        /// This is the 64-bit or 32-bit Windows PROCESSOR_NUMBER type which 
        /// encodes the processor's group and number.
        /// </summary>
        public static Field Id_LTH { get { return new Field(_tableName, CpuPackageFromAPI.Fields.Id_LTH); } }

        /// <summary>
        /// Group number of the given processor.
        /// </summary>
        public static Field Group_LTH { get { return new Field(_tableName, CpuPackageFromAPI.Fields.Group_LTH); } }

        /// <summary>
        /// Package (CPUs of a multi-core architecture) affinity mask relative to the first group of processors.
        /// </summary>
        public static Field AffinityMask_LTH { get { return new Field(_tableName, CpuPackageFromAPI.Fields.AffinityMask_LTH); } }
    }
}
