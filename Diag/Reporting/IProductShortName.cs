/*
 * Pairs a product short name with a session identifier.
 */
namespace Alvovio.Diag.Reporting
{
    public interface IProductShortName
    {
        string ShortName { get; set; }
        string SessionId { get; set; }
    }
}
