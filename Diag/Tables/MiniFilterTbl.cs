/*
 * Defines the minifilter table: its name, its column list with each column's FieldType, and static
 * Field accessors for queries. It also defines FilterType, the two kinds of row. A filter and one
 * of its volume instances are stored as rows of the same column set and are told apart by that
 * kind.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// File system minifilters and their instances (MiniFilter rows), told apart by FilterType.
    /// </summary>
    public class MiniFilterTbl : Table
    {
        private const string _tableName = "MiniFilterTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// MiniFilter is 0 and Instance is 1. The MiniFilter row binds its FilterType property to
        /// both the integer FilterTypeI column and the text FilterType_LTHD column.
        /// </summary>
        public enum FilterType
        {
            MiniFilter,
            Instance,
        }

        public static Field FilterTypeI { get { return new Field(_tableName, Fields.FilterTypeI); } }
        public static Field FilterType_LTHD { get { return new Field(_tableName, Fields.FilterType_LTHD); } }
        public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }
        public static Field NumInstances_LTH { get { return new Field(_tableName, Fields.NumInstances_LTH); } }
        public static Field Altitude_LTH { get { return new Field(_tableName, Fields.Altitude_LTH); } }
        public static Field Frame_LTH { get { return new Field(_tableName, Fields.Frame_LTH); } }
        public static Field VolumeName_LTH { get { return new Field(_tableName, Fields.VolumeName_LTH); } }
        public static Field DriveLetter_LTH { get { return new Field(_tableName, Fields.DriveLetter_LTH); } }
        public static Field InstanceName_LTH { get { return new Field(_tableName, Fields.InstanceName_LTH); } }
        public static Field VlStatus_LTH { get { return new Field(_tableName, Fields.VlStatus_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.Integer)]
            FilterTypeI,
            [FieldEnum(FieldType.String)]
            FilterType_LTHD,
            [FieldEnum(FieldType.String)]
            Name_LTH,
            /// <summary>
            /// Instance count, altitude and frame are integer columns; the names, volume, drive
            /// letter and status are strings.
            /// </summary>
            [FieldEnum(FieldType.Integer)]
            NumInstances_LTH,
            [FieldEnum(FieldType.Integer)]
            Altitude_LTH,
            [FieldEnum(FieldType.Integer)]
            Frame_LTH,
            [FieldEnum(FieldType.String)]
            VolumeName_LTH,
            [FieldEnum(FieldType.String)]
            DriveLetter_LTH,
            [FieldEnum(FieldType.String)]
            InstanceName_LTH,
            [FieldEnum(FieldType.String)]
            VlStatus_LTH,
        }
    }
}
