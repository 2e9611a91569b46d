using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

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
        readonly Process _Server;

        public UpdateServerStandIn()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs", "UpdateServer")))
                dir = dir.Parent;
            if (dir == null)
                throw new InvalidOperationException("stubs/UpdateServer not found");
            var project = Path.Combine(dir.FullName, "stubs", "UpdateServer");
            var exe = Path.Combine(project, "bin", "Debug", "net48", "UpdateServer.exe");
            if (!File.Exists(exe))
            {
                var build = Start("dotnet", "build \"" + project + "\" -nologo -v:q");
                build.StandardOutput.ReadToEnd();
                build.WaitForExit();
            }
            _Server = Start("mono", "\"" + exe + "\"");
            var ready = _Server.StandardOutput.ReadLine() ?? "";
            if (!ready.StartsWith("READY"))
                throw new InvalidOperationException("UpdateServer did not start: " + ready + _Server.StandardError.ReadToEnd());
            Url = ready.Split(' ')[1];
            Port = new Uri(Url).Port;
            DeadPort = FreePort();
        }

        /// <summary>Makes the secars, SPOC and R3 pages answer healthy or failing.</summary>
        public void SetHealthy(bool healthy)
        {
            using (var client = new WebClient())
                client.UploadString(Url + "/admin/health", healthy ? "healthy" : "unhealthy");
        }

        static Process Start(string file, string args)
        {
            return Process.Start(new ProcessStartInfo(file, args)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            });
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            try { _Server.Kill(); } catch (InvalidOperationException) { }
            _Server.Dispose();
        }
    }
}
