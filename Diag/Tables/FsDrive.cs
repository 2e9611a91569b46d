/*
 * Maps one row of FsDriveTbl onto typed properties, with each FieldProperty attribute tying a
 * property to one or two FsDriveTbl columns. Where two columns are named, as for DriveType and
 * FormatType, one property feeds both a number column (TypeI, FormatI) and a companion _LTHD
 * column. Sizes are kept twice, as a long and as a string, in separate properties that are each
 * set on their own.
 */
using System.IO;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// A drive row of FsDriveTbl, as ScDrives and its extenders fill it.
    /// </summary>
    public class FsDrive : TableRow<FsDrive, FsDriveTbl>
    {
        /// <summary>
        /// Formats by the names ThreatScan compares FormatI with.
        /// </summary>
        public enum DriveFormat { CdFs = FsDriveTbl.FormatType.CDFS }

        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.Name_LTH)]
        public string Name { get; set; }

        /// <summary>
        /// The property's type is System.IO.DriveType, whose members run from Unknown (0) to Ram
        /// (6); for example, Fixed is 3.
        /// </summary>
        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.TypeI, FsDriveTbl.Fields.Type_LTHD)]
        public DriveType DriveType { get; set; }

        /// <summary>The drive type's name.</summary>
        public string DriveTypeStr { get { return DriveType.ToString(); } }

        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.BusTypeI)]
        public int BusType { get; set; }

        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.Label_LTH)]
        public string Label { get; set; }

        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.FormatI, FsDriveTbl.Fields.Format_LTHD)]
        public FsDriveTbl.FormatType FormatType { get; set; }

        /// <summary>
        /// AvailFreeSpaceI holds the numeric value, while AvailFreeSpaceStr below maps to a
        /// separate string column, so setting one does not update the other; the same holds for the
        /// TotalFreeSpace and TotalSize pairs.
        /// </summary>
        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.AvailableFreeSpaceI_LTH)]
        public long AvailFreeSpaceI { get; set; }

        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.AvailableFreeSpace_LTH)]
        public string AvailFreeSpaceStr { get; set; }

        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.TotalFreeSpaceI_LTH)]
        public long TotalFreeSpaceI { get; set; }

        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.TotalFreeSpace_LTH)]
        public string TotalFreeSpaceStr { get; set; }

        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.TotalSizeI_LTH)]
        public long TotalSizeI { get; set; }

        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.TotalSize_LTH)]
        public string TotalSizeStr { get; set; }

        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.IsDynamic_LTH)]
        public bool IsDynamic { get; set; }

        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.PartitionStyleI)]
        public int PartitionStyleI { get; set; }

        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.IsCompressed_LTH)]
        public bool IsCompressed { get; set; }

        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.Drive_UID_LTH)]
        public string DriveUID { get; set; }

        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.DiskStatus_LTH)]
        public bool DiskStatus { get; set; }

        /// <summary>
        /// Unlike FormatType, the BitLocker status uses two properties: BitLockerStatusI for the
        /// enum column and BitLockerStatus for the _LTHD text column, each set on its own.
        /// </summary>
        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.BitLockerStatusI)]
        public FsDriveTbl.BitLockerStatusType BitLockerStatusI { get; set; }

        [FieldProperty(typeof(FsDriveTbl), FsDriveTbl.Fields.BitLockerStatus_LTHD)]
        public string BitLockerStatus { get; set; }
    }
}
