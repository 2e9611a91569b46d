/*
 * Base scanner that turns the folders a subclass yields from GetFolders into cleanup file items.
 * Scan lists each existing folder's top-level files once per mask through DirectoryWrapper and
 * drops ".SDDB" files. In folders ending with an ExcludeFolderList entry it keeps only files
 * ending with an IncludeFileList entry. A folder's items are buffered and yielded only after the
 * whole folder is listed. When IsDirectoryScanEnabled is set, a folder whose recursive file count
 * equals its kept item count is also recorded in Directories.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    internal abstract class FileScanner : ICleanupItemScanner, ICleanupDirectoryScanner
    {
        private List<string> directories;
        /// <summary>
        /// Compared against the upper-cased path, so ".sddb" in any case is skipped.
        /// </summary>
        private static string SdbExtension = ".SDDB";
        private IDirectoryWrapper directoryWrapper;

        protected abstract IEnumerable<string> GetFolders();

        public List<string> Directories
        {
            get
            {
                if (directories == null)
                {
                    directories = new List<string>();
                }
                return directories;
            }

            set
            {
                directories = value;
            }
        }

        public ICollection<string> IncludeFileList { get; set; }

        public ICollection<string> ExcludeFolderList { get; set; }

        public IEnumerable<string> FileMasks { get; set; }

        public bool IsDirectoryScanEnabled { get; set; }

        public string Location { get; set; }

        public string Selection { get; set; }

        /// <summary>
        /// Created once from Location and Selection at first use, so later changes to those
        /// properties do not reach it.
        /// </summary>
        public IDirectoryWrapper DirectoryWrapper
        {
            get
            {
                if (directoryWrapper == null)
                {
                    directoryWrapper = new DirectoryWrapper(Location, Selection);
                }

                return directoryWrapper;
            }
        }

        /// <summary>
        /// Scan is an iterator, so the default mask and the reset of Directories happen only once
        /// enumeration starts. Directories is complete only after the sequence has been fully
        /// enumerated.
        /// </summary>
        public IEnumerable<CtuCleanupItem> Scan()
        {
            if (FileMasks == null)
            {
                FileMasks = new List<string>() { "*.*" };
            }

            // Reset on each scan, so Directories holds only folders from the latest enumeration.
            Directories = new List<string>();

            // For each folder in folders...
            foreach (var folder in GetFolders())
            {
                if (Directory.Exists(folder))
                {
                    // Get the full file list for this folder
                    var fileList = new List<CtuCleanupFileItem>();
                    var seenFiles = new HashSet<string>();

                    try
                    {
                        // Files matching several masks are added once, so the count used by
                        // AddDirectory stays exact.
                        foreach (string mask in FileMasks)
                        {
                            var files = DirectoryWrapper.GetFiles(folder, mask, SearchOption.TopDirectoryOnly);
                            for (var i = 0; i < files.Length; i++)
                            {
                                var file = files[i];

                                //Skip .sddb files
                                if (file.ToUpper().EndsWith(SdbExtension))
                                    continue;

                                if (IsFolderExcluded(folder) && !IsFileIncluded(file))
                                    continue;
                                    
                                // A file matched by several masks, such as "*.*" and "*.txt", is
                                // added only once.
                                if (seenFiles.Add(file))
                                    fileList.Add(CreateCleanupItem(file));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure from GetFiles, or from reading the size of a file that has
                        // vanished, stops this folder's remaining masks. Items gathered before it
                        // are still yielded.
                        LoggingHelper.LogCTUEntry(e.Message, SdCmdLogTbl.EntryType.Error);
                    }

                    AddDirectory(folder, fileList.Count);

                    foreach (var file in fileList)
                        yield return file;
                }
            }
        }


        private CtuCleanupFileItem CreateCleanupItem(string file)
        {
            return new CtuCleanupFileItem
            {
                Location = Location,
                Selection = Selection,
                Path = file,
                Size = new FileInfo(file).Length
            };
        }

        /// <summary>
        /// Matching is a plain case-insensitive string suffix on the full path, so
        /// "...\OtherDefault" also matches "Default".
        /// </summary>
        private bool IsFolderExcluded(string folder)
        {
            if (ExcludeFolderList != null && ExcludeFolderList.Count > 0)
            {
                //Check if we need to excluded the folder
                foreach (string excludeFolder in ExcludeFolderList)
                {
                    if (folder.EndsWith(excludeFolder, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A null or empty list includes nothing, so in an excluded folder every file is dropped.
        /// </summary>
        private bool IsFileIncluded(string file)
        {
            if (IncludeFileList != null && IncludeFileList.Count > 0)
            {
                //Get explicit file list to scan if they are included
                foreach (string includeFile in IncludeFileList)
                {
                    if (file.EndsWith(includeFile, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool SetFolderAclForCurrentUser(string folder)
        {
            string args = string.Format("{0} /t /grant {1}:F", folder, Environment.UserName);
            ProcessWrapper process = new ProcessWrapper(@"%System%\icacls.exe", args);
            process.Run();

            if (process.ExitCode == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares the kept top-level count with a recursive count. For example, 3 items kept and
        /// 3 files found anywhere below means the folder is added; a file in a subfolder makes the
        /// count 4, and the folder is not added.
        /// </summary>
        private void AddDirectory(string directory, int ctuItemsCount)
        {
            if (!IsDirectoryScanEnabled || ctuItemsCount == 0)
                return;

            try
            {
                var files = DirectoryWrapper.GetFiles(directory, "*", SearchOption.AllDirectories);
                // The Contains check stops duplicates when GetFolders yields the same folder
                // twice.
                if (ctuItemsCount == files.Length && !Directories.Contains(directory))
                {
                    Directories.Add(directory);
                }
            }
            catch (Exception e)
            {
                LoggingHelper.LogCTUEntry(string.Format("AddDirectory failed with message {0}", e.Message), SdCmdLogTbl.EntryType.Error);
            }
        }
    }
}
