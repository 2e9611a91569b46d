using System;
using System.IO;
using System.Security.Cryptography;
using Alvovio.Diag.Framework.Win.SMR;

namespace Alvovio.Diag.Smr
{
    /// <summary>
    /// Builds the file information the reputation query sends for one file.
    /// </summary>
    internal static class SmrHelpers
    {
        /// <summary>Path with the file's MD5 and SHA-256 as hex strings.</summary>
        internal static SmrFileInfo GetSmrFileInfo(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            using (MD5 md5 = MD5.Create())
            using (SHA256 sha256 = SHA256.Create())
                return new SmrFileInfo(path, Hex(md5.ComputeHash(data)), Hex(sha256.ComputeHash(data)));
        }

        static string Hex(byte[] hash)
        {
            return BitConverter.ToString(hash).Replace("-", "");
        }
    }
}
