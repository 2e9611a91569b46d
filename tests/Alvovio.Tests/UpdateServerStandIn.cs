using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Alvovio.Stubs;

namespace Alvovio.Tests
{
    /// <summary>
    /// Starts stubs/UpdateServer (management-server secars page and cloud status pages) on
    /// 127.0.0.1 and hands out its address, plus a port where nothing answers.
    /// </summary>
    public sealed class UpdateServerStandIn : IDisposable
    {
        public string Url { get; }
        public int Port { get; }
        public int DeadPort { get; }
        readonly StubProcess _Server;

        public UpdateServerStandIn()
        {
            _Server = new StubProcess("UpdateServer");
            Url = _Server.Url;
            Port = new Uri(Url).Port;
            DeadPort = HttpStandIn.FreePort();
        }

        /// <summary>Makes the secars, SPOC and R3 pages answer healthy or failing.</summary>
        public void SetHealthy(bool healthy)
        {
            using (var client = new WebClient())
                client.UploadString(Url + "/admin/health", healthy ? "healthy" : "unhealthy");
        }

        public void Dispose()
        {
            _Server.Dispose();
        }
    }
}
