namespace Alvovio.Diag.QuavoTiaTools
{
    static class Extensions
    {
        /// <summary>
        /// Checks whether two byte arrays contain the same set of bytes in the same order.
        /// </summary>
        /// <param name="bytes">The byte array.</param>
        /// <param name="other">The byte array to compare with the first byte array.</param>
        /// <returns>A boolean value indicating if the first two byte arrays are equal.</returns>
        public static bool EqualsExt(this byte[] bytes, byte[] other)
        {
            if (bytes.Length != other.Length) return false;
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] != other[i]) return false;
            }
            return true;
        }
    }
}
