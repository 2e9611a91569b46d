/*
 * Copies the rest of one stream into another in chunks, and does nothing unless the source is
 * readable and the target is writable.
 */
using System.Linq;
using System.IO;

namespace Alvovio.Diag.Framework
{
    public static class ShStream
    {
        const long DefaultChunkSize = 4096;

        // copies from 
        //   this: input  to 
        //   to: output        
        public static void CopyTo(this Stream from, Stream to)
        {
            if (!from.CanRead || !to.CanWrite)
            {
                return;
            }

            // The buffer size comes from Length, capped at 4096, so the source must support
            // Length. A zero-length source copies nothing.
            byte[] _chunk = new byte[from.Length < DefaultChunkSize ? from.Length : DefaultChunkSize];
            int cnt;
            while ((cnt = from.Read(_chunk, 0, _chunk.Length)) > 0)
            {
                to.Write(_chunk, 0, cnt);
            }
        }
    }
}
