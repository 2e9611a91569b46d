using System.IO;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// CompressedHeader helps us identify if our proposed SDAR is actually an SDAR and
    /// can be unpacked
    /// </summary>
    public class CompressedHeader
    {
        private const int HeaderBytesToRead = 8;

        public byte[] Header { get; private set; }
        public bool IsTestable { get; private set; }

        public CompressedHeader(string file)
        {
            // A missing file leaves Header null. CheckHeaderBytes tests IsTestable first, so it
            // never reads that null array.
            IsTestable = File.Exists(file);
            if (!IsTestable)
                return;

            try
            {
                Header = new byte[HeaderBytesToRead]; 
                using (Stream f = new FileStream(file, FileMode.Open, FileAccess.Read))
                    IsTestable = f.Read(Header, 0, HeaderBytesToRead) == HeaderBytesToRead;
            }
            catch
            {
                IsTestable = false;
            }
        }
    }

}
