/*
 * Reports three groups of System event log errors (hardware, Plug and Play and delayed-write) from
 * the scanned database. Each Get method builds a SqlWhere filter and loads the matching
 * EventLogEntry rows. Run calls the three methods in a fixed order and adds one test per group: a
 * multi-column error table when rows were found, or a single OK line when none were. Any exception
 * replaces the remaining groups with one internal-error test and makes Run return Failed. Finding
 * errors still counts as Completed, because only NoData changes the return value.
 */
using System;
using System.Collections.Generic;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Status = Alvovio.Diag.Tables.SdCmdTbl.Status;
using Alvovio.Diag.Text;
using Alvovio.Help;

namespace Alvovio.Diag.Products
{
    public class RHC_HardwareEventErrors : GenericReporter
    {
        /// <summary>
        /// RptGuid is also the test id for every error table and for the internal-error entry, so
        /// all three groups share one id.
        /// </summary>
        private string RptGuid = "RHC_HardwareEventErrors";
        /// <summary>
        /// The OK and internal-error strings are text ids resolved elsewhere. They are not shown to
        /// the user as written.
        /// </summary>
        private string RptHW_OK = "MsftOs_RHC_HWEventErrors_OK_LT";
        private string RptPnP_OK = "MsftOs_RHC_PnPEventErrors_OK_LT";
        private string RptDW_OK = "MsftOs_RHC_DWEventErrors_OK_LT";
        private string RptInternalError = "MsftOs_RHC_HardwareEventErrors_InternalError_LT";

        /// <summary>
        /// Title returns this id unchanged, whatever the outcome of Run.
        /// </summary>
        private string _Title = "MsftOs_RHC_HardwareEventErrors_Title_LT";
        private string HWTitle = "MsftOs_RHC_HWErrors_Title_LT";
        private string PnPTitle = "MsftOs_RHC_PnPErrors_Title_LT";
        private string DWTitle = "MsftOs_RHC_DWErrors_Title_LT";

        ~RHC_HardwareEventErrors()
        {
        }

        public override CategoryType Category
        {
            get { return CategoryType.OsProblem; }
        }

        public override string Problem
        {
            get { return string.Empty; }
        }

        public override string Overview
        {
            get { return "MsftOs_RHC_HardwareEventErrors_LT"; }
        }

        public override string Title
        {
            get { return this._Title; }
        }

        protected override string ReportName
        {
            get { return "RHC_HardwareEventErrors"; }
        }

        public override string TitleForReporting
        {
            // Unlike the other properties, this returns plain English text rather than a text id.
            get { return "Checks if hardware errors have been logged by Windows"; }
        }

        /// <summary>
        /// Returns error-type (EventTypeI 1) System log entries whose event ID and message pattern
        /// match one of five pairs. The message pattern is required as well as the ID, so an ID-5
        /// entry without "parity" in its text is left out.
        /// </summary>
        private List<EventLogEntry> GetHWErrors()
        {
	        // This knowledge-base reference is registered with the report every time the hardware
	        // query runs, which Run does once per call.
	        AddKb("MsftOs_RHC_HardwareEventErrors_KBTitle_LT", 0, "MsftOs_RHC_HardwareEventErrors_KBPurpose_LT", "TECH128041");

            SqlWhere where = new SqlWhere();
            where.And<int>(EventLogTbl.EventTypeI, SqlWhere.Operator.Equals, 1);
            where.And<string>(EventLogTbl.LogName_LTH, SqlWhere.Operator.Like, "System");
            // Each of the five SqlWhere objects Ands one event ID with one LIKE message pattern,
            // so the ID and its text must match together.
            SqlWhere eventIdWhere = new SqlWhere();
            eventIdWhere.And<int>(EventLogTbl.EventID_LTH, SqlWhere.Operator.Equals, 5);
            eventIdWhere.And<string>(EventLogTbl.Message_LTH, SqlWhere.Operator.Like, "%parity%");
            SqlWhere eventId2Where = new SqlWhere();
            eventId2Where.And<int>(EventLogTbl.EventID_LTH, SqlWhere.Operator.Equals, 7);
            eventId2Where.And<string>(EventLogTbl.Message_LTH, SqlWhere.Operator.Like, "%block%");
            SqlWhere eventId3Where = new SqlWhere();
            eventId3Where.And<int>(EventLogTbl.EventID_LTH, SqlWhere.Operator.Equals, 9);
            eventId3Where.And<string>(EventLogTbl.Message_LTH, SqlWhere.Operator.Like, "%timeout%");
            SqlWhere eventId4Where = new SqlWhere();
            eventId4Where.And<int>(EventLogTbl.EventID_LTH, SqlWhere.Operator.Equals, 11);
            eventId4Where.And<string>(EventLogTbl.Message_LTH, SqlWhere.Operator.Like, "%controller%");
            SqlWhere eventId5Where = new SqlWhere();
            eventId5Where.And<int>(EventLogTbl.EventID_LTH, SqlWhere.Operator.Equals, 15);
            eventId5Where.And<string>(EventLogTbl.Message_LTH, SqlWhere.Operator.Like, "%not ready for access%");

            // The other four ID/pattern pairs are Ored onto the first. The combined clause is then
            // Anded into the outer filter, so the type and log conditions apply to every pair.
            eventIdWhere.Or(eventId2Where);
            eventIdWhere.Or(eventId3Where);
            eventIdWhere.Or(eventId4Where);
            eventIdWhere.Or(eventId5Where);
            where.And(eventIdWhere);

            // The lookup result is copied into a new List so that Run can test Count and reuse the
            // list.
            return new List<EventLogEntry>(EventLogEntry.LookupList(this.Db, where));
        }

        /// <summary>
        /// Matches plugplaymanager entries in the system log with event ID 271 or 12. Unlike the
        /// hardware query, it does not filter on event type.
        /// </summary>
        private List<EventLogEntry> GetPnPErrors()
        {
            SqlWhere where = new SqlWhere();
            where.And<string>(EventLogTbl.LogName_LTH, SqlWhere.Operator.Like, "system");
            where.And<string>(EventLogTbl.Source_LTH, SqlWhere.Operator.Like, "plugplaymanager");
            SqlWhere eventIdWhere = new SqlWhere();
            eventIdWhere.And<int>(EventLogTbl.EventID_LTH, SqlWhere.Operator.Equals, 271);
            eventIdWhere.Or<int>(EventLogTbl.EventID_LTH, SqlWhere.Operator.Equals, 12);
            where.And(eventIdWhere);

            return new List<EventLogEntry>(EventLogEntry.LookupList(this.Db, where));
        }

        /// <summary>
        /// Delayed-write errors: event ID 50 in the system log with "delayed" anywhere in the
        /// message.
        /// </summary>
        private List<EventLogEntry> GetDWErrors()
        {
             SqlWhere where = new SqlWhere();
            where.And<string>(EventLogTbl.LogName_LTH, SqlWhere.Operator.Like, "system");
            where.And<int>(EventLogTbl.EventID_LTH, SqlWhere.Operator.Equals, 50);
            where.And<string>(EventLogTbl.Message_LTH, SqlWhere.Operator.Like, "%delayed%");

            return new List<EventLogEntry>(EventLogEntry.LookupList(this.Db, where));
        }

        public override Status Run()
        {
            // status only changes from Ok to Error or NoData. Run uses it only to choose Completed
            // or Failed at the end.
            SdRptTbl.StatusType status = SdRptTbl.StatusType.Ok;
            RptTest test = null;
            try
            {
                List<EventLogEntry> ErrorList = GetHWErrors();
                // A non-empty result becomes an error table built from the rows. An empty one
                // becomes a single OK test under the same group title.
                if (ErrorList.Count > 0)
                {
                    status = SdRptTbl.StatusType.Error;
                    test = FillRptTable(ErrorList, HWTitle);
                }
                else
                {
                    test = new RptTestSingleCol(HWTitle, SdRptTbl.StatusType.Ok, RptHW_OK);
                }
                this.AddTest(test);

                // The same local variable is reused for each group. Each group adds exactly one
                // test before the next query runs.
                ErrorList.Clear();
                ErrorList = GetPnPErrors();
                if (ErrorList.Count > 0)
                {
                    status = SdRptTbl.StatusType.Error;
                    test = FillRptTable(ErrorList, PnPTitle);
                }
                else
                {
                    test = new RptTestSingleCol(PnPTitle, SdRptTbl.StatusType.Ok, RptPnP_OK);
                }
                this.AddTest(test);

                ErrorList.Clear();
                ErrorList = GetDWErrors();
                if (ErrorList.Count > 0)
                {
                    status = SdRptTbl.StatusType.Error;
                    test = FillRptTable(ErrorList, DWTitle);
                }
                else
                {
                    test = new RptTestSingleCol(DWTitle, SdRptTbl.StatusType.Ok, RptDW_OK);
                }
                this.AddTest(test);
            }
            catch (Exception e)
            {
                // Tests already added for earlier groups stay in the report. The internal-error
                // test is added after them, and later groups are skipped.
                e.ReportToAlvovio(this.Db);
                status = SdRptTbl.StatusType.NoData;
                test = new RptTestSingleCol(RptGuid, status, RptInternalError);
                this.AddTest(test);
            }

            // Only the exception path sets NoData. An Error status from found events still returns
            // Completed.
            if (status != SdRptTbl.StatusType.NoData)
                return SdCmdTbl.Status.Completed;
            return SdCmdTbl.Status.Failed;
        }

        /// <summary>
        /// Builds one table under RptGuid with seven columns. Every event becomes a row marked
        /// Error, with its values in the same order as the headers.
        /// </summary>
        private RptTest FillRptTable(List<EventLogEntry> EventList, string inTitle)
        {
            RptTestMultipleCol table = new RptTestMultipleCol(RptGuid, inTitle,
                new List<TestColHeader>
                {
                    new TestColHeader("EventID_LTH"),
                    new TestColHeader("Source_LTH"),
                    new TestColHeader("LogName_LTH"),
                    new TestColHeader("EventType_LTHD"),
                    new TestColHeader("Computer_LTH"),
                    new TestColHeader("Message_LTH"),
                    new TestColHeader("Date_LTH")               
                });

            // An empty list would give a table with headers and no rows. Run never passes one,
            // since it only calls this when Count is above zero.
            foreach (EventLogEntry entry in EventList)
            {
                table.AddTestRow(new TestRow
                                     (
                                       SdRptTbl.StatusType.Error,
                                       entry.EventID,
                                       entry.Source,
                                       entry.LogName,
                                       entry.EventType,
                                       entry.Computer,
                                       entry.Message,
                                       entry.Date
                                     )
                );
            }

            return table;
        }
    }
}
