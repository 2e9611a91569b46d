using System;
using System.Collections.Generic;
using System.IO;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// Representation of MS Edge browser.
    /// </summary>
    internal class BrowserEdge : BrowserGeneric
    {
        /// <summary>
        /// Relative to the local application data folder; the package family name is fixed, so the
        /// path is built once per instance.
        /// </summary>
        private const string edgeCacheRoot = @"Packages\Microsoft.MicrosoftEdge_8wekyb3d8bbwe\AC";

        // Leave local because edge puts its data under a specific AC folder and for the hardcoded 
        // names used in the BuildCacheDirectoryList logic.  The root folder path should never change.
        private readonly string edgeCacheRootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), edgeCacheRoot);

        /// <summary>
        /// Constructor for EdgeCache
        /// </summary>
        public BrowserEdge()
        {
            // base 
            Name = "Microsoft Edge";
            OriginalCountType = PCTuneUpResultType.BrowserEdgeCacheOrigCount;
            DeletedCountType = PCTuneUpResultType.BrowserEdgeCacheDeletedCount;
        }

        /// <summary>
        /// This function attempts to find all the cached files in a browser.
        /// It first calls the base implementation so any standard location in the Location and Selection
        /// are added to the file list.  It then spiders the standard Edge location for data.
        /// </summary>
        /// <returns>A list of locations that contain cached data</returns>
        protected override ICollection<string> GetFilesForDeletion()
        {
            // Call the base class static version to add any description file data
            ICollection<string> files = base.GetFilesForDeletion();

            // script errors can occur so we need to check we can read the cached folder before opening it.
            if (Directory.Exists(edgeCacheRootPath))
            { 
                //Then add our special locations
                AddFilesToList(files, edgeCacheRootPath, @"Temp", "*.tmp", SearchOption.AllDirectories);
            }

            // Base results come first, so the same file can appear twice if a Temp file also sits
            // under a cache directory.
            return files;
        }

        protected override IEnumerable<string> BuildCacheDirectoryList()
        {
            List<string> directoryList = new List<string>();

            // When the Edge package folder is absent, an empty list is returned and no directory
            // walk happens.
            if (Directory.Exists(edgeCacheRootPath))
            {
                //*Cache covers both Cache and INetCache dirs
                foreach (var cacheDir in DirectoryWrapper.GetDirectories(edgeCacheRootPath, "*Cache",
                    SearchOption.AllDirectories))
                {
                    // The "*Cache" pattern also matches names like "AppCache" or "WebCache", so
                    // only folders named exactly Cache or INetCache are kept here.
                    if (cacheDir.EndsWith(@"\Cache") || cacheDir.EndsWith(@"\INetCache"))
                    {
                        // get all of the subdirs
                        directoryList.AddRange(DirectoryWrapper.GetDirectories(cacheDir, "*", SearchOption.AllDirectories));
                        directoryList.Add(cacheDir);
                    }
                }

                // AppCache folders are collected in a second pass, because the check above drops
                // them.
                foreach (var cacheDir in DirectoryWrapper.GetDirectories(edgeCacheRootPath, "*AppCache", SearchOption.AllDirectories))
                {
                    // get all of the subdirs
                    directoryList.AddRange(DirectoryWrapper.GetDirectories(cacheDir, "*", SearchOption.AllDirectories));
                    directoryList.Add(cacheDir);
                }
            }

            return directoryList;
        }
    }
}
