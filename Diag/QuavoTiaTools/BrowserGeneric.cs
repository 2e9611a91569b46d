using Alvovio.Diag.QuavoTiaTools.Ctu;
using System;
using System.Collections.Generic;
using System.IO;

namespace Alvovio.Diag.QuavoTiaTools
{

    /// <summary>
    /// This class uses the Location and Selection fields in the base class
    /// </summary>
    internal abstract class BrowserGeneric : BrowserBase
    {
        #region Protected Fields
        /// <summary>
        /// Location and Selection are passed to DirectoryWrapper only on its first use; changing
        /// them later has no effect on the existing wrapper.
        /// </summary>
        public string Location;
        public string Selection;
        private IDirectoryWrapper directoryWrapper;
        #endregion

        #region Protected Properties
        protected string Name { get; set; }


        #endregion

        #region Public Properties

        public IDirectoryWrapper DirectoryWrapper
        {
            get
            {
                // The wrapper is created lazily, on the first access to this property.
                if (directoryWrapper == null)
                    directoryWrapper = new DirectoryWrapper(Location, Selection);
                return directoryWrapper;
            }
        }

        #endregion

        #region Overide Methods

        public override long GetNumCacheEntries()
        {
            // Runs the full enumeration again, so the count can differ from what a later
            // FlushCache deletes.
            return GetFilesForDeletion().Count;
        }

        public IEnumerable<string> GetCacheFiles()
        {
            return GetFilesForDeletion();
        }

        public override long FlushCache()
        {
            int numFilesDeleted = 0;
            // A file that cannot be deleted is logged and skipped, so one locked file does not
            // stop the rest.
            foreach (string file in GetFilesForDeletion())
            {
                try
                {
                    File.Delete(file);
                    // Counts only the File.Delete calls that did not throw; a path that had
                    // already vanished still counts, because File.Delete does not throw for a
                    // missing file.
                    numFilesDeleted++;
                }
                catch (Exception e)
                {
                    LoggingHelper.LogCTUEntry(e.Message, Tables.SdCmdLogTbl.EntryType.Trace);
                }
            }

            return numFilesDeleted;
        }

        protected virtual ICollection<string> GetFilesForDeletion()
        {
            var filesList = new List<string>();

            foreach (string cachedFolder in BuildCacheDirectoryList())
            {
                if (Directory.Exists(cachedFolder))
                {
                    // A false result means access was denied. The ACL is adjusted, then the
                    // listing is retried once, and the retry result is ignored.
                    bool result = AddFilesToList(filesList, cachedFolder);
                    if (!result)
                    {
                        // NATool needs to be an admin anyway for purposes to add the AppContainerUser-S-1-15-2-1 group id to its child directory.
                        AgentScripts.SetFolderAclForCurrentUser(cachedFolder);

                        // Try again...
                        AddFilesToList(filesList, cachedFolder);
                    }
                }
            }

            return filesList;
        }

        /// <summary>
        /// Attempt to find the file.  Files like Cookies.sqlite under Firefox seem to have non-standard 
        /// permissions where only NT AUTHORITY\SYSTEM can access it. Ability to EnumerateFile controlled by delay loaded routine.  Split at a higher level to reuse functionality
        /// </summary>
        /// <param name="fileList">list of file paths to add any other file matches to</param>
        /// <param name="folder">The folder to look for files in</param>
        /// <returns>Returns whether we were successful at enumerating</returns>
        private bool AddFilesToList(List<string> fileList, string folder)
        {
            try
            {
                fileList.AddRange(DirectoryWrapper.GetFiles(folder));
                return true;
            }
            catch (UnauthorizedAccessException e)
            {
                LoggingHelper.LogCTUEntry(string.Format("AddFilesToList failed during the attempt to retrieve the list of files in directory {0}: {1}",
                    folder,
                    e.Message),
                    Tables.SdCmdLogTbl.EntryType.Trace);
                // Only an access-denied failure returns false, which is what triggers the ACL fix
                // and the retry in the caller.
                return false;
            }
            catch (Exception e)
            {
                LoggingHelper.LogCTUEntry(string.Format("AddFilesToList failed during the attempt to retrieve the list of files in directory {0}: {1}",
                    folder,
                    e.Message),
                    Tables.SdCmdLogTbl.EntryType.Trace);
                // Other failures return true on purpose, so that no ACL change or retry is
                // attempted for them.
                return true;
            }
        }

        /// <summary>
        /// Adds the matching files to the given collection. 
        /// </summary>
        /// <param name="files">Collection to add files to</param>
        /// <param name="mainFolderPath">path to use base path</param>
        /// <param name="subFolderPath">Subfolder under base path</param>
        /// <param name="searchPattern">File patter to search</param>
        /// <param name="searchOption">options for directory search</param>
        protected void AddFilesToList(ICollection<string> files, string mainFolderPath, string subFolderPath,
            string searchPattern = "*", SearchOption searchOption = SearchOption.AllDirectories)
        {
            // An empty or null subfolder means the main folder itself is searched.
            string path = String.IsNullOrEmpty(subFolderPath) ? mainFolderPath :
                Path.Combine(mainFolderPath, subFolderPath);

            try
            {
                if (Directory.Exists(path))
                    files.AddRange(DirectoryWrapper.GetFiles(path, searchPattern, searchOption));
            }
            catch (Exception e)
            {
                LoggingHelper.LogCTUEntry(string.Format("AddFilesToList failed during the attempt to retrieve the list of files in directory {0}: {1}",
                    path,
                    e.Message),
                    Tables.SdCmdLogTbl.EntryType.Trace);
            }
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Each browser gives the folders whose files are all deleted; folders that do not exist
        /// are skipped by the caller.
        /// </summary>
        protected abstract IEnumerable<string> BuildCacheDirectoryList();
        #endregion
    }
}
