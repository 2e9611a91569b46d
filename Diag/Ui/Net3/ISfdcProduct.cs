namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A product plugin that names its support-case product family.
    /// </summary>
    public interface ISfdcProduct
    {
        string SfdcFamilyLTID { get; }
        string SfdcFamily { get; }
    }
}
