/*
 * Computes SHA-256 of a string's encoded bytes, by default UTF-8. The result is either 64 hex
 * digits, in lowercase unless asked otherwise, or the 32 raw hash bytes.
 */
using System.Security.Cryptography;
namespace Alvovio.Diag.Framework
{
    // handles an SHA256 hash
    public static class SdSha256
    {
        public static string Hash(string s, bool lowercase = true)
        {
            return Hash(s, System.Text.Encoding.UTF8, lowercase);
        }

        public static string Hash(string s, System.Text.Encoding encoding, bool lowercase = true)
        {
            return SdHashBase.Hash<SHA256>(System.Security.Cryptography.SHA256.Create(), s, encoding, lowercase);
        }

        public static byte[] HashBytes(string s, bool lowercase = true)
        {
            return HashBytes(s, System.Text.Encoding.UTF8, lowercase);
        }


        /// <summary>
        /// The lowercase flag has no effect on the raw bytes returned.
        /// </summary>
        public static byte[] HashBytes(string s, System.Text.Encoding encoding, bool lowercase = true)
        {
            return SdHashBase.HashBytes<SHA256>(System.Security.Cryptography.SHA256.Create(), s, encoding, lowercase);
        }
    }

    
}
