/*
 * Fills extra fields on a drive record: bus type, partition details and compression state, read
 * through WinApi helpers.
 */
namespace Alvovio.Diag.Os
{
    public class DriveExtended : Alvovio.Help.DC.IDriveExtended
    {
        public void Set(Alvovio.Diag.Tables.FsDrive fsDrive)
        {
            // Name[0] is taken as the drive letter, so Name must be non-empty.
            fsDrive.BusType = Alvovio.Diag.Framework.WinApi.FileSystem.GetDriveBusType(fsDrive.Name[0]);
            Alvovio.Diag.Framework.WinApi.FileSystem.DiskDataType diskData = new Alvovio.Diag.Framework.WinApi.FileSystem.DiskDataType(true);
            diskData = Alvovio.Diag.Framework.WinApi.FileSystem.GetPartInfo(fsDrive.Name[0]);
            fsDrive.IsDynamic = diskData.Dynamic;
            fsDrive.PartitionStyleI = diskData.PartStyle;
            fsDrive.IsCompressed = Alvovio.Diag.Framework.WinApi.FileSystem.IsFileSystemCompressed(fsDrive.Name);
        }
    }
}
