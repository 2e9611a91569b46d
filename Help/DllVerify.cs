using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Alvovio.Help
{
    /// <summary>
    /// Checks who signed a downloaded file before it is run.
    /// </summary>
    public static class DllVerify
    {
        public enum VerifyResult { Good, NotSigned, WrongIssuer, Invalid, Valid = Good }

        /// <summary>
        /// Good only when the file carries an Authenticode signature whose certificate names the
        /// given publisher and whose chain verifies.
        /// </summary>
        public static VerifyResult VerifyIssuer(string file, string issuer)
        {
            X509Certificate2 cert;
            try
            {
                cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(file));
            }
            catch (CryptographicException)
            {
                return VerifyResult.NotSigned;
            }
            if (cert.GetNameInfo(X509NameType.SimpleName, false) != issuer)
                return VerifyResult.WrongIssuer;
            return cert.Verify() ? VerifyResult.Good : VerifyResult.Invalid;
        }
    }
}
