namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    /// <summary>
    /// A wizard step holding one data-selection page that refers back to this step.
    /// </summary>
    public class SelectDataStep : ScanStep
    {
        public SelectDataStep(ScanOverlayVM dialog)
            : base(dialog)
        {
            Title = "SelectDataType_LT";
            AddPage(new SelectDataVM { Step = this });
        }
    }
}
