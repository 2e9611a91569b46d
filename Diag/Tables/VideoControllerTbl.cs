/*
 * Names the twenty-one columns of VideoControllerTbl as Field values. Each one is built on every
 * read from the table name and one Fields member. Every column is declared String except
 * ErrorCleared_LTH, which is Boolean, and none is marked for indexing.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table VideoControllerTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class VideoControllerTbl : Table
    {
        private const string _tableName = "VideoControllerTbl";

        /// <summary>
        /// Static and new: VideoControllerTbl.ToString() gives the table name, while a call through
        /// a Table or object reference runs the inherited ToString instead.
        /// </summary>
        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }
        public static Field Description_LTH { get { return new Field(_tableName, Fields.Description_LTH); } }
        public static Field PNPDeviceID_LTH { get { return new Field(_tableName, Fields.PNPDeviceID_LTH); } }
        public static Field AdapterCompatibility_LTH { get { return new Field(_tableName, Fields.AdapterCompatibility_LTH); } }
        public static Field AdapterDACType_LTH { get { return new Field(_tableName, Fields.AdapterDACType_LTH); } }
        /// <summary>
        /// AdapterRAM_LTH is a String column, like the availability column, so a caller wanting a
        /// size or a count must parse the text it reads.
        /// </summary>
        public static Field AdapterRAM_LTH { get { return new Field(_tableName, Fields.AdapterRAM_LTH); } }
        public static Field Availability_LTH { get { return new Field(_tableName, Fields.Availability_LTH); } }
        public static Field Caption_LTH { get { return new Field(_tableName, Fields.Caption_LTH); } }
        /// <summary>
        /// Both resolutions are separate String columns, so a caller that needs the pair as numbers
        /// reads and parses each one.
        /// </summary>
        public static Field CurrentHorizontalResolution_LTH { get { return new Field(_tableName, Fields.CurrentHorizontalResolution_LTH); } }
        public static Field CurrentVerticalResolution_LTH { get { return new Field(_tableName, Fields.CurrentVerticalResolution_LTH); } }
        public static Field DeviceID_LTH { get { return new Field(_tableName, Fields.DeviceID_LTH); } }
        public static Field VideoModeDescription_LTH { get { return new Field(_tableName, Fields.VideoModeDescription_LTH); } }
        public static Field VideoProcessor_LTH { get { return new Field(_tableName, Fields.VideoProcessor_LTH); } }
        public static Field InstalledDisplayDrivers_LTH { get { return new Field(_tableName, Fields.InstalledDisplayDrivers_LTH); } }
        /// <summary>
        /// LastErrorCode_LTH is also a String, while ErrorCleared_LTH below is the table's only
        /// Boolean column.
        /// </summary>
        public static Field LastErrorCode_LTH { get { return new Field(_tableName, Fields.LastErrorCode_LTH); } }
        public static Field Status_LTH { get { return new Field(_tableName, Fields.Status_LTH); } }
        public static Field StatusInfo_LTH { get { return new Field(_tableName, Fields.StatusInfo_LTH); } }
        public static Field DriverVersion_LTH { get { return new Field(_tableName, Fields.DriverVersion_LTH); } }
        public static Field DriverDate_LTH { get { return new Field(_tableName, Fields.DriverDate_LTH); } }
        public static Field ErrorCleared_LTH { get { return new Field(_tableName, Fields.ErrorCleared_LTH); } }
        public static Field ErrorDescription_LTH { get { return new Field(_tableName, Fields.ErrorDescription_LTH); } }

        /// <summary>
        /// Each static property above passes one of these members to Field, so adding a column
        /// takes both a member here and a matching property above.
        /// </summary>
        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            Name_LTH,
            [FieldEnum(FieldType.String)]
            Description_LTH,
            [FieldEnum(FieldType.String)]
            PNPDeviceID_LTH,
            [FieldEnum(FieldType.String)]
            AdapterCompatibility_LTH,
            [FieldEnum(FieldType.String)]
            AdapterDACType_LTH,
            [FieldEnum(FieldType.String)]
            AdapterRAM_LTH,
            [FieldEnum(FieldType.String)]
            Availability_LTH,
            [FieldEnum(FieldType.String)]
            Caption_LTH,
            [FieldEnum(FieldType.String)]
            CurrentHorizontalResolution_LTH,
            [FieldEnum(FieldType.String)]
            CurrentVerticalResolution_LTH,
            [FieldEnum(FieldType.String)]
            DeviceID_LTH,
            [FieldEnum(FieldType.String)]
            VideoModeDescription_LTH,
            [FieldEnum(FieldType.String)]
            VideoProcessor_LTH,
            [FieldEnum(FieldType.String)]
            InstalledDisplayDrivers_LTH,
            [FieldEnum(FieldType.String)]
            LastErrorCode_LTH,
            [FieldEnum(FieldType.String)]
            Status_LTH,
            [FieldEnum(FieldType.String)]
            StatusInfo_LTH,
            [FieldEnum(FieldType.String)]
            DriverVersion_LTH,
            [FieldEnum(FieldType.String)]
            DriverDate_LTH,
            [FieldEnum(FieldType.Boolean)]
            ErrorCleared_LTH,
            [FieldEnum(FieldType.String)]
            ErrorDescription_LTH,
        }
    }
}
