/*
 * Settable Unix metadata for a file-system entry: inode, device, link count, owner ids, block
 * counts, permission bits, special attributes, file type and status-change time.
 */
using System;

namespace Alvovio.Help.DC
{
    public interface IUnixFs
    {
        Int64 BlocksAllocate { get; set; }
        Int64 BlockSize { get; set; }
        Int64 DeviceId { get; set; }
        Int64 DeviceType { get; set; }
        Diag.Framework.UnixFileAccessPermissions FileAccessPermission { get; set; }
        Diag.Framework.UnixFileSpecialAttributes FileSpecialAttributes { get; set; }
        Diag.Framework.UnixFileTypes FileType { get; set; }
        Int64 Inode { get; set; }
        UInt32 LinkCount { get; set; }
        Int64 OwnerGroupId { get; set; }
        Int64 OwnerUserId { get; set; }
        DateTime StatusChangedTime { get; set; }
    }
}
