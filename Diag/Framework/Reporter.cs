/*
 * Base class for report commands. A subclass supplies its overview, its problem text and its
 * knowledge-base links, and adds tests through AddTest; each added test folds its status into the
 * reporter's Status. Init runs InitReport first. When the script root has IsDcAutoError set, Init
 * attaches no-data tests and returns NoDataEmsg. Done maps the command status to a report status
 * and writes the report through Rpt, unless the reporter is hidden or is running as a nested test
 * section, and then lets the base class record the command. ReporterEx adds a knowledge-base list
 * it owns and builds localized-string keys.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Alvovio.ITools;
using Alvovio.Help;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
    public abstract class Reporter : ReporterBase
    {
        //
        // Must Override Members
        //
        public abstract string Overview { get; }
        public abstract string Problem { get; }
        public abstract List<RptKb> RptKbList { get; }
        
         //
        // Optional Override Members
        //
        public virtual string FullReportPageName
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Subclasses that don't override this get the placeholder text below.
        /// </summary>
        public virtual string TitleForReporting
        {
            get
            {
                return "Has not been set.";
            }
        }

        //
        // Override Members
        //
        public override string Title
        {
            // Title follows the current Status, so the text it returns can change as tests are
            // added.
            get
            {
                return TitleForStatus;
            }
        }

        //
        // Properties
        //
        
        protected string TitleForStatus
        {
            get
            {
                string unknownTitle = null;
                // The first title whose Status matches the current Status wins at once; otherwise
                // the last Unknown-status title in the list is returned, or null if there is none.
                // Example: titles [Ok "Fine", Unknown "?", Error "Bad"] with Status Warning gives
                // "?", and with Status Error gives "Bad".
                foreach (RptTitle rptTitle in _RptTitleList)
                {
                    if (rptTitle.Status == Status)
                    {
                        return rptTitle.Title;
                    }
                    if (rptTitle.Status == SdRptTbl.StatusType.Unknown)
                    {
                        unknownTitle = rptTitle.Title;
                    }
                }
                return unknownTitle;
            }
        }

        public List<RptTitle> RptTitleList
        {
            // Returns the list itself, so callers add titles to it directly and TitleForStatus
            // sees them.
            get
            {
                return _RptTitleList;
            }
        }

        /// <summary>
        /// The order matters: the report status is settled first so the Hide check and the Rpt
        /// write both see the final value, and base.Done runs last to store the command row.
        /// </summary>
        protected override void Done(SdCmdTbl.Status status, DateTime? actual_time)
        {
            // A NoDataEmsg command status, which Init returns when the script root has
            // IsDcAutoError set, becomes NoDataTests whatever the report status was. Otherwise
            // only Ready or Ok move to Done; any other status, such as Hidden, is kept.
            if (status == SdCmdTbl.Status.NoDataEmsg)
            {
                Status = SdRptTbl.StatusType.NoDataTests;
            }
            else if (Status == SdRptTbl.StatusType.Ready || Status == SdRptTbl.StatusType.Ok)
            {
                Status = SdRptTbl.StatusType.Done;
            }
            // A hidden report writes no Rpt row; only a log entry records that it was hidden.
            if (Status == SdRptTbl.StatusType.Hide)
            {
                // write out the log to indicate the report status
                Log(new CmdLogEntry(new ObjectName(), SdCmdLogTbl.EntryType.HidingReport, DecoratedSource.ToString()));
            }
            else if (!_IsRptTextSection)
            {
                // This is skipped when the reporter runs as a test section, because its results
                // reach the parent through RptTestSection instead.
                new Rpt().Write(Db, this);
            }
            base.Done(status, actual_time);
        }

        protected void RunAdditionalReports()
        {
            // Each section reporter runs with the duplicate check off, so its CmdStatus goes
            // straight to Ready without querying the command table. Its status is merged into this
            // reporter's status and the section is added as a test.
            foreach (Reporter reporter in GetScriptRoot().RptTestSectionReporters)
            {
                reporter.CheckForDuplicateCmd = false;
                RptTestSection rptTestSection = reporter.RunAsRptTestSection();
                UpdateStatus(rptTestSection.Status);
                AddTest(rptTestSection);
            }
        }

        /// <summary>
        /// Holds the RptTest entries added through AddTest(RptTest); TestResult entries go to
        /// RptTestResults instead.
        /// </summary>
        internal List<RptTest> RptTestList = new List<RptTest>();

        internal TestResults RptTestResults = new TestResults();

        /// <summary>
        /// Set only by RunAsRptTestSection. Once set, it stops Done from writing an Rpt row for
        /// this reporter.
        /// </summary>
        private bool _IsRptTextSection;
        private List<RptTitle> _RptTitleList = new List<RptTitle>();

        protected Reporter()
        {
        }

        private RptTestSection RunAsRptTestSection()
        {
            // The flag must be set before the base OnExecute runs, because Done reads it during
            // that run.
            _IsRptTextSection = true;
            base.OnExecute();
            return new RptTestSection(this);
        }

        private void UpdateStatus(SdRptTbl.StatusType newStatus)
        {
            // SdRptTbl.UpdateStatus decides how the old and new statuses combine.
            Status = SdRptTbl.UpdateStatus(Status, newStatus);
        }

        private void UpdateStatus()
        {
            // Only Ready advances to Done; every other status is left as it is.
            if (Status == SdRptTbl.StatusType.Ready)
            {
                Status = SdRptTbl.StatusType.Done;
            }
        }

        public void AddTest(RptTest rptTest)
        {
            RptTestList.Add(rptTest);
            UpdateStatus(rptTest.Status);
        }

        public void AddTest(TestResult testResults)
        {
            RptTestResults.Add(testResults);
            UpdateStatus(testResults.Status);
        }

        /// <summary>
        /// Builds the KB entry's object name from this reporter and its ShortName. Url stays unset
        /// until CreateKbUrls runs.
        /// </summary>
        protected RptKb NewKb(string title, int reportSubGuid, string purpose, string destUrl)
        {
            return new RptKb(title, new ObjectName(this, ShortName), reportSubGuid, purpose, destUrl);
        }

        /// <summary>
        /// Sealed, so subclasses hook in through InitReport, which runs before the no-data check.
        /// </summary>
        protected sealed override SdCmdTbl.Status Init()
        {
            InitReport();

            try
            {
                ScriptRoot root = GetScriptRoot();
                // When IsDcAutoError is set on the root, every script item that has IsDcAutoError
                // set gets a no-data test tied to this reporter. KB URLs are still built, and
                // NoDataEmsg is returned.
                if (root.IsDcAutoError)
                {
                    List<string> list = new List<string>();
                    foreach (KeyValuePair<string, ScriptItem> pair in GetScriptRoot().GetScriptItemList())
                    {
                        if (pair.Value.IsDcAutoError)
                        {
                            list.Add(pair.Value.Name);
                            pair.Value.AddNoDataTest(this);
                        }
                    }
                    CreateKbUrls();
                    return SdCmdTbl.Status.NoDataEmsg;
                }
            }
            catch (NodeNotFoundException)    // pinged
            {
            }

            return SdCmdTbl.Status.Done;
        }

        /// <summary>
        /// Override hook that Init calls first; the default does nothing.
        /// </summary>
        public virtual void InitReport()
        {
        }

        protected void CreateKbUrls()
        {
            string cedKbId = CreateKbId();

            // All entries share one KB id and differ only by ReportSubGuid; null entries are
            // skipped.
            foreach (RptKb rptKb in RptKbList)
            {
                if (rptKb != null)
                {
                    rptKb.Url = CED.UrlForCedKb(cedKbId, rptKb.ReportSubGuid);
                }
            }
        }

        private string CreateKbId()
        {
            string script = string.Empty;
            // Keeps the last dot-separated segment of RptSource. Example: ShortName "ABC" with
            // RptSource "Scripts.Disk.Check" gives "ABC.Check". A source without dots is used
            // whole.
            string[] parts = RptSource.Split('.');
            if (parts.Length == 0)
            {
                script = parts[0];
            }
            else
            {
                script = parts[parts.Length - 1];
            }

            return ShortName + "." + script;
        }


        public override SdCmdTbl.Status OnDeleteFromDb()
        {
            // Any report row stored under Source is removed before the base deletion runs; a
            // missing row is skipped.
            SdRpt rpt = SdRpt.Lookup(Db, Source);
            if (rpt != null)
            {
                SdRpt.Delete(Db, rpt);
            }

            return base.OnDeleteFromDb();
        }

        public void Show(bool show, string reportName)
        {
            // The stored value under the key "<ShortName>.<reportName>.DisplayState" overrides the
            // show flag. Example: ShortName "X" and reportName "Y" read "X.Y.DisplayState".
            string displayType = DbVar.Get<string>(Db, ShortName + "." + reportName + ".DisplayState");
            if (! string.IsNullOrEmpty(displayType))
            {
                // A stored "Hidden" hides the report. "Display" only turns Ready into Done. Any
                // other non-empty value changes nothing.
                if (displayType.Equals(SdRptTbl.StatusType.Hidden.ToString()))
                {
                    Status = SdRptTbl.StatusType.Hidden;
                    return;
                }
                if (displayType.Equals("Display"))
                {
                    UpdateStatus();
                    return;
                }
            }
            else if (!show)
            {
                // The show flag is used only when nothing is stored; show = true leaves Status
                // unchanged.
                Status = SdRptTbl.StatusType.Hidden;
            }
        }
    }


    public abstract class ReporterEx : Reporter
    {
        private List<RptKb> _kblist = new List<RptKb>();
        /// <summary>
        /// The list is owned here and filled through AddKb, so subclasses don't override RptKbList.
        /// </summary>
        public override List<RptKb> RptKbList
        {
            get
            {
                return this._kblist;
            }
        }

        protected void AddKb(string title, int reportSubGuid, string purpose, string destUrl)
        {
            _kblist.Add(NewKb(title, reportSubGuid, purpose, destUrl));
        }

        protected string BuildLT(string sub_id, params object[] parameters)
        {
            // Example: ReportName "Disk" with sub_id "Title" formats the key "Disk_Title_LT" with
            // the given parameters.
            return LtString.Format(ReportName + "_" + sub_id + "_LT", parameters);
        }

        protected abstract string ReportName
        {
            get;
        }
    }
}
