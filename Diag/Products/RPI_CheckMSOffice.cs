/*
 * Checks whether four application executables are registered under App Paths and whether each one
 * has a file major version above 12, and records the result as a test. Run adds the KB entry,
 * calls the check and always returns Success. If any of the four is not registered, a W row is
 * added. If all four are registered, each is version-checked in list order; the first failing one
 * adds a W row through CheckApplicableVersion, and only when all pass is an A row added.
 * Exceptions are swallowed, and then no row is added.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using RegKey = Alvovio.Diag.Framework.Win.RegKey;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// RPI_CheckMSOffice Reporter Class 
    /// </summary>
    public class RPI_CheckMSOffice : Alvovio.Diag.Framework.GenericReporter
    {
        /// <summary>
        /// REQUIRED Report file name (no extension)
        /// </summary>
        protected override string ReportName
        {
            get
            {
                return "RPI_CheckMSOffice";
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
                return "Check that Microsoft Office Complete Suite (Outlook, Word, Excel, Power Point) is installed";
            }
        }

        #region RptGuids

        /// <summary>
        /// One row identifier is used for every outcome, including warnings added inside
        /// CheckApplicableVersion.
        /// </summary>
        private const string Rpt_OK = "CheckMSOffice";

        #endregion

        private const string RptHeader = "MsftOs_RPI_CMSO_Title_LT";
        private const string RptDescription = "MsftOs_RPI_CMSO_Overview_LT";

        private const string RptOk        = "MsftOs_RPI_CMSO_TitleOk_LT";
        private const string RptWarning      = "MsftOs_RPI_CMSO_TitleWarning_LT";
        private const string RptKb              = "MsftOs_RPI_CMSO_KB_LT";


        #region --- Report Constructor -----------------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        public RPI_CheckMSOffice()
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
            AddKb(RptKb, 0, "", "MsftOs_RPI_CMSO_KBURL_LT");

            // This method adds its own rows, so Run has nothing to inspect afterwards.
            CheckMSOfficeCompleteSuiteInstalled();

            return SdCmdTbl.Status.Success;
        }

        private void CheckMSOfficeCompleteSuiteInstalled()
        {
            try 
            {
                // The order of this list sets the order of the version checks below, and so which
                // executable stops the loop.
                List<string> strMSOfficeCompleteSuite = new List<string>() { "excel.exe", "powerpnt.exe", "outlook.exe", "winword.exe" };

                using (RegKey appPathsRegKey = RegKey.Open("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths"))
                {
                    // Subkey names are compared with the four names ignoring case, so WINWORD.EXE
                    // matches winword.exe.
                    IEnumerable<string> result = appPathsRegKey.SubkeyNames.Where(x => x.Equals(strMSOfficeCompleteSuite[0], System.StringComparison.InvariantCultureIgnoreCase) ||
                                                                                    x.Equals(strMSOfficeCompleteSuite[1], System.StringComparison.InvariantCultureIgnoreCase) ||
                                                                                    x.Equals(strMSOfficeCompleteSuite[2], System.StringComparison.InvariantCultureIgnoreCase) ||
                                                                                    x.Equals(strMSOfficeCompleteSuite[3], System.StringComparison.InvariantCultureIgnoreCase));
                    bool compatible = false;
                    // Registry subkey names under one key are unique without regard to case, so a
                    // count of 4 means all four are present; for example, a count of 3 means one
                    // is missing and gives W.
                    if (result.Count() == strMSOfficeCompleteSuite.Count)
                    {
                        foreach (string exeName in strMSOfficeCompleteSuite)
                        {
                            // compatible is overwritten on each pass, and the loop breaks on the
                            // first false, so it ends true only if all four checks passed.
                            compatible = CheckApplicableVersion(appPathsRegKey, exeName);
                            if (!compatible)
                            {
                                break;
                            }
                        }
                        // When this is false, CheckApplicableVersion has already added the W row,
                        // so no further row is added here.
                        if (compatible)
                        {
                            AddTest(new RptTestSingleCol(Rpt_OK, SdRptTbl.StatusType.A, RptOk));
                        }
                    }
                    else
                    {
                        AddTest(new RptTestSingleCol(Rpt_OK, SdRptTbl.StatusType.W, RptWarning));
                    }
                }   
            }
            catch
            {
            }
        }

        private bool CheckApplicableVersion(RegKey appPathsRegKey, string exeName)
        {
            // The value fetched with a null name is used as the executable's path, and its version
            // resource is read; a missing subkey, value or file throws into the caller's catch.
            FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(appPathsRegKey.OpenSubkey(exeName).GetValue(null).StringValue);
            // For example, a file major part of 12 gives W and false, while 13 passes; only the
            // major part is compared.
            if (versionInfo.FileMajorPart <= 12)
            {
                AddTest(new RptTestSingleCol(Rpt_OK, SdRptTbl.StatusType.W, RptWarning));
                return false;
            }
            return true;
        }
    }
}
