/*
 * Reads BitLocker protection state for each encryptable volume through WMI and answers per-drive
 * queries from that snapshot. Collect fills the drive list and sets Status, then returns the
 * instance so it can be created and run in one expression. GetBitLockerStatusI decides a drive's
 * status first from its drive type, then from Status. Only when Status is Completed does it look
 * up the matching volume.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Alvovio.Diag.Framework;
using Alvovio.Help.Globals;
using System.IO;
using Alvovio.Diag.Tables;

namespace Alvovio.Help.DC
{
    public class BitBlocker
    {
        /// <summary>
        /// Holds one entry per WMI volume, with its drive letter and raw ProtectionStatus.
        /// </summary>
        readonly List<BitLockerDrive> _drives = new List<BitLockerDrive>();

        /// <summary>
        /// Holds UnknownError, the first enum member, until Collect assigns it.
        /// </summary>
        internal OverallStatus Status { get; set; }
        internal Exception Exception { get; set; }

        internal enum OverallStatus
        {
            UnknownError,
            AccessDenied,
            Completed,
            NotRun,
        }

        internal BitBlocker Collect()
        {
            try
            {
                // Non-Windows hosts skip WMI, and GetBitLockerStatusI then reports Off for every
                // drive.
                if (!UserSdb.Current.Sdb.Settings.IsWindows)
                {
                    Status = OverallStatus.NotRun;
                    return this;
                }

                const string scope = @"\\.\ROOT\CIMV2\Security\MicrosoftVolumeEncryption";
                const string queryString = @"Win32_EncryptableVolume";

                var wmiObject = new ManagementClass(scope + ":" + queryString);
                foreach (var result in wmiObject.GetInstances())
                {
                    var driveLetter = Convert.ToString(result["DriveLetter"]);
                    // Unboxes the value as uint, so a null or non-uint ProtectionStatus
                    // throws and falls to the general catch. Drives already added stay in the
                    // list.
                    var protectionStatus = (int)(uint)result["ProtectionStatus"];
                    _drives.Add(new BitLockerDrive( driveLetter, protectionStatus));
                }
                Status = OverallStatus.Completed;
            }
            catch (ManagementException ex)
            {
                switch (ex.ErrorCode)
                {
                    case ManagementStatus.AccessDenied:
                        // GetBitLockerStatusI then reports AccessDenied for every drive not
                        // already excluded by its type.
                        Status = OverallStatus.AccessDenied;
                        break;

                    case ManagementStatus.InvalidNamespace:
                        // this value means the namespace MicrosoftVolumeEncryption does not exist
                        Status = OverallStatus.Completed;
                        break;

                    default:
                        // Only unrecognized WMI errors keep the exception; ScDrives reports it to
                        // the database.
                        Exception = ex;
                        Status = OverallStatus.UnknownError;
                        break;
                }
            }
            catch (Exception ex)
            {
                Exception = ex;
                Status = OverallStatus.UnknownError;
            }

            return this;
        }

        readonly List<DriveType> _notProtected = new List<DriveType> { DriveType.CDRom, DriveType.Network, DriveType.Ram };

        internal FsDriveTbl.BitLockerStatusType GetBitLockerStatusI(DriveInfo drive)
        {
            // CD-ROM, network and RAM drives report Off whatever the WMI result.
            if (_notProtected.Contains(drive.DriveType)) return FsDriveTbl.BitLockerStatusType.Off;
            switch (Status)
            {
                case OverallStatus.UnknownError:
                    return FsDriveTbl.BitLockerStatusType.UnknownError;
                case OverallStatus.AccessDenied:
                    return FsDriveTbl.BitLockerStatusType.AccessDenied;
                case OverallStatus.NotRun:
                    return FsDriveTbl.BitLockerStatusType.Off;
            }

            // Compares only the first character of the drive name, ignoring case. For the name
            // "C:\" the prefix is "C", which matches a DriveLetter of "c:". A volume with a null
            // DriveLetter was stored as an empty string and never matches.
            var result = _drives.Find(p => p.Drive.StartsWith(drive.Name.Substring(0, 1), StringComparison.OrdinalIgnoreCase));

            // This also covers a missing encryption namespace, where Completed was set but the
            // list is empty.
            if (result == null) return FsDriveTbl.BitLockerStatusType.Off;

            // ProtectionStatus values 0, 1 and 2 map to Off, On and Unknown; any other value maps
            // to UnknownError.
            switch (result.ProtectionI)
            {
                case 0:
                    return FsDriveTbl.BitLockerStatusType.Off;

                case 1:
                    return FsDriveTbl.BitLockerStatusType.On;

                case 2:
                    return FsDriveTbl.BitLockerStatusType.Unknown;
                default:
                    return FsDriveTbl.BitLockerStatusType.UnknownError;
            }
        }
        class BitLockerDrive
        {
            internal string Drive { get; set; }
            internal int ProtectionI { get; set; }


            public BitLockerDrive(string drive, int protectionI)
            {
                Drive = drive;
                ProtectionI = protectionI;
            }
        }
    }
}
