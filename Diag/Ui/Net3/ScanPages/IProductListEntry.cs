using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    /// <summary>
    /// An entry of the product tree: a product or a family of products.
    /// </summary>
    public interface IProductListEntry : ICheckable
    {
        LtString Name { get; }
        string ShortName { get; }
        int ProductCount { get; }
    }
}
