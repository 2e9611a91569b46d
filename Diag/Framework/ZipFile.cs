using System;
using System.Collections.Generic;
using System.IO;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Parent class for various compressed file extensions
    /// </summary>
    public abstract class CompressedFile
    {
        protected CompressedHeader CompressedHeader { get; private set; }
        protected abstract byte[] HeaderBytes { get; }

        public abstract List<string> Extensions { get; }

        public bool IsCompressed
        {
            get
            {
                return CheckHeaderBytes();
            }
        }

        private bool CheckHeaderBytes()
        {
            // A signature longer than the 8 bytes read can never match.
            if (!CompressedHeader.IsTestable || HeaderBytes.Length > CompressedHeader.Header.Length)
                return false;

            for (int i = 0; i < HeaderBytes.Length; i++)
                if (HeaderBytes[i] != CompressedHeader.Header[i])
                    return false;
            return true;
        }

        /// <summary>
        /// Order matters: the first match wins. Rar4 comes before Rar5 but the two differ at byte
        /// 6, so they cannot both match.
        /// </summary>
        private static List<Type> _HeaderTypes = new List<Type>
        {
            typeof(BZipHeader),
            typeof(GZipHeader),
            typeof(Rar4Header),
            typeof(Rar5Header),
            typeof(XZHeader),
            typeof(Zip7Header),
            typeof(ZipHeader),
        };

        public static bool DoesSigMatch(string file)
        {
            CompressedFile compressedFile;
            return DoesSigMatch(file, out compressedFile);
        }

        public static bool DoesSigMatch(string file, out CompressedFile compressedFile)
        {
            // The file is read once, and the same header is shared by every candidate type.
            var compressedHeader = new CompressedHeader(file);
            object[] inputParams = new[] { compressedHeader };

            // Go through all compressed headers of types found in _HeaderTypes if it
            // matches the header of the input parameter, return true.
            foreach (Type headerType in _HeaderTypes)
            {
                // Every listed type needs a public constructor taking a CompressedHeader, or
                // CreateInstance throws.
                var compFile = (CompressedFile)Activator.CreateInstance(headerType, inputParams);
                if (compFile.IsCompressed)
                {
                    compressedFile = compFile;
                    return true;
                }
            }

            compressedFile = null;
            return false;
        }
        /// <summary>
        /// Returns true whether the input file matches one of the compressed file extensions in this classes _HeaderTypes.
        /// </summary>
        /// <param name="file">the file whose extension is verified</param>
        /// <returns>boolean value indicating whether the input file has the correct compressed file extension or not</returns>
        public static bool DoesExtMatch(string file)
        {
            CompressedFile compressedFile;
            return DoesExtMatch(file, out compressedFile);
        }
        /// <summary>
        /// Should only be used for the auto logo downloads because the output compressedFile is used to get the
        /// extension of the logo to be installed in the client.
        /// </summary>
        /// <param name="file">the file whose extension is verified</param>
        /// <param name="compressedFile">the output value that holds an instance of the child type</param>
        /// <returns>boolean value indicating whether the input file has the correct compressed file extension or not</returns>
        public static bool DoesExtMatch(string file, out CompressedFile compressedFile)
        {
            // Reads the file header even though only the extension is compared.
            var compressedHeader = new CompressedHeader(file);
            object[] inputParams = new[] { compressedHeader };
            // GetExtension returns only the last part. "a.tar.bz2" gives "bz2", so multi-part
            // entries like "TAR.BZ2" never match.
            string extension = (Path.GetExtension(file) ?? string.Empty).TrimStart('.');
            if (string.IsNullOrEmpty(extension))
            {
                compressedFile = null;
                return false;
            }

            // Go through all compressed headers of types found in _HeaderTypes if it
            // matches one extension, return true.
            foreach (Type headerType in _HeaderTypes)
            {
                var compFile = (CompressedFile)Activator.CreateInstance(headerType, inputParams);
                // "RAR" appears in both Rar types, so a .rar file always resolves to Rar4Header.
                foreach (string validExtension in compFile.Extensions)
                    if (validExtension.Equals(extension, StringComparison.CurrentCultureIgnoreCase))
                    {
                        compressedFile = compFile;
                        return true;
                    }
            }

            compressedFile = null;
            return false;
        }

        protected CompressedFile(string file)
        {
            CompressedHeader = new CompressedHeader(file);
        }

        protected CompressedFile(CompressedHeader compressedHeader)
        {
            CompressedHeader = compressedHeader;
        }
    }

    /// <summary>
    /// Extensions: { BZ2, TAR.BZ2, TBZ2, TB2 }
    /// </summary>
    public class BZipHeader : CompressedFile
    {
        /// <summary>
        /// The extension lists are rebuilt on every access, so callers may change them freely.
        /// </summary>
        protected override byte[] HeaderBytes { get { return new byte[] { 0x42, 0x5A, 0x68 /* BZh */}; } }

        public override List<string> Extensions
        {
            get
            {
                return new List<string>
                {
                    "BZ2", "TAR.BZ2", "TBZ2", "TB2"
                };
            }
        }

        public BZipHeader(string file) : base(file) { }
        public BZipHeader(CompressedHeader compressedHeader) : base(compressedHeader) { }
    }

    /// <summary>
    /// Extensions: { GZ, TGZ, GZIP }
    /// </summary>
    public class GZipHeader : CompressedFile
    {
        protected override byte[] HeaderBytes { get { return new byte[] { 0x1f, 0x8B, 0x08 /* GZ */}; } }

        public override List<string> Extensions
        {
            get
            {
                return new List<string>
                {
                    "GZ", "TGZ", "GZIP"
                };
            }
        }

        public GZipHeader(string file) : base(file) { }
        public GZipHeader(CompressedHeader compressedHeader) : base(compressedHeader) { }
    }

    /// <summary>
    /// Extensions: { RAR }
    /// </summary>
    public class Rar4Header : CompressedFile
    {
        protected override byte[] HeaderBytes { get { return new byte[] { 0x52, 0x61, 0x72, 0x21, 0x1A, 0x07, 0x00 /* Rar4 */}; } }

        public override List<string> Extensions
        {
            get
            {
                return new List<string>
                {
                    "RAR"
                };
            }
        }

        public Rar4Header(string file) : base(file) { }
        public Rar4Header(CompressedHeader compressedHeader) : base(compressedHeader) { }
    }

    /// <summary>
    /// Extensions: { RAR }
    /// </summary>
    public class Rar5Header : CompressedFile
    {
        protected override byte[] HeaderBytes { get { return new byte[] { 0x52, 0x61, 0x72, 0x21, 0x1A, 0x07, 0x01, 0x00 /* Rar5 */}; } }

        public override List<string> Extensions
        {
            get
            {
                return new List<string>
                {
                    "RAR"
                };
            }
        }

        public Rar5Header(string file) : base(file) { }
        public Rar5Header(CompressedHeader compressedHeader) : base(compressedHeader) { }
    }

    /// <summary>
    /// Extensions: { XZ }
    /// </summary>
    public class XZHeader : CompressedFile
    {
        protected override byte[] HeaderBytes { get { return new byte[] { 0xFD, 0x37, 0x7A, 0x58, 0x5A, 0x00 /* XZ */}; } }

        public override List<string> Extensions
        {
            get
            {
                return new List<string>
                {
                    "XZ"
                };
            }
        }

        public XZHeader(string file) : base(file) { }
        public XZHeader(CompressedHeader compressedHeader) : base(compressedHeader) { }
    }

    /// <summary>
    /// Extensions: { 7Z }
    /// </summary>
    public class Zip7Header : CompressedFile
    {
        protected override byte[] HeaderBytes { get { return new byte[] { 0x37, 0x7A, 0xBC, 0xAF, 0x27, 0x1C /* 7Z */}; } }

        public override List<string> Extensions
        {
            get
            {
                return new List<string>
                {
                    "7Z"
                };
            }
        }

        public Zip7Header(string file) : base(file) { }
        public Zip7Header(CompressedHeader compressedHeader) : base(compressedHeader) { }
    }

    /// <summary>
    /// Extensions: { ZIP }
    /// </summary>
    public class ZipHeader : CompressedFile
    {
        protected override byte[] HeaderBytes { get { return new byte[] { 0x50, 0x4B, 0x03, 0x04 /* PK */}; } }

        public override List<string> Extensions
        {
            get
            {
                return new List<string>
                {
                    "ZIP"
                };
            }
        }

        public ZipHeader(string file) : base(file) { }
        public ZipHeader(CompressedHeader compressedHeader) : base(compressedHeader) { }
    }
}
