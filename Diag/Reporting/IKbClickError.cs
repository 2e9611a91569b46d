/*
 * Holds one error's text together with its Url, operation and product short name.
 */
namespace Alvovio.Diag.Reporting
{
    public interface IKbClickError
    {
        string Error { get; set; }
        string Url { get; set; }
        string Operation { get; set; }
        string ProductShortName { get; set; }
    }
}
