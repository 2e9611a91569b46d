/*
 * Wizard page that, when shown, imports every report into the model's data tables on a background
 * worker, writes those tables to the current user database, and then advances the wizard.
 */
using System.ComponentModel;
using System.Data;
using System.Linq;
using Alvovio.Diag.Framework;
using DiagDataTable = System.Data.DataTable;

namespace Alvovio.Diag.Ui.Net3
{
    internal class MergeReportsVM : WizardPageVM<PsAnalyzingPage>
    {
        private MergeReportsModel _Model;

        public Progress Progress { get { return _Progress; } }

        public bool WasCanceled { get; private set; }

        public override bool IsBackAllowed
        {
            get { return false; }
        }

        readonly Progress _Progress = new Progress();
        
        public MergeReportsVM(WizardStep step, MergeReportsModel model)
            : base(step)
        {
            _Model = model;
        }

        public override bool IsVisible { get { return true; } }

        protected override void OnLoaded()
        {
            // Copied to a list so the worker iterates a fixed snapshot, and its count sets the
            // progress total.
            var reports = _Model.Reports.ToList();
            Progress.Reset(Help.ProgressModeType.ProgressBar, LtString.Format("Analyzing_LT"), total: reports.Count, update_step: 1);

            SdBackgroundWorker.Do(bw =>
            {
                    var tables = _Model.CreateDataTables();

                    foreach (var report in reports)
                    {
                        Progress.Update(report.File, true);
                        _Model.ImportData(tables, report);
                        bw.ReportProgress(1);
                    }

                    // Each table's existing rows are deleted, without throwing on error, before
                    // its new rows are inserted, all inside one transaction.
                    using (var db = Help.Globals.UserSdb.Current.OpenDb()) {
                        Sql.TransactionBegin(db);
                        foreach (var table in tables.Values) {
                            new Sql(db, table.TableName).Delete(DbException.Throw.No);
                            table.Insert(db);
                        }
                        Sql.TransactionEnd(db);
                    }
                    // Each ReportProgress call is routed to ProgressChanged below, which advances
                    // Progress one step.
                    bw.ReportProgress(1);

                }, () =>
                {
                    // Completion delegate: moves to the next step after the work above.
                    Wizard.MoveNext();
                }, ProgressChanged);
        }

        public void ProgressChanged(ProgressChangedEventArgs e)
        {
            Progress.Increment();
        }
    }
}
