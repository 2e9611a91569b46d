using System;
using System.Collections.Generic;
using System.IO;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// Browser-Internet Explorer: the temporary Internet files of the user.
    /// </summary>
    internal class BrowserIE : BrowserGeneric
    {
        public BrowserIE()
        {
            Name = "Internet Explorer";
            // These pair this browser with its own before and after entries in PCTuneUpResultType.
            OriginalCountType = PCTuneUpResultType.BrowserIECacheOrigCount;
            DeletedCountType = PCTuneUpResultType.BrowserIECacheDeletedCount;
        }

        /// <summary>
        /// The cache root comes first, then every subdirectory beneath it at any depth. An unset or
        /// missing cache folder gives an empty list rather than an error.
        /// </summary>
        protected override IEnumerable<string> BuildCacheDirectoryList()
        {
            var directoryList = new List<string>();
            string cache = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache);
            if (!string.IsNullOrEmpty(cache) && Directory.Exists(cache))
            {
                directoryList.Add(cache);
                directoryList.AddRange(DirectoryWrapper.GetDirectories(cache, "*", SearchOption.AllDirectories));
            }
            return directoryList;
        }
    }

    /// <summary>
    /// The counts a browser reports about its cache, before and after a flush.
    /// </summary>
    internal enum PCTuneUpResultType
    {
        BrowserIECacheOrigCount,
        BrowserIECacheDeletedCount,
        BrowserEdgeCacheOrigCount,
        BrowserEdgeCacheDeletedCount,
        BrowserGoogleCacheOrigCount,
        BrowserGoogleCacheDeletedCount,
        BrowserFirefoxCacheOrigCount,
        BrowserFirefoxCacheDeletedCount,
        BrowserSafariCacheOrigCount,
        BrowserSafariCacheDeletedCount,
        BrowserOperaCacheOrigCount,
        BrowserOperaCacheDeletedCount
    }
}
