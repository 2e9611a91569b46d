using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Products.Events;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Ui;
using Alvovio.Help;
using Alvovio.Help.Globals;

namespace Alvovio
{
    namespace Diag
    {
        namespace QuavoTiaTools
        {
            /// <summary>Provides a single method for launching WinDbg attached to Selsarex security processes.</summary>
            internal class WinDbgLauncher
            {
                #region Private Properties and Fields
                /// <summary>
                /// The keys are "major.minor" Windows versions matched against the running OS.
                /// %bitness% and the two Program Files tokens are filled in by ExpandPath.
                /// </summary>
                private static Dictionary<string, string> WinDbgLocations = new Dictionary<string, string>()
                {
                    { "6.0", "%ProgramFiles64%\\Debugging Tools for Windows %bitness%-bit\\windbg.exe" },    // WinXP, Vista, 2008
                    { "6.1", "%ProgramFiles64%\\Debugging Tools for Windows (x%bitness%)\\windbg.exe" },     // Win7
                    { "6.2", "%ProgramFiles%\\Windows Kits\\8.0\\Debuggers\\x%bitness%\\windbg.exe" },       // Win8
                    { "6.3", "%ProgramFiles%\\Windows Kits\\8.1\\Debuggers\\x%bitness%\\windbg.exe" },       // Win8.1
                    { "10.0", "%ProgramFiles%\\Windows Kits\\10\\Debuggers\\x%bitness%\\windbg.exe" }        // Win10
                };

                /// <summary>
                /// Process names without ".exe" are checked in this order, and only the first name
                /// that has running instances is used.
                /// </summary>
                private static List<string> SupportedProcesses = new List<string>() { "ns", "nsbu",  "n360", "nis", "nav" };
                #endregion

                #region Public Properties

                /// <summary>Gets a value indicating whether the OS is XP or Vista/2008</summary>
                public static bool IsVista
                {
                    get
                    {
                        return (AgentScripts.GetWindowsMajorVersion() == 5 || AgentScripts.GetWindowsMajorVersion() == 6 && AgentScripts.GetwindowsMinorVersion() == 0);
                    }
                }

                #endregion

                #region Public Methods

                /// <summary>Launches WinDbg.exe with the appropriate process id</summary>
                /// <returns>Returns false if an error occurred; otherwise true</returns>
                public static bool Launch()
                {
                    List<int> selsarexProcesses = GetSelsarexProcessIds();

                    if (selsarexProcesses.Count == 0)
                    {
                        SubmitResults("WinDbg_Error_MissingSelsarexProcess_LT", Diag.Reporting.AutofixResult.Type.Failure);
                        return false;
                    }

                    // One or two matching processes are accepted. With a single process the
                    // XP/Vista branch below uses that one process id for both entries.
                    if (selsarexProcesses.Count > 2)
                    {
                        SubmitResults("WinDbg_Error_MultipleSelsarexProcesses_LT", Diag.Reporting.AutofixResult.Type.Failure);
                        return false;
                    }

                    string windbgPath = GetWinDbgPath();
                    if (string.IsNullOrEmpty(windbgPath))
                    {
                        SubmitResults("WinDbg_Error_ExePathNotFound_LT", Diag.Reporting.AutofixResult.Type.Failure);
                        return false;
                    }

                    if (!File.Exists(windbgPath))
                    {
                        // If the debugger is missing, the Windows SDK download is tried before the
                        // user is asked to go on. The path is checked again after the prompt.
                        if (WindowsSdkDownloader.Download() == false)
                        {
                            SubmitResults("WinDbg_Error_WinSDKInstallFailure_LT", Diag.Reporting.AutofixResult.Type.Failure);
                            return false;
                        }
                    }

                    string message = IsVista ?
                        LtString.Format("WinDbg_Install_Message_VistaXP_LT", selsarexProcesses[0], selsarexProcesses[selsarexProcesses.Count - 1]) :
                        "WinDbg_Install_Message_LT";

                    // The message box returns the token of the button that was pressed, so
                    // cancelling is detected by comparing against the cancel token.
                    if (LtMessageBox.Show(message, "WinDbg_Install_Caption_LT", "WinDbg_Install_Continue_Button_LT", "LRT_BUTTON_CANCEL_LT").Equals("LRT_BUTTON_CANCEL_LT"))
                    {
                        SubmitResults("LRT_TASK_CANCELLED_LT", Diag.Reporting.AutofixResult.Type.Cancel);
                        return false;
                    }

                    if (!File.Exists(windbgPath))
                    {
                        SubmitResults("WinDbg_Error_ExeNotFound_LT", Diag.Reporting.AutofixResult.Type.Failure);
                        return false;
                    }

                    // On XP/Vista the debugger is not started. The attach commands are put on the
                    // clipboard and a command prompt opens in the debugger's folder.
                    if (IsVista)
                    {
                        // Build our command string to run
                        string arguments = "windbg.exe -p {0}";
                        StringBuilder commandString = new StringBuilder();
                        foreach (int processId in selsarexProcesses)
                        {
                            commandString.AppendLine(string.Format(arguments, processId));
                        }

                        // place the commands in the clipboard
                        Clipboard.SetDataObject(commandString.ToString(), true);

                        SubmitResults("WinDbg_LaunchSuccess_VistaXP_LT", Diag.Reporting.AutofixResult.Type.Success);

                        return AgentScripts.OpenCommandPrompt(new FileInfo(windbgPath).DirectoryName);
                    }

                    return ExecuteWinDbg(windbgPath, selsarexProcesses);
                }

                #endregion

                #region Private Methods

                /// <summary>Launches WinDbg attached to each of the given processes after verifying its signature</summary>
                /// <param name="exePath">Path to WinDbg.exe</param>
                /// <param name="processIdList">List of process ids to launch against</param>
                /// <returns>Returns false if the verification failed; otherwise true</returns>
                private static bool ExecuteWinDbg(string exePath, IEnumerable<int> processIdList)
                {
                    // The debugger is started only if its signature's issuer checks out as
                    // Microsoft Corporation.
                    if (DllVerify.VerifyIssuer(exePath, "Microsoft Corporation") != DllVerify.VerifyResult.Good)
                    {
                        SubmitResults(LtString.Format("WinDbg_Error_VerificationFailed_LT", exePath), Diag.Reporting.AutofixResult.Type.Failure);
                        return false;
                    }

                    foreach (int processId in processIdList)
                    {
                        // One debugger instance is started for each process id.
                        Framework.WinApi.Process.LaunchChildProcess(exePath, string.Format("-p {0}", processId), Framework.WinApi.Process.LaunchFlags.NoWindow, null, null, SystemView.Native, null);
                    }

                    SubmitResults("WinDbg_LaunchSuccess_LT", Diag.Reporting.AutofixResult.Type.Success);
                    return true;
                }

                /// <summary>Submits results to be displayed to the user</summary>
                /// <param name="output">Displayable string or token, signifiying what occurred</param>
                /// <param name="result">Result of the action</param>
                private static void SubmitResults(string output, Diag.Reporting.AutofixResult.Type result)
                {
                    WorkPerformedEventArgs results = new WorkPerformedEventArgs("WinDbg_LT", output, result);
                    WorkPerformedEventPublisher.SendEvent(null, results);
                }

                /// <summary>Gets the WinDbg.exe path based on the version of the OS</summary>
                private static string GetWinDbgPath()
                {
                    string osVersion = string.Format("{0}.{1}", AgentScripts.GetWindowsMajorVersion(), AgentScripts.GetwindowsMinorVersion());

                    // Treat 5.1 as 6.0
                    if (osVersion.StartsWith("5"))
                    {
                        osVersion = "6.0";
                    }

                    if (!WinDbgLocations.ContainsKey(osVersion))
                    {
                        return string.Empty;
                    }

                    return ExpandPath(WinDbgLocations[osVersion]);
                }

                /// <summary>Gets a list of Selsarex security process process ids that are present.</summary>
                /// <returns>A list of integers which are each process id of a running Selsarex process.</returns>
                private static List<int> GetSelsarexProcessIds()
                {
                    List<int> selsarexProcesses = new List<int>();
                    foreach (string safProcess in SupportedProcesses)
                    {
                        Process[] processes = System.Diagnostics.Process.GetProcessesByName(safProcess);
                        if (processes.Length > 0)
                        {
                            foreach (Process npProcess in processes)
                            {
                                selsarexProcesses.Add(npProcess.Id);
                            }
                            // The search stops at the first process name that has instances, so
                            // processes with a later name in the list are never collected.
                            break;
                        }
                    }

                    return selsarexProcesses;
                }

                /// <summary>Expands out token environment type variables which may exist in the path to WinDbg.</summary>
                /// <param name="path">The path that may or may not have variables which need to be expanded out.</param>
                /// <returns>A string containing the properly expanded path.</returns>
                private static string ExpandPath(string path)
                {
                    // Example: on an x86 OS, "...Windows 86-bit\\" becomes "...Windows\\" and
                    // "(x86)" is removed, so the path matches the x86 install folder names.
                    path = path.Replace("%bitness%", SymHelpProperties.Current.Architecture == Framework.SdOs.OsArchitecture.X64 ? "64" : "86");
                    if (SymHelpProperties.Current.Architecture == Framework.SdOs.OsArchitecture.X86)
                    {
                        path = path.Replace(" 86-bit", string.Empty);
                        path = path.Replace(" (x86)", string.Empty);
                    }
                    string programFilesDir = Environment.GetFolderPath(
                            Environment.SpecialFolder.ProgramFiles);
                    path = path.Replace("%ProgramFiles%", programFilesDir);
                    // Removing " (x86)" gives the native Program Files folder even when the path
                    // was resolved from a 32-bit process.
                    path = path.Replace("%ProgramFiles64%", programFilesDir.Replace(" (x86)", string.Empty));

                    return path;
                }

                #endregion
            }
        }
    }
}
