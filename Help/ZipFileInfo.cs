/*
 * Carries one archive entry's sizes, attributes, three timestamps and name, either copied from a
 * DotNetZip ZipEntry by the second constructor or set property by property after the empty one.
 */
using System;
using System.IO;
using Ionic.Zip;

namespace Alvovio.Help
{
    /// <summary>
    /// IZipFileInfo of one archive entry: of a DotNetZip entry, or filled in by another archive's reader (St7z).
    /// </summary>
    public class ZipFileInfo : IZipFileInfo
    {
        public ZipFileInfo() { }

        public ZipFileInfo(ZipEntry e)
        {
            // entrySize and packedSize both hold the compressed size, entrySize as a uint and
            // packedSize as a ulong.
            entrySize = (uint)e.CompressedSize;
            attrib = e.Attributes;
            fileSize = (ulong)e.UncompressedSize;
            packedSize = (ulong)e.CompressedSize;
            cTime = e.CreationTime;
            aTime = e.AccessedTime;
            mTime = e.ModifiedTime;
            filename = e.FileName;
        }

        public uint entrySize { get; set; }
        public FileAttributes attrib { get; set; }
        public ulong fileSize { get; set; }
        public ulong packedSize { get; set; }
        public DateTime cTime { get; set; }
        public DateTime aTime { get; set; }
        public DateTime mTime { get; set; }
        public string filename { get; set; }
    }
}
