using RegistryCustomAction.Win32;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi.ServiceApi;
using Alvovio.Diag.WinHelp;
using Alvovio.Diag.WinHelp.OsActions;
using System;
using System.ServiceProcess;
using System.Xml.Serialization;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Framework.Customization;

namespace Alvovio.Help
{
    /// <summary>
    /// Exception class for not being able to verify a dlls authenticity
    /// </summary>
    class DllVerifyException : Exception
    {
        /// <summary>
        /// The public key of the file or dll that was attempted to be verified
        /// </summary>
        public string PublicKey { get; set; }

        /// <summary>
        /// The dll that we were trying to verify
        /// </summary>
        public string DllName { get; set; }

        /// <summary>
        /// Deafult constructor, no error string
        /// </summary>
        public DllVerifyException() : base("Could not verify the application's authenticity") { }

        /// <summary>
        /// Passes the exception on, no error string
        /// </summary>
        /// <param name="e"></param>
        public DllVerifyException(Exception e) : base("Could not verify the application's authenticity", e) { }


        /// <summary>
        /// Get the string that should be shown to the user 
        /// </summary>
        /// <returns></returns>
        public string GetAlertString()
        {
            // Builds the message in a fixed order: file name (or a generic message), then the
            // public key if present, then the inner exception message.
            string alertString = string.Empty;
            // If the dll passed in is not null
            if (null != DllName)
            {
                alertString = "Could not verify the authenticity of " + DllName;

                // The key line is added only when a file name is set; a key on its own is dropped.
                if (!string.IsNullOrEmpty(PublicKey)) { alertString += "\n(Public key: " + PublicKey + ")"; }
            }
            else
            {
                alertString = "Could not verify the application's authenticity";
            }
            // If we were passed an inner exception use it
            if (null != InnerException)
            {
                // Appended in both branches, so the inner cause always comes last.
                alertString += ":\n" + InnerException.Message;
            }

            return alertString;
        }
        
    }
}
