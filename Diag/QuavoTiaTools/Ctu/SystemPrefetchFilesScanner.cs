/*
 * Returns the Windows Prefetch folder and then every folder nested under it, or nothing at all
 * when Prefetch does not exist; it sets none of the FileScanner lists.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alvovio.Diag.QuavoTiaTools.Ctu {
    internal class SystemPrefetchFilesScanner : FileScanner {
        protected override IEnumerable<string> GetFolders() {
            string systemRoot = Environment.ExpandEnvironmentVariables("%systemroot%");
            string prefetchPath = Path.Combine(systemRoot, "Prefetch");

            if (!Directory.Exists(prefetchPath)) {
                yield break;
            }

            yield return prefetchPath;
            
            string[] prefetchDirs = DirectoryWrapper.GetDirectories(prefetchPath, "*.*", SearchOption.AllDirectories);
            
            foreach (string item in prefetchDirs) {
                yield return item;
            }
        }
    }
}
