using System.Collections.Generic;
using System.IO;
using System;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// Browser-Google
    /// Note: Google also stores browsing data under ProgramData, but NAT is not reporting on this since it cannot clear this
    /// cache without admin rights.
    /// </summary>
    internal class BrowserGoogle : BrowserGeneric
    {
        private const string defaultText = "Default";

        /// <summary>
        /// Evaluates to "Default\{0}", a second format string that takes the subfolder name under
        /// the Default profile.
        /// </summary>
        private readonly string defaultFormatedText = string.Format("{0}\\{1}", defaultText, "{0}");
        // Leave local for all the embedded file pattern info ("Default\{1}").  Root always shouldn't change.
        private readonly string googleUserDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            @"Google\Chrome\User Data\");

        /// <summary>
        /// Constructor for Google Cache
        /// </summary>
        public BrowserGoogle()
        {
            // base
            Name = "Google Chrome";
            OriginalCountType = PCTuneUpResultType.BrowserGoogleCacheOrigCount;
            DeletedCountType = PCTuneUpResultType.BrowserGoogleCacheDeletedCount;
        }

        /// <summary>
        /// Only the Default profile is searched; other Chrome profiles are not.
        /// </summary>
        protected override ICollection<string> GetFilesForDeletion()
        {
            // Call the base class static version to add any description file data
            ICollection<string> files = base.GetFilesForDeletion();

            // script errors can occur so we need to check we can read the cached folder before opening it.
            if (!Directory.Exists(googleUserDataPath))
                return files;

            // Now add our special locations
            AddFilesToList(files, googleUserDataPath, string.Empty, @"*-journal", SearchOption.AllDirectories);

            // Google is also seeming to store content under %UserProfile%\AppData\Local\Google\Chrome\User Data\Default.
            // The data under the 'Default' directory is per user and exists due to RoamingTargets.xml having the default dirs marked as 
            // part of the roaming functionality (which backs up the data to the user's documents and settings dir).  The roaming tag applies to both XP 
            // as a Roaming attribute and to Win7 as a HomeGroup attribute taken from the RoamingTargets.xml.

            // Can't just add the directory here since the directory can't be removed without all the locked tmp files getting removed.
            AddFilesToList(files, googleUserDataPath, defaultText, @"*.tmp*", SearchOption.TopDirectoryOnly);

            // Each path below expands as, for example, "Default\Storage" under User Data.
            AddFilesToList(files, googleUserDataPath, String.Format(defaultFormatedText, "data_reduction_proxy_leveldb"),
                @"*.tmp", SearchOption.AllDirectories);

            // Storage, File System and Service Worker are searched with "*", so every file in
            // those trees is deleted, not just cache files.
            AddFilesToList(files, googleUserDataPath, String.Format(defaultFormatedText, "Storage"), "*", SearchOption.AllDirectories);

            AddFilesToList(files, googleUserDataPath, 
                String.Format(defaultFormatedText, @"File System"), "*", SearchOption.AllDirectories);

            AddFilesToList(files, googleUserDataPath,
                String.Format(defaultFormatedText, @"Service Worker"), "*", SearchOption.AllDirectories);

            return files;
        }

        protected override IEnumerable<string> BuildCacheDirectoryList()
        {
            // ShaderCache sits beside the Default profile, not inside it, so it is not run through
            // the format string.
            return new List<string>
            {
                Path.Combine(googleUserDataPath, String.Format(defaultFormatedText, "Cache")),
                Path.Combine(googleUserDataPath, String.Format(defaultFormatedText, "GPUCache")),
                Path.Combine(googleUserDataPath, String.Format(defaultFormatedText, @"Media Cache")),
                Path.Combine(googleUserDataPath, @"ShaderCache\GPUCache")
            };
        }
    }
}
