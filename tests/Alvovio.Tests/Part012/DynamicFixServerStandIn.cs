using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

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
        readonly Process _Server;

        public DynamicFixServerStandIn()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs", "DynamicFixServer")))
                dir = dir.Parent;
            if (dir == null)
                throw new InvalidOperationException("stubs/DynamicFixServer not found");
            var project = Path.Combine(dir.FullName, "stubs", "DynamicFixServer");
            var exe = Path.Combine(project, "bin", "Debug", "net48", "DynamicFixServer.exe");
            if (!File.Exists(exe))
            {
                var build = Start("dotnet", "build \"" + project + "\" -nologo -v:q");
                build.StandardOutput.ReadToEnd();
                build.WaitForExit();
            }
            Folder = Path.Combine(Path.GetTempPath(), "Part012Downloads" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            _Server = Start("mono", "\"" + exe + "\" \"" + Folder + "\"");
            var ready = _Server.StandardOutput.ReadLine() ?? "";
            if (!ready.StartsWith("READY"))
                throw new InvalidOperationException("DynamicFixServer did not start: " + ready + _Server.StandardError.ReadToEnd());
            Url = ready.Split(' ')[1] + "/";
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

        static Process Start(string file, string args)
        {
            return Process.Start(new ProcessStartInfo(file, args)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            });
        }

        public void Dispose()
        {
            try { _Server.Kill(); } catch (InvalidOperationException) { }
            _Server.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
