namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    /// <summary>
    /// A wizard step with one product-selection page. Show passes on to every page, and each page
    /// is assumed to be a SelectProductVM.
    /// </summary>
    public class SelectProductStep : ScanStep
    {
        public SelectProductStep(ScanOverlayVM dialog)
            : base(dialog)
        {
            this.Title = "SelectProducts_LT";
            this.AddPage(new SelectProductVM(this));
        }

        internal void Show()
        {
            foreach (var page in this.Pages)
            {
                (page as SelectProductVM).Show();
            }
        }
    }
}
