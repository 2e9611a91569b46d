namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    /// <summary>
    /// A page of the additional-options step whose choices are stored by Apply.
    /// </summary>
    public interface IAdditionalOptionsVM
    {
        void Apply();
    }
}
