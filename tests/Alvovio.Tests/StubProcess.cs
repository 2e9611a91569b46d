using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Alvovio.Stubs;

namespace Alvovio.Tests
{
    /// <summary>
    /// Runs the stand-in stubs/NAME under Mono (built first when its exe is missing) and takes its
    /// addresses from the "READY url ..." line it prints; what it prints later is read and dropped.
    /// Dispose stops it.
    /// </summary>
    public sealed class StubProcess : IDisposable
    {
        public string Url { get; }
        /// <summary>Every address of the READY line (Url is the first).</summary>
        public string[] Urls { get; }
        readonly Process _Process;

        public StubProcess(string name, string args = "")
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs", name)))
                dir = dir.Parent;
            if (dir == null)
                throw new InvalidOperationException("stubs/" + name + " not found");
            var project = Path.Combine(dir.FullName, "stubs", name);
            var exe = Path.Combine(project, "bin", "Debug", "net48", name + ".exe");
            if (!File.Exists(exe))
            {
                var build = Start("dotnet", "build \"" + project + "\" -nologo -v:q");
                build.StandardOutput.ReadToEnd();
                build.WaitForExit();
            }
            _Process = Start("mono", "\"" + exe + "\" " + args);
            var ready = _Process.StandardOutput.ReadLine() ?? "";
            if (!ready.StartsWith("READY"))
                throw new InvalidOperationException(name + " did not start: " + ready + _Process.StandardError.ReadToEnd());
            Urls = ready.Split(' ').Skip(1).ToArray();
            Url = Urls[0];
            var output = _Process.StandardOutput;
            new Thread(() => { try { while (output.ReadLine() != null) { } } catch (Exception) { } }) { IsBackground = true }.Start();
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
            try { _Process.Kill(); } catch (InvalidOperationException) { }
            _Process.Dispose();
        }
    }
}
