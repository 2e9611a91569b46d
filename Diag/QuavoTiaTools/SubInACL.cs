/*
 * Manages an external permission-reset tool. DownloadAndInstall fetches an MSI package and
 * installs it through msiexec, and Uninstall removes it using the package copy kept in the private
 * temp folder. CreateCommandFile writes a batch file of grant commands. Installation is detected
 * only by the executable existing under the Program Files install folder. Each public method
 * reports its outcome as a work-performed event and also returns a bool, and the grant lines are
 * built once, when the class is first used, from localized account names.
 */
using System;
using System.IO;
using System.Security.Principal;

using Alvovio.Diag.Products;
using Alvovio.Diag.Products.Events;
using Alvovio.Diag.Framework;

namespace Alvovio
{
    namespace Diag
    {
        namespace QuavoTiaTools
        {
            /// <summary>Defines a class that can download, install, and use SubInACL.exe to reset registry permissions.</summary>
            internal static class SubInACL
            {
                #region Definitions

                /// <summary>Gets a value indicating whether or not SubInACL.exe is already installed.</summary>
                static public bool IsInstalled
                {
                    get
                    {
                        // The file is checked on disk at every read, so the result also reflects
                        // installs or removals made outside this class.
                        return File.Exists(Path.Combine(GetInstallPath(), ExeName));
                    }
                }

                #endregion

                #region Public methods

                /// <summary>
                /// Downloads and installs SubInACL.exe.
                /// </summary>
                public static bool DownloadAndInstall()
                {
                    // An existing install is reported as a failure with a not-needed message and
                    // returns false, so false does not always mean the tool is missing.
                    if (IsInstalled)
                    {
                        WorkPerformedEventPublisher.SendEvent(null,
                            new WorkPerformedEventArgs("SubInACL_Install_LT", "SubInACL_Install_Not_Needed_LT", Reporting.AutofixResult.Type.Failure));

                        return false;
                    }

                    DownloadAndExecute downloadSubInAcl = new DownloadAndExecute(
                        "SubInAcl_Name_LT",
                        Alvovio.Help.Settings.ApplicationSettings.Get("SubInAclUrl", "https://download.microsoft.com/download/1/7/d/17d82b72-bc6a-4dc8-bfaa-98b37b22b367/subinacl.msi"),
                        "SubInACL.msi",
                        null,
                        false,
                        false,
                        true);

                    // Automatic execution is turned off, so the package is installed by the
                    // msiexec call below instead.
                    downloadSubInAcl.ExecuteAfterDownload = false;
                    downloadSubInAcl.Download();


                    // The package path is quoted so paths with spaces survive, and unlike the
                    // removal no /quiet switch is given.
                    ProcessWrapper process = new ProcessWrapper(
                        AgentScripts.ExpandProgramPath(@"%System%\msiexec.exe"),
                        string.Format("/i \"{0}\"", downloadSubInAcl.DestinationFile)
                        );

                    process.Run();

                    // The event follows msiexec's exit code. The return value is re-read from
                    // IsInstalled after the run, so it depends only on whether the executable now
                    // exists.
                    if (process.ExitCode == 0)
                    {
                        WorkPerformedEventPublisher.SendEvent(null,
                            new WorkPerformedEventArgs("SubInACL_Install_LT", "SubInACL_Install_Success_LT", Reporting.AutofixResult.Type.Success));
                    }
                    else
                    {
                        WorkPerformedEventPublisher.SendEvent(null,
                            new WorkPerformedEventArgs("SubInACL_Install_LT", "SubInACL_Install_Failure_LT", Reporting.AutofixResult.Type.Failure));
                    }

                    return IsInstalled;
                }

                /// <summary>
                /// Uninstalls SubInACL.exe
                /// </summary>
                public static bool Uninstall()
                {
                    // Calling this when nothing is installed reports a failure and returns false,
                    // as DownloadAndInstall does for the opposite case.
                    if (!IsInstalled)
                    {
                        WorkPerformedEventPublisher.SendEvent(null,
                            new WorkPerformedEventArgs("SubInACL_Remove_LT", "SubInACL_Remove_Not_Needed_LT", Reporting.AutofixResult.Type.Failure));

                        return false;
                    }

                    // We can only uninstall the msi we downloaded previously
                    string msi = Path.Combine(App.Current.PrivateTempDir, "SubInACL.msi");

                    // Removal works only from the package under the private temp folder with this
                    // file name. A tool installed any other way gets the no-MSI message.
                    if (!File.Exists(msi))
                    {
                        WorkPerformedEventPublisher.SendEvent(null,
                            new WorkPerformedEventArgs("SubInACL_Remove_LT", "SubInACL_Remove_No_MSI_LT", Reporting.AutofixResult.Type.Failure));

                        return false;
                    }

                    // /quiet runs the removal without user interface.
                    ProcessWrapper process = new ProcessWrapper(
                        AgentScripts.ExpandProgramPath(@"%System%\msiexec.exe"),
                        string.Format("/uninstall \"{0}\" /quiet", msi)
                        );

                    process.Run();

                    if (process.ExitCode == 0)
                    {
                        WorkPerformedEventPublisher.SendEvent(null,
                            new WorkPerformedEventArgs("SubInACL_Remove_LT", "SubInACL_Remove_Success_LT", Reporting.AutofixResult.Type.Success));
                    }
                    else
                    {
                        WorkPerformedEventPublisher.SendEvent(null,
                          new WorkPerformedEventArgs("SubInACL_Remove_LT", "SubInACL_Remove_Failure_LT", Reporting.AutofixResult.Type.Failure));
                    }

                    // Success is judged by the executable being gone afterwards, not by the exit
                    // code.
                    return !IsInstalled;
                }

                /// <summary>
                /// Creates a command file to fix the allowed registry permissions.
                /// </summary>
                public static bool CreateCommandFile()
                {
                    // The batch file is overwritten on each call and is only written here, never
                    // run.
                    string resetCmdPath = Path.Combine(App.Current.PrivateTempDir, "reset.cmd");
                    try
                    {
                        // If any write throws, the catch reports the exception message and returns
                        // false, and the file may be left partly written.
                        using (StreamWriter writer = File.CreateText(resetCmdPath))
                        {
                            // On Windows 7 and later the batch switches the console to code page
                            // 65001. That lets cmd read the UTF-8 text from File.CreateText
                            // correctly, including localized account names.
                            if (IsWin7OrLater())
                            {
                                writer.WriteLine("@echo off");
                                writer.WriteLine("chcp 65001");
                            }
                            // cd /d also switches the drive, so the grant lines that follow can
                            // call the tool by bare name from its install folder.
                            writer.WriteLine(string.Format(@"cd /d ""{0}""", GetInstallPath()));
                            // The three registry hives are granted first, then the system drive
                            // and the Windows folder.
                            writer.WriteLine(GrantLocalMachine);
                            writer.WriteLine(GrantCurrentUser);
                            writer.WriteLine(GrantClassesRoot);
                            writer.WriteLine(GrantSystemDrive);
                            writer.WriteLine(GrantWinDir);
                        }
                        WorkPerformedEventPublisher.SendEvent(null,
                            new WorkPerformedEventArgs("SubInACL_Create_File_LT",
                                LtString.Format("SubInACL_Create_File_Success_LT", resetCmdPath), Reporting.AutofixResult.Type.Success));
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        WorkPerformedEventPublisher.SendEvent(null,
                            new WorkPerformedEventArgs("SubInACL_Create_File_LT",
                                LtString.Format("SubInACL_Create_File_Failure_LT", ex.Message), Reporting.AutofixResult.Type.Failure));

                        LoggingHelper.LogNATEntry(ex.Message, Tables.SdCmdLogTbl.EntryType.Error);
                        return false;
                    }
                }
                #endregion

                #region Helper methods

                /// <summary>
                /// Returns the directory in which SubInACL.exe is installed.
                /// </summary>
                /// <returns>SubInACL.exe's install directory</returns>
                private static string GetInstallPath()
                {
                    // Joins the ProgramFiles special folder with BaseInstallPath. In a 32-bit
                    // process on 64-bit Windows, ProgramFiles resolves to the x86 folder.
                    return Path.Combine(System.Environment.GetFolderPath(
                            System.Environment.SpecialFolder.ProgramFiles), BaseInstallPath);
                }

                /// <summary>
                /// Returns localized administrator group name.
                /// </summary>
                /// <returns>Local administrator group's name</returns>
                private static string GetLocalizedAdminGroupName()
                {
                    // The well-known SID is translated so the name matches the system language.
                    // Translate returns a qualified name such as "BUILTIN\Administrators", and
                    // DirectoryInfo.Name keeps the part after the last backslash,
                    // "Administrators". The literal applies only when the translated name is
                    // empty.
                    SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                    string name = sid.Translate(typeof(NTAccount)).Value;

                    return string.IsNullOrEmpty(name) ? "administrators" : new System.IO.DirectoryInfo(name).Name;
                }

                /// <summary>
                /// Returns localized system account name.
                /// </summary>
                /// <returns> Local System account name</returns>
                private static string GetLocalizedSystemName()
                {
                    // Same approach for the local system account: "NT AUTHORITY\SYSTEM" becomes
                    // "SYSTEM".
                    SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
                    string name = sid.Translate(typeof(NTAccount)).Value;

                    return string.IsNullOrEmpty(name) ? "system" : new System.IO.DirectoryInfo(name).Name;
                }

                /// <summary>
                /// Verify if operating system is Windows 7 or above
                /// </summary>
                /// <returns>True if the operating system is Windows 7 or later; otherwise false</returns>
                private static bool IsWin7OrLater()
                {
                    // Version 6.1 and higher pass: 10.0 passes the first test, 6.1 the second, and
                    // 6.0 fails both.
                    return (System.Environment.OSVersion.Version.Major > 6 ||
                            (System.Environment.OSVersion.Version.Major == 6 &&
                            System.Environment.OSVersion.Version.Minor >= 1));
                }
                #endregion

                #region Private Variables

                /// <summary>
                /// Static fields are initialized in textual order, so the two localized names must
                /// stay above the Grant strings that format them, or those strings would be built
                /// with null names. Both translations run once, when the class is first used. An
                /// exception there surfaces as a type initialization failure.
                /// </summary>
                private static string ExeName = "subinacl.exe";
                private static string LocalizedAdminGrpName = GetLocalizedAdminGroupName();
                private static string LocalizedSystemUsrName = GetLocalizedSystemName();

                private static string GrantLocalMachine = String.Format(
                    "subinacl /subkeyreg HKEY_LOCAL_MACHINE /grant={0}=f /grant={1}=f",
                    LocalizedAdminGrpName,
                    LocalizedSystemUsrName);

                private static string GrantCurrentUser = String.Format(
                    "subinacl /subkeyreg HKEY_CURRENT_USER /grant={0}=f /grant={1}=f",
                    LocalizedAdminGrpName,
                    LocalizedSystemUsrName);

                private static string GrantClassesRoot = String.Format(
                    "subinacl /subkeyreg HKEY_CLASSES_ROOT /grant={0}=f /grant={1}=f",
                    LocalizedAdminGrpName,
                    LocalizedSystemUsrName);

                private static string GrantSystemDrive = String.Format(
                    @"subinacl /subdirectories %SystemDrive%\ /grant={0}=f /grant={1}=f",
                    LocalizedAdminGrpName,
                    LocalizedSystemUsrName);

                private static string GrantWinDir = String.Format(
                    @"subinacl /subdirectories %windir%. /grant={0}=f /grant={1}=f",
                    LocalizedAdminGrpName,
                    LocalizedSystemUsrName);

                /// <summary>
                /// Read only when GetInstallPath runs, after all initializers are done, so its
                /// place at the end is harmless.
                /// </summary>
                private static string BaseInstallPath = @"Windows Resource Kits\Tools";
                #endregion Private Variables
            }
        }
    }
}
