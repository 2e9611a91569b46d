/*
 * Turns a string into its MD5 digest as 32 uppercase hex characters; null or empty input yields an
 * empty string.
 */
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Alvovio.Diag.Framework
{
    public class SdMd5
    {
        public string ComputeHash(string str)
        {
            if(string.IsNullOrEmpty(str))
                return string.Empty;

            var sb = new StringBuilder();
            {
                var md5 = MD5.Create();

                // ASCII encoding turns each non-ASCII character into '?', so strings differing
                // only there hash alike.
                var bytes = Encoding.ASCII.GetBytes(str);
                var computed = md5.ComputeHash(bytes);

                foreach(var cByte in computed)
                    sb.Append(cByte.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
