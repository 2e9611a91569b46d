using System.Collections.Generic;
using Alvovio.Diag.Os;

namespace Alvovio.Diag.Products.Report.Selsarex
{
    /// <summary>
    /// The service, process and driver/service list that the service checks read for a product.
    /// </summary>
    public interface IServiceSettings
    {
        string ServiceName { get; }
        string ProcessName { get; }
        List<ScService> Services { get; }
    }
}
