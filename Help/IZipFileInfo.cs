/*
 * Mutable record of one archive entry: entrySize, fileSize and packedSize, attributes, the cTime,
 * aTime and mTime timestamps, and filename.
 */
using System;
using System.Runtime.Remoting;
using System.IO;
using Alvovio.Diag.Framework;

namespace Alvovio.Help
{
    public interface IZipFileInfo
    {
        uint entrySize { get; set; }
        FileAttributes attrib { get; set; }
        ulong fileSize { get; set; }
        ulong packedSize { get; set; }
        DateTime cTime { get; set; }
        DateTime aTime { get; set; }
        DateTime mTime { get; set; }
        string filename { get; set; }
    }
}
