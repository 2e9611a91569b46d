using System.Collections.Generic;
using System.IO;
using System;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// Browser-Firefox
    /// </summary>
    internal class BrowserFirefox : BrowserGeneric
    {
        /// <summary>
        /// Constructor for Firefox Cache
        /// </summary>
        public BrowserFirefox()
        {
            // base
            Name = "Firefox";
            OriginalCountType = PCTuneUpResultType.BrowserFirefoxCacheOrigCount;
            DeletedCountType = PCTuneUpResultType.BrowserFirefoxCacheDeletedCount;
        }

        /// <summary>
        /// This function attempts to find all the cached files in a browser.
        /// It first calls the base implementation so any standard location in the Location and Selection are added to the file list.
        /// It then spiders the standard Firefox location for data.
        /// </summary>
        /// <returns>A list of locations that contain cached data</returns>
        protected override ICollection<string> GetFilesForDeletion()
        {
            // Call the base class static version to add any description file data
            ICollection<string> files = base.GetFilesForDeletion();

            // Now add our special locations
            var cacheParentDirs = GetFirefoxCacheRootDirectories(Environment.SpecialFolder.ApplicationData);

            // Every profile folder whose name contains ".default" is scanned, so a machine with
            // several profiles contributes files from each.
            foreach (var firefoxCacheParentDir in cacheParentDirs)
            {
                // SQLite shared-memory and write-ahead-log side files are searched for under the
                // roaming profile, not the local one.
                AddFilesToList(files, firefoxCacheParentDir, string.Empty, @"*.sqlite-shm", SearchOption.AllDirectories);
                AddFilesToList(files, firefoxCacheParentDir, string.Empty, @"*.sqlite-wal", SearchOption.AllDirectories);
            }

            return files;
        }

        protected override IEnumerable<string> BuildCacheDirectoryList()
        {
            var directoryList = new List<string>();

            // Cache directories live under the local profile copy, while the side files above come
            // from the roaming copy.
            var cacheParentDirs = GetFirefoxCacheRootDirectories(Environment.SpecialFolder.LocalApplicationData);

            foreach (var firefoxCacheParentDir in cacheParentDirs)
            {
                // cache2\entries is also listed under cache2, and files are listed per directory
                // with no duplicate check, so the counts depend on how
                // DirectoryWrapper.GetFiles(folder) searches.
                directoryList.AddRange(new List<string>
                {
                    Path.Combine(firefoxCacheParentDir, "cache2"),
                    Path.Combine(firefoxCacheParentDir, @"cache2\entries"),
                    Path.Combine(firefoxCacheParentDir, @"jumpListCache"),
                    Path.Combine(firefoxCacheParentDir, "OfflineCache"),
                    Path.Combine(firefoxCacheParentDir, @"safeBrowsing")
                });
            }

            return directoryList;
        }

        
        private IEnumerable<string> GetFirefoxCacheRootDirectories(Environment.SpecialFolder specialFolder)
        {
            // Find the data location in Firefox
            String firefoxCacheRoot = Path.Combine(Environment.GetFolderPath(specialFolder), @"Mozilla\Firefox\Profiles");

            // Can crash FW code if directory doesnt exist.
            if (Directory.Exists(firefoxCacheRoot))
            {
                // Only direct children of Profiles are matched, so profiles nested deeper are not
                // found.
                return DirectoryWrapper.GetDirectories(firefoxCacheRoot, "*.default*",
                    SearchOption.TopDirectoryOnly);
            }
            else
            {
                // An empty list lets callers loop without a null check when Firefox has no profile
                // folder.
                return new List<string>(); 
            }
        }
    }
}
