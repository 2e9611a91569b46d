/*
 * Supplies the Windows Temp folder and the current user's %temp% folder to the FileScanner base,
 * each with all its nested folders and each only when it exists. It excludes the name of the
 * folder that holds the running assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Alvovio.Diag.QuavoTiaTools.Ctu {
    internal class SystemTempFilesScanner : FileScanner {
        public SystemTempFilesScanner() {
            base.ExcludeFolderList = new List<string>() { GetCurrentDirectoryName() };
        }

        protected override IEnumerable<string> GetFolders() {
            string systemRoot = Environment.ExpandEnvironmentVariables("%systemroot%");

            string systemTemp = Path.Combine(systemRoot, "Temp");
            if (Directory.Exists(systemTemp)) {
                yield return systemTemp;
                
                string[] systemTempDirs = DirectoryWrapper.GetDirectories(systemTemp, "*.*", SearchOption.AllDirectories);
                
                foreach (string item in systemTempDirs) {
                    yield return item;
                }
            }

            string userTemp = Environment.ExpandEnvironmentVariables("%temp%");
            if (Directory.Exists(userTemp)) {
                yield return userTemp;
                
                string[] userTempDirs = DirectoryWrapper.GetDirectories(userTemp, "*.*", SearchOption.AllDirectories);
                
                foreach (string item in userTempDirs) {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Takes the last segment of the assembly's directory. For C:\Tools\Ctu the last backslash
        /// is at index 8, so Substring(9, 3) gives Ctu; with no backslash the index is -1 and the
        /// whole path is returned.
        /// </summary>
        private string GetCurrentDirectoryName() {
            FileInfo exe = new FileInfo(Assembly.GetExecutingAssembly().Location);
            string path = exe.DirectoryName;
            int index = path.LastIndexOf("\\");
            return path.Substring(index + 1, path.Length - index - 1);
        }
    }
}
