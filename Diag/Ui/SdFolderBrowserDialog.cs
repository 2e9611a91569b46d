/*
 * Wraps the folder browser dialog and keeps, in a static field shared by all callers, the last
 * folder the user confirmed. A later call without an initial path then starts from that folder.
 */
using System.Windows.Forms;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui
{
    public class SdFolderBrowserDialog
    {
        private static string MostRecentFolder;

        /// <summary>
        /// Shows a folder browser dialog window.
        /// </summary>
        /// <returns>string: folder path</returns>
        public static string ShowDialog()
        {
            return ShowDialog(string.Empty);
        }

        public static string ShowDialog(string description, string initial_path = null)
        {
            using (var folderBrowserDialog = new FolderBrowserDialog()) {
                if (!string.IsNullOrEmpty(description)) {
                    folderBrowserDialog.Description = description;
                }
                if (! string.IsNullOrEmpty(initial_path)) {
                    // An explicit initial path takes precedence over the remembered folder.
                    folderBrowserDialog.SelectedPath = SdFile.GetDeepestExistingDirectory(initial_path);
                } else {
                    folderBrowserDialog.SelectedPath = MostRecentFolder;
                }
                folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.Desktop;
                // Only an OK result updates the remembered folder. A cancel returns an empty
                // string rather than null, so callers should test for empty.
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK) {
                    MostRecentFolder = folderBrowserDialog.SelectedPath;
                    return folderBrowserDialog.SelectedPath;
                } else {
                    return string.Empty;
                }
            }
        }
    }
}
