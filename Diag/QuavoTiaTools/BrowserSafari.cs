using System.IO;
using System;
using System.Collections.Generic;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// Contains all of the information related to the Safari browser
    /// </summary>
    internal class BrowserSafari : BrowserGeneric
    {
        /// <summary>
        /// Constructor for Safari Cache
        /// </summary>
        public BrowserSafari()
        {
            // base
            Name = "Safari";
            OriginalCountType = PCTuneUpResultType.BrowserSafariCacheOrigCount;
            DeletedCountType = PCTuneUpResultType.BrowserSafariCacheDeletedCount;
        }

        /// <summary>
        /// This function attempts to find all the cached files in a browser.
        /// It first calls the base implementation so any standard location in the Location and Selection are added to the file list.
        /// It then spiders the standard Safari location for data.
        /// </summary>
        /// <returns>A list of locations that contain cached data</returns>
        protected override ICollection<string> GetFilesForDeletion()
        {
            // Call the base class static version to add any description file data
            ICollection<string> files = base.GetFilesForDeletion();

            // script errors can occur so we need to check we can read the cached folder before opening it.
            if (Directory.Exists(GetSafariCacheRoot()))
            {
                 //Now add our special locations
                 string cacheDb = Path.Combine(GetSafariCacheRoot(), "Cache.db");
                // Only the single Cache.db file is added; other files in the Safari root are left
                // untouched.
                if (File.Exists(cacheDb))
                    files.Add(cacheDb);
            }

            return files;
        }

        protected override IEnumerable<string> BuildCacheDirectoryList()
        {
            return new List<string>
            {
                Path.Combine(GetSafariCacheRoot(), "Webpage Previews")
            };
        }

        /// <summary>
        /// The trailing separator does not affect the Path.Combine calls made on this result.
        /// </summary>
        private string GetSafariCacheRoot()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                @"Apple Computer\Safari\");
        }
    }
}
