/*
 * Builds one FSDriveExtInfo row per ready drive and writes it to the user database. The row holds
 * the drive's creation time and its free and total space, each stored both as a number and as a
 * hex string. It also holds the file system flags, the volume serial number and the indexing
 * state. Any exception during reading or writing is reported to Az and then swallowed, so the
 * caller keeps going with other drives.
 */
using System;
using System.IO;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Help;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Os
{
    public class FSExtended : Alvovio.Help.DC.IFSExtended
    {
        public void Set(Alvovio.Diag.Tables.FsDrive fsDrive)
        {
            // Drives whose DiskStatus is not true get no row.
            if (fsDrive.DiskStatus == true)
            {
                this.WriteFSDriveExtInfo(fsDrive);
            }
        }

        /// <summary>
        /// Write the drive extended information to the user database
        /// </summary>
        internal void WriteFSDriveExtInfo(Alvovio.Diag.Tables.FsDrive DriveData)
        {
            try
            {
                Alvovio.Diag.Tables.FSDriveExtInfo fsDriveExtInfo = new Alvovio.Diag.Tables.FSDriveExtInfo();
                fsDriveExtInfo.DriveUID = DriveData.DriveUID;
                fsDriveExtInfo.CreateTime = Directory.GetCreationTime(DriveData.Name);
                fsDriveExtInfo.UserSpaceLong = DriveData.AvailFreeSpaceI;
                // The x16 format pads to 16 lowercase digits, so 1,048,576 bytes becomes
                // "0x0000000000100000".
                fsDriveExtInfo.UserSpaceHex = "0x" + DriveData.AvailFreeSpaceI.ToString("x16");
                fsDriveExtInfo.TotalSpaceLong = DriveData.TotalFreeSpaceI;
                fsDriveExtInfo.TotalSpaceHex = "0x" + DriveData.TotalFreeSpaceI.ToString("x16");
                fsDriveExtInfo.TotalDriveSizeLong = DriveData.TotalSizeI;
                fsDriveExtInfo.TotalDriveSizeHex = "0x" + DriveData.TotalSizeI.ToString("x16");
                long SerialNumber = 0;
                // The flags come back as a string, and the serial number is returned through the
                // out parameter.
                fsDriveExtInfo.FileSystemFlags = FileSystem.GetFSFlagsSerialNumAsString(DriveData.Name, out SerialNumber);
                fsDriveExtInfo.DriveSerialNumberLong = SerialNumber;
                // Unlike the space fields, the serial number is not padded, so 255 becomes "0xff".
                fsDriveExtInfo.DriveSerialNumberHex = "0x" + SerialNumber.ToString("x");
                fsDriveExtInfo.IndexingOn = FileSystem.IsFileSystemIndexOn(DriveData.Name);
                // Opens a database connection for this one write and disposes it right after.
                using (Db db = Globals.UserSdb.Current.OpenDb())
                {
                    fsDriveExtInfo.Write(db);
                }    
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.Az);
            }
        }
    }
}
