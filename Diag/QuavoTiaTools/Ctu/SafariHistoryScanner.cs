/*
 * Lists candidate Safari data folders for the FileScanner base, after naming three plist files to
 * include and the Safari folder name to exclude. Folders are produced lazily as the caller
 * enumerates.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alvovio.Diag.QuavoTiaTools.Ctu {
    internal class SafariHistoryScanner : FileScanner {
        public SafariHistoryScanner() {
            base.IncludeFileList = new List<string>() {
                "History.plist",
                "LastSession.plist",
                "TopSites.plist"
            };

            base.ExcludeFolderList = new List<string> {
                "Safari"
            };
        }

        protected override IEnumerable<string> GetFolders() {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Apple Computer\Safari");

            if (Directory.Exists(path)) {
                yield return path;
            }

            // The same variable is reused for the local application data copy. When that folder is
            // missing the iterator ends; otherwise its History and Webpage Previews subfolders are
            // returned without checking that they exist.
            path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Apple Computer\Safari");

            if (!Directory.Exists(path)) {
                yield break;
            }

            yield return Path.Combine(path, "History");
            yield return Path.Combine(path, "Webpage Previews");
        }
    }
}
