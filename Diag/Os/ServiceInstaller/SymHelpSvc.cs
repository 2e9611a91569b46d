using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using static Alvovio.Diag.Os.WmiBcd;

namespace Alvovio.Diag.Os.ServiceInstaller
{
    /// <summary>
    /// What the tool's service is installed with: start at boot or on demand, the folder of the tool
    /// it starts, and the safe boot it must start in.
    /// </summary>
    public class Parameters
    {
        public bool AutoStart { get; private set; }
        public string ExecutionDir { get; private set; }
        public BootMode BootMode { get; private set; }

        public static Parameters CreateFromSymHelp(bool autoStart, string executionDir, BootMode bootMode)
        {
            return new Parameters { AutoStart = autoStart, ExecutionDir = executionDir, BootMode = bootMode };
        }
    }

    /// <summary>
    /// The SymHelpSvc service, which starts the tool from its folder when Windows boots, in safe mode too.
    /// </summary>
    public class SymHelpSvc
    {
        const string ServiceName = "SymHelpSvc";

        /// <summary>
        /// Creates the service with sc.exe and lists it under SafeBoot, without which safe mode starts no
        /// service. False when either fails.
        /// </summary>
        public bool Install(Parameters parameters)
        {
            try
            {
                string exe = Path.Combine(parameters.ExecutionDir, Path.GetFileName(Assembly.GetEntryAssembly().Location));
                using (var sc = Framework.WinApi.Process.LaunchChildProcess(Path.Combine(Environment.SystemDirectory, "sc.exe"),
                    string.Format("create {0} binPath= \"{1}\" start= {2}", ServiceName, exe, parameters.AutoStart ? "auto" : "demand"),
                    Framework.WinApi.Process.LaunchFlags.NoWindow | Framework.WinApi.Process.LaunchFlags.WaitForChildProcessToTerminate))
                {
                    if (sc.ExitCode != 0)
                        return false;
                }

                string safeBoot = parameters.BootMode == BootMode.Network ? "Network" : "Minimal";
                using (var key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\SafeBoot\" + safeBoot + @"\" + ServiceName))
                {
                    key.SetValue(null, "Service");
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
