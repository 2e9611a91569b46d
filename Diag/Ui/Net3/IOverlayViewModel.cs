namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A view model shown over the main window's pages (AppUi3.QueueOverlay).
    /// </summary>
    public interface IOverlayViewModel
    {
        object Control { get; }
        bool ConfirmExit();
    }
}
