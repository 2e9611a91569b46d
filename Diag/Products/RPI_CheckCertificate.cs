/*
 * Checks whether the current user's trusted root store holds a certificate with one fixed serial
 * number, and records a single test: A if it is found, W if it is not. Run adds the KB entry,
 * performs the check and always returns Success. Any exception in the check is swallowed, and then
 * no test row is added at all. The constructor registers titles for A, W and ALL.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// RPI_CheckCertificate Reporter Class 
    /// </summary>
    public class RPI_CheckCertificate : Alvovio.Diag.Framework.GenericReporter
    {
        /// <summary>
        /// REQUIRED Report file name (no extension)
        /// </summary>
        protected override string ReportName
        {
            get
            {
                return "RPI_CheckCertificates";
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
                return "Check that Entrust CA certificate Entrust(2048) is installed";
            }
        }

        #region RptGuids

        /// <summary>
        /// This single identifier is used for the test row whether the result is OK or a warning.
        /// </summary>
        private const string Rpt_OK = "CheckCertificates";

        #endregion

        /// <summary>
        /// The header key serves as the ALL title; RptDescription is what Overview returns.
        /// </summary>
        private const string RptHeader = "MsftOs_RPI_CC_Title_LT";
        private const string RptDescription = "MsftOs_RPI_CC_Overview_LT";

        private const string RptOk        = "MsftOs_RPI_CC_TitleOk_LT";
        private const string RptWarning      = "MsftOs_RPI_CC_TitleWarning_LT";
        private const string RptKb              = "MsftOs_RPI_CC_KB_LT";


        #region --- Report Constructor -----------------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        public RPI_CheckCertificate()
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
            //  Add Kb
            AddKb(RptKb, 0, "", "MsftOs_RPI_CC_KBURL_LT");

            CheckEntrustCertificateInstalled();

            // The result is Success even when the check threw and added no row.
            return SdCmdTbl.Status.Success;
        }

        private void CheckEntrustCertificateInstalled()
        {
            try 
            {
                // Only the Root store of StoreLocation.CurrentUser is opened; no other store or
                // location is searched.
                X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
                // Opened read-only because the check only enumerates certificates.
                store.Open(OpenFlags.ReadOnly);
                X509Certificate2Collection certs = store.Certificates;

                bool found = false;
                foreach (X509Certificate2 certificate in certs)
                {
                    // SerialNumber is a hex string, so the match is a case-insensitive string
                    // compare; a match on serial number alone counts as found.
                    if (certificate.SerialNumber.Equals("3863def8", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        found = true;
                        // Stops at the first match because one is enough.
                        break;
                    }
                }

                // Exactly one row is added when the loop completes, with A for found and W for not
                // found.
                if (found == true)
                {
                    AddTest(new RptTestSingleCol(Rpt_OK, SdRptTbl.StatusType.A, RptOk));
                }
                else
                {
                    // The warning covers both an empty store and a store that lacks this serial.
                    AddTest(new RptTestSingleCol(Rpt_OK, SdRptTbl.StatusType.W, RptWarning));
                }
            }
            catch
            {
            }
        }
    }
}
