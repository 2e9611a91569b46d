/*
 * Reports whether a virtual-machine sync driver is present on this machine, as a single-row test.
 * Run first asks VMWareTools whether the machine is a guest. On a non-guest it records status N
 * with the no-data key. On a guest it records W when the driver is installed and A when it is not.
 * Any exception is logged to Db and becomes status N with the internal-error key. The status is
 * stored in Status and mapped to the run result: N gives Failed, anything else Success.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Products.WinVMWare;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Products
{
    public class RHC_VMSyncDriver: GenericReporter
    {
        #region Public Methods

        #region Constructor

        public RHC_VMSyncDriver()
        {
            // Titles are registered here so the framework has one for each outcome Run can
            // produce; ALL reuses the OK key, and no title is given for N.
            base.RptTitleList.AddRange(new RptTitle[] { new RptTitle(SdRptTbl.StatusType.A, RptOK),
                                                        new RptTitle(SdRptTbl.StatusType.W, RptWarn),
                                                        new RptTitle(SdRptTbl.StatusType.E, RptError),
                                                        new RptTitle(SdRptTbl.StatusType.ALL, RptOK)
                                                        });
        }

        #endregion

        #region Abstract
        public override Database.ProdScan.CategoryType Category
        {
            get
            {
                return Database.ProdScan.CategoryType.SYSTEM;
            }
        }
        public override string Problem
        {
            get
            {
                return string.Empty;
            }
        }
        public override string Overview
        {
            get
            {
                return RptOverview;
            }
        }
        #endregion

        #endregion

        #region Overrides

        /// <summary>
        /// RptGuid is the identifier of the one test row each run adds; the other fields are string
        /// keys handed to the report rather than display text.
        /// </summary>
        private string RptGuid              = "RHC_VMSyncDriver";
        private const string RptOverview    = "MsftOs_RHC_VMSyncDriver_OV_LT";
        private string RptOK                = "MsftOs_RHC_VMSyncDriver_OK_LT";
        private string RptNoData            = "MsftOs_RHC_VMSyncDriver_NoData_LT";
        private string RptError             = "MsftOs_RHC_VMSyncDriver_Error_LT";
        private string RptWarn              = "MsftOs_RHC_VMSyncDriver_Warn_LT";
        private string RptInternalError     = "MsftOs_RHC_VMSyncDriver_InternalError_LT";

        protected override string ReportName
        {
            get
            {
                return "RHC_VMSyncDriver_LT";
            }
        }

        public override string TitleForReporting
        {
            get
            {
                return "Check the VMware Filesystem Sync Driver";
            }
        }
        public override List<RptKb> RptKbList
        {
            get
            {
                // A new list and ObjectName are built on every get, so callers never share an
                // instance; the object name uses this reporter's ShortName.
                ObjectName objName = new ObjectName(this, this.ShortName);

                return new List<RptKb> { new RptKb("MsftOs_RHC_VMSyncDriver_KBTitle_LT", objName, 0, "MsftOs_RHC_VMSyncDriver_KBPurpose_LT", "TECH69225") };
            }
        }


        public override SdCmdTbl.Status Run()
        {
            SdRptTbl.StatusType testStatus = SdRptTbl.StatusType.A;
            RptTest testResult = null;
            try 
            {
                // This instance is used only for the guest check; a second VMWareTools is created
                // below for the driver check.
                bool isVM = new VMWareTools().IsVmGuest();

                if (isVM)
                {
                    VMWareTools vmTools = new VMWareTools();
                    // Here the driver being installed is the case that gets flagged, so presence
                    // maps to W and absence to A.
                    if (vmTools.VMSyncDriverInstalled() == true)
                    {
                        testStatus = SdRptTbl.StatusType.W;
                        testResult = new RptTestSingleCol(RptGuid, testStatus, RptWarn);
                    }
                    else
                    {
                        testStatus = SdRptTbl.StatusType.A;
                        testResult = new RptTestSingleCol(RptGuid, testStatus, RptOK);
                    }
                }
                else
                {
                    // Not being a guest is treated as no data, so Run returns Failed even though
                    // nothing threw.
                    testStatus = SdRptTbl.StatusType.N;
                    testResult = new RptTestSingleCol(RptGuid, testStatus, RptNoData);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged first, and only then is the result replaced, so the
                // failure is recorded before the internal-error row is added.
                ex.ReportToAlvovio(Db);
                testStatus = SdRptTbl.StatusType.N;
                testResult = new RptTestSingleCol(RptGuid, testStatus, RptInternalError);
            }
            // Every branch above assigns testResult, so exactly one test row is added per run.
            AddTest(testResult);
            Status = testStatus;

            // For example, a guest with the driver installed gives W, which maps to Success; only
            // N maps to Failed.
            return (testStatus != SdRptTbl.StatusType.N) ? SdCmdTbl.Status.Success : SdCmdTbl.Status.Failed;
        }

        #endregion
    }
}
