using System.Collections.Generic;
using System.IO;
using System;


namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// Browser-Opera
    /// </summary>
    internal class BrowserOpera : BrowserGeneric
    {
        /// <summary>
        /// Constructor for Opera Cache
        /// </summary>
        public BrowserOpera()
        {
            // base
            Name = "Opera";
            OriginalCountType = PCTuneUpResultType.BrowserOperaCacheOrigCount;
            DeletedCountType = PCTuneUpResultType.BrowserOperaCacheDeletedCount;
        }

        /// <summary>
        /// This function attempts to find all the cached files in a browser.
        /// It first calls the base implementation so any standard location in the Location and Selection are added to the file list.
        /// It then spiders the standard Opera location for data.
        /// </summary>
        /// <returns>A list of locations that contain cached data</returns>
        protected override ICollection<string> GetFilesForDeletion()
        {
            // Call the base class static version to add any description file data
            ICollection<string> files = base.GetFilesForDeletion();

            // script errors can occur so we need to check we can read the cached folder before opening it.
            string operaCacheRoot = GetOperaCacheRoot(Environment.SpecialFolder.ApplicationData);
            // The existence check looks only at the roaming root; the local root is checked per
            // folder by the base class.
            if (!Directory.Exists(operaCacheRoot))
            { 
                return files;
            }

            //Now add our special locations
            AddFilesToList(files, operaCacheRoot, string.Empty, @"*-journal*", SearchOption.AllDirectories);
            // Both calls use the default AllDirectories option, so every file under each subfolder
            // is removed.
            AddFilesToList(files, operaCacheRoot, "Service Worker", "*");
            AddFilesToList(files, operaCacheRoot, @"File System", "*");

            return files;
        }

        protected override IEnumerable<string> BuildCacheDirectoryList()
        {
            var directoryList = new List<string>();

            // Cache and Media Cache are taken from the local root, and the rest from the roaming
            // root.
            var operaCacheRootLocal = GetOperaCacheRoot(Environment.SpecialFolder.LocalApplicationData);
            directoryList.Add(Path.Combine(operaCacheRootLocal, @"Cache"));
            directoryList.Add(Path.Combine(operaCacheRootLocal, "Media Cache"));

            //These might also be under LocalApplicationData:
            var operaCacheRootRoaming = GetOperaCacheRoot(Environment.SpecialFolder.ApplicationData);
            directoryList.AddRange(new List<string>
            {
                Path.Combine(operaCacheRootRoaming, "GPUCache"),
                Path.Combine(operaCacheRootRoaming, "Jump List Icons"),
                Path.Combine(operaCacheRootRoaming, "Jump List IconsOld"),
                Path.Combine(operaCacheRootRoaming, @"ShaderCache\GPUCache")
            });

            return directoryList;
        }

        /// <summary>
        /// Both Local and Roaming use the same relative "Opera Software\Opera Stable" path.
        /// </summary>
        private string GetOperaCacheRoot(Environment.SpecialFolder specialFolder = Environment.SpecialFolder.ApplicationData)
        {
            return Path.Combine(Environment.GetFolderPath(specialFolder), "Opera Software\\Opera Stable");
        }
    }
}
