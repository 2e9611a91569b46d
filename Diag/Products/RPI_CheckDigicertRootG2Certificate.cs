/*
 * Checks whether the current user's trusted root store holds a certificate with one fixed serial
 * number, and records a single test: A if it is found, W if it is not. Run calls the check and
 * always returns Success; unlike the similar reporters, it adds no KB entry. An exception anywhere
 * in the check is swallowed, and in that case no test row is added. The constructor registers
 * titles for A, W and ALL, using the header key for ALL.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// RPI_CheckDigiCertRootG2Certificate Reporter Class 
    /// </summary>
    public class RPI_CheckDigiCertRootG2Certificate : Alvovio.Diag.Framework.GenericReporter
    {
        /// <summary>
        /// REQUIRED Report file name (no extension)
        /// </summary>
        protected override string ReportName
        {
            get
            {
                return "RPI_CheckDigiCertRootG2Certificate";
            }
        }

        #region Abstracts
        public override Database.ProdScan.CategoryType Category
        {
            get
            {
                return Alvovio.Diag.Database.ProdScan.CategoryType.SYSTEM;
            }
        }
        public override string Overview
        {
            get
            {
                return RptDescription;
            }
        }
        public override string Problem
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion

        // REQUIRED
        // Title to be displayed for the Report in HTML and text outputs.
        // NOTE! Actual string must be on second line for localization logic.
        public override string TitleForReporting
        {
            get
            {
                return "Check that Digicert Global Root G2 is installed";
            }
        }

        #region RptGuids

        /// <summary>
        /// The row identifier is the same for the OK and the warning outcomes.
        /// </summary>
        private const string Rpt_OK = "CheckCertificates";

        #endregion

        private const string RptHeader = "MsftOs_RPI_DigiCert_CC_Title_LT";
        private const string RptDescription = "MsftOs_RPI_DigiCert_CC_Overview_LT";

        private const string RptOk        = "MsftOs_RPI_DigiCert_CC_TitleOk_LT";
        private const string RptWarning      = "MsftOs_RPI_DigiCert_CC_TitleWarning_LT";


        #region --- Report Constructor -----------------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        public RPI_CheckDigiCertRootG2Certificate()
        {
            // REQUIRED
            RptTitleList.AddRange(new RptTitle[] { new RptTitle(SdRptTbl.StatusType.A, RptOk),
                                                        new RptTitle(SdRptTbl.StatusType.W, RptWarning),
                                                        new RptTitle(SdRptTbl.StatusType.ALL, RptHeader) });
        }
        #endregion --- Report Constructor -----------------------------------

       
        // ==========================================================================================================
        /// <summary>
        /// Runs the component and Reports the results to the Database.
        /// </summary>
        /// <returns>Status of the Run</returns>
        // ==========================================================================================================
        public override SdCmdTbl.Status Run()
        {
            // The check adds its own test row, so Run only has to call it and return.
            CheckDigicertGlobalRootCertificateInstalled();

            // Success is returned on every path, including one where the check threw and added
            // nothing.
            return SdCmdTbl.Status.Success;
        }

        private void CheckDigicertGlobalRootCertificateInstalled()
        {
            try 
            {
                // Only the Root store of StoreLocation.CurrentUser is searched.
                X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
                // The store is opened read-only, since its certificates are only enumerated.
                store.Open(OpenFlags.ReadOnly);
                X509Certificate2Collection certs = store.Certificates;

                bool found = false;
                foreach (X509Certificate2 certificate in certs)
                {
                    // Matching is on the hex serial string, ignoring case; issuer and subject are
                    // not compared.
                    if (certificate.SerialNumber.Equals("033AF1E6A711A9A0BB2864B11D09FAE5", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        found = true;
                        // The loop ends at the first match, since one is sufficient.
                        break;
                    }
                }

                // Exactly one row is added after the search completes: A when found, W otherwise.
                if (found == true)
                {
                    AddTest(new RptTestSingleCol(Rpt_OK, SdRptTbl.StatusType.A, RptOk));
                }
                else
                {
                    AddTest(new RptTestSingleCol(Rpt_OK, SdRptTbl.StatusType.W, RptWarning));
                }
            }
            catch
            {
            }
        }
    }
}
