/*
 * Builds a configuration report on IIS. After confirming the product is installed, it reads the
 * platform and IIS version. For 7.0 and later it checks each configured component's registry flag
 * and each configured service's running state; for earlier versions it checks only W3SVC. Rows go
 * into one two-column test, and every failing row raises the shared OverAll_Status and
 * ii7CompStatus fields from Pass to Error. Callers fill IISComponents and IISServices before Run,
 * since Run produces no test unless both lists are non-empty. Only an exception escaping the check
 * makes Run return Error; failing rows still return Pass.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Os;
using Alvovio.Help;
using Alvovio.Diag.Database;

namespace Alvovio.Diag.Products
{
    public class Rpt_IISComponent : GenericReporter
    {
        /// <summary>
        /// Component-level status: the first missing component or failing service sets it to Error,
        /// and only the constructor sets it back to Pass.
        /// </summary>
        internal SdRptTbl.StatusType ii7CompStatus;

        public override ProdScan.CategoryType Category
        {
            get { return ProdScan.CategoryType.Configuration; }
        }

        public override string Overview
        {
            get { return "MsftOs_IISComponentOverview_LT"; }
        }

        public override string Problem
        {
            get { return string.Empty; }
        }

        protected override string ReportName
        {
            get { return "MsftOs_IISComponentOverview_LT"; }
        }

        public override string TitleForReporting
        {
            get { return "MsftOs_IISComponentOverview_LT"; }
        }

        public override string ShortName
        {
            get { return "MsftOs"; }
        }

        /// <summary>
        /// Both lists are created empty by the constructor, and Run reports only when each holds at
        /// least one entry.
        /// </summary>
        public List<IISComponentClass> IISComponents { get; set; }
        public List<IISServiceClass> IISServices { get; set; }
        
        #region Variable Declaration & Definition

        /// <summary>
        /// Id under which each test of this report is added, both the component table and the
        /// internal-error test.
        /// </summary>
        private string RptGuid = "Rpt_IISComponent";
        // IIS 7.0 Report Keys.
        private string RptOK = "MsftOs_Rpt_IISComponent_Pass_LT";
        private string RptError = "MsftOs_Rpt_IISComponent_Error_LT";
        private string RptInternalError = "MsftOs_Rpt_IISComponent_InternalError_LT";
        private string RptWarning = "MsftOs_Rpt_IISComponent_Error_LT";
        private string RptInformation = "MsftOs_IISComponentOverview_LT";
        /// <summary>
        /// IsIISInstalled copies this into RptError when IIS is absent, so the Error title then
        /// reads as not installed.
        /// </summary>
        private string RptNotInstalled = "MsftOs_Rpt_IIS_NotInstalled_LT";
        private string RptIISCompListTitle = "MsftOs_Rpt_IISComponent_Title_LT";

        private string IISRunning = "Running_LT";
        private string IISNotRunning = "NotRunning_LT";
        private string IISInstalled = "Installed_LT";
        private string IISNotInstalled = "NotInstalled_LT";
        /// <summary>
        /// Registry key whose value names are the component names; TestComponent reads each value
        /// as a boolean.
        /// </summary>
        private string IISRegPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\InetStp\Components";
        private string WWWServiceName = "W3SVC";
        private string IISComponentName = "IISComponentName_LT";
        private string IISState = "State_LT";
        /// <summary>
        /// Worst status seen so far. Checks move it off Pass only, and Run's catch sets
        /// ScriptError, which alone decides Run's return value.
        /// </summary>
        private SdRptTbl.StatusType OverAll_Status = SdRptTbl.StatusType.Pass;

        #endregion

        ~Rpt_IISComponent()
        {
            IISComponents.Clear();
            IISServices.Clear();
        }

        // Constructor
        public Rpt_IISComponent()
        {
            IISComponents = new List<IISComponentClass>();
            IISServices = new List<IISServiceClass>();

            // Titles are built here and again by IsIISInstalled after it changes RptError, because
            // each RptTitle keeps the string it was built with.
            SetTitles();
            ii7CompStatus = Tables.SdRptTbl.StatusType.Pass;            
        }

        #region Overridden Methods

        private void SetTitles()
        {
            // Clearing first keeps a second call from leaving two titles per status.
            RptTitleList.Clear();            
            RptTitleList.AddRange(new RptTitle[]
            {                                
                new RptTitle(SdRptTbl.StatusType.Pass, RptOK),
                new RptTitle(SdRptTbl.StatusType.Warning, RptWarning),
                new RptTitle(SdRptTbl.StatusType.Error, RptError),                
                new RptTitle(SdRptTbl.StatusType.Information, RptInformation),
                new RptTitle(SdRptTbl.StatusType.InternalError, RptInternalError),
            });            
        }

        /// <summary>
        /// The result depends only on OverAll_Status: Pass unless ChkIIS threw. In that case the
        /// exception is logged and a single-column internal-error test replaces any result.
        /// </summary>
        public override SdCmdTbl.Status Run()
        {
            SdCmdTbl.Status returnStatus = SdCmdTbl.Status.Pass;
            RptTest test = null;
            try
            {
                //To show test only if there are any items in the list
                if (IISComponents.Count > 0 && IISServices.Count > 0)
                {
                    test = ChkIIS();
                }
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.Log);
                OverAll_Status = SdRptTbl.StatusType.ScriptError;
                test = new RptTestSingleCol(RptGuid, OverAll_Status, RptInternalError);
            }
            // test stays null when either list is empty or IIS is not installed, and then no test
            // is added.
            if (test != null)
            {
                AddTest(test);
            }
            if (OverAll_Status != SdRptTbl.StatusType.ScriptError)
                returnStatus = SdCmdTbl.Status.Pass;
            else
                returnStatus = Tables.SdCmdTbl.Status.Error;

            return returnStatus;
        }

        /// <summary>
        /// Returns null when IIS is not installed, after setting OverAll_Status to Error; otherwise
        /// returns the table for the detected version.
        /// </summary>
        private RptTestMultipleCol ChkIIS()
        {
            // create a generic report object
            RptTestMultipleCol rptTest = new RptTestMultipleCol();
            string iisVer = string.Empty;

            if (!IsIISInstalled(out iisVer))
            {
                OverAll_Status = SdRptTbl.StatusType.Error;
                return null;
            }
            var sdSys = DbVarClass<Os.SdSystem>.Lookup(Db, App.Current.ExecutionDir);
            // On any other platform the empty RptTestMultipleCol is returned, and Run adds it as
            // is.
            // Windows stands for either platform type a Windows system has, workstation or server.
            var platform = sdSys.PlatformType;
            if (platform == Framework.SdOs.OsPlatformType.Windows || platform == Framework.SdOs.OsPlatformType.Workstation
                || platform == Framework.SdOs.OsPlatformType.Server)
            {
                // The version is compared as an IIS-type SdVersion against 7.0: for example 7.5 or
                // 10.0 take the component path, and 6.0 takes only the W3SVC check.
                if (SdVersion.IsResultGreaterThanOrEqual(new SdVersion(SdVersion.Type.IIS, iisVer).CompareTo("7.0")))
                {
                    rptTest = TestIIS7Components();
                }
                else
                {
                    rptTest = CheckIIS6Componenets();
                }
            }
            return rptTest;
        }

        private bool IsIISInstalled(out string iisVer)
        {
            // The IIS product entry in Db decides whether IIS is installed, and the version string
            // is read only in that case.
            if (SdProd.IsInstalled(Db, SdProd.ProductShortName.IIS.ToString()))
            {
                iisVer = SdProd.GetVersion(Db, Tables.SdProd.ProductShortName.IIS.ToString());
                return true;
            }
            // Both the Error title and the report's Status are switched so that the not-installed
            // message shows; iisVer is still assigned because it is an out parameter.
            RptError = RptNotInstalled;
            SetTitles();
            Status = SdRptTbl.StatusType.Error;
            iisVer = string.Empty;
            return false;
        }

        private RptTestMultipleCol TestIIS7Components()
        {
            // Headers come from AddReportHeader, and every row built below carries two values, a
            // name and a state, matching them.
            RptTestMultipleCol TestOut = new RptTestMultipleCol(RptGuid, RptIISCompListTitle, AddReportHeader());

            if (IISComponents.Count > 0)
            {
                foreach (IISComponentClass component in IISComponents)
                {
                    TestOut.AddTestRow(TestComponent(component.ComponentName));
                }
            }

            // Service rows follow the component rows in the same table, in list order.
            if (IISServices.Count > 0)
            {
                foreach (IISServiceClass service in IISServices)
                {
                    TestOut.AddTestRow(IsIISServiceRunning(service.ServiceName));
                }
            }

            return TestOut;
        }

        private TestRow TestComponent(string keyname)
        {
            TestRow TestOut = new TestRow();

            SdRptTbl.StatusType rowStatus = SdRptTbl.StatusType.Pass;

            string userVisibleStatus = string.Empty;

            bool registryString = false;


            try
            {
                // A registry value that reads as false, or a lookup that throws, is treated as not
                // installed.
                registryString = StRegValue.LookupByPath(Db, IISRegPath, keyname, Framework.SystemView.Default).BoolValue;
            }
            catch (Exception ex)
            {
                registryString = false;
                ex.ReportTo(ReportException.To.Log, Db);
            }

            if (!registryString)
            {
                rowStatus = SdRptTbl.StatusType.Error;
                userVisibleStatus = IISNotInstalled;
                // Escalation happens only from Pass, so an earlier Error or other status is kept.
                if (OverAll_Status == SdRptTbl.StatusType.Pass)
                {
                    OverAll_Status = rowStatus;
                }

                if (ii7CompStatus == SdRptTbl.StatusType.Pass)
                {
                    ii7CompStatus = SdRptTbl.StatusType.Error;
                }
            }
            else
            {
                rowStatus = SdRptTbl.StatusType.Pass;
                userVisibleStatus = IISInstalled;
            }

            TestOut.Status = rowStatus;
            // Columns: the component name as given, then the installed or not-installed text key.
            TestOut.AddValues(new string[] { keyname, userVisibleStatus });

            return TestOut;
        }

        private TestRow IsIISServiceRunning(string ServiceName)
        {
            TestRow TestOut = new TestRow();

            SdRptTbl.StatusType rowStatus = SdRptTbl.StatusType.Pass;

            string userVisibleStatus = string.Empty;
            string strDisplayName = string.Empty;
            Service serviceObj = null;

            try
            {
                // A thrown lookup and a stopped service both make the row Error, but only a thrown
                // exception sets ii7CompStatus to Error without checking its current value.
                serviceObj = Service.Lookup(Db, ServiceName);
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.Log);
                rowStatus = SdRptTbl.StatusType.Error;
                userVisibleStatus = RptInternalError;
                strDisplayName = ServiceName;
                ii7CompStatus = SdRptTbl.StatusType.Error;
                if (OverAll_Status == SdRptTbl.StatusType.Pass)
                {
                    OverAll_Status = ii7CompStatus;
                }
            }

            // serviceObj is still null after a caught exception, so that case also falls into the
            // else branch below.
            if (serviceObj != null)
            {
                strDisplayName = serviceObj.DisplayName;
                if (serviceObj.ServiceStatus == Tables.ServiceTbl.ServiceStatus.Running)
                {
                    userVisibleStatus = IISRunning;
                }
                else
                {
                    userVisibleStatus = IISNotRunning;
                    rowStatus = SdRptTbl.StatusType.Error;
                    if (OverAll_Status == SdRptTbl.StatusType.Pass)
                    {
                        OverAll_Status = rowStatus;
                    }
                    if (ii7CompStatus == SdRptTbl.StatusType.Pass)
                    {
                        ii7CompStatus = SdRptTbl.StatusType.Error;
                    }
                }
            }
            else
            {
                // When Lookup returns null without throwing, the row shows the internal-error key
                // but the shared statuses are left unchanged.
                strDisplayName = ServiceName;
                rowStatus = SdRptTbl.StatusType.Error;
                userVisibleStatus = RptInternalError;
            }

            TestOut.Status = rowStatus;
            TestOut.AddValues(new string[] { strDisplayName, userVisibleStatus });

            return TestOut;
        }

        private RptTestMultipleCol CheckIIS6Componenets()
        {
            RptTestMultipleCol TestOut = new RptTestMultipleCol(RptGuid, RptIISCompListTitle, AddReportHeader());

            // Before IIS 7.0 only the W3SVC service is checked, and the configured lists are not
            // used.
            TestOut.AddTestRow(IsIISServiceRunning(WWWServiceName));

            return TestOut;
        }

        #endregion

        #region Helper Routines

        /// <summary>
        /// Two column headers, component name and state, used by both the IIS 7 table and the
        /// earlier one.
        /// </summary>
        internal List<TestColHeader> AddReportHeader()
        {
            List<TestColHeader> strOut = new List<TestColHeader>()
            {                
                new TestColHeader(IISComponentName),
                new TestColHeader(IISState)
            };
            return strOut;
        }


        #endregion
    }
}
