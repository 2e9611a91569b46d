using System.Collections.Generic;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Lets the user pick one of several endpoints; null when none is picked.
    /// </summary>
    public interface IUrlEndpointDisplay
    {
        UrlEndpoint Display(List<UrlEndpoint> urlEndpoints);
    }
}
