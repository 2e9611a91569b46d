using System;
using System.Diagnostics;
using Process = System.Diagnostics.Process;
using System.IO;
using Microsoft.Win32;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// The one-step fixes of the agent tools menu and the Windows facts they depend on. Each fix
    /// gives an AutofixResult (or bool) for FixAction; on a system without the facility it fails
    /// and says so in the result.
    /// </summary>
    internal static class AgentScripts
    {
        private const string ExplorerAdvancedKey = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Advanced";
        private const string ExplorerPoliciesKey = @"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer";
        private const string DefaultHosts = "# Copyright (c) 1993-2009 Microsoft Corp.\r\n#\r\n# This is a sample HOSTS file used by Microsoft TCP/IP for Windows.\r\n#\r\n# localhost name resolution is handled within DNS itself.\r\n#\t127.0.0.1       localhost\r\n#\t::1             localhost\r\n";

        public static int GetWindowsMajorVersion()
        {
            return Environment.OSVersion.Version.Major;
        }

        public static int GetwindowsMinorVersion()
        {
            return Environment.OSVersion.Version.Minor;
        }

        /// <summary>
        /// %System% is the system folder; other %variables% are the environment's.
        /// </summary>
        public static string ExpandProgramPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            return Environment.ExpandEnvironmentVariables(
                path.Replace("%System%", Environment.SystemDirectory).Replace("%system%", Environment.SystemDirectory));
        }

        /// <summary>
        /// Grants the current user full control of the folder and what is under it.
        /// </summary>
        public static bool SetFolderAclForCurrentUser(string folder)
        {
            var process = new ProcessWrapper(@"%System%\icacls.exe", string.Format("\"{0}\" /t /grant {1}:F", folder, Environment.UserName));
            return process.Run() == 0;
        }

        public static AutofixResult SetShowHidden(bool show)
        {
            return Fix(() =>
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ExplorerAdvancedKey))
                {
                    key.SetValue("Hidden", show ? 1 : 2, RegistryValueKind.DWord);
                    key.SetValue("ShowSuperHidden", show ? 1 : 0, RegistryValueKind.DWord);
                    key.SetValue("HideFileExt", show ? 0 : 1, RegistryValueKind.DWord);
                }
            });
        }

        public static AutofixResult DisableAutorun()
        {
            return Fix(() =>
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ExplorerPoliciesKey))
                {
                    key.SetValue("NoDriveTypeAutoRun", 0xFF, RegistryValueKind.DWord);
                }
            });
        }

        public static AutofixResult EnableAutoUpdates()
        {
            return WindowsAutoUpdates.EnableAutomaticUpdates() ? new AutofixResult().Succeeded() : new AutofixResult().Error();
        }

        public static AutofixResult RunSfc()
        {
            return new ProcessWrapper(@"%System%\sfc.exe", "/scannow").Run() == 0 ? new AutofixResult().Succeeded() : new AutofixResult().Error();
        }

        /// <summary>
        /// Activation error 6 comes from a system clock that is off: the clock is synchronised
        /// with the time server.
        /// </summary>
        public static AutofixResult ActivationError6()
        {
            return new ProcessWrapper(@"%System%\w32tm.exe", "/resync /force").Run() == 0 ? new AutofixResult().Succeeded() : new AutofixResult().Error();
        }

        /// <summary>
        /// Removes the Selsarex folders left in Program Files and the common application data.
        /// </summary>
        public static AutofixResult RemoveSelsarexDirectory()
        {
            return Fix(() =>
            {
                foreach (var root in new[] { Environment.SpecialFolder.ProgramFiles, Environment.SpecialFolder.CommonApplicationData })
                {
                    string folder = Path.Combine(Environment.GetFolderPath(root), "Selsarex");
                    if (Directory.Exists(folder))
                        Directory.Delete(folder, true);
                }
            });
        }

        /// <summary>
        /// Deletes Edge's saved session (recovery) files, which keep a crashed Edge from starting.
        /// </summary>
        public static AutofixResult RemoveEdgeRecoveryFiles()
        {
            return Fix(() =>
            {
                string recovery = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    @"Packages\Microsoft.MicrosoftEdge_8wekyb3d8bbwe\AC\MicrosoftEdge\User\Default\Recovery");
                if (Directory.Exists(recovery))
                    Directory.Delete(recovery, true);
            });
        }

        /// <summary>
        /// Deletes the definitions LiveUpdate downloaded, so the next LiveUpdate fetches them anew.
        /// </summary>
        public static AutofixResult ClearLUDefinitions()
        {
            return Fix(() =>
            {
                string downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Selsarex\LiveUpdate\Downloads");
                if (Directory.Exists(downloads))
                    Directory.Delete(downloads, true);
            }, true);
        }

        /// <summary>
        /// Writes the Windows default hosts file over the present one.
        /// </summary>
        public static bool ResetHostsFile()
        {
            try
            {
                File.WriteAllText(ExpandProgramPath(@"%System%\drivers\etc\hosts"), DefaultHosts);
                return true;
            }
            catch (Exception e)
            {
                LoggingHelper.LogNATEntry(e.Message, SdCmdLogTbl.EntryType.Error);
                return false;
            }
        }

        /// <summary>
        /// Opens a command prompt in the folder; false when it cannot be started.
        /// </summary>
        public static bool OpenCommandPrompt(string folder)
        {
            return Fix(() => Process.Start(new ProcessStartInfo(ExpandProgramPath(@"%System%\cmd.exe")) { WorkingDirectory = folder, UseShellExecute = true })).Result == AutofixResult.Type.Succeeded;
        }

        private static AutofixResult Fix(Action fix, bool isRebootRequired = false)
        {
            try
            {
                fix();
                return isRebootRequired ? new AutofixResult().SucceededReboot(false) : new AutofixResult().Succeeded();
            }
            catch (Exception e)
            {
                LoggingHelper.LogNATEntry(e.Message, SdCmdLogTbl.EntryType.Error);
                return new AutofixResult().Error();
            }
        }
    }
}
