/*
 * Directs the FileScanner base to the system folder and the LocalService local application data
 * folders, with FNTCACHE.DAT included, System32 excluded and a *.dat mask.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace Alvovio.Diag.QuavoTiaTools.Ctu {
    internal class SystemFontCacheScanner : FileScanner {
        public SystemFontCacheScanner() {
            base.IncludeFileList = new List<string>() {
                "FNTCACHE.DAT"
            };

            base.ExcludeFolderList = new List<string> {
                "System32"
            };

            base.FileMasks = new List<string>() {
                "*.dat"
            };
        }

        protected override IEnumerable<string> GetFolders() {
            string systemRoot = Environment.ExpandEnvironmentVariables("%systemroot%");

            // All three folders are returned in this order, and none is checked for existence
            // first.
            yield return Environment.GetFolderPath(Environment.SpecialFolder.System);

            yield return Path.Combine(systemRoot, @"ServiceProfiles\LocalService\AppData\Local");
            yield return Path.Combine(systemRoot, @"ServiceProfiles\LocalService\AppData\Local\FontCache");
        }
    }
}
