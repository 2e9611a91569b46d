namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A step of the scan wizard; its pages reach the wizard through ScanDialog.
    /// </summary>
    public class ScanStep : WizardStep
    {
        public ScanStep(ScanOverlayVM dialog)
            : base(dialog)
        {
            ScanDialog = dialog;
        }

        public ScanOverlayVM ScanDialog { get; private set; }
    }
}
