/*
 * Gives the FileScanner base two file masks, .db and .tmp, and two folders to search: the Explorer
 * folder under the user's local application data and its ThumbCacheToDelete subfolder.
 */
using System.Collections.Generic;
using System.IO;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    internal class SystemThumbnailCacheScanner : FileScanner
    {
        private readonly string microsoftWindowsExplorer =
            Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                "Microsoft\\Windows\\Explorer");

        public SystemThumbnailCacheScanner()
        {
            FileMasks = new List<string>
            {
                "*.db",
                "*.tmp"
            };
        }

        protected override IEnumerable<string> GetFolders()
        {
            yield return microsoftWindowsExplorer;
            // The subfolder is yielded without an existence check, so it is returned even when it
            // does not exist.
            yield return Path.Combine(microsoftWindowsExplorer, "ThumbCacheToDelete");
        }
    }
}
