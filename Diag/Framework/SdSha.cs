using System;
using System.Security.Cryptography;

namespace Alvovio.Diag.Framework
{
    internal static class  SdHashBase
    {
        // worker method: these two wrapper methods do not care about the generic 
        // TnHasher class, they just compute the hash of a string in bytes or hex form
        internal static byte[] HashBytes<THasher>(THasher hasher, string s, System.Text.Encoding encoding, bool lowercase) where THasher : HashAlgorithm
        {
            // The lowercase flag has no effect on raw bytes; it is taken only so the signature
            // matches Hash.
            return hasher.ComputeHash(encoding.GetBytes(s));
        }

        internal static string Hash<THasher>(THasher hasher, string s, System.Text.Encoding encoding, bool lowercase) where THasher : HashAlgorithm
        {
            byte[] hashBytes = hasher.ComputeHash(encoding.GetBytes(s));
            return ByteArrayToHexString(hashBytes, lowercase);
        }

        // these are used to convert the byte array to a hex string
        // Create a string of hex digits from given byte array.
        private static string ByteArrayToHexString(byte[] arrayToConvert, bool lowercase)
        {
            // Each byte becomes exactly two hex characters, so the builder's capacity and maximum
            // are fixed at twice the input length.
            int capacity = arrayToConvert.Length * 2;
            var output = new System.Text.StringBuilder(capacity, capacity);

            foreach (byte b in arrayToConvert)
            {
                output.Append(HexDigit(b >> 4, lowercase));
                output.Append(HexDigit(b, lowercase));
            }

            return output.ToString();
        }

        // Convert a number between 0 and 15 to its hexadecimal digit representation.
        private static char HexDigit(int b, bool lowercase)
        {
            b &= 0x0f; // only the last 4 bits are considered for a hex digit

            if (b >= 10)
            {
                // Example: 0xB is 11, and 11 + 87 gives 98, which is 'b'; 11 + 55 gives 66, which
                // is 'B'.
                b += lowercase ? 87 : 55; // 0x61 or 0x41 minus 10  a => 97 - 10  A => 65 - 10 
            }
            else
            {
                b += 48;  // 0 => 48 (0x30)
            }

            return (char)b;
        }
    }

    // handles an SHA1 hash
    public static class SdSha
    {
        public static string Hash(string s, bool lowercase = true)
        {
            return Hash(s, System.Text.Encoding.UTF8, lowercase);
        }

        public static string Hash(string s, System.Text.Encoding encoding, bool lowercase = true)
        {
            // A new provider is created on every call, so concurrent callers never share hasher
            // state.
            return SdHashBase.Hash<SHA1>(new SHA1CryptoServiceProvider(), s, encoding, lowercase);
        }

        public static byte[] HashBytes(string s, bool lowercase = true)
        {
            return HashBytes(s, System.Text.Encoding.UTF8, lowercase);
        }

        public static byte[] HashBytes(string s, System.Text.Encoding encoding, bool lowercase = true)
        {
            return SdHashBase.HashBytes<SHA1>(new SHA1CryptoServiceProvider(), s, encoding, lowercase);
        }
    }
}
