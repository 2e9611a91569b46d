/*
 * Writes NTFS volume geometry for a ready drive into an FSDriveGeometry row in the user database.
 * Set filters the drives. WriteFSDriveGeometry reads all values with a single GetGeometryData call
 * and copies them across. Each 64-bit count or position is stored twice: as the raw number and as
 * a ToHex16 string. Exceptions are reported to Az and swallowed.
 */
using System;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Help;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Globals = Alvovio.Help.Globals;


namespace Alvovio.Diag.Os
{
    public class FSGeometry : Alvovio.Help.DC.IFSGeometry
    {
        public void Set(Alvovio.Diag.Tables.FsDrive fsDrive)
        {
            // Both conditions must hold, so non-NTFS drives and drives whose DiskStatus is not
            // true are skipped.
            if(fsDrive.DiskStatus == true && fsDrive.FormatType == FsDriveTbl.FormatType.NTFS)
            {
                this.WriteFSDriveGeometry(fsDrive);
            }
        }

        /// <summary>
        /// Write the drive geometry information to the user database
        /// </summary>
        internal void WriteFSDriveGeometry(Alvovio.Diag.Tables.FsDrive DriveData)
        {
            try
            {
                Alvovio.Diag.Tables.FSDriveGeometry fsDriveGeo = new Alvovio.Diag.Tables.FSDriveGeometry();
                // One call returns every geometry value used below, keyed by the drive's Name.
                FileSystem.DriveGeoemetry data = Alvovio.Diag.Framework.WinApi.FileSystem.GetGeometryData(DriveData.Name);
                fsDriveGeo.DriveUID = DriveData.DriveUID;
                fsDriveGeo.NTFSVersion = data.NTFSVersion;
                fsDriveGeo.BytesPerCluster = data.BytesPerCluster;
                fsDriveGeo.BytesPerFileRecordSegment = data.BytesPerFileRecordSegment;
                fsDriveGeo.BytesPerSector = data.BytesPerSector;
                fsDriveGeo.ClustersPerFileRecordSegment = data.ClustersPerFileRecordSegment;
                fsDriveGeo.FreeClustersHex = ToHex16(data.FreeClusters);
                fsDriveGeo.FreeClustersLong = data.FreeClusters;
                fsDriveGeo.MFT2StartLcnHex = ToHex16(data.Mft2StartLcn);
                fsDriveGeo.MFT2StartLcnLong = data.Mft2StartLcn;
                fsDriveGeo.MFTStartLcnHex = ToHex16(data.MftStartLcn);
                fsDriveGeo.MFTStartLcnLong = data.MftStartLcn;
                // MftValidDataLength goes into the MFTValueDataLength pair of columns.
                fsDriveGeo.MFTValueDataLengthHex = ToHex16(data.MftValidDataLength);
                fsDriveGeo.MFTValueDataLengthLong = data.MftValidDataLength;
                fsDriveGeo.MFTZoneStartHex = ToHex16(data.MftZoneStart);
                fsDriveGeo.MFTZoneStartLong = data.MftZoneStart;
                // MftZoneEnd is stored in the MFTZoneStop columns.
                fsDriveGeo.MFTZoneStopHex = ToHex16(data.MftZoneEnd);
                fsDriveGeo.MFTZoneStopLong = data.MftZoneEnd;
                fsDriveGeo.NTFSVolSerialNumHex = ToHex16(data.VolumeSerialNumber);
                fsDriveGeo.NTFSVolSerialNumLong = data.VolumeSerialNumber;
                fsDriveGeo.NumOfSectorsHex = ToHex16(data.NumberSectors);
                fsDriveGeo.NumOfSectorsLong = data.NumberSectors;
                fsDriveGeo.TotalClustersHex = ToHex16(data.TotalClusters);
                fsDriveGeo.TotalClustersLong = data.TotalClusters;
                fsDriveGeo.TotalReservedHex = ToHex16(data.TotalReserved);
                fsDriveGeo.TotalReservedLong = data.TotalReserved;
                // The connection exists only for this one write.
                using (Db db = Globals.UserSdb.Current.OpenDb())
                {
                    fsDriveGeo.Write(db);
                }
            }
            catch (Exception ex)
            {
                // A failure here loses only this drive's geometry row; the exception is not
                // rethrown.
                ex.ReportTo(ReportException.To.Az);
            }
        }
        /// <summary>
        /// Uses uppercase hex padded to 16 digits, so 4096 becomes "0x0000000000001000"; a negative
        /// value prints as its two's-complement form, for example -1 gives "0xFFFFFFFFFFFFFFFF".
        /// </summary>
        internal string ToHex16(Int64 iValue)
        {
            return string.Format("0x{0:X16}", iValue);
        }
    }
}
