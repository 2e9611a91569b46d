using System;
using System.IO;
namespace Alvovio.Help.DC
{
	/// <summary>
    /// IFSObject is used to identify objects like file, directory and encapsulate some common properties and functions.
	/// </summary>
    public interface IFsObject
    {
        /// <summary>
        /// UID and ParentUID link records in the Db; Wow64ParentUID is the parent seen through the
        /// 32-bit redirected view.
        /// </summary>
        long UID { get; }
        long ParentUID { get; }
        long Wow64ParentUID { get; }
        string Name { get; }
        string ShortName { get; }
        DateTime TimeCreated { get; }
        DateTime TimeAccessed { get; }
        DateTime TimeModified { get; }
        bool Exists { get; }
        /// <summary>
        /// Error keeps the failure code from reading the object; IsError tells whether it is set.
        /// </summary>
        long Error { get; }
        FileAttributes Attributes { get; }
        uint ReparseTag { get; }
        bool IsError { get; }
        string NativePath { get; }
        bool HasPermissions { get; set; }

        IDirectoryInfo Parent { get; set; }
        IDirectoryInfo Wow64Parent { get; set; }
    }
}
