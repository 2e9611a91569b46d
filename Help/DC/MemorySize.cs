/*
 * Defines byte-count constants in binary units, where 1 GB means 1024^3 bytes.
 */
namespace Alvovio.Help.DC
{
    public static class MemorySize
    {
        public const ulong Size1Gb = (1024ul * 1024ul * 1024ul);
        /// <summary>
        /// Multiplying by 6 before dividing by 5 keeps the value integral: 6442450944 / 5 truncates
        /// to 1288490188 bytes.
        /// </summary>
        public const ulong Size_1_2Gb = (1024ul * 1024ul * 1024ul * 6) / 5;
        public const ulong Size2Gb = (1024ul * 1024ul * 1024ul * 2);
        public const ulong Size3Gb = (1024ul * 1024ul * 1024ul * 3);
        public const ulong Size4Gb = (1024ul * 1024ul * 1024ul * 4);
        public const ulong Size6Gb = (1024ul * 1024ul * 1024ul * 6);
        public const ulong Size8Gb = (1024ul * 1024ul * 1024ul * 8);
        public const ulong Size10Gb = (1024ul * 1024ul * 1024ul * 10);
        public const ulong Size500Gb = (Size1Gb * 500);
        public const ulong Size1Tb = (Size1Gb * 1024);
        /// <summary>
        /// 5 TB is 5 × 1024 GB, or 5497558138880 bytes.
        /// </summary>
        public const ulong Size5Tb = (Size1Gb * 1024 * 5);
    }
}
