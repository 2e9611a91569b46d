/*
 * Names the columns of the drive geometry table: the volume serial number, the NTFS version,
 * sector and cluster counts and sizes, and the MFT's start and zone positions. Each is exposed as
 * a new Field on every access. Every column is typed String, including the counts whose names
 * carry no Hex, so readers must convert a value before doing arithmetic on it. DriveUID_LTH is the
 * only indexed column and, as in FSDriveExtInfoTbl, is the column through which rows are found by
 * drive.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Table FSDriveGeometryTbl, with the columns and values its readers and writers name.
    /// </summary>
    public class FSDriveGeometryTbl : Table
    {
        private const string _tableName = "FSDriveGeometryTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        /// <summary>
        /// Each property returns a new Field that pairs this table's name with one Fields member;
        /// none of them keeps state.
        /// </summary>
        public static Field NTFSVolSerialNumHex_LTH { get { return new Field(_tableName, Fields.NTFSVolSerialNumHex_LTH); } }
        public static Field NTFSVersion_LTH { get { return new Field(_tableName, Fields.NTFSVersion_LTH); } }
        public static Field NumOfSectorsHex_LTH { get { return new Field(_tableName, Fields.NumOfSectorsHex_LTH); } }
        public static Field TotalClustersHex_LTH { get { return new Field(_tableName, Fields.TotalClustersHex_LTH); } }
        public static Field FreeClustersHex_LTH { get { return new Field(_tableName, Fields.FreeClustersHex_LTH); } }
        public static Field TotalReservedHex_LTH { get { return new Field(_tableName, Fields.TotalReservedHex_LTH); } }
        public static Field BytesPerSector_LTH { get { return new Field(_tableName, Fields.BytesPerSector_LTH); } }
        public static Field BytesPerCluster_LTH { get { return new Field(_tableName, Fields.BytesPerCluster_LTH); } }
        public static Field BytesPerFileRecordSegment_LTH { get { return new Field(_tableName, Fields.BytesPerFileRecordSegment_LTH); } }
        public static Field ClustersPerFileRecordSegment_LTH { get { return new Field(_tableName, Fields.ClustersPerFileRecordSegment_LTH); } }
        public static Field MFTValueDataLengthHex_LTH { get { return new Field(_tableName, Fields.MFTValueDataLengthHex_LTH); } }
        public static Field MFTStartLcnHex_LTH { get { return new Field(_tableName, Fields.MFTStartLcnHex_LTH); } }
        public static Field MFT2StartLcnHex_LTH { get { return new Field(_tableName, Fields.MFT2StartLcnHex_LTH); } }
        public static Field MFTZoneStartHex_LTH { get { return new Field(_tableName, Fields.MFTZoneStartHex_LTH); } }
        public static Field MFTZoneStopHex_LTH { get { return new Field(_tableName, Fields.MFTZoneStopHex_LTH); } }
        public static Field DriveUID_LTH { get { return new Field(_tableName, Fields.DriveUID_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String)]
            NTFSVolSerialNumHex_LTH,
            [FieldEnum(FieldType.String)]
            NTFSVersion_LTH,
            [FieldEnum(FieldType.String)]
            NumOfSectorsHex_LTH,
            [FieldEnum(FieldType.String)]
            TotalClustersHex_LTH,
            [FieldEnum(FieldType.String)]
            FreeClustersHex_LTH,
            [FieldEnum(FieldType.String)]
            TotalReservedHex_LTH,
            /// <summary>
            /// BytesPerSector_LTH and the size columns after it are also String, so compared as
            /// text "512" sorts after "4096".
            /// </summary>
            [FieldEnum(FieldType.String)]
            BytesPerSector_LTH,
            [FieldEnum(FieldType.String)]
            BytesPerCluster_LTH,
            [FieldEnum(FieldType.String)]
            BytesPerFileRecordSegment_LTH,
            [FieldEnum(FieldType.String)]
            ClustersPerFileRecordSegment_LTH,
            [FieldEnum(FieldType.String)]
            MFTValueDataLengthHex_LTH,
            [FieldEnum(FieldType.String)]
            MFTStartLcnHex_LTH,
            [FieldEnum(FieldType.String)]
            MFT2StartLcnHex_LTH,
            [FieldEnum(FieldType.String)]
            MFTZoneStartHex_LTH,
            [FieldEnum(FieldType.String)]
            MFTZoneStopHex_LTH,
            /// <summary>
            /// The index on DriveUID_LTH speeds finding the geometry rows of one drive.
            /// </summary>
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            DriveUID_LTH,
        }
    }
}
