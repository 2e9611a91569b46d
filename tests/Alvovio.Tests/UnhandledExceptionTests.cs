using System;
using System.Diagnostics;
using System.IO;
using Alvovio.Stubs;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The start attaches UnhandledExceptionHandler: Alvovio.exe, run as a process, crashes saving its report
    /// into a folder nobody can write, and the crash reaches the telemetry stand-in as an UnCaughtException
    /// ping. The program runs from a copy of the test folder (hard links) whose Alvovio.exe.config is the shipped
    /// one with the telemetry servers moved to the stand-in's port.
    /// </summary>
    public class UnhandledExceptionTests
    {
        [Fact]
        public void CrashOfAQuietRunIsSentAsUnCaughtExceptionPing()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            string copy = bin + "_crash" + Guid.NewGuid().ToString("N");
            using (var server = new TelemetryServer())
            {
                try
                {
                    Assert.Equal(0, Run("cp", "-al \"" + bin + "\" \"" + copy + "\""));
                    string config = Path.Combine(copy, "Alvovio.exe.config");
                    string shipped = File.ReadAllText(config);
                    File.Delete(config);    // a link to the test folder's file
                    File.WriteAllText(config, shipped.Replace("127.0.0.1:18701", "127.0.0.1:" + server.Port));

                    Assert.Equal(1, Run("mono", "\"" + Path.Combine(copy, "Alvovio.exe") + "\" /quite /noup /evt /sys/kernel"));

                    TelemetryRecord got = server.WaitFor(r => r.Path == "/entt" && r.Form["module"] == "UnCaughtException");
                    Assert.NotNull(got);
                    Assert.Equal("UnhandledException", got.Form["Source"]);
                    Assert.Contains("UnauthorizedAccessException", got.Form["Exception"]);
                }
                finally
                {
                    if (Directory.Exists(copy)) Directory.Delete(copy, true);
                }
            }
        }

        static int Run(string file, string args)
        {
            using (var process = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
            {
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                Assert.True(process.WaitForExit(300000), file + " did not end");
                return process.ExitCode;
            }
        }
    }
}
