/*
 * Unix file types as multiples of 4096, above the permission and special bits.
 */
using System.IO;

namespace Alvovio.Diag.Framework
{
    public enum UnixFileTypes
    {
        None            = -1,
        Fifo            = 1 * 4096,
        CharacterDevice = 2 * 4096,
        Directory       = 4 * 4096,
        /// <summary>
        /// 24576, the same as Directory|CharacterDevice, so compare whole values rather than bits.
        /// </summary>
        BlockDevice     = 3 * 4096 * 2,
        RegularFile     = 4 * 4096 * 2,
        SymbolicLink    = 5 * 4096 * 2,
        Socket          = 6 * 4096 * 2,
    }
}
