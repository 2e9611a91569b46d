/*
 * Looks in the registry for an installed .NET Framework whose version begins with 4., and records
 * one test: A if one is found, W if not. Run adds the KB entry, calls
 * CheckDotNetFramework4orAboveInstalled and adds the row itself, so a row is always added and
 * Success is always returned. The check opens the NDP key, takes its last subkey, and looks
 * through that subkey's children for a Version value. Every failure inside the check, such as a
 * missing key, is caught and reported as false, which produces W.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using RegKey = Alvovio.Diag.Framework.Win.RegKey;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// RPI_CheckDotNetFramework Reporter Class 
    /// </summary>
    public class RPI_CheckDotNetFramework : Alvovio.Diag.Framework.GenericReporter
    {
        /// <summary>
        /// REQUIRED Report file name (no extension)
        /// </summary>
        protected override string ReportName
        {
            get
            {
                return "RPI_CheckDotNetFramework";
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
                return "Check that DOT NET FRAMEWORK 4 or above is installed";
            }
        }

        #region RptGuids

        /// <summary>
        /// The same row identifier is used for both the A and the W result.
        /// </summary>
        private const string Rpt_OK = "CheckDotNetFramework";

        #endregion

        private const string RptHeader = "MsftOs_RPI_CDNTF_Title_LT";
        private const string RptDescription = "MsftOs_RPI_CDNTF_Overview_LT";

        private const string RptOk        = "MsftOs_RPI_CDNTF_TitleOk_LT";
        private const string RptWarning      = "MsftOs_RPI_CDNTF_TitleWarning_LT";
        private const string RptKb              = "MsftOs_RPI_CDNTF_KB_LT";


        #region --- Report Constructor -----------------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        public RPI_CheckDotNetFramework()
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
            AddKb(RptKb, 0, "", "MsftOs_RPI_CDNTF_KBURL_LT");

            // A false result covers both an older version and an exception during the registry
            // read, so both produce W.
            if (CheckDotNetFramework4orAboveInstalled() == true)
            {
                AddTest(new RptTestSingleCol(Rpt_OK, SdRptTbl.StatusType.A, RptOk));
            }
            else
            {
                AddTest(new RptTestSingleCol(Rpt_OK, SdRptTbl.StatusType.W, RptWarning));
            }

            // Success is returned on every path, because the check never lets an exception escape.
            return SdCmdTbl.Status.Success;
        }

        private bool CheckDotNetFramework4orAboveInstalled()
        {
            try
            {
                // The outer key is disposed by the using block; every step below depends on it
                // opening.
                using (RegKey frameworkKey = RegKey.Open("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\NET Framework Setup\\NDP"))
                {
                    // Only the last subkey is examined; if NDP has no subkeys, Last() throws
                    // InvalidOperationException, which is caught below and gives false.
                    RegKey v4Key = RegKey.Open(frameworkKey.Subkeys.Last().Path); //Seems to appear last, we can find a relaible "4" key
                    {
                        foreach (RegKey key in v4Key.Subkeys)
                        {
                            // A missing Version value comes back as the empty default and is
                            // skipped.
                            string version = key.GetStringValue("Version", "");
                            if (!string.IsNullOrEmpty(version))
                            {
                                // Returns true at the first child whose Version begins with 4.;
                                // values with any other prefix are ignored.
                                if (version.StartsWith("4."))
                                return true;
                            }
                        }
                    }
                }
                
            }
            catch
            {
            }
            // Reached when no child matched or an exception was caught.
            return false;
        }
    }
}
