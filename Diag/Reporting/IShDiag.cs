/*
 * Describes one diagnostic item as a name, condition and details text.
 */
namespace Alvovio.Diag.Reporting
{
    public interface IShDiag
    {
        string Name { get; set; }
        string Condition { get; set; }
        string Details { get; set; }
    }
}
