/*
 * Wraps a DotNetZip archive file behind IArchive for adding files and directory trees, extracting
 * entries and listing the folders stored. The constructor opens the archive, or creates it and
 * writes it out empty when the file does not exist. Each public add writes the whole archive back
 * to disk before returning. Failures are caught and logged, and several methods also leave a text
 * in ExceptionMessage, which later successes do not clear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Framework;

using Ionic.Zip;

namespace Alvovio.Help
{
    public interface IArchive
    {
        string ExceptionMessage { get; set; }
        uint AddFiles(string[] file_paths, string[] file_paths_in_archive, DC.ProgressCallbackFn fn = null, SystemView view = SystemView.Default);
        uint AddDirectoryTree(string dir_path, string dir_path_in_archive, DC.ProgressCallbackFn fn = null);
        bool AddFile(string file_path, string file_path_in_archive, DC.ProgressCallbackFn fn = null, SystemView view = SystemView.Default);
        bool ExtractFile(string file_path_in_archive, string destination_file_path, DC.ProgressCallbackFn fn = null);
        bool ExtractFile1(string destination_file_path);
        bool ListPackedFiles(out List<IZipFileInfo> items);
        List<string> GetPaths(List<IZipFileInfo> file_list);
    }

    public class ZipArchive : IArchive
    {

        ZipFile _archive;
        String _archivePath = string.Empty;

        public ZipArchive(String ArchivePath)
        {
            if (System.IO.File.Exists(ArchivePath))
            {
                _archivePath = ArchivePath;
                _archive = ZipFile.Read(ArchivePath);
            }
            else
            {
                _archive = new ZipFile();
                _archivePath = ArchivePath;
                // Saving at once means the archive file exists on disk as soon as the object is
                // built.
                SaveZip();
            }
        }

        public uint AddDirectoryTree(string dir_path, string dir_path_in_archive, DC.ProgressCallbackFn fn = null)
        {
            try
            {
                AddDirectoryTree_Recurse(dir_path, dir_path_in_archive);

                SaveZip();
            }
            catch (Exception e)
            {
                ExceptionMessage = "AddDirectoryTree() Exception - " + e.Message;
                Alvovio.Diag.Framework.ConsoleExtensions.Log(Alvovio.Diag.Framework.DebugLog.Current, e.StackTrace);
            }
            // Returns 0 whether or not files were added; a failure shows only through
            // ExceptionMessage and the log.
            return 0;
        }

        private void SaveZip()
        {
            _archive.Save(_archivePath);
        }

        private void AddDirectoryTree_Recurse(string dir_path, string dir_path_in_archive)
        {
            foreach (string file in Directory.GetFiles(dir_path))
            {
                // The archive path is joined with a backslash, and AddFile2 keeps only its folder
                // part, so each file keeps its own name under dir_path_in_archive.
                AddFile2(file, dir_path_in_archive + "\\" + Path.GetFileName(file));
            }
            foreach (string dir in Directory.GetDirectories(dir_path))
            {
                AddDirectoryTree_Recurse(dir, dir_path_in_archive);
            }
        }

        public bool AddFile(string file_path, string file_path_in_archive, DC.ProgressCallbackFn fn = null, SystemView view = SystemView.Default)
        {
            try
            {
                AddFile2(file_path, file_path_in_archive);

                SaveZip();
                return true;
            }
            catch (Exception e)
            {
                Alvovio.Diag.Framework.ConsoleExtensions.Log(Alvovio.Diag.Framework.DebugLog.Current, e.StackTrace);
            }
            return false;
        }

        private void AddFile2( string file_path, string file_path_in_archive )
        {
            String dir_path = file_path_in_archive;
            // Only the part of file_path_in_archive before its last backslash is kept, as the
            // archive folder, and the entry takes the source file's own name. Example:
            // C:\tmp\run.log with "logs\app.txt" is stored as run.log under logs. A null path
            // stores the file at the root. A path without a backslash makes Remove throw outside
            // the try, and AddFile or AddFiles catch that.
            if (dir_path == null)
                dir_path = String.Empty;
            else
                dir_path = dir_path.Remove(dir_path.LastIndexOf('\\'));
            try
            {
                // DotNetZip raises ArgumentException in cases such as a duplicate entry name, and
                // those are ignored. Other errors are reported to the database, and the caller
                // carries on.
                _archive.AddFile(file_path, dir_path);
            }
            catch (ArgumentException)
            {
            }
            catch (Exception e)
            {
                e.ReportTo(ReportException.To.Db);
            }
        }

        public uint AddFiles(string[] file_paths, string[] file_paths_in_archive, DC.ProgressCallbackFn fn = null, SystemView view = SystemView.Default)
        {
            uint TotalFiles = 0;
            try
            {
                // The count is of files attempted, including any whose add AddFile2 swallowed, and
                // file_paths_in_archive needs at least as many elements as file_paths. If an
                // exception escapes partway, 0 is returned and nothing is saved. The entries
                // already added stay in memory and are written by the next successful save.
                TotalFiles = (uint)AddFiles2(file_paths, file_paths_in_archive);

                SaveZip();
            }
            catch (Exception e)
            {
                ExceptionMessage = "AddFiles() Exception - " + e.Message;
                Alvovio.Diag.Framework.ConsoleExtensions.Log(Alvovio.Diag.Framework.DebugLog.Current, e.StackTrace);
            }

            return TotalFiles;
        }

        private int AddFiles2(string[] file_paths, string[] file_paths_in_archive)
        {
            int TotalFiles = 0;
            for (int i = 0; i < file_paths.Length; i++)
            {
                AddFile2( file_paths[i], file_paths_in_archive[i]);
                TotalFiles++;
            }
            return TotalFiles;
        }

        public string ExceptionMessage { get; set; }

        public bool ExtractFile(string file_path_in_archive, string destination_file_path, DC.ProgressCallbackFn fn = null)
        {
            try
            {
                foreach (ZipEntry e in _archive)
                {
                    // Names compare exactly and case-sensitively with the entry's stored name,
                    // which DotNetZip keeps with forward slashes.
                    if (e.FileName == file_path_in_archive)
                    {
                        // File.Create overwrites an existing destination. If no entry matches, the
                        // loop ends and the result is false.
                        FileStream fs = System.IO.File.Create(destination_file_path);
                        e.Extract(fs);
                        fs.Close();
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionMessage = "ExtractFile() Exception - " + e.Message;
                Alvovio.Diag.Framework.ConsoleExtensions.Log(Alvovio.Diag.Framework.DebugLog.Current, e.StackTrace);
                return false;
            }
            return false;
        }

        public bool ExtractFile1(string destination_file_path)
        {
            string attributes = "";
            try
            {
                // destination_file_path is treated as a folder that receives every entry, and an
                // empty value means the current directory.
                string baseFolder = System.IO.Path.GetFullPath(string.IsNullOrEmpty(destination_file_path) ? "." : destination_file_path);
                foreach (ZipEntry e in _archive)
                {
                    string entryPath = System.IO.Path.Combine(destination_file_path, e.FileName);
                    // An entry whose name resolves outside the folder, for example through "..\",
                    // is skipped rather than failing the whole extraction.
                    if (!IsInsideFolder(baseFolder, entryPath))
                        continue;

                    string directory = System.IO.Path.GetDirectoryName( entryPath );

                    if( !System.IO.Directory.Exists( directory ) )
                        System.IO.Directory.CreateDirectory( directory );

                    // The attributes are kept so that a failure message can show those of the
                    // entry being extracted.
                    attributes = e.Attributes.ToString();
                    // Only entries with one of these attribute values are written. Others,
                    // directory entries included, are passed over, although their folders may
                    // already have been created above.
                    if (e.Attributes == FileAttributes.Archive || (Int32)e.Attributes == 0 || e.Attributes == (FileAttributes)0x1800000)
                    {
                        FileStream fs = System.IO.File.Create( entryPath, 1, FileOptions.Asynchronous);
                        e.Extract(fs);
                        fs.Close();
                    }

                }
                // True means the loop completed, even when some entries were skipped.
                return true;
            }
            catch (Exception e)
            {
                ExceptionMessage = "ExtractFile1() Exception - " + e.Message + Environment.NewLine + "File Attributes : " + attributes;
                Alvovio.Diag.Framework.ConsoleExtensions.Log(Alvovio.Diag.Framework.DebugLog.Current, e.StackTrace);
                return false;
            }
        }

        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string fullPath = System.IO.Path.GetFullPath(path);
            // The trailing separator stops a prefix match such as C:\out accepting C:\outside\x,
            // and the comparison ignores case.
            string root = baseFolder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? baseFolder : baseFolder + System.IO.Path.DirectorySeparatorChar;
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        public bool ListPackedFiles(out List<IZipFileInfo> items)
        {
            try
            {
                // On failure items becomes null and the result is false, so a partly built list is
                // discarded.
                items = new List<IZipFileInfo>();
                foreach (ZipEntry e in _archive)
                {
                    items.Add(new ZipFileInfo(e));
                }
            }
            catch (Exception)
            {
                items = null;
                return false;
            }
            return true;
        }
        private String ComputePath(String file_path, String filePathInArchive)
        {
            if (!String.IsNullOrEmpty(filePathInArchive))
                return filePathInArchive;
            return Path.GetFileName(file_path);
        }

        public List<string> GetPaths(List<IZipFileInfo> file_list)
        {
            string[] paths = new string[file_list.Count];

            int i = 0;
            foreach (IZipFileInfo file in file_list)
            {
                // Directory entries contribute their own name; file entries contribute their
                // containing folder.
                if ((file.attrib & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory)
                    paths[i] = file.filename;
                else
                    paths[i] = System.IO.Path.GetDirectoryName(file.filename);
                i++;
            }

            // Sorting by lower-cased text places names that differ only in case next to each
            // other, so the loop below drops repeats by comparing each name with the previous one
            // only. Example: "Logs/a.txt" and "logs/b.txt" yield a single folder in one of the two
            // spellings.
            System.Array.Sort(paths, (a, b) => a.ToLowerInvariant().CompareTo(b.ToLowerInvariant()));

            List<string> returnList = new List<string>();

            string prevFolder = null;
            foreach (string path in paths)
            {
                if( path.ToLowerInvariant() != prevFolder )
                {
                    prevFolder = path.ToLowerInvariant();
                    returnList.Add(path);
                }
            }

            return returnList;
        }
    }
}
