/*
 * Names the columns of the extended drive information table and hands out a new Field for each one
 * on every access. Sizes and the serial number are kept as hex strings rather than numbers, and
 * DriveUID_LTH is the indexed column that ties rows to a drive.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table FSDriveExtInfoTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class FSDriveExtInfoTbl : Table
    {
        private const string _tableName = "FSDriveExtInfoTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field CreateTime_LTH { get { return new Field(_tableName, Fields.CreateTime_LTH); } }
        /// <summary>
        /// The hex columns are String, so comparing or sorting them compares text, not amounts:
        /// "FF" sorts after "100" although 0xFF is less than 0x100.
        /// </summary>
        public static Field UserSpaceHex_LTH { get { return new Field(_tableName, Fields.UserSpaceHex_LTH); } }
        public static Field TotalSpaceHex_LTH { get { return new Field(_tableName, Fields.TotalSpaceHex_LTH); } }
        public static Field TotalDriveSizeHex_LTH { get { return new Field(_tableName, Fields.TotalDriveSizeHex_LTH); } }
        public static Field DriveSerialNumberHex_LTH { get { return new Field(_tableName, Fields.DriveSerialNumberHex_LTH); } }
        public static Field IndexingOn_LTH { get { return new Field(_tableName, Fields.IndexingOn_LTH); } }
        public static Field FileSystemFlags_LTH { get { return new Field(_tableName, Fields.FileSystemFlags_LTH); } }
        public static Field DriveUID_LTH { get { return new Field(_tableName, Fields.DriveUID_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.DateTime)]
            CreateTime_LTH,
            [FieldEnum(FieldType.String)]
            UserSpaceHex_LTH,
            [FieldEnum(FieldType.String)]
            TotalSpaceHex_LTH,
            [FieldEnum(FieldType.String)]
            TotalDriveSizeHex_LTH,
            [FieldEnum(FieldType.String)]
            DriveSerialNumberHex_LTH,
            [FieldEnum(FieldType.String)]
            IndexingOn_LTH,
            [FieldEnum(FieldType.String)]
            FileSystemFlags_LTH,
            /// <summary>
            /// The index on this column speeds finding the rows of one drive.
            /// </summary>
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            DriveUID_LTH,
        }
    }
}
