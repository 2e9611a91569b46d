using System;
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    /// <summary>
    /// A tune-up location: lists the items found there under its Location and Selection.
    /// </summary>
    internal interface ICleanupItemScanner
    {
        string Location { get; set; }
        string Selection { get; set; }
        IEnumerable<CtuCleanupItem> Scan();
    }

    /// <summary>
    /// A scanner that can also report the folders it found whole.
    /// </summary>
    internal interface ICleanupDirectoryScanner
    {
        List<string> Directories { get; set; }
        bool IsDirectoryScanEnabled { get; set; }
    }

    internal interface IDirectoryWrapper
    {
        string[] GetFiles(string path);
        string[] GetFiles(string path, string searchPattern, SearchOption searchOption);
        string[] GetDirectories(string path);
        string[] GetDirectories(string path, string searchPattern, SearchOption searchOption);
    }

    /// <summary>
    /// Folder listing for a scanner: a listing that fails is logged with the scanner's Location and
    /// Selection and rethrown, so the scanner's own handling decides what to skip.
    /// </summary>
    internal class DirectoryWrapper : IDirectoryWrapper
    {
        private readonly string _location;
        private readonly string _selection;

        public DirectoryWrapper(string location, string selection)
        {
            _location = location;
            _selection = selection;
        }

        public string[] GetFiles(string path)
        {
            return List(() => Directory.GetFiles(path), path);
        }

        public string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return List(() => Directory.GetFiles(path, searchPattern, searchOption), path);
        }

        public string[] GetDirectories(string path)
        {
            return List(() => Directory.GetDirectories(path), path);
        }

        public string[] GetDirectories(string path, string searchPattern, SearchOption searchOption)
        {
            return List(() => Directory.GetDirectories(path, searchPattern, searchOption), path);
        }

        private string[] List(Func<string[]> list, string path)
        {
            try
            {
                return list();
            }
            catch (Exception e)
            {
                LoggingHelper.LogCTUEntry(string.Format("{0}/{1}: cannot list {2}: {3}", _location, _selection, path, e.Message), SdCmdLogTbl.EntryType.Trace);
                throw;
            }
        }
    }

    /// <summary>
    /// A file found by a scan; removing it deletes the file.
    /// </summary>
    internal class CtuCleanupFileItem : CtuCleanupItem
    {
        public override CtuCleanupResult Remove()
        {
            try
            {
                File.Delete(Path);
                IsDeleted = true;
                return CtuCleanupResult.Success;
            }
            catch (IOException e)
            {
                // A file in use can be deleted after a restart.
                LoggingHelper.LogCTUEntry(e.Message, SdCmdLogTbl.EntryType.Trace);
                IsWarning = true;
                return CtuCleanupResult.Warning;
            }
            catch (Exception e)
            {
                LoggingHelper.LogCTUEntry(e.Message, SdCmdLogTbl.EntryType.Trace);
                IsError = true;
                return CtuCleanupResult.Error;
            }
        }
    }

    internal class CleanupEventArgs : EventArgs
    {
        public CleanupEventArgs(int numberFilesProcessed)
        {
            NumberFilesProcessed = numberFilesProcessed;
        }

        public int NumberFilesProcessed { get; private set; }
    }
}
