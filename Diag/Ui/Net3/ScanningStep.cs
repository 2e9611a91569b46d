/*
 * Wizard step that holds the scanning page. It links the page view model back to the step and sets
 * a title based on the scan mode, unless the caller gives one.
 */
using Alvovio.Diag.Ui.Net3.ScanPages;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    public class ScanningStep : ScanStep
    {
        public ScanningStep(ScanOverlayVM dialog)
            : base(dialog)
        {
            SetTitle();
            AddPage(new ScanningVM { Step = this });
        }

        /// <summary>
        /// Takes a prebuilt page view model, which may be a subclass, and an explicit title. The
        /// back-reference is set before the page is added.
        /// </summary>
        public ScanningStep(ScanOverlayVM dialog, ScanningVM scanningVm, string title)
            : base(dialog)
        {
            Title = title;
            scanningVm.Step = this;
            AddPage(scanningVm);
        }

        /// <summary>
        /// Common issues and threat scans are titled as scans, and every other mode as collection.
        /// </summary>
        void SetTitle()
        {
            switch (ScanDialog.ScanMode)
            {
                case ScanOverlayVM.Mode.CommonIssues:
                case ScanOverlayVM.Mode.ThreatScan:
                    Title = "Scan_LT";
                    break;
                default:
                    Title = "Collect_LT";
                    break;
            }
        }
    }
}
