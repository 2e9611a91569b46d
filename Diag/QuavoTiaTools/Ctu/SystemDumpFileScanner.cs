/*
 * Points the FileScanner base at Windows crash dump locations, with a *.dmp mask, MEMORY.DMP
 * included and the expanded system root excluded.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alvovio.Diag.QuavoTiaTools.Ctu {
    internal class SystemDumpFileScanner : FileScanner {
        public SystemDumpFileScanner() {
            base.FileMasks = new List<string>() {
                "*.dmp"
            };

            base.IncludeFileList = new List<string>() {
                "MEMORY.DMP"
            };

            base.ExcludeFolderList = new List<string>() {
                Environment.ExpandEnvironmentVariables("%systemroot%")
            };
        }

        protected override IEnumerable<string> GetFolders() {
            string systemRoot = Environment.ExpandEnvironmentVariables("%systemroot%");

            string liveKernel = Path.Combine(systemRoot, "LiveKernelReports");
            yield return systemRoot;
            
            yield return liveKernel;
            
            // This lookup runs only when enumeration reaches it, after the system root and
            // LiveKernelReports have been returned. Every folder nested under LiveKernelReports
            // follows, then the per-user CrashDumps folder, and none of these paths is checked for
            // existence here.
            string[] LiveKernelSubDir = DirectoryWrapper.GetDirectories(liveKernel, "*", SearchOption.AllDirectories);
            
            foreach (string item in LiveKernelSubDir) {
                yield return item;
            }

            yield return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CrashDumps");
        }
    }
}
