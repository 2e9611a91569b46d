/*
 * Two view models fill the scan results widget with ScanResult entries, each holding a status,
 * display text and a command that navigates to a page. The load-point model reads an LpaStatus and
 * adds either a no-access warning or per-category file counts. The product model opens one
 * database and counts report-table rows for each of four statuses. Both begin Update with Clear,
 * so every call rebuilds the entry list from nothing.
 */
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.ConfidenceImplementation;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;
using StatusType = Alvovio.Diag.Tables.SdRptTbl.StatusType;

namespace Alvovio.Diag.Ui.Net3.HomeWidgets
{
    /// <summary>
    /// Load-point variant: it shows entries only after ThreatScanSettings.Current.ScanLPCompleted
    /// is set.
    /// </summary>
    public class LpaScanResultsVM : ScanResultsVM
    {
        public LpaScanResultsVM(ScanResults view) : base(view)
        {
        }

        public override void Update()
        {
            Clear();

            // note that the ScanLPCompleted bit was set at the end of the scan by Spl::RptConfPageProc before the SMR code
            // was invoked
            if (ThreatScanSettings.Current.ScanLPCompleted)
            {
                // Lines are added only once ScanLPCompleted is set. Until then, the widget
                // stays empty after Clear.
                LpaStatus status = new LpaStatus();

                // A status matching neither case below adds no entry, so the widget stays empty.
                switch (status.Status)
                {
                    case LpaStatus.StatusType.Unavailable:
                        // This entry passes "NoRep" as its navigation argument instead of a status
                        // name.
                        Add(new ScanResult { Status = StatusType.Warning, Text = "NoAccessToRepDb1_LT", Command = new RelayCommand(o => AppUi3.Current.Navigate("LoadPoint_LT", "NoRep") )});
                        break;

                    case LpaStatus.StatusType.Available:
                    {
                        // The sum decides whether the okay line appears. For example, 0 bad and 2
                        // investigate files give one warning line and no okay line.
                        int problem_files = status.CountBad + status.CountInvestigate;

                        AddStatus("BadFile_LT", "BadFiles_LT", status.CountBad, StatusType.Error);
                        AddStatus("InvestigateFile_LT", "InvestigateFiles_LT", status.CountInvestigate, StatusType.Warning);
                        if (problem_files == 0)
                        {
                            // Reached only when both counts are zero, so at most one branch of
                            // entries shows.
                            AddStatus("NoSuspiciousFiles_LT", StatusType.Okay);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A count of 0 adds nothing, 1 picks the singular label, and 2 or more picks the plural.
        /// The count is passed to LtString.Format with the chosen label.
        /// </summary>
        private void AddStatus(string singularlabel, string plurallabel, int count, StatusType status)
        {
            if (count > 0)
            {
                string label = (count > 1) ? plurallabel : singularlabel;
                AddStatus(LtString.Format(label, count), status);
            }
        }

        private void AddStatus(string label, StatusType status)
        {
            // The navigation argument is the enum name from status.ToString(), so each entry opens
            // the page for its own status.
            Add(new ScanResult { Status = status, Text = label, Command = new RelayCommand(o => AppUi3.Current.Navigate("LoadPoint_LT", status.ToString()))});
        }
    }

    public class ProductScanResultsVM : ScanResultsVM
    {
        public ProductScanResultsVM(ScanResults view) : base(view)
        {
        }

        public override void Update()
        {
            Clear();

            // Any exception while opening or querying is caught, and the catch clears entries
            // already added, so a failure shows nothing rather than a partial list.
            try
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    // The order of these calls sets the order of the entries: Error, then Warning,
                    // Inconclusive and Okay.
                    Update(db, "RequiresAttention_LT", StatusType.Error);
                    Update(db, "Warning_LT", StatusType.Warning);
                    Update(db, "Inconclusive_LT", StatusType.Inconclusive);
                    Update(db, "Ok_LT", StatusType.Okay);
                }
            }
            catch
            {
                this.Clear();
            }
        }

        /// <summary>
        /// Counts rows whose StatusI column equals the enum's integer value. A count of zero adds
        /// no entry.
        /// </summary>
        private void Update(Db db, string label, StatusType status)
        {
            // get "rpt_status == status" count
            var sql = new Sql<SdRptTbl>(db);
            sql.Where.And(SdRptTbl.StatusI, SqlWhere.Operator.EqualTo, (int)status);
            int count_bad_rows = sql.RowCount();

            if (count_bad_rows > 0)
            {
                // "{1} {2}" takes the count then the label, e.g. 3 and "Warning_LT".
                Add(new ScanResult 
                { 
                    Status = status, 
                    Text = LtString.Format("{1} {2}", count_bad_rows, label), 
                    Command = new RelayCommand(o => AppUi3.Current.Navigate("Report_LT", status.ToString()))
                });
            }
        }
    }
}
