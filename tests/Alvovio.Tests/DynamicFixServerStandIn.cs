using System;
using System.IO;
using System.Net;

namespace Alvovio.Tests
{
    /// <summary>
    /// Starts stubs/DynamicFixServer (the agent tools' downloads server) on 127.0.0.1 over a folder
    /// the test fills, and hands out its address.
    /// </summary>
    public sealed class DynamicFixServerStandIn : IDisposable
    {
        public string Url { get; }
        public string Folder { get; }
        readonly StubProcess _Server;

        public DynamicFixServerStandIn()
        {
            Folder = Path.Combine(Path.GetTempPath(), "Part012Downloads" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            _Server = new StubProcess("DynamicFixServer", "\"" + Folder + "\"");
            Url = _Server.Url + "/";
        }

        /// <summary>Puts a file on the server.</summary>
        public void Publish(string name, string content)
        {
            File.WriteAllText(Path.Combine(Folder, name), content);
        }

        /// <summary>How many requests the server answered (the count request included).</summary>
        public int Requests
        {
            get { using (var client = new WebClient()) return int.Parse(client.DownloadString(Url + "admin/requests")); }
        }

        public void Dispose()
        {
            _Server.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
