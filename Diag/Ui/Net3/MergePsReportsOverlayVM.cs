/*
 * Wizard overlay for merging reports: selection, merge and customer-name steps, or just the
 * customer-name step when saveOnly is set; on close it tells the model whether the wizard was
 * canceled.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.PsDoc;

namespace Alvovio.Diag.Ui.Net3
{
    public class MergePsReportsOverlayVM : WizardOverlayVM
    {
        MergeReportsModel _Merge;

        public MergePsReportsOverlayVM(MergeReportsModel model, bool saveOnly = false)
            : base(false) {

            _Merge = model;

            if (!saveOnly) {
                Steps.Add(new SelectReportsToMergeStep(this, _Merge));
                Steps.Add(new MergeReportsStep(this, _Merge));
            }

            // A delegate to the model's method, called later when the page saves rather than now.
            Steps.Add(new AddCustomerNameStep(this) { ReloadDocument = _Merge.ReloadDocument });

            MoveFirst();
        }

        protected override void OnClosed() {
            _Merge.OnMergeComplete(WasCanceled);
            base.OnClosed();
        }
    }
}
