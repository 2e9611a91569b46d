/*
 * Runs the certificate reporter against the current user's root store twice. The first run uses
 * the store as it is and expects a Warning. The second runs after adding a self-signed certificate
 * built from the embedded Base64 data and expects Ok. The certificate is removed in a finally
 * block, so the store is left as found even when the assertion fails.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Products;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The Entrust certificate check judging the current user's root store, into which the
    /// test puts a self-signed certificate carrying the Entrust (2048) serial number.
    /// </summary>
    [Collection("App.Current")]
    public class RpiReporterTests
    {
        // Self-signed "CN=Part011 test root", serial 3863DEF8 (made with openssl for this test).
        const string EntrustSerialCert = "MIICBjCCAW+gAwIBAgIEOGPe+DANBgkqhkiG9w0BAQsFADAcMRowGAYDVQQDDBFQYXJ0MDExIHRlc3Qgcm9vdDAgFw0yNjEyMTMyMTAxMzBaGA8yMTI2MTExOTIxMDEzMFowHDEaMBgGA1UEAwwRUGFydDAxMSB0ZXN0IHJvb3QwgZ8wDQYJKoZIhvcNAQEBBQADgY0AMIGJAoGBANTFKr8YlYplBlWP2d/hphm1VBWMIftVFZXXq3uLTE3UGBqMcVo+IV6CuJAeeTOyKQ3byVcMjlZCsK3oEOHMbrSxZF+38y5PQfa1smOnpVri+jCzqhx7Zf+1uy+P4RK+yXbKLnJALfM12YuC2MwoGHj1i9nEn3mQM082s6bZWrthAgMBAAGjUzBRMB0GA1UdDgQWBBTvZIAZfEIyjdh4RzIdkkIShjMDxTAfBgNVHSMEGDAWgBTvZIAZfEIyjdh4RzIdkkIShjMDxTAPBgNVHRMBAf8EBTADAQH/MA0GCSqGSIb3DQEBCwUAA4GBAGmaIBm9lyllhZxDzh8RToxkk8dyLz6dAZ/Hw5k9YBuJnkJ4TfEywvNymP0nnzeXJ1sVKq9fETwl3feuzPlThFcKkoW40j34zvTgKCvk39vIeObk1u7q6rnc1XL1XxkoYJUNy8QFx2M/P2LT+rl/KMc3Fswum95SWYd9q3IATXag";

        public RpiReporterTests()
        {
            QuietReport.Start();
        }

        /// <summary>
        /// Runs a new reporter once as a direct command for the given product, whose name is also
        /// its ObjectName, and returns the status that run left.
        /// </summary>
        static SdRptTbl.StatusType RunCheck(string product)
        {
            var reporter = new RPI_CheckCertificate();
            reporter.SetForProduct(product);
            reporter.DirectCmd(new ObjectName(product), "RPI_CheckCertificates");
            return reporter.Status;
        }

        [Fact]
        public void EntrustCertificateIsFoundByItsSerialInTheUserRootStore()
        {
            Assert.Equal(SdRptTbl.StatusType.Warning, RunCheck("Part011a"));

            // The constant is Base64 text of the certificate's DER bytes.
            var cert = new X509Certificate2(Convert.FromBase64String(EntrustSerialCert));
            var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            // ReadWrite is needed for both Add and Remove; Close follows Remove in the finally
            // block.
            store.Open(OpenFlags.ReadWrite);
            store.Add(cert);
            try
            {
                Assert.Equal(SdRptTbl.StatusType.Ok, RunCheck("Part011b"));
            }
            finally
            {
                store.Remove(cert);
                store.Close();
            }
        }
    }
}
