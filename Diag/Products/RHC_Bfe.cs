/*
 * Checks the BFE Windows service and the permissions on its services registry key, and offers a
 * registry repair as an autofix. Run first loads the installed product settings into a static
 * field and skips the report on an unsupported OS. It then calls CheckService, which builds a
 * four-row grid (install, exit code, running state, start mode). Each row can overwrite the shared
 * RptServiceStatus, so the rows must run in that order. CheckService then calls PermissionsTest,
 * whose severity depends on the bServiceNotStarted flag that the running row sets. Afterwards Run
 * copies the OS details and settings into the static AutofixData, which the nested Autofix handler
 * uses when Fix calls DoFix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Security.AccessControl;
using System.Security.Principal;

using Microsoft.Win32;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Crypto;
using Alvovio.Diag.Framework.Grid;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Os;
using Alvovio.Diag.Reporting;
using Alvovio.Help;
using Alvovio.Diag.Tables;

using ReporterBase = Alvovio.Diag.Framework.ReporterBase;
using ReporterWithAutofix = Alvovio.Diag.Framework.ReporterWithAutofix;
using TestsSingleCol = Alvovio.Diag.Framework.TestsSingleCol;
using TestResult = Alvovio.Diag.Framework.TestResult;
using RegKeySecurityDescriptor = Alvovio.Diag.Os.RegKeySecurityDescriptor;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Products
{
    public class RHC_Bfe : ReporterWithAutofix
    {
        /// <summary>
        /// Handler created in the constructor; GetAFResult returns its result, which stays null
        /// until Fix has run.
        /// </summary>
        private Autofix _AutoFDoFix;
        /// <summary>
        /// Static and filled by Run through ProductSettingsFactory.Installed; ShortName, AutofixId
        /// and ServiceSettings all read it, so reading ShortName before Run has assigned it fails
        /// with a null reference.
        /// </summary>
        public static SelsarexProductSettings ProductSettings;

        /// <summary>
        /// Combined with ShortName in AutofixId, so a short name of "ABC" gives
        /// "ABC|RHC_Bfe_Service".
        /// </summary>
        private const string _AutofixId = "RHC_Bfe_Service";

        /// <summary>
        /// Set by AddInstallStatusTest only when the install status is Ok while the not-installed
        /// message was chosen; CheckService then replaces the summary text with the
        /// optional-service message.
        /// </summary>
        private bool NotInstallOK = false;

        // Indicates service is not running.
        private bool bServiceNotStarted = false;

        // The Overall result for the Bfe Service
        private SdRptTbl.StatusType RptServiceStatus = SdRptTbl.StatusType.Ok;

        /// <summary>
        /// Registers title keys for the Ok, Warning and NoData statuses, and creates the autofix
        /// handler that GetAFResult reads.
        /// </summary>
        public RHC_Bfe()
        {
            RptTitleList.AddRange(new RptTitle[]
                {
                    new RptTitle(SdRptTbl.StatusType.Ok,        "BFE_Report_Service_Title_LT"),
                    new RptTitle(SdRptTbl.StatusType.Warning,   "RHC_Bfe_Title_Warning_LT"),
                    new RptTitle(SdRptTbl.StatusType.NoData,    "RHC_Bfe_Title_NoData_LT")
                });

            _AutoFDoFix = new Autofix();
        }

        public override String ProgressOperation
        {
            get
            {
                return "Selsarex_RHC_Bfe_LT";
            }
        }

        /// <summary>
        /// Exposes the same static settings object through the service-settings interface, so it is
        /// null until Run has loaded it.
        /// </summary>
        public static Report.Selsarex.IServiceSettings ServiceSettings
        {
            get
            {
                return ProductSettings;
            }
        }

        // Return the shortname of the product for this report. This is needed by the reporting provider
        public override String ShortName
        {
            get { return ProductSettings.Prod_ShortName; }
        }

        public override CategoryType Category
        {
            get
            {
                return CategoryType.Overall;
            }
        }

        public override String Overview
        {
            get
            {
                // Only an Error status combines the overview key with the appended-error key;
                // every other status returns the plain overview key.
                return (Status != SdRptTbl.StatusType.Error)
                    ? "RHC_Bfe_Overview_LT"
                    : LtString.Format("{1} {2}", "RHC_Bfe_Overview_LT", "RHC_Bfe_Overview_AppendError_LT");
            }
        }

        public override String Problem
        {
            get
            {
                return string.Empty;
            }
        }

        public override List<RptKb> RptKbList
        {
            get
            {
                // The single KB entry is tied to this report through its short name.
                ObjectName item = new ObjectName(this, ShortName);

                return new List<RptKb>
                    {
                        new RptKb("RHC_Bfe_Service_Failure_KBTitle_LT",
                                  item,
                                  0,
                                  string.Empty,
                                  "https://help.vendor.example/kb/bfe-service-not-running")
                    };
            }
        }

        public override String AutofixId
        {
            get
            {
                return String.Format("{0}|{1}", ShortName, _AutofixId);
            }
        }

        protected internal override Boolean CanFixNow
        {
            get
            {
                // Only Error enables the fix; Warning, NoData and Info leave it off.
                bool canFix = false;
                if (Status == SdRptTbl.StatusType.Error)
                {
                    canFix = true;
                }
                return canFix;
            }
        }

        public override String Title
        {
            get
            {
                // Ok gets the service title, and any other status, Warning included, gets the
                // error overview title.
                return Status == SdRptTbl.StatusType.Ok ? "BFE_Report_Service_Title_LT" : "BFE_Report_Service_Title_Error_Overview_LT";
            }
        }

        public AutofixResult GetAFResult()
        {
            return _AutoFDoFix.AutofixResult;
        }

        public override SdCmdTbl.Status Run()
        {
            // Must come first, because ShortName, the report texts and the AutofixData copy below
            // all use the loaded settings.
            new ProductSettingsFactory().Installed(out ProductSettings);
            // An OS outside the list in hasSupportedOs hides the report and returns Skip before
            // any service check, leaving AutofixData untouched.
            if (!RHC_BfeAutofix.hasSupportedOs()) 
            { 
                this.Show(false, this.Name); 
                return SdCmdTbl.Status.Skip; 
            }
            

            SdCmdTbl.Status retStatus = SdCmdTbl.Status.Ok;

            try
            {
                // Any exception from CheckService or PermissionsTest, for example a failed lookup,
                // ends up in the catch below.
                CheckService();
            }
            catch (Exception)
            {
                // The failure is reported as "not found", and Status is set to Error, which makes
                // CanFixNow true.
                AddTest(new RptTestSingleCol("BFE_Service_NotInstalled", SdRptTbl.StatusType.Error, "RHC_Bfe_Not_Found_LT"));
                Status = SdRptTbl.StatusType.Error;

                retStatus = SdCmdTbl.Status.Skip;
            }

            // AutofixTest needs these details.
            RHC_Bfe.AutofixData.osArch = SelsarexProductWrite.InstalledOS.Architecture;
            // AutofixData is static and shared with the fix, which uses these OS values when it
            // was not created from the tools menu; they are filled even after the catch above.
            RHC_Bfe.AutofixData.osType = SelsarexProductWrite.InstalledOS.OsType;
            RHC_Bfe.AutofixData.ProductSettings = ProductSettings;

            return retStatus;
        }

        /// <summary>
        /// Check the status of the BFE Service on the end user's machine
        /// </summary>
        private void CheckService()
        {
            // Runs only when exactly one BFE service entry exists; with zero or several entries no
            // test is added and Run still returns Ok.
            if (BFEService.CurrentServices.Count == 1)
            {
                ScService serviceInfo = BFEService.CurrentServices[0];
                // If this lookup yields null, the member accesses below throw, and Run reports the
                // service as not found.
                Service serviceTable = Service.Lookup(base.Db, serviceInfo.ServiceName);

                TestsMultipleCol tsm = new TestsMultipleCol();
                tsm.ShowGridLines = false;
                tsm.ShowHeaders = false;
                // Row order matters. The install and exit-code rows overwrite RptServiceStatus
                // with any non-Ok result. The running row overrides an earlier non-Ok status only
                // with Error. The start-mode row overrides anything except Error. Example: exit
                // code Warning, then running Ok, keeps Warning; a start mode Error afterwards
                // makes it Error.
                tsm.Headers = AddReportHeader();
                // The installed argument is always true here.
                tsm.Rows.Add(AddInstallStatusTest(serviceInfo, true));
                tsm.Rows.Add(AddExitCodeTest(serviceInfo, serviceTable.ExitCode));
                tsm.Rows.Add(AddRunningTest(serviceInfo, serviceTable.ServiceStatus));
                tsm.Rows.Add(AddStartupModeTest(serviceInfo, serviceTable.ServiceStartMode));

                string sMessage = String.Empty;
                // Info counts as a good result for the summary message, the same as Ok.
                if (RptServiceStatus == SdRptTbl.StatusType.Ok || RptServiceStatus == SdRptTbl.StatusType.Info)
                {
                    sMessage = LtString.Format("RptServices_StatusGood_LT", serviceTable.DisplayName);
                }
                else
                {
                    sMessage = LtString.Format("RptServices_StatusBad_LT", serviceTable.DisplayName);
                }

                if (NotInstallOK)
                {
                    // Overrides the good or bad message and uses the service name rather than its
                    // display name.
                    sMessage = LtString.Format("RptServices_StatusOptional_LT", serviceInfo.ServiceName);
                }

                AddTest(new TestResult("bfe_service", RptServiceStatus, sMessage, tsm));

                // Must follow the grid rows, because AddRunningTest sets bServiceNotStarted, which
                // decides between Warning and Error for permission problems; the returned bool is
                // ignored.
                PermissionsTest();                
            }
        }

        /// <summary>
        /// Header texts for the two grid columns; CheckService hides them with ShowHeaders set to
        /// false.
        /// </summary>
        internal List<Header> AddReportHeader()
        {
            List<Header> hdr = new List<Header>
                               {
                                   new Header("RptServices_Service_Status_LT"),
                                   new Header("RptServices_Service_Result_LT")
                               };
            return hdr;
        }

        private Row AddInstallStatusTest(ScService svc, bool installed)
        {

            Row row = new Row();

            // As the first row, any non-Ok interpretation replaces the shared status outright,
            // while Ok leaves it unchanged.
            SdRptTbl.StatusType installStatus = svc.InterpretInstallStatus(installed);
            string installMsg = installed ? "RptServices_Installed__OK_LT" : "RptServices_Installed__ERR_LT";
            if (installStatus != SdRptTbl.StatusType.Ok)
            {
                RptServiceStatus = installStatus;
            }
            row.Cells.Add(new StatusCell(installStatus));
            row.Cells.Add(new TextCell(installMsg));

            // This flags the case where an absent service is acceptable.
            if (installStatus == SdRptTbl.StatusType.Ok && installMsg == "RptServices_Installed__ERR_LT")
            {
                NotInstallOK = true;
            }

            return row;
        }

        private Row AddExitCodeTest(ScService svc, int code)
        {

            Row row = new Row();

            SdRptTbl.StatusType exitStatus = svc.InterpretExitCode(code);
            // The message always uses the OK text with the code filled in, whatever status the
            // code maps to.
            string exitMsg = LtString.Format("RptServices_ExitCode_OK_LT", code);
            if (exitStatus != SdRptTbl.StatusType.Ok)
            {
                // Any non-Ok exit status replaces whatever the install row set, even a more severe
                // one.
                RptServiceStatus = exitStatus;
            }
            row.Cells.Add(new StatusCell(exitStatus));
            row.Cells.Add(new TextCell(exitMsg));

            return row;
        }

        private Row AddRunningTest(ScService svc, ServiceTbl.ServiceStatus svc_status)
        {

            Row row = new Row();
            SdRptTbl.StatusType runStatus = SdRptTbl.StatusType.Ok;
            string runMsg = string.Empty;
            if (svc_status == ServiceTbl.ServiceStatus.Running)
            {
                // A running service can still be flagged when StatusIfRunning is not Ok for this
                // service.
                if (svc.StatusIfRunning != SdRptTbl.StatusType.Ok)
                {
                    runStatus = svc.StatusIfRunning;
                    runMsg = "RptServices_Running_ERR_LT";
                }
                else
                {
                    runStatus = SdRptTbl.StatusType.Ok;
                    runMsg = "RptServices_Running_OK_LT";
                }
            }
            else
            {
                // Any state other than Running, such as stopped or pending, counts as not started;
                // AddPermissionTest then reports missing or wrong permissions as Error instead of
                // Warning.
                bServiceNotStarted = true;
                if (svc.StatusIfNotRunning != SdRptTbl.StatusType.Ok)
                {
                    runStatus = svc_status != ServiceTbl.ServiceStatus.Running
                                    ? svc.StatusIfNotRunning
                                    : SdRptTbl.StatusType.Ok;
                    runMsg = "RptServices_Stopped_ERR_LT";
                }
                else
                {
                    runStatus = SdRptTbl.StatusType.Ok;
                    runMsg = "RptServices_Stopped_OK_LT";
                }
            }

            // Service Running Test is a more detailed test than the install test.
            // No need to test install status when status is okay.

            row.Cells.Add(new StatusCell(runStatus));
            // The status and message cells are added before the shared status is updated, so the
            // row shows its own result whatever the overall status becomes.
            row.Cells.Add(new TextCell(runMsg));

            // The running result is applied if no earlier row already changed the overall
            // status, or if it is an Error.
            if (RptServiceStatus == SdRptTbl.StatusType.Ok || runStatus == SdRptTbl.StatusType.Error)
            {
                RptServiceStatus = runStatus;
            }

            return row;
        }

        private Row AddStartupModeTest(ScService svc, ServiceTbl.ServiceStartMode mode)
        {
            Row row = new Row();

            // Three outcomes: Ok shows the current mode, NoData shows a fixed text, and anything
            // else shows the current mode next to the acceptable modes.
            SdRptTbl.StatusType modeStatus = svc.InterpretStartMode(mode);
            string modeMsg = string.Empty;
            if (modeStatus == SdRptTbl.StatusType.Ok)
            {
                modeMsg = LtString.Format("RptServices_StartMode_OK_LT", mode.ToString());
            }
            else if (modeStatus == SdRptTbl.StatusType.NoData)
            {
                modeMsg = "RptServices_StartMode_NoData_LT";
            }
            else
            {
                modeMsg = LtString.Format("RptServices_StartMode_ERR_LT", mode.ToString(),
                                          svc.AcceptableStartModes.ToString());
                if (RptServiceStatus != SdRptTbl.StatusType.Error)
                    RptServiceStatus = modeStatus;
            }

            row.Cells.Add(new StatusCell(modeStatus));
            row.Cells.Add(new TextCell(modeMsg));

            // Any start-mode result other than Ok overwrites the overall status, including NoData,
            // unless the overall status is already Error.
            if (modeStatus != SdRptTbl.StatusType.Ok && RptServiceStatus != SdRptTbl.StatusType.Error)
            {
                RptServiceStatus = modeStatus;
            }

            return row;
        }

        /// <summary>
        /// Reads the stored security descriptor of the BFE services key in the native registry
        /// view. Without a descriptor it returns false and adds no permission test; if the key
        /// lookup itself yields null, the UID access throws into Run's catch.
        /// </summary>
        private bool PermissionsTest()
        {
            var regKey = StRegKey.LookupByPath(base.Db, @"HKLM\SYSTEM\CurrentControlSet\Services\BFE", SystemView.Native);
            var regSD  = RegKeySecurityDescriptor.Lookup(base.Db, regKey.UID);

            if (regSD == null)
                return false;

            // Numbered list with status icons, nested as the child tests of the RegBFEPermissions
            // node.
            var tsc  = new TestsSingleCol((TestsSingleCol.OptionTypes.Numbers | TestsSingleCol.OptionTypes.StatusIcons));
            var test = new TestResult("RegBFEPermissions") { Tests = tsc }; // this should be the parent node for permission test

            // Test each ACE permission entry type.
            SdRptTbl.StatusType status = SdRptTbl.StatusType.Ok;
            // Each entry maps a WellKnownSidType or a SID string to the exact rights expected. The
            // last non-Ok result wins, so an Error followed by a Warning leaves Warning.
            foreach(var entry in Product.BfeSecurityPermissions.Permissions)
            {
                SdRptTbl.StatusType st = AddPermissionTest(tsc, regSD, entry.Value, entry.Key);
                if (SdRptTbl.StatusType.Ok != st)
                {
                    status = st;
                }
            }

            // Warning still marks the parent node Ok, and only an Error marks it Error. Example:
            // with the service running, a missing entry gives Warning, so the node shows Ok while
            // the method returns false.
            if (status == SdRptTbl.StatusType.Ok || status == SdRptTbl.StatusType.Warning)
            {
                test.Status = SdRptTbl.StatusType.Ok;
                test.Result = "BFE_Reg_Permissions_Title_OK_LT";
            }
            else
            {
                test.Status = SdRptTbl.StatusType.Error;
                test.Result = "BFE_Reg_Permissions_Title_Error_LT";
            }

            AddTest(test);

            // True only when every entry matched exactly.
            return (status == SdRptTbl.StatusType.Ok);
        }

        private SdRptTbl.StatusType AddPermissionTest(TestsSingleCol tsc, RegKeySecurityDescriptor regSD, RegistryRights rr, object wkst)
        {

            SdRptTbl.StatusType status = SdRptTbl.StatusType.Ok;
            
            string wellknown;
            // A key that is neither a WellKnownSidType nor a string fails the cast and throws.
            if (wkst.GetType() == typeof (WellKnownSidType))
                wellknown = new SecurityIdentifier((WellKnownSidType)wkst, null).Value;
            else
                wellknown = (string)wkst;

            // Translate throws if the SID cannot be mapped to an account name, which ends in Run's
            // catch.
            string account = new SecurityIdentifier(wellknown).Translate(typeof(NTAccount)).ToString();
            bool entryFound = false;
            bool correctPermission = false;
            string found = "";
            // All ACEs are scanned without stopping. If one ACE for the SID matches exactly, the
            // entry passes even when another ACE for the same SID differs; otherwise found holds
            // the rights text of the last differing ACE.
            foreach (RegKeyAclEntry ace in regSD.DACL)
            {
                if (ace.Entity.SID.Equals(wellknown)) // Check SID
                {
                    entryFound = true;
                    // Exact equality is required, so an ACE that grants more rights than expected
                    // also counts as wrong.
                    if (ace.Rights == rr)
                    {
                        correctPermission = true;
                    }
                    else
                    {
                        found = ace.RightsString;
                    }
                }
            }

            if (!entryFound)
            {
                // Severity follows the running row: Error when the service was not started,
                // otherwise Warning.
                status = bServiceNotStarted ? SdRptTbl.StatusType.Error : SdRptTbl.StatusType.Warning;
                tsc.AddTest(status,
                            LtString.Format("BfE_Reg_Permissions_Missing_LT", rr.ToString(), account));
            }
            else if (correctPermission)
            {
                tsc.AddTest(SdRptTbl.StatusType.Ok,
                            LtString.Format("BFE_Reg_Permissions_OK_LT", account, rr.ToString()));
            }
            else
            {
                status = bServiceNotStarted ? SdRptTbl.StatusType.Error : SdRptTbl.StatusType.Warning;
                tsc.AddTest(status,
                            LtString.Format("BfE_Reg_Permissions_Error_LT", account, found, rr.ToString()));
            }

            return status;
        }

        #region AutofixDriver
        //
        // Autofix Result Object
        //
        public class Autofix : IAutofixHandlerBackground, IAutofixHandler
        {
            public bool fromToolsMenu = false;
            private AutofixResult _AutoFixResult;

            #region IAutofixHandlerBackground Members

            public string ErrorMesg
            {
                get; set;
            }

            public EventHandler Completed
            {
                get; set;
            }

            /// <summary>
            /// Reads a persisted flag from the user database; a missing value gives false, and any
            /// exception while opening or reading also gives false.
            /// </summary>
            public bool IsCompleted
            {
                get
                {
                    try
                    {
                        using (Db localDb = Globals.UserSdb.Current.OpenDb())
                        {
                            return DbVar.Get<bool>(localDb, "Autofix_RHC_Bfe_Service", false);
                        }
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            #endregion


            #region IAutofixHandler Members

            public AutofixResult AutofixResult
            {
                get { return _AutoFixResult; }
                // Assignments are discarded; the result is set only by Fix.
                set { }
            }

            public void Fix()
            {
                string err = "no error";
                // Placeholder error result, replaced by whatever DoFix returns on the next line.
                _AutoFixResult = new AutofixResult().Error("AgentTool_User_Error_LT");
                // DoFix reads the static instance that Run filled with the OS details and product
                // settings.
                _AutoFixResult = AutofixData.DoFix();

                try
                {
                    // The completed flag is written whatever DoFix returned, so IsCompleted is
                    // true after a cancel or error as well.
                    using (Db localDb = Globals.UserSdb.Current.OpenDb())
                    {
                        DbVar.Set<bool>(localDb,
                                        "Autofix_RHC_Bfe_Service",
                                        true,
                                        new ObjectName());
                    }
                }
                catch
                {
                    // A failure to write the flag only resets the cursor; nothing is reported.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }

                ErrorMesg = err;
                // Completed is raised with null event arguments, and only when a handler is
                // attached.
                OnCompleted();
            }

            private void OnCompleted()
            {
                if (Completed != null)
                    Completed(this, null);
            }
            #endregion
        }

        /// <summary>
        /// Shared by the report and the Autofix handler; it is created without the tools-menu flag,
        /// so DoFix uses the OS values that Run assigns.
        /// </summary>
        public static RHC_BfeAutofix AutofixData = new RHC_BfeAutofix();
        #endregion
    }
}
