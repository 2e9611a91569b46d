/*
 * Wizard step for the merge stage: it takes its title from the model and adds a single
 * MergeReportsVM page that works on the same model.
 */
using Alvovio.Diag.Framework;
using System.Data;
using DiagDataTable = System.Data.DataTable;
using Linker = System.Action<System.ComponentModel.BackgroundWorker>;
using ObjectT = System.Object;

namespace Alvovio.Diag.Ui.Net3
{
    public class MergeReportsStep : WizardStep
    {
        private MergeReportsModel _Model;

        public MergeReportsStep(WizardOverlayVM dialog, MergeReportsModel model)
            : base(dialog) {
            _Model = model;
            Title = model.MergeReportsPageTitle;
            AddPage(new MergeReportsVM(this, model));
        }
    }
}
