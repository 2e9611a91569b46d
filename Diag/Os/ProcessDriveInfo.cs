using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Keeps the trace files (*.etl) of one log folder within bounds: the files left there by
    /// earlier sessions are old files, and the folder is trimmed oldest first to a size cap.
    /// </summary>
    internal class ProcessDriveInfo
    {
        const string TraceFilePattern = "*.etl";
        readonly string _LogFolder;

        public ProcessDriveInfo(string logFolder)
        {
            _LogFolder = logFolder;
        }

        List<System.IO.FileInfo> TraceFiles()
        {
            if (string.IsNullOrEmpty(_LogFolder) || !Directory.Exists(_LogFolder))
                return new List<System.IO.FileInfo>();
            return new System.IO.DirectoryInfo(_LogFolder).GetFiles(TraceFilePattern)
                .OrderBy(f => f.LastWriteTimeUtc).ToList();
        }

        /// <summary>
        /// True when the folder holds trace files from an earlier session.
        /// </summary>
        public bool CheckOldFilesAtLogFolder()
        {
            return TraceFiles().Count > 0;
        }

        /// <summary>
        /// Deletes the trace files of earlier sessions; a file that cannot be deleted is skipped.
        /// </summary>
        public void DeleteOldFilesAtLogFolder()
        {
            foreach (System.IO.FileInfo file in TraceFiles())
            {
                TryDelete(file);
            }
        }

        /// <summary>
        /// Deletes trace files, oldest first, until their total size is at most totalSizeCapInBytes.
        /// The newest file is kept, because the running session writes to it.
        /// </summary>
        public void CheckLogFolderSizeAndDeleteFiles(long totalSizeCapInBytes)
        {
            List<System.IO.FileInfo> files = TraceFiles();
            long total = files.Sum(f => f.Length);
            for (int i = 0; i < files.Count - 1 && total > totalSizeCapInBytes; i++)
            {
                long length = files[i].Length;
                if (TryDelete(files[i]))
                    total -= length;
            }
        }

        static bool TryDelete(System.IO.FileInfo file)
        {
            try
            {
                file.Delete();
                return true;
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            return false;
        }
    }
}
