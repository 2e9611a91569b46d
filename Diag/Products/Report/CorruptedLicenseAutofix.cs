/*
 * Resets licensing by scheduling the contents of the license folders for deletion at the next
 * reboot. RHC_CorruptedLicenseAutofixData finds the folders under the storage path mapped for
 * Selsarex_CLMSTORAGE. RHC_CorruptedLicenseAutofix.DoFix works through that list: for each folder
 * it grants the current user full control through the signed system icacls.exe, then queues every
 * file and subfolder with MoveFileEx. Folders that are missing or fail a step collect in
 * ReportBadPaths, and any entry there turns the result into an error that lists them. FixData must
 * be assigned before DoFix, and its LicenseDirectory is looked up on first use if still null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Alvovio.Help;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Os;
using Alvovio.Diag.Api;
using Alvovio.Diag.Products;
using Alvovio.Diag.Utils;
using Alvovio.Diag.Framework.WinApi;
using Path = System.IO.Path;
using Process = Alvovio.Diag.Framework.WinApi.Process;

namespace Alvovio.Diag.Products.Report
{
    public class RHC_CorruptedLicenseAutofixData : DbVarClass<RHC_CorruptedLicenseAutofixData>
    {
        protected override string Dll { get { return "Selsarex.dll"; } }

        public List<string> LicenseDirectory { get; set; }
        public string LicFolder82 = "00000082";
        public string LicFolder83 = "00000083";
        public string LicFolder6B50 = "{350C635D-E6F4-486C-A631-A85A2B9A6B50}";
        public string SelsarexProgDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Selsarex");
        public void SetLicDir(Db db)
        {
            LicenseDirectory = GetLicDir(FsRegMap.GetPath(db, "Selsarex_CLMSTORAGE"));
        }
        /// <summary>
        /// Returns at most two folders: 00000082, or 00000083 only when 00000082 is absent, plus
        /// the GUID folder. For example, with only 00000083 and the GUID folder present under D,
        /// the result is D\00000083 followed by D\{GUID folder}. With none present the result is
        /// empty.
        /// </summary>
        private List<string> GetLicDir(string dirpath)
        {
            List<string> cliResults = new List<string>();
            // An empty or missing storage path from the map falls back to the Selsarex folder
            // under CommonApplicationData.
            if (string.IsNullOrEmpty(dirpath))
            {
                dirpath = SelsarexProgDataFolder;
            }
            var licFolderPath = Path.Combine(dirpath, LicFolder82);
            if (!Directory.Exists(licFolderPath))
            {
                licFolderPath = Path.Combine(dirpath, LicFolder83);
                if (Directory.Exists(licFolderPath))
                {
                    cliResults.Add(licFolderPath);
                }
            }
            else
            {
                cliResults.Add(licFolderPath);
            }

            if (Directory.Exists(Path.Combine(dirpath, LicFolder6B50)))
            {
                cliResults.Add(Path.Combine(dirpath, LicFolder6B50));
            }

            return cliResults;
        }
    }
    public class RHC_CorruptedLicenseAutofix
    {
        /// <summary>
        /// Entries persist for the life of the instance. StartFix compares the count to zero after
        /// its loop.
        /// </summary>
        private List<string> ReportBadPaths = new List<string>();
        public RHC_CorruptedLicenseAutofixData FixData { get; set; }
        /// <summary>
        /// When true, errors show message boxes and a confirmation prompt appears before success is
        /// reported.
        /// </summary>
        public bool IsCreatedFromToolsMenu { get; private set; } = false;

        public RHC_CorruptedLicenseAutofix(bool createdFromToolsMenu = false)
        {
            IsCreatedFromToolsMenu = createdFromToolsMenu;
        }

        /// <summary>
        /// Returns Error with the bad paths when StartFix fails. Otherwise, when created from the
        /// tools menu, it asks the user and returns Canceled on Cancel or on a closed dialog
        /// (null). In all remaining cases it returns SucceededReboot listing the license folders.
        /// </summary>
        public AutofixResult DoFix()
        {
            if (!StartFix())
            {
                return new AutofixResult().Error(LtString.Format("AgentTool_LicensingReset_Error_LT", GetListItems(ReportBadPaths)));
            }
            else
            {
                if (IsCreatedFromToolsMenu)
                {
                    var UserResult = LtMessageBox.Show(SdRptTbl.StatusType.WARNING, "RebootWarningPrompt_LT", "CorruptedLicenseAutofixWarningPrompt_LT", "OK_LT", "Cancel_LT");
                    if (UserResult == null || UserResult.Equals("Cancel_LT"))
                    {
                        return new AutofixResult().Canceled("AgentTool_User_Cancelled_LT");
                    }
                }

                return new AutofixResult().SucceededReboot(true, LtString.Format("AgentTool_LicensingReset_Success_LT", GetListItems(FixData.LicenseDirectory)));
            }
        }

        /// <summary>
        /// These are bit values that combine with |, and they match the dwFlags values MoveFileEx
        /// accepts. Only DelayUntilReboot is used here.
        /// </summary>
        [Flags]
        internal enum MoveFileFlags
        {
            None = 0,
            ReplaceExisting = 1,
            CopyAllowed = 2,
            DelayUntilReboot = 4,
            WriteThrough = 8,
            CreateHardlink = 16,
            FailIfNotTrackable = 32,
        }

        internal static class NativeMethods
        {
            /// <summary>
            /// SetLastError lets Marshal.GetLastWin32Error read the failure code after a false
            /// return.
            /// </summary>
            [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
            public static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, MoveFileFlags dwFlags);
        }

        /// <summary>
        /// Returns false when no license folder exists or when any folder failed in
        /// MarkLicenseDataForDeletionOnReboot. A database is opened only when the folder list has
        /// not been loaded yet.
        /// </summary>
        private bool StartFix()
        {
            if (FixData.LicenseDirectory == null)
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    FixData.SetLicDir(db);
                }
            }

            // When no folder is found, the report lists the default locations under the Selsarex
            // folder, not the configured storage path.
            if (FixData.LicenseDirectory.Count == 0)
            {
                ReportBadPaths.Add(Path.Combine(FixData.SelsarexProgDataFolder, FixData.LicFolder82));
                ReportBadPaths.Add(Path.Combine(FixData.SelsarexProgDataFolder, FixData.LicFolder83));
                ReportBadPaths.Add(Path.Combine(FixData.SelsarexProgDataFolder, FixData.LicFolder6B50));
                return false;
            }
            else
            {
                // Every folder is attempted even after an earlier one fails, and the result is
                // read only after the loop.
                foreach (string path in FixData.LicenseDirectory)
                {
                    MarkLicenseDataForDeletionOnReboot(path);
                }
                return ReportBadPaths.Count == 0;
            }
        }

        /// <summary>
        /// A missing folder or a false first ACL call only adds the path to ReportBadPaths. A false
        /// second call, or an exception while queuing, also sends a telemetry ping. When the
        /// instance came from the tools menu, those two cases additionally show an error dialog and
        /// log a failure entry.
        /// </summary>
        private void MarkLicenseDataForDeletionOnReboot(string path)
        {
            if (Directory.Exists(path))
            {
                if (SetFolderAclForCurrentUser(path))
                {
                    if (SetFolderAclForCurrentUser(path))
                    {
                        try
                        {
                            //Delete all files in the license folder on reboot
                            foreach (var item in Directory.GetFiles(path, "*.*", SearchOption.AllDirectories))
                            {
                                // A null new name with DelayUntilReboot registers the file for
                                // deletion at the next restart instead of deleting it now.
                                NativeMethods.MoveFileEx(item, null, MoveFileFlags.DelayUntilReboot);
                            }
                            //Delete all dirs in the license folder on reboot
                            foreach (var item in Directory.GetDirectories(path, "*", SearchOption.AllDirectories))
                            {
                                // Files are queued before folders, so when the pending deletions
                                // run in order, a folder's files go before the folder. The top
                                // license folder is not queued, only its contents.
                                NativeMethods.MoveFileEx(item, null, MoveFileFlags.DelayUntilReboot);
                            }
                        }
                        catch
                        {
                            if (IsCreatedFromToolsMenu)
                            {
                                ReportError("CorruptedLicenseAutofixNoPerms_LT");
                            }
                            ReportBadPaths.Add(path);
                            SelsarexTelemetry.SendErrorPing(LtStringEx.Translate("CorruptedLicenseAutofixNoPerms_LT"));
                        }
                    }
                    else
                    {
                        if (IsCreatedFromToolsMenu)
                        {
                            ReportError("CorruptedLicenseAutofixNoPerms_LT");
                        }
                        ReportBadPaths.Add(path);
                        SelsarexTelemetry.SendErrorPing(LtStringEx.Translate("CorruptedLicenseAutofixNoPerms_LT"));
                    }
                }
                else
                {
                    ReportBadPaths.Add(path);
                }
            }
            else
            {
                ReportBadPaths.Add(path);
            }
        }

        /// <summary>
        /// Shows an error dialog with the message formatted against the license list, then writes a
        /// failure entry to the command log. Because this opens a database, App.Current.Sdb must be
        /// set.
        /// </summary>
        private void ReportError(string messageId)
        {
            LtMessageBox.Show(SdRptTbl.StatusType.ERROR, LtString.Format(messageId, FixData.LicenseDirectory), string.Empty, "OK_LT");
            using (Db db = App.Current.Sdb.OpenDb())
            {
                new SdCmdLog(new ObjectName(), SdCmdLogTbl.EntryType.failure, string.Format(LtStringEx.Translate(messageId), string.Empty, FixData.LicenseDirectory))
                    .Write(db);
            }
        }

        /// <summary>
        /// Returns true once icacls.exe from the System folder passes the signature check and has
        /// been launched. A missing folder, an unsigned binary or any exception returns false.
        /// </summary>
        private static bool SetFolderAclForCurrentUser(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return false;
            }

            try
            {
                // Grants the current user full control over the folder and all files inside it.
                var icaclsArgStr = string.Format("\"{0}\" /t /grant \"{1}\":F", folder, Environment.UserName);
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "icacls.exe");

                if (VerifySig.CheckFile(path, SystemView.System) == SigStatusType.SIGTYPE_SIGNED)
                {
                    Process.LaunchChildProcess(path, icaclsArgStr, Process.LaunchFlags.NoDisplay, null);
                    return true;
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Starts with a line break and puts each path on its own line, so [A, B] gives a newline,
        /// A, a newline, B and a newline. An empty list gives a single line break.
        /// </summary>
        private string GetListItems(List<string> Paths)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine();
            foreach (var path in Paths)
            {
                builder.AppendLine(path);
            }
            return builder.ToString();
        }
    }
}
