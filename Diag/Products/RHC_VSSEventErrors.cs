/*
 * Looks for error entries from the VSS or VOLSNAP sources in the collected event-log table and
 * reports them. Run calls ErrorsExist, which adds the KB entry, queries the table and caches the
 * matches in VSSErrItems. If there are any matches, status becomes E and FillRptTable turns each
 * cached entry into a table row. Otherwise a single OK row with status A is added. FillRptTable
 * reads the list that ErrorsExist filled, so the two calls must stay in that order; an exception
 * at any point yields an internal-error row with status N.
 */
using Alvovio.Diag.Database;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Registry;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceProcess;

namespace Alvovio.Diag.Products
{
    public class RHC_VSSEventErrors : GenericReporter
    {
        //
        // Public Interface ######################################################################   
        //
        public RHC_VSSEventErrors() { }

        /// <summary>
        /// The list is null until ErrorsExist has run, hence the null check before clearing it.
        /// </summary>
        ~RHC_VSSEventErrors()
        {
            if (VSSErrItems != null && VSSErrItems.Count > 0)
            {
                VSSErrItems.Clear();
            }
        }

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

        // #####################################
        // Overrides

        // Report strings
        private string RptGuid              = "RHC_VSSEventErrors";
        private const string RptOverview    = "MsftOs_RHC_VSSEventErrors_LT";
        private string RptOK                = "MsftOs_RHC_VSSEventErrors_OK_LT";
        private string RptError             = "MsftOs_RHC_VSSEventErrors_Error_LT";
        private string RptInternalError     = "MsftOs_RHC_VSSEventErrors_InternalError_LT";

        /// <summary>
        /// Written only by ErrorsExist and read by FillRptTable and the finalizer; it holds the
        /// matches from the most recent query.
        /// </summary>
        private List<EventLogEntry> VSSErrItems;

        // Overrides ###########################

        public override string Title
        {
            // Returns the key held in _Title, not the TitleForReporting text.
            get { return _Title; }
        }
        protected override string ReportName
        {
            get { return "RHC_VSSEventErrors"; }
        }
        public override string TitleForReporting
        {
            get { return "Check the VOLSNAP and VSS Event Logs for errors"; }
        }
        //
        // Private Methods:
        //
        private bool ErrorsExist()
        {
            // The KB entry is added before the query, so it appears whether or not errors are
            // found, and even if the lookup then throws.
            AddKb("MsftOs_RHC_VSSEventErrors_KBTitle_LT", 0, "MsftOs_RHC_VSSEventErrors_KBPurpose_LT", "TECH129310");

            bool exists = false;

            SqlWhere whereFilterTyp = new SqlWhere();
            // The enum is cast to int so it compares against the integer event-type column; only
            // entries of type Error pass.
            whereFilterTyp.And(EventLogTbl.EventTypeI, SqlWhere.Operator.E, (int)System.Diagnostics.EventLogEntryType.Error);

            SqlWhere whereSource = new SqlWhere();
            // The source terms sit in their own SqlWhere, which is then added to the type filter
            // as a single And term.
            whereSource.And(EventLogTbl.Source_LTH, SqlWhere.Operator.Like, "VSS");
            whereSource.Or(EventLogTbl.Source_LTH, SqlWhere.Operator.Like, "VOLSNAP");

            whereFilterTyp.And(whereSource);

            // The lookup result is copied into a new list, so FillRptTable iterates a fixed
            // snapshot.
            VSSErrItems = new List<EventLogEntry>(EventLogEntry.LookupList(Db, whereFilterTyp));
            // A single matching entry is enough to mark the test as an error.
            if (VSSErrItems.Count > 0)
            {
                exists = true;
            }

            return exists;
        }

        // Note, this string is OUTSIDE the quotes of "_LT(" so that
        // ReleCertGenHead will recognize this string as needing localization
        // during localization extraction!
        private string _Title = "MsftOs_RHC_VSSEventErrors_Title_LT";

        // #####################################
        // Overrides

        public override SdCmdTbl.Status Run()
        {
            SdRptTbl.StatusType testStatus = SdRptTbl.StatusType.A;
            RptTest testResult = null;

            try
            {
                // ErrorsExist has to run before FillRptTable because it is what fills VSSErrItems.
                if (ErrorsExist() == true)
                {
                    // The whole test is E whenever any entry matched; no entry is weighed as less
                    // severe.
                    testStatus = SdRptTbl.StatusType.E;
                    testResult = FillRptTable();
                }
                else
                {
                    // testStatus still holds its initial A here, so the OK row is written with A.
                    testResult = new RptTestSingleCol(RptGuid, testStatus, RptOK);
                }
            }
            catch (Exception e)
            {
                e.ReportToAlvovio(Db);
                testStatus = SdRptTbl.StatusType.N;
                testResult = new RptTestSingleCol(RptGuid, testStatus, RptInternalError);
            }

            AddTest(testResult);
            Status = testStatus;

            return (testStatus != SdRptTbl.StatusType.N) ? SdCmdTbl.Status.Success : SdCmdTbl.Status.Failed;
        }
        private RptTest FillRptTable()
        {
            // The table uses the error key as its title and has eight columns; each row below
            // supplies its values in the same order as these headers.
            RptTestMultipleCol testResult = new RptTestMultipleCol(RptGuid, RptError,
                new List<TestColHeader>
                { 
                new TestColHeader(EventLogTbl.EventTypeStrHD), // 0
                new TestColHeader(EventLogTbl.EventIDH),
                new TestColHeader(EventLogTbl.DateH),
                new TestColHeader(EventLogTbl.LogName_LTH),
                new TestColHeader("Source_LTH"),
                new TestColHeader(EventLogTbl.Computer_LTH),
                new TestColHeader(EventLogTbl.User_LTH),
                new TestColHeader(EventLogTbl.Message_LTH) // 7
                }
            );

            // Every row gets status E, because only Error-type entries were selected.
            foreach (EventLogEntry item in VSSErrItems)
            {
                testResult.AddTestRow(new TestRow(SdRptTbl.StatusType.E,
                                                    item.EventType,
                                                    item.EventID,
                                                    item.Date,
                                                    item.LogName,
                                                    item.Source,
                                                    item.Computer,
                                                    item.User,
                                                    item.Message
                                              )
                                   );
            }
            // The returned table is what Run passes to AddTest; with no entries it is never built,
            // because Run takes the OK branch instead.
            return testResult;
        }
    }
}
