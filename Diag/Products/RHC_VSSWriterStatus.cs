/*
 * Reports the state of each VSS writer record in the database as a table, with an overall error
 * when any writer's state is not 1. Run adds the KB entry first. It then stops early with NA on
 * Windows 2000 and with TimedOut when the collectors did not run properly. Otherwise FillRptTable
 * loads VSSWritersList and builds one row per writer, and ErrorsExist scans that same list.
 * FillRptTable must run first because it is the only place the list is filled; an exception
 * replaces the table with an internal-error row with status N.
 */
using Alvovio.Diag.Database;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Alvovio.Diag.Products
{
    public class RHC_VSSWriterStatus: GenericReporter
    {
        #region Abstract
        public override Database.ProdScan.CategoryType Category
        {
            get { return Alvovio.Diag.Database.ProdScan.CategoryType.SYSTEM; }
        }
        public override string Overview
        {
            get
            {
                return RptOverview;
            }
        }
        public override string Problem
        {
            get
            {
                return string.Empty;
            }
        }
        public override string Title
        {
            get { return _Title; }
        }
        #endregion

        // #####################################
        // Overrides

        // Report strings
        private string RptGuid          = "RHC_VSSWriterStatus";
        private const string RptOverview = "MsftOs_RHC_VSSWriterStatus_LT";
        private string RptInternalError = "MsftOs_RHC_VSSWriterStatus_InternalError_LT";

        /// <summary>
        /// Null until FillRptTable runs; ErrorsExist iterates it without a null check, so it relies
        /// on that order.
        /// </summary>
        private List<VSSWriters> VSSWritersList;

        protected override string ReportName
        {
            get { return "RHC_VSSEventErrors"; }
        }
        public override string TitleForReporting
        {
            get { return "Check the Windows VSS Writers State"; }
        }
        //
        // Private Methods:
        //
        private bool ErrorsExist()
        {
            // Returns true at the first writer whose state is not 1. It returns false for an empty
            // list or when every writer is 1.
            bool exists = false;
            foreach (VSSWriters writer in VSSWritersList)
            {
               int writerState = writer.StateI;
               if (writerState != 1)  // 1 = Stable
               {
                   return true;
               }
            }
            return exists;
        }
        // Note, this string is OUTSIDE the quotes of "_LT(" so that
        // ReleCertGenHead will recognize this string as needing localization
        // during localization extraction!
        private string _Title = "MsftOs_RHC_VSSWriterStatus_Title_LT";
        // #####################################
        // Overrides

        public override SdCmdTbl.Status Run()
        {
            // Add Kb
            AddKb("MsftOs_RHC_VSSWriterStatus_KBTitle_LT", 0, "MsftOs_RHC_VSSWriterStatus_KBPurpose_LT", "TECH128054");

            // The writers are not checked on this OS type
            if (SdSystem.Lookup(Db, App.Current.ExecutionDir).OsType == SdOs.OsType.Win2000)
            {
                // The KB entry is already added at this point; no test row is added, and Success
                // is returned with status NA.
                Status = SdRptTbl.StatusType.NA;
                return SdCmdTbl.Status.Success;
            }

            // (SR-SEV2) Check if collectors hung
            if (DidCollectorsRunOk() == false)
            {
                // This check runs before any database read of writers; it returns TimedOut rather
                // than Failed and adds no test row.
                Status = SdRptTbl.StatusType.N;
                return SdCmdTbl.Status.TimedOut;
            }

            SdRptTbl.StatusType testStatus = SdRptTbl.StatusType.A;
            RptTest testResult = null;

            try
            {
                // Called before ErrorsExist because it loads VSSWritersList, which ErrorsExist
                // then scans.
                testResult = FillRptTable();

                if (ErrorsExist() == true)
                {
                    // E as soon as one writer is not in state 1, even when the other rows in the
                    // table are A.
                    testStatus = SdRptTbl.StatusType.E;
                }
                else
                {
                    testStatus = SdRptTbl.StatusType.A;
                }
            }
            catch (Exception e)
            {
                e.ReportToAlvovio(Db);
                testStatus = SdRptTbl.StatusType.N;
                // Replaces any table already built, so a failure inside ErrorsExist also discards
                // the writer rows.
                testResult = new RptTestSingleCol(RptGuid, testStatus, RptInternalError);
            }

            AddTest(testResult);

            // For example, one writer in state 5 gives E, which still maps to Success; only an
            // exception gives N and Failed.
            return (testStatus != SdRptTbl.StatusType.N) ? SdCmdTbl.Status.Success : SdCmdTbl.Status.Failed;
        }
        private RptTest FillRptTable()
        {
            SqlWhere whereVSSWriters = new SqlWhere();
            // No terms are added to the filter before the lookup; the results are copied into a
            // new list.
            VSSWritersList = new List<VSSWriters>(VSSWriters.LookupList(Db, whereVSSWriters));

            // The table takes _Title as its title and has five columns that match the value order
            // of each TestRow below.
            RptTestMultipleCol testResult = new RptTestMultipleCol(RptGuid, _Title,
                new List<TestColHeader>
                { 
                    new TestColHeader(VSSWritersTbl.NameH), // 0
                    new TestColHeader(VSSWritersTbl.StateH),
                    new TestColHeader(VSSWritersTbl.ErrorH),
                    new TestColHeader(VSSWritersTbl.IdH),
                    new TestColHeader(VSSWritersTbl.InstIdH)
                }
            );
            foreach (VSSWriters writer in VSSWritersList)
            {
                int writerState = writer.StateI;
                SdRptTbl.StatusType statusType = SdRptTbl.StatusType.A;
                // This is the same state test that ErrorsExist uses, so the row statuses and the
                // overall status agree.
                if (writerState != 1)  // 1 = Stable
                {
                    statusType = SdRptTbl.StatusType.E;
                }
                testResult.AddTestRow(new TestRow(statusType, 
                                                    writer.Name,
                                                    writer.StateStr,
                                                    writer.ErrorStr,
                                                    writer.Id,
                                                    writer.InstId
                                              )
                                   );
            }
            return testResult;
        }
    }
}
