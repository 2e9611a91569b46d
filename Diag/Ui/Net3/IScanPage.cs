namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A page of the scan wizard that an overlay may show on its own (SaveOverlayVM).
    /// </summary>
    public interface IScanPage
    {
        object Control { get; }
        bool ConfirmCancel();
    }
}
