using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Framework;
using FileSystem = Alvovio.Diag.Framework.WinApi.FileSystem;
using static Alvovio.Diag.Framework.WinApi.FileSystem;
using Alvovio.Diag.Os;

namespace Alvovio.Diag.Smr
{
 /// <summary>
 /// Collects folders under a root whose direct file count stays small, the pattern of a recycle-bin
 /// subfolder; callbacks fire from Enumerate.
 /// </summary>
 public class ChkRecycler : FileSystem
    {
        private const int MaxFileInDirCount = 10;
        
        /// <summary>
        /// Maps each folder path to its running file count; folders holding an info or info2 file
        /// get pushed past the limit.
        /// </summary>
        private Dictionary<string, int> _RecycleDirList;

    /// <summary>
    /// Checks if fileInfo is a directory. Returns False if FindFirstFile() found a directory
    /// We initially collect directories, then we go thru all directories, and count their
    /// files. If a directory has more than 10, then we don't collect.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="fileInfo"></param>
    private bool DirFound(string path, WIN32_FIND_DATA fileInfo)
        {
            // A folder seen twice keeps its first entry, so a repeat never resets its count.
            string SubFolder = Path.Combine(path, fileInfo.cFileName);
            if (!_RecycleDirList.ContainsKey(SubFolder))
            {
                _RecycleDirList.Add(SubFolder, 0);
            }

            // Returning true lets enumeration go on past this folder.
            return true;
        }

    /// <summary>
    /// Checks if a file. Checks if file in directory, and saves in using counter. If directory
    /// has more than 5, do not collect dir.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="fileInfo"></param>
    private bool FileFound(string path, WIN32_FIND_DATA fileInfo)
        {
            bool retVal = true;
            // Files in the root itself also get an entry, so the root can end up in the result
            // like any subfolder.
            if (!_RecycleDirList.ContainsKey(path))
            {
                _RecycleDirList.Add(path, 0);
            }

        int tempValue;
            if (_RecycleDirList.TryGetValue(path, out tempValue))
            {
                // Post-increment compares the old count, so enumeration stops only once more than
                // 11 files have been counted; the stored count still rises by one.
                if (tempValue++ > MaxFileInDirCount)
                {
                    retVal = false;
                }
                else if (fileInfo.cFileName.Equals("info2", System.StringComparison.OrdinalIgnoreCase) ||
                    fileInfo.cFileName.Equals("info", System.StringComparison.OrdinalIgnoreCase))
                {
                    // An info or info2 file stops the walk and adds 10, so a folder with that file
                    // at count 0 stores 11 and fails the under-6 test.
                    retVal = false;
                    tempValue = tempValue + MaxFileInDirCount;
                }

                // The count is written back even when the walk stops, so CollectDirs sees the
                // final value.
                _RecycleDirList[path] = tempValue;
            }

            return retVal;
        }

    /// <summary>
    /// 1. recursive enumerate top directory
    /// 2. save directories to list
    /// 3. enumerate sub directories for files
    /// 4. if directory has greater than 5 files, then do not add to CollectedDirs list
    /// </summary>
    /// <param name="path"></param>
    public List<string> CollectDirs(string path)
        {
            List<string> collectedDirList = new List<string>();
            // A fresh dictionary per call keeps counts from an earlier root out of this result.
            _RecycleDirList = new Dictionary<string, int>();

            Dir = DirFound;
            File = null;
            // The first pass only finds folders; File is cleared so no counting happens yet.
            Enumerate(path, false);

            // replace directory-found OnFound method with file-found
            Dir = null;
            File = FileFound;

            // collect all the directories
            List<string> TempDictionary = new List<string>();
            // The keys are copied because FileFound writes back into the dictionary during the
            // loop, which would break a live enumeration of its keys.
            TempDictionary.AddRange(_RecycleDirList.Keys);

            // update dictionary based upon how many files are in each directory. If directory has
            // file count greater than 5, then do not add, otherwise add them in.
            foreach (string item in TempDictionary)
            {
                Enumerate(item, false);

                // save directories with max of only 5 files
                if (_RecycleDirList[item] < 6)
                {
                    collectedDirList.Add(item);
                }
            }

            return collectedDirList;
        }
    }
}
