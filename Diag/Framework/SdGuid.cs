/*
 * Produces random GUID strings and 64-bit ids derived from path strings, plus a dictionary-backed
 * variant that keeps ids unique per path by probing upward on collision.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Alvovio.Diag.Framework
{
    public class SdGuid
    {
        public static string Guid()
        {
            return Guid(true);
        }

        public static string Guid(bool isLower)
        {
            string guid = System.Guid.NewGuid().ToString("D").ToLower();
            if (isLower == false)
            {
                guid = guid.ToUpper();
            }

            return guid;
        }

        public static Int64 Id(string path)
        {
            using (System.Security.Cryptography.SHA1 sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider())
            {
                byte[] bytes = System.Text.Encoding.Default.GetBytes(path);
                // Takes the first 8 bytes of the SHA-1 digest; a zero result is replaced by 1, so
                // this method never returns 0.
                Int64 id = BitConverter.ToInt64(sha1.ComputeHash(bytes), 0);
                return (id != 0) ? id : 1;
            }
        }

        public static Int64 Id(Dictionary<Int64, string> trackingDictionary, string path)
        {
            if (string.IsNullOrEmpty(path) == true)
            {
                throw new ArgumentNullException();
            }

            Int64 id = SdGuid.Id(path);

            string idInUse;
            while (trackingDictionary.TryGetValue(id, out idInUse) == true)
            {
                if (idInUse.Equals(path) == true)
                {
                    return id;
                }

                // Linear probing: if id 7 belongs to another path, 8 is tried next, and so on
                // until a free id or this path's own entry is found.
                id++;
            }

            trackingDictionary.Add(id, path);

            return id;
        }
    }
}
