/*
 * Exception for a failed authenticity check of the application or one of its DLLs; GetAlertString
 * builds the text for an alert.
 */
using System;
using System.Windows.Forms;

namespace Alvovio.Help
{
    internal class DllVerifyException : Exception
    {
        public string DllName { get; set; }
        public string PublicKey { get; set; }

        public DllVerifyException() : base("Could not verify the application's authenticity") { }

        public DllVerifyException(Exception e) : base("Could not verify the application's authenticity", e) { }

        /// <summary>
        /// With DllName "x.dll" and an inner exception, the result is the DLL sentence, then ":\n"
        /// and the inner message. PublicKey is added only when DllName is set and the key is
        /// non-empty.
        /// </summary>
        public string GetAlertString()
        {
            string alertStr = string.Empty;
            if (DllName != null)
            {
                alertStr = "Could not verify the authenticity of " + DllName;
                if (!string.IsNullOrEmpty(PublicKey))
                    alertStr += "\n(Public key: " + PublicKey + ")";
            }
            else
                alertStr = "Could not verify the application's authenticity";

            if (InnerException != null)
                alertStr += ":\n" + InnerException.Message;

            return alertStr;
        }
    }
}
