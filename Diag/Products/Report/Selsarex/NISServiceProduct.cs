/*
 * Describes the nis service to generic service code: the service and process names are both "nis",
 * and the service list comes from NISServices.CurrentServices.
 */
using System.Collections.Generic;
using Alvovio.Diag.Os;

namespace Alvovio.Diag.Products.Report.Selsarex
{
    public class NisServiceProduct : IServiceSettings
    {
        static private readonly string _Name = "nis";

        public string ServiceName { get { return _Name; } }

        public string ProcessName { get { return _Name; } }

        public List<ScService> Services { get { return NISServices.CurrentServices; } }
    }
}
