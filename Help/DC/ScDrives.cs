/*
 * Collects one record per logical drive, then writes the records and three grid views.
 * OnPreCollect can run on a pool thread through PreCollect. It reads DriveInfo data, takes
 * BitLocker state from a single BitBlocker run, gives each drive a fresh GUID, and lets optional
 * factory helpers add extended and geometry details. Run then works inside one transaction: it
 * calls PreCollect, writes each drive, defines the drive, extended-info and geometry views, and
 * reports any unrecognized BitLocker error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC.OS.Files;

namespace Alvovio.Help.DC
{
    public class ScDrives : MultiThreadCollector
    {
        public override string ProgressOperation
        {
            get { return "ScDrivesDescription_LT"; }
        }

        /// <summary>
        /// OnPreCollect fills this list; once it is non-empty, later PreCollect calls return early.
        /// </summary>
        readonly List<FsDrive> drives = new List<FsDrive>();

        /// <summary>
        /// Run reads this field's Exception, so OnPreCollect must have run first; Run ensures this
        /// by calling PreCollect.
        /// </summary>
        BitBlocker _bitBlocker;

        public override SdCmdTbl.Status Run()
        {
            Sql.TransactionBegin(Db);

            // Scans the drives here if no earlier pool run did; otherwise the cached list is
            // reused.
            PreCollect();
            WriteDriveList();
            WriteView();
            WriteFSExtendedView();
            WriteFSGeometryView();

            // Only exceptions that BitBlocker kept from unrecognized errors are reported; access
            // denied and a missing namespace leave this null.
            if (_bitBlocker.Exception != null)
                _bitBlocker.Exception.ReportTo(ReportException.To.Db, Db);

            Sql.TransactionEnd(Db);
            return SdCmdTbl.Status.Completed;
        }

        public override void OnPreCollect()
        {
            // If GetDrives found no drives, the list stays empty and a later call scans again.
            if (drives.Count > 0) return;

            DriveInfo[] systemDrives;
            using (SdFactory.Create<IErrorSuppressor>())
            {
                systemDrives = DriveInfo.GetDrives();
            }

            // One WMI query serves all drives; GetBitLockerStatusI only looks up this snapshot.
            _bitBlocker = new BitBlocker().Collect();
            foreach (var drive in systemDrives)
            {
                var fsDrive = new FsDrive();
                fsDrive.Name = drive.Name;
                fsDrive.DriveType = GetDriveType(drive);
                // Each drive gets a new GUID on every scan, and the extended and geometry views
                // join on it.
                fsDrive.DriveUID = SdGuid.Guid();
                fsDrive.DiskStatus = drive.IsReady;
                using (SdFactory.Create<IErrorSuppressor>())
                {
                    // For a ready drive, the size, label and type getters turn any exception into
                    // 0, an empty string or Unknown.
                    if (drive.IsReady)
                    {
                        fsDrive.Label = GetLabel(drive);
                        fsDrive.FormatType = GetDriveFormat(drive);
                        fsDrive.AvailFreeSpaceI = GetFreeSpace(drive);
                        fsDrive.AvailFreeSpaceStr = SdConvert.FormatSize(fsDrive.AvailFreeSpaceI);
                        fsDrive.TotalFreeSpaceI = GetTotalFreeSpace(drive);
                        fsDrive.TotalFreeSpaceStr = SdConvert.FormatSize(fsDrive.TotalFreeSpaceI);
                        fsDrive.TotalSizeI = GetTotalSize(drive);
                        fsDrive.TotalSizeStr = SdConvert.FormatSize(fsDrive.TotalSizeI);
                        fsDrive.BitLockerStatusI = _bitBlocker.GetBitLockerStatusI(drive);
                        // The status is stored both as the enum and as its text from BuildLT.
                        fsDrive.BitLockerStatus = fsDrive.BitLockerStatusI.BuildLT();
                        Set<IDriveExtended>(fsDrive);
                        Set<IFSExtended>(fsDrive);
                        Set<IFSGeometry>(fsDrive);
                    }
                    else
                    {
                        // A drive that is not ready is written with an empty label, NTFS format
                        // and zero sizes, and its BitLocker status is left unset.
                        fsDrive.Label = string.Empty;
                        fsDrive.FormatType = FsDriveTbl.FormatType.NTFS;
                        fsDrive.AvailFreeSpaceI = 0;
                        fsDrive.AvailFreeSpaceStr = "0";
                        fsDrive.TotalFreeSpaceI = 0;
                        fsDrive.TotalFreeSpaceStr = "0";
                        fsDrive.TotalSizeI = 0;
                        fsDrive.TotalSizeStr = "0";
                        // The optional helpers still run for drives that are not ready.
                        Set<IDriveExtended>(fsDrive);
                        Set<IFSExtended>(fsDrive);
                        Set<IFSGeometry>(fsDrive);
                    }
                }

                drives.Add(fsDrive);
            }
        }

        /// <summary>
        /// Creates the T helper from the factory and lets it fill fsDrive. When TryCreate yields
        /// none, the drive is left as it is.
        /// </summary>
        private void Set<T>(FsDrive fsDrive) where T : ISetFsDrive
        {
            T setFsDrive;
            if (!SdFactory.TryCreate(out setFsDrive)) return;
            setFsDrive.Set(fsDrive);
        }

        private void WriteDriveList()
        {
            foreach (var f in drives)
            {
                f.Write(Db);
            }
        }

        /// <summary>
        /// Returns the bytes available to the current user, or 0 if reading the value throws.
        /// </summary>
        private long GetFreeSpace(DriveInfo drive)
        {
            try
            {
                return drive.AvailableFreeSpace;
            }
            catch (Exception)
            {
                // Some drives like floppies don't return info if they are empty
            }

            return 0;
        }

        private long GetTotalFreeSpace(DriveInfo drive)
        {
            try
            {
                return drive.TotalFreeSpace;
            }
            catch (Exception)
            {
                // Some drives like floppies don't return info if they are empty
            }

            return 0;
        }

        private long GetTotalSize(DriveInfo drive)
        {
            try
            {
                return drive.TotalSize;
            }
            catch (Exception)
            {
                // Some drives like floppies don't return info if they are empty
            }

            return 0;
        }

        private string GetLabel(DriveInfo drive)
        {
            try
            {
                return drive.VolumeLabel;
            }
            catch (Exception)
            {
                // Some drives like floppies don't return info if they are empty
            }

            return string.Empty;
        }

        private DriveType GetDriveType(DriveInfo drive)
        {
            try
            {
                return drive.DriveType;
            }
            catch (Exception)
            {
                // Some drives like floppies don't return info if they are empty
            }

            return DriveType.Unknown;
        }

        private FsDriveTbl.FormatType GetDriveFormat(DriveInfo drive)
        {
		    var type = FsDriveTbl.FormatType.NULL;
		    try {
			    // Maps the file-system name onto the enum; on an IOException the type stays NULL.
			    type = SdConvert.GetEnumItem<FsDriveTbl.FormatType>(drive.DriveFormat);
            }
		    catch (IOException) {
			    // Some drives like floppies don't return info if they are empty
		    }
		    catch (ArgumentException e) {
                // The ArgumentException is logged through a newly opened user database handle
                // rather than Db, with the unmapped format name and the drive, and the type stays
                // NULL.
                using (var db=Alvovio.Help.Globals.UserSdb.Current.OpenDb())
			        e.ReportToDb(db, "Unknown DriveFormat \""+drive.DriveFormat+"\" for drive "+drive.Name);
		    }

		    return type;
	    }

        private void WriteView()
        {
            var sql = new Sql(Db, FsDriveTbl.ToString());
            sql.AddFields(
                FsDriveTbl.Name_LTH,
                FsDriveTbl.Type_LTHD,
                FsDriveTbl.BusType_LTHD,
                FsDriveTbl.Format_LTHD,
                FsDriveTbl.Label_LTH,
                FsDriveTbl.TotalSize_LTH,
                FsDriveTbl.TotalFreeSpace_LTH,
                FsDriveTbl.IsCompressed_LTH,
                FsDriveTbl.BitLockerStatus_LTHD);
            sql.AddOrderBy(FsDriveTbl.Name_LTH, SqlInst.OrderBy.Ascending);

            new ScGridView(sql, new ObjectName(this), "Hardware_LT\\Drives_LT").Write(Db);
        }

        private void WriteFSExtendedView()
        {
            var sql = new Sql(Db, FSDriveExtInfoTbl.ToString());
            sql.AddFields(
                FsDriveTbl.Name_LTH,
                FsDriveTbl.DiskStatus_LTH,
                FsDriveTbl.Format_LTHD,
                FSDriveExtInfoTbl.CreateTime_LTH,
                FSDriveExtInfoTbl.UserSpaceHex_LTH,
                FSDriveExtInfoTbl.TotalSpaceHex_LTH,
                FSDriveExtInfoTbl.TotalDriveSizeHex_LTH,
                FSDriveExtInfoTbl.DriveSerialNumberHex_LTH,
                FSDriveExtInfoTbl.IndexingOn_LTH,
                FSDriveExtInfoTbl.FileSystemFlags_LTH);
                
            // Because this is an inner join on the drive GUID, only drives that have an
            // extended-info row appear in this view.
            sql.Join(SqlInst.JoinType.Inner, FsDriveTbl.Drive_UID_LTH, FSDriveExtInfoTbl.DriveUID_LTH);
            sql.AddOrderBy(FsDriveTbl.Name_LTH, SqlInst.OrderBy.Ascending);

            new ScGridView(sql, new ObjectName(this), "Hardware_LT\\DrivesExtInfo_LT").Write(Db);
        }

        private void WriteFSGeometryView()
        {
            var sql = new Sql(Db, FSDriveGeometryTbl.ToString());
            sql.AddFields(
                FsDriveTbl.Name_LTH,
                FsDriveTbl.DiskStatus_LTH,
                FsDriveTbl.Format_LTHD,
                FSDriveGeometryTbl.NTFSVolSerialNumHex_LTH,
                FSDriveGeometryTbl.NTFSVersion_LTH,
                FSDriveGeometryTbl.NumOfSectorsHex_LTH,
                FSDriveGeometryTbl.TotalClustersHex_LTH,
                FSDriveGeometryTbl.FreeClustersHex_LTH,
                FSDriveGeometryTbl.TotalReservedHex_LTH,
                FSDriveGeometryTbl.BytesPerSector_LTH,
                FSDriveGeometryTbl.BytesPerCluster_LTH,
                FSDriveGeometryTbl.BytesPerFileRecordSegment_LTH,
                FSDriveGeometryTbl.ClustersPerFileRecordSegment_LTH,
                FSDriveGeometryTbl.MFTValueDataLengthHex_LTH,
                FSDriveGeometryTbl.MFTStartLcnHex_LTH,
                FSDriveGeometryTbl.MFT2StartLcnHex_LTH,
                FSDriveGeometryTbl.MFTZoneStartHex_LTH,
                FSDriveGeometryTbl.MFTZoneStopHex_LTH);
            // Because this is an inner join on the drive GUID, only drives with a geometry row
            // appear in this view.
            sql.Join(SqlInst.JoinType.Inner, FsDriveTbl.Drive_UID_LTH, FSDriveGeometryTbl.DriveUID_LTH);
            sql.AddOrderBy(FsDriveTbl.Name_LTH, SqlInst.OrderBy.Ascending);

            new ScGridView(sql, new ObjectName(this), "Hardware_LT\\DrivesGeometry_LT").Write(Db);
        }
    }
}
