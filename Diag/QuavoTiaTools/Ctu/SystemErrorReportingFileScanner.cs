/*
 * Collects Windows Error Reporting folders for the FileScanner base. It first yields the
 * subfolders of the two per-user WER report folders, then each folder named by a listed cleanup
 * handler under the VolumeCaches registry key, together with its subfolders. Folders are produced
 * lazily, so the registry key stays open until enumeration finishes or the enumerator is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using RegKey = Alvovio.Diag.Framework.Win.RegKey;

namespace Alvovio.Diag.QuavoTiaTools.Ctu {
    internal class SystemErrorReportingFileScanner : FileScanner {
        /// <summary>
        /// Names of the VolumeCaches subkeys to read; the members are constants, so this
        /// initializer sees their values even though they are declared below.
        /// </summary>
        private static IEnumerable<string> WER_Keys = new List<string>() {
            WER_ReportingFilesKey,
            WER_ArchiveKey,
            WER_QueueKey,
            WER_SystemArchiveKey,
            WER_SystemQueueKey,
            WER_TempKey
        };

        private const string VolumeCacheKey = @"HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\VolumeCaches";

        private const string WER_ReportingFilesKey = "Windows Error Reporting Files";
        private const string WER_ArchiveKey = "Windows Error Reporting Archive Files";
        private const string WER_QueueKey = "Windows Error Reporting Queue Files";
        private const string WER_SystemArchiveKey = "Windows Error Reporting System Archive Files";
        private const string WER_SystemQueueKey = "Windows Error Reporting System Queue Files";
        private const string WER_TempKey = "Windows Error Reporting Temp Files";

        public SystemErrorReportingFileScanner() {
            base.IsDirectoryScanEnabled = true;
        }

        protected override IEnumerable<string> GetFolders() {
            // For these two paths only their nested folders are yielded, not the paths themselves.
            string[] appDataErrorReportingDirectories = GetAppDataErrorReportingDirectories();

            foreach (string path in appDataErrorReportingDirectories) {
                string[] Directories = base.DirectoryWrapper.GetDirectories(path, "*", SearchOption.AllDirectories);

                foreach (string item in Directories) {
                    yield return item;
                }
            }

            using (RegKey rk = RegKey.Open(VolumeCacheKey, SystemView.Default)) {
                foreach (string key in WER_Keys) {
                    string folder = RetrieveFolderFromKey(rk, key);

                    // Empty results from a missing subkey or Folder value are skipped, as are
                    // folders equal to an AppData path. The match is ordinal string equality, so a
                    // path differing only in case or a trailing separator still counts as new.
                    if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder) && !appDataErrorReportingDirectories.TrueForAny(x => x == folder)) {
                        string[] Directories = base.DirectoryWrapper.GetDirectories(folder, "*", SearchOption.AllDirectories);

                        foreach (string item in Directories) {
                            yield return item;
                        }

                        // Unlike the AppData paths, the registry folder itself is returned, after
                        // all its nested folders.
                        yield return folder;
                    }
                }
            }
        }

        private string[] GetAppDataErrorReportingDirectories() {
            string localAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string archiveFolder = Path.Combine(localAppDataFolder, @"Microsoft\Windows\WER\ReportArchive");
            string queueFolder = Path.Combine(localAppDataFolder, @"Microsoft\Windows\WER\ReportQueue");
            return new string[] { archiveFolder, queueFolder };
        }

        /// <summary>
        /// Returns an empty string when the subkey is absent, which GetFolders skips.
        /// </summary>
        private string RetrieveFolderFromKey(RegKey parentKey, string subKeyPath) {
            RegKey key = parentKey.OpenSubkey(subKeyPath);

            if (key != null) {
                return GetPathFromFolderValue(key);
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the Folder value and expands environment references, so %SystemRoot%\Temp becomes
        /// a full path; without that value the result is empty.
        /// </summary>
        private string GetPathFromFolderValue(RegKey key) {
            string path = string.Empty;
            RegValue regValue;

            if (key.TryGetValue("Folder", out regValue)) {
                path = Environment.ExpandEnvironmentVariables(regValue.GetValue().ToString());
            }

            return path;
        }
    }
}
