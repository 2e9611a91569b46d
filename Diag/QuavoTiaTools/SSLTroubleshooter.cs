/*
 * Checks and repairs TLS settings and gathers SSL diagnostics. IsTLSEnabled reads the
 * SecureProtocols DWORD from the current user's Internet Settings into the TLSRegValue field, and
 * EnableTLS calls it first and then builds the new value from that field, so the two share state
 * and must run in that order. The export methods write the current-user or local-machine trusted
 * root certificates to serialized store files in the temp folder, and SSLlabsResulttoHtml saves
 * the configured client test page there as ssllabs.html. Errors are logged rather than thrown.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using Alvovio.Diag.Tables;
namespace Alvovio.Diag.QuavoTiaTools
{
    internal class SSLTroubleshooter
    {
        /// <summary>
        /// Holds the last SecureProtocols value read; it keeps its earlier value, initially 0, when
        /// a read fails or the value is missing.
        /// </summary>
        private int TLSRegValue;
        private const int TLSv1_0 = 0x80;
        private const int TLSv1_1 = 0x200;
        private const int TLSv1_2 = 0x800;
        private static readonly string SslLabsURL = Alvovio.Help.Settings.ApplicationSettings.Get("SslLabsUrl", "https://www.ssllabs.com/ssltest/viewMyClient.html");
        public bool IsTLSEnabled()
        {
            try
            {
                using (var securityProtocolFlag = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings"))
                {
                    if ((securityProtocolFlag == null) || (Array.IndexOf(securityProtocolFlag.GetValueNames(), "SecureProtocols") < 0))
                        return false; 
                    TLSRegValue = (int)securityProtocolFlag.GetValue("SecureProtocols");                  
                }                
            }
            catch(Exception ex)
            {
                 LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);   
            }

            // The test is numeric, not a bit test: any value at or above 0x80 counts as enabled,
            // so 0xA80 passes and 0x28 fails.
            if (TLSRegValue >= TLSv1_0)
                return true;
                
            return false;
        }

        public bool EnableTLS()
        {
            try
            {
                if (!IsTLSEnabled())
                {
                    using (var securityProtocolFlag = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings", true))
                    {
                        if (securityProtocolFlag == null)
                            return false;

                        if (securityProtocolFlag.OpenSubKey("SecureProtocols") == null)
                            securityProtocolFlag.CreateSubKey("SecureProtocols");

                        // Reached only when TLSRegValue is below 0x80, so for values 0 to 0x7F the
                        // addition sets the new bits just as a bitwise OR would; 0xA80 is TLSv1_0
                        // + TLSv1_1 + TLSv1_2. For example 0x28 becomes 0xAA8 on 6.1 or later and
                        // 0xA8 on 6.0.
                        var flagOption = TLSRegValue + (IsWindows7OrGreater() ? 0xA80 : TLSv1_0);

                        securityProtocolFlag.SetValue("SecureProtocols", flagOption, RegistryValueKind.DWord);
                    }
                }
                
            }
            catch(Exception ex)
            {
                 LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);   
                 return false;
            }

            // Returns true both when TLS was already enabled and after a write; false only for a
            // missing key or an exception.
            return true;
        }

        public void ExportCURootCerts()
        {
            ExportRootCerts(StoreLocation.CurrentUser, "CURootCerts.sst");
        }

        public void ExportLMRootCerts()
        {
            ExportRootCerts(StoreLocation.LocalMachine, "LMRootCerts.sst");
        }
   
        public void SSLlabsResulttoHtml()
        {
            try
            {             
                using(var client = new WebClient())
                {
                   client.DownloadFile(SslLabsURL, GetTempFilePath("ssllabs.html")); 
                }                
            }
            catch(Exception ex)
            {
                LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
            }
        }

        #region Private Functions

        private bool ExportRootCerts(StoreLocation location, string fileName)
        {
            var store = new X509Store(StoreName.Root, location);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                var certcollection = store.Certificates;
                // The whole Root store is exported in serialized-store form, overwriting any
                // earlier file of that name; failures are logged and the store is closed either
                // way.
                File.WriteAllBytes(GetTempFilePath(fileName), certcollection.Export(X509ContentType.SerializedStore));
            }
            catch(Exception ex)
            {
                LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error); 
            }
            finally
            {
                store.Close();   
            }
            return false;
        }

        /// <summary>
        /// Needs version 6.1 or later: 6.1 and 10.0 give true, 6.0 gives false.
        /// </summary>
        private bool IsWindows7OrGreater()
        {
            return ((Environment.OSVersion.Version.Major > 6) || ((Environment.OSVersion.Version.Major == 6) && (Environment.OSVersion.Version.Minor >0)));
        }

        private string GetTempFilePath(string fileName)
        {
            return Path.Combine(Path.GetTempPath(), fileName);
        }


        #endregion Private Functions
    }
}
