/*
 * Records files and directories seen through System.IO into FsFiles and FsDirectories, and
 * attaches contents, hashes, signatures, permissions and archive paths to them. RecordDirectory
 * and RecordFile form the core: each looks the path up first and inserts a row only when none
 * exists, with directories recorded parent before child so the chain leads up to the root. The
 * entry points that take a path record it through them; those that take a UID go through
 * FileInfo.Lookup, change the IFileInfo object and write it back with Store. UIDs for both tables
 * come from NewUid, which reads the current maxima at every insert.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Records files and directories in FsFiles and FsDirectories through System.IO. A path is
    /// recorded once: asking again gives the UID it already has. Directories are recorded under
    /// their full path with the chain of their parents, so a file's path can be rebuilt. Files and
    /// directories take their UIDs from one counter. The SystemView arguments are taken as given:
    /// System.IO sees the process's own view.
    /// </summary>
    public class FileInfoCollector : IFileInfoCollector
    {
        /// <summary>
        /// Win32 error codes written to the Error columns; ErrorOf and the recording methods map
        /// missing paths and exceptions onto them.
        /// </summary>
        const long ERROR_FILE_NOT_FOUND = 2;
        const long ERROR_PATH_NOT_FOUND = 3;
        const long ERROR_ACCESS_DENIED = 5;

        /// <summary>
        /// Every row is written to this database; it is given by the caller and is not closed by
        /// Dispose.
        /// </summary>
        readonly Db _Db;
        /// <summary>
        /// When set, CollectFilesInfo skips existing non-executables and CollectWholeFile turns
        /// them down with ContentsDidNotMatch.
        /// </summary>
        bool _CollectOnlyExecutables;
        bool _DisplayProgress;
        ProgressController _ProgressController;

        public FileInfoCollector(Db db)
        {
            _Db = db;
        }

        public bool AllowMultipleArchivePaths { get; set; }
        public bool CollectOnlyExecutables { set { _CollectOnlyExecutables = value; } }
        public bool DisplayProgress { set { _DisplayProgress = value; } }
        public ProgressController ProgressController { set { _ProgressController = value; } }
        /// <summary>
        /// When set, CheckForCancel hands over to it between files and directories; without one the
        /// runs are not checked.
        /// </summary>
        public ScriptBackgroundWorker BackgroundWorker { get; set; }
        public Alvovio.Help.ScriptEngine.IScriptCmd ScriptCmd { get; set; }

        public void Dispose()
        {
        }

        void CheckForCancel()
        {
            if (BackgroundWorker != null)
                BackgroundWorker.CheckForCancel();
        }

        #region recording

        long NewUid()
        {
            // IFNULL makes an empty table count as 0, so the first UID ever given is 1.
            long files = Sql.ExecuteScalar<long>(_Db, "SELECT IFNULL(MAX(" + FsFiles.UID.Name + "), 0) FROM " + FsFiles.ToString());
            long dirs = Sql.ExecuteScalar<long>(_Db, "SELECT IFNULL(MAX(" + FsDirectories.UID.Name + "), 0) FROM " + FsDirectories.ToString());
            // Taking the higher maximum of both tables keeps file and directory UIDs apart: with
            // files up to 7 and directories up to 12 the next UID is 13. The value is read afresh
            // each call, so it must be used for an insert before NewUid is called again.
            return Math.Max(files, dirs) + 1;
        }

        static long ErrorOf(Exception e)
        {
            if (e is UnauthorizedAccessException) return ERROR_ACCESS_DENIED;
            if (e is DirectoryNotFoundException) return ERROR_PATH_NOT_FOUND;
            if (e is FileNotFoundException) return ERROR_FILE_NOT_FOUND;
            // Other exceptions keep the low 16 bits of their HRESULT, where a Win32 error carried
            // in an HRESULT sits: 0x80070020 gives 0x20, that is 32.
            return System.Runtime.InteropServices.Marshal.GetHRForException(e) & 0xFFFF;
        }

        /// <summary>
        /// The UID of the directory, recording it and its parents first when they are not yet.
        /// </summary>
        long RecordDirectory(string path)
        {
            // Lookup and insert both use the normalized form, so a later call with the same path
            // finds this row.
            string full = DirectoryInfo.NormalizePath(path);
            using (var sql = new Sql<FsDirectories>(_Db))
            {
                sql.AddField(FsDirectories.UID);
                sql.Where.And(FsDirectories.Path_LTH, SqlWhere.Operator.Equals, full);
                // An existing row ends the call at once: neither the directory nor its parents are
                // looked at again on disk.
                foreach (System.Data.DataRow row in sql.ExecuteRows().Rows)
                    return FsObject.ToLong(row[0]);
            }

            string parent = System.IO.Path.GetDirectoryName(full);
            // Parents are recorded first, recursively: "C:\Temp\Sub" records "C:\Temp", which
            // records "C:\"; GetDirectoryName of a root gives null, so the root gets parent 0 and
            // the recursion stops. Because NewUid runs after the parent's insert, a parent's UID
            // is lower than its child's.
            long parentUid = string.IsNullOrEmpty(parent) ? 0 : RecordDirectory(parent);

            var di = new System.IO.DirectoryInfo(full);
            bool exists = di.Exists;
            long uid = NewUid();
            using (var sql = new Sql<FsDirectories>(_Db))
            {
                sql.AddField(FsDirectories.UID, uid);
                sql.AddField(FsDirectories.ParentDirectory_LTH, parentUid);
                // System.IO sees one view, so the WOW64 parent is the same directory.
                sql.AddField(FsDirectories.Wow64ParentDirectory_LTH, parentUid);
                // A root is named by its full path, such as "C:\", every other directory by its
                // last part, such as "Sub".
                sql.AddField(FsDirectories.Name_LTH, parentUid == 0 ? full : di.Name);
                sql.AddField(FsDirectories.Path_LTH, full);
                sql.AddField(FsDirectories.ShortName_LTH, string.Empty);
                sql.AddField(FsDirectories.Exists_LTHD, exists);
                // A missing directory is still recorded, with Exists false and
                // ERROR_PATH_NOT_FOUND (3).
                sql.AddField(FsDirectories.Error_LTHD, exists ? 0 : ERROR_PATH_NOT_FOUND);
                // Starts incomplete; SetComplete marks it once its files or subdirectories have
                // been listed.
                sql.AddField(FsDirectories.IsComplete_LTHD, false);
                if (exists)
                {
                    sql.AddField(FsDirectories.TimeCreated_LTH, di.CreationTime);
                    sql.AddField(FsDirectories.TimeAccessed_LTH, di.LastAccessTime);
                    sql.AddField(FsDirectories.TimeModified_LTH, di.LastWriteTime);
                    sql.AddField(FsDirectories.Attributes_LTH, (int)di.Attributes);
                }
                sql.Insert();
            }
            return uid;
        }

        /// <summary>
        /// Keeps data, the transformed text of the contents blob contentsId, as the HTML form of the files
        /// that hold those contents, where TextFileCollector.GetFile with an HTML format reads it. Without
        /// data nothing is kept, so that read finds no transformed text.
        /// </summary>
        public static void AddTextFileTransform(Db db, long contentsId, TextFileTransform.Transform transform, byte[] data, Blob.EncodingType? encoding = null)
        {
            // A contentsId of 0 is what files without collected contents hold, so updating by it
            // would give every such file this text; it is refused here.
            if (data == null || contentsId == 0)
                return;
            // The encoding is passed on only when given, so Blob.InsertBlob otherwise keeps its
            // own default.
            long blobId = encoding.HasValue ? Blob.InsertBlob(db, data, encoding.Value) : Blob.InsertBlob(db, data);
            using (var sql = new Sql<FsFiles>(db))
            {
                sql.AddField(FsFiles.ContentsHtml, blobId);
                // Every file whose Contents column names this blob gets the same HTML blob, so
                // files sharing contents share the transformed text.
                sql.Where.And(FsFiles.Contents_LTH, SqlWhere.Operator.Equals, contentsId);
                sql.Update();
            }
        }

        /// <summary>
        /// Marks that a directory's listing finished; RecordFilesOf and CollectDirectoriesInfo call
        /// it only after a listing succeeded.
        /// </summary>
        void SetComplete(long dirUid)
        {
            using (var sql = new Sql<FsDirectories>(_Db))
            {
                sql.AddField(FsDirectories.IsComplete_LTHD, true);
                sql.Where.And(FsDirectories.UID, SqlWhere.Operator.Equals, dirUid);
                sql.Update();
            }
        }

        /// <summary>
        /// The UID of the file, recording it (and its directory) when it is not yet. A file that
        /// is missing or cannot be read is recorded too, with Exists false or an error.
        /// </summary>
        long RecordFile(string path)
        {
            // A relative path is resolved against the process's current directory, so the same
            // file gives the same key however it was named.
            string full = System.IO.Path.GetFullPath(path);
            string name = System.IO.Path.GetFileName(full);
            // The directory is recorded first because a file is found by its parent UID and name;
            // GetDirectoryName gives null for a root, and the full path stands in for it then.
            long dirUid = RecordDirectory(System.IO.Path.GetDirectoryName(full) ?? full);
            using (var sql = new Sql<FsFiles>(_Db))
            {
                sql.AddField(FsFiles.UID);
                sql.Where.And(FsFiles.ParentDirectory_LTH, SqlWhere.Operator.Equals, dirUid);
                sql.Where.And(FsFiles.Filename_LTH, SqlWhere.Operator.Equals, name);
                // A file already recorded keeps its row as it was; the disk is not read again.
                foreach (System.Data.DataRow row in sql.ExecuteRows().Rows)
                    return FsObject.ToLong(row[0]);
            }

            long uid = NewUid();
            var fi = new System.IO.FileInfo(full);
            long error = 0;
            bool exists = false;
            ExecutableFileType exeType = ExecutableFileType.NotExecutable;
            // Failures while checking the file give an error code instead of stopping: a file that
            // exists but cannot be opened for its header keeps Exists true with, for example,
            // ERROR_ACCESS_DENIED (5).
            try
            {
                exists = fi.Exists;
                // A missing file inside an existing directory gets ERROR_FILE_NOT_FOUND (2); if
                // the directory is missing too it gets ERROR_PATH_NOT_FOUND (3).
                if (!exists)
                    error = Directory.Exists(System.IO.Path.GetDirectoryName(full)) ? ERROR_FILE_NOT_FOUND : ERROR_PATH_NOT_FOUND;
                else
                    exeType = GetExecutableType(full);
            }
            catch (Exception e)
            {
                error = ErrorOf(e);
            }

            using (var sql = new Sql<FsFiles>(_Db))
            {
                sql.AddField(FsFiles.UID, uid);
                sql.AddField(FsFiles.ParentDirectory_LTH, dirUid);
                sql.AddField(FsFiles.Wow64ParentDirectory_LTH, dirUid);
                sql.AddField(FsFiles.Filename_LTH, name);
                sql.AddField(FsFiles.Extension_LTH, System.IO.Path.GetExtension(name));
                sql.AddField(FsFiles.ShortName_LTH, string.Empty);
                sql.AddField(FsFiles.Exists_LTHD, exists);
                sql.AddField(FsFiles.Error_LTHD, error);
                // Contents 0 and ContentsHtml 0 mean nothing is kept yet, which FileInfo reads as
                // not collected in the database.
                sql.AddField(FsFiles.Contents_LTH, 0L);
                sql.AddField(FsFiles.ContentsHtml, 0L);
                sql.AddField(FsFiles.ContentsPart_LTHD, ContentPart.None.ToString());
                sql.AddField(FsFiles.ExecutableFileType_LTHD, (int)exeType);
                // The signature stays NotChecked until CollectFileValidSig or UpdateCollectFile
                // sets it.
                sql.AddField(FsFiles.SigStatusI, (int)SigStatusType.NotChecked);
                sql.AddField(FsFiles.SigStatus_LTH, SigStatusType.NotChecked.ToString());
                // Size, times and attributes are written only for a file that exists; otherwise
                // those columns keep their defaults.
                if (exists)
                {
                    sql.AddField(FsFiles.Size_LTH, fi.Length);
                    sql.AddField(FsFiles.TimeCreated_LTH, fi.CreationTime);
                    sql.AddField(FsFiles.TimeAccessed_LTH, fi.LastAccessTime);
                    sql.AddField(FsFiles.TimeModified_LTH, fi.LastWriteTime);
                    sql.AddField(FsFiles.Attributes_LTH, (int)fi.Attributes);
                }
                sql.Insert();
            }

            // Version data is read only for PE executables, and written only when FileVersion
            // could collect it; the file's UID links the two.
            if (exists && exeType == ExecutableFileType.WindowsExecutablePE)
            {
                var version = new FileVersion(uid, full);
                if (version.Collected)
                    version.Write(_Db);
            }
            return uid;
        }

        /// <summary>
        /// From the first bytes: "MZ" with a "PE" header is a Windows executable, "MZ" alone a DOS
        /// one, "\x7FELF" a Unix one; .bat and .cmd files are batch files.
        /// </summary>
        static ExecutableFileType GetExecutableType(string path)
        {
            // The extension is checked first, so a .bat or .cmd file is never opened.
            string ext = System.IO.Path.GetExtension(path).ToLowerInvariant();
            if (ext == ".bat" || ext == ".cmd")
                return ExecutableFileType.WindowsConsoleOrBatch;

            byte[] head = new byte[64];
            int read;
            // The share flags let the header be read from a file another process has open for
            // writing or deleting.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                read = stream.Read(head, 0, head.Length);
                if (read >= 4 && head[0] == 0x7F && head[1] == 'E' && head[2] == 'L' && head[3] == 'F')
                    return ExecutableFileType.UnixExecutable;
                if (read < 2 || head[0] != 'M' || head[1] != 'Z')
                    return ExecutableFileType.NotExecutable;
                // The MZ header keeps the offset of the newer header in the four bytes at 0x3C,
                // which end at byte 64; a shorter file cannot hold it.
                if (read < 64)
                    return ExecutableFileType.DosExecutableMZ;
                // Read little-endian: bytes 80 00 00 00 at 0x3C give offset 128, where the next
                // four bytes are compared.
                long peOffset = BitConverter.ToInt32(head, 0x3C);
                // An offset of zero or less, or one leaving fewer than four bytes before the end,
                // cannot point at a newer header.
                if (peOffset <= 0 || peOffset + 4 > stream.Length)
                    return ExecutableFileType.DosExecutableMZ;
                stream.Seek(peOffset, SeekOrigin.Begin);
                byte[] sig = new byte[4];
                if (stream.Read(sig, 0, 4) == 4 && sig[0] == 'P' && sig[1] == 'E' && sig[2] == 0 && sig[3] == 0)
                    return ExecutableFileType.WindowsExecutablePE;
                // If fewer than four bytes were read the rest of sig stays zero, so only the "PE"
                // test can fail for that reason and the "NE" test still sees the first two bytes.
                if (sig[0] == 'N' && sig[1] == 'E')
                    return ExecutableFileType.DosExecutableNE;
                return ExecutableFileType.DosExecutableMZ;
            }
        }

        IFileInfo Lookup(long uid)
        {
            return FileInfo.Lookup(_Db, uid);
        }

        /// <summary>
        /// Only the last path part is tested by the callers, so wildcards in directory parts are
        /// not expanded.
        /// </summary>
        static bool HasWildcard(string name)
        {
            return name.IndexOf('*') >= 0 || name.IndexOf('?') >= 0;
        }

        /// <summary>
        /// The files a path names: itself, or the files matching the wildcard of its last part.
        /// </summary>
        static IEnumerable<string> ExpandFiles(string wildcard_expr)
        {
            string dir = System.IO.Path.GetDirectoryName(wildcard_expr);
            string pattern = System.IO.Path.GetFileName(wildcard_expr);
            // Without a wildcard the path is given back as it stands, even if missing, so the
            // caller records it as missing; "C:\Logs\*.log" lists the files matching "*.log" in
            // "C:\Logs".
            if (!HasWildcard(pattern))
                return new[] { wildcard_expr };
            // A wildcard in a missing or relative-less directory names nothing, so nothing is
            // recorded.
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                return new string[0];
            return Directory.GetFiles(dir, pattern);
        }

        /// <summary>
        /// The directories a path names: itself, or the directories matching the wildcard of its
        /// last part.
        /// </summary>
        static IEnumerable<string> ExpandDirectories(string wildcard_expr)
        {
            // Trailing separators are trimmed so "C:\Data\" yields the name "Data"; a root such as
            // "C:\" yields an empty name and is given back unchanged.
            string trimmed = wildcard_expr.TrimEnd('\\', '/');
            string dir = System.IO.Path.GetDirectoryName(trimmed);
            string pattern = System.IO.Path.GetFileName(trimmed);
            if (string.IsNullOrEmpty(pattern) || !HasWildcard(pattern))
                return new[] { wildcard_expr };
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                return new string[0];
            return Directory.GetDirectories(dir, pattern);
        }

        static bool IsExcluded(string dir, List<string> exclude)
        {
            if (exclude == null)
                return false;
            // An entry matches in two ways: by the last name alone, so "bin" excludes every
            // directory named bin, or, when rooted, by normalized path prefix, so "C:\Temp" also
            // excludes "C:\Temp\x". Names compare without regard to case.
            string name = System.IO.Path.GetFileName(dir.TrimEnd('\\', '/'));
            foreach (string entry in exclude)
            {
                if (string.IsNullOrEmpty(entry))
                    continue;
                if (string.Equals(entry, name, StringComparison.OrdinalIgnoreCase))
                    return true;
                string full = DirectoryInfo.NormalizePath(dir);
                if (System.IO.Path.IsPathRooted(entry) && full.StartsWith(DirectoryInfo.NormalizePath(entry), StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Records the files of a directory; the directory is complete when they could be listed.
        /// </summary>
        void RecordFilesOf(string dir, long dirUid, List<long> out_uids)
        {
            string[] files;
            try
            {
                // Only files directly in the directory are listed, not those in subdirectories.
                files = Directory.GetFiles(dir);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // When the listing fails, nothing is recorded and the directory is not marked
                // complete, which leaves IsComplete false as the sign of it.
                return;
            }
            foreach (string file in files)
            {
                CheckForCancel();
                long uid = RecordFile(file);
                if (out_uids != null)
                    out_uids.Add(uid);
            }
            // Reached only after every listed file was recorded.
            SetComplete(dirUid);
        }

        static string[] Subdirectories(string dir, List<string> exclude)
        {
            try
            {
                // Excluded directories are dropped here, so the walks neither record nor descend
                // into them.
                return Directory.GetDirectories(dir).Where(d => !IsExcluded(d, exclude)).ToArray();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // An unreadable directory gives no subdirectories, so the walk stops there without
                // failing.
                return new string[0];
            }
        }

        /// <summary>
        /// Records the directory and, recursively, all under it; dirs gets every directory UID,
        /// files (when not null) every file UID.
        /// </summary>
        void RecordTree(string dir, List<string> exclude, bool withFiles, List<long> dirs, List<long> files)
        {
            // Depth-first, with each directory added to dirs before its children;
            // CollectDirectoryTree relies on the root being dirs[0].
            CheckForCancel();
            long uid = RecordDirectory(dir);
            dirs.Add(uid);
            if (withFiles)
                RecordFilesOf(dir, uid, files);
            foreach (string sub in Subdirectories(dir, exclude))
                RecordTree(sub, exclude, withFiles, dirs, files);
        }

        #endregion

        #region files

        public long CollectFileInfo(string file_path, SystemView view)
        {
            // The view is not used, as System.IO sees one view.
            return RecordFile(file_path);
        }

        public long CollectFileInfo(string path, out long uid_wow64)
        {
            // With one view the WOW64 UID and the returned UID are the same.
            uid_wow64 = RecordFile(path);
            return uid_wow64;
        }

        public long CollectFileInfo(string path)
        {
            return RecordFile(path);
        }

        void IFileInfoCollector.CollectFileInfo(string path) { CollectFileInfo(path); }

        public static long CollectFileInfo(Db db, string file_path, SystemView view)
        {
            // A new collector with default settings, so CollectOnlyExecutables is off for this
            // call.
            return new FileInfoCollector(db).CollectFileInfo(file_path, view);
        }

        public List<long> CollectFilesInfo(string wildcard_expr, SystemView view)
        {
            return CollectFilesInfo(wildcard_expr, view, null, null, null, null);
        }

        /// <summary>
        /// Records the files the path names. outRelativePathMap gets, for each file, its folder
        /// relative to the folder of the path (empty for that folder itself) and the instance name.
        /// </summary>
        public List<long> CollectFilesInfo(string wildcard_expr, SystemView view,
            List<string> exclude_directories, Dictionary<long, PathMap> outRelativePathMap,
            string instancename, Set<string> file_extensions)
        {
            var uids = new List<long>();
            // The base folder is the expression's own directory: "C:\App\*.dll" gives "C:\App".
            string baseDir = System.IO.Path.GetDirectoryName(wildcard_expr) ?? string.Empty;
            foreach (string file in ExpandFiles(wildcard_expr))
            {
                CheckForCancel();
                string dir = System.IO.Path.GetDirectoryName(file) ?? string.Empty;
                // Exclusion is tested on the directory that holds the file.
                if (IsExcluded(dir, exclude_directories))
                    continue;
                // Extensions are compared as GetExtension gives them, with the dot, such as
                // ".dll".
                if (file_extensions != null && !file_extensions.Contains(System.IO.Path.GetExtension(file)))
                    continue;
                // Only existing files are tested, so a missing file is still recorded, as missing.
                if (_CollectOnlyExecutables && File.Exists(file) && GetExecutableType(file) == ExecutableFileType.NotExecutable)
                    continue;

                long uid = RecordFile(file);
                uids.Add(uid);
                if (outRelativePathMap != null)
                {
                    // The folder is relative to the base: with base "C:\App" and folder
                    // "C:\App\x86" it is "x86"; the base itself gives an empty string.
                    string relative = dir.Length > baseDir.Length ? dir.Substring(baseDir.Length).TrimStart('\\', '/') : string.Empty;
                    // A file recorded twice keeps the last mapping.
                    outRelativePathMap[uid] = new PathMap(relative, instancename);
                }
            }
            return uids;
        }

        public List<long> CollectFilesInfo(string directory, string wildcard_expr, SystemView view)
        {
            return CollectFilesInfo(System.IO.Path.Combine(directory, wildcard_expr), view);
        }

        /// <summary>
        /// Records the files matching the wildcard in the directory and all below it, except in
        /// exclude_subdir.
        /// </summary>
        public List<long> CollectFilesInfo(string directory, string wildcard_expr, string exclude_subdir, SystemView view)
        {
            var uids = new List<long>();
            // The one excluded entry follows IsExcluded's rules, so a bare name is matched in
            // every subfolder.
            var exclude = string.IsNullOrEmpty(exclude_subdir) ? null : new List<string> { exclude_subdir };
            var dirs = new List<string> { directory };
            // Breadth-first without recursion: dirs grows while it is walked, so directories added
            // by a step are visited by later steps. For "C:\App" with "*.dll" it first takes
            // "C:\App\*.dll", then the same pattern in each subdirectory, level by level.
            for (int i = 0; i < dirs.Count; i++)
            {
                uids.AddRange(CollectFilesInfo(System.IO.Path.Combine(dirs[i], wildcard_expr), view));
                // A missing directory contributes only what CollectFilesInfo gives for it and is
                // not expanded.
                if (Directory.Exists(dirs[i]))
                    dirs.AddRange(Subdirectories(dirs[i], exclude));
            }
            return uids;
        }

        public void CollectFilesInfo(string wildcard_expr)
        {
            // The returned UIDs are dropped.
            CollectFilesInfo(wildcard_expr, SystemView.Default);
        }

        #endregion

        #region directories

        public long CollectDirectoryInfo(string directory_path, SystemView view)
        {
            // The view is not used; the UID of the directory's row is returned.
            return RecordDirectory(directory_path);
        }

        public long CollectDirectoryInfo(string path, out long uid_wow64)
        {
            uid_wow64 = RecordDirectory(path);
            return uid_wow64;
        }

        public void CollectDirectoryInfo(string path)
        {
            RecordDirectory(path);
        }

        /// <summary>
        /// Records each directory the path names and, by collect: only it (Dir), its
        /// subdirectories (Subdirs), both (DirSubdirs) or the whole tree (Recursive); with
        /// collect_file_info the files of every collected directory too. Gives the collected
        /// directories; root_uids gets the directories the path named.
        /// </summary>
        public List<long> CollectDirectoriesInfo(string wildcard_expr, SystemView view,
            List<string> exclude_subdirs, CollectType collect, bool collect_file_info,
            List<long> root_uids)
        {
            // Each root is recorded, and reported in root_uids, even when missing; a missing root
            // then adds nothing to collected and is not listed.
            var collected = new List<long>();
            foreach (string root in ExpandDirectories(wildcard_expr))
            {
                CheckForCancel();
                long rootUid = RecordDirectory(root);
                if (root_uids != null)
                    root_uids.Add(rootUid);
                if (!Directory.Exists(root))
                    continue;

                switch (collect)
                {
                    // Dir and any value not named below take this branch: only the root itself.
                    default:
                        collected.Add(rootUid);
                        if (collect_file_info)
                            RecordFilesOf(root, rootUid, null);
                        break;
                    case CollectType.Subdirs:
                    case CollectType.DirSubdirs:
                        // Subdirs leaves the root out of collected and does not record its files;
                        // DirSubdirs adds it first.
                        if (collect == CollectType.DirSubdirs)
                        {
                            collected.Add(rootUid);
                            if (collect_file_info)
                                RecordFilesOf(root, rootUid, null);
                        }
                        foreach (string sub in Subdirectories(root, exclude_subdirs))
                        {
                            CheckForCancel();
                            // Only the first level below the root; each subdirectory's files are
                            // recorded when collect_file_info is set.
                            long uid = RecordDirectory(sub);
                            collected.Add(uid);
                            if (collect_file_info)
                                RecordFilesOf(sub, uid, null);
                        }
                        // Without file collection, the root counts complete once its
                        // subdirectories are recorded. With it, DirSubdirs marks the root through
                        // RecordFilesOf, while Subdirs leaves the root incomplete because its
                        // files are not listed.
                        if (!collect_file_info)
                            SetComplete(rootUid);
                        break;
                    case CollectType.Recursive:
                        // RecordTree records the root again, which finds its existing UID, and
                        // adds it to collected ahead of everything below; file UIDs are not
                        // gathered.
                        RecordTree(root, exclude_subdirs, collect_file_info, collected, null);
                        break;
                }
            }
            return collected;
        }

        /// <summary>
        /// Records the directories as CollectDirectoriesInfo does, with the files of each, so that
        /// every directory's size is the sum of its recorded files.
        /// </summary>
        public void CollectDirectoryStats(string directory_path, SystemView view, CollectType collect, List<string> exclude)
        {
            // The same walk with every collected directory's files recorded, so their sizes are
            // present in FsFiles.
            CollectDirectoriesInfo(directory_path, view, exclude, collect, true, null);
        }

        public long CollectAllFilesInDirectory(string directory_path, SystemView view, List<long> out_uids = null)
        {
            long uid = RecordDirectory(directory_path);
            // A missing directory is recorded but has no files listed and stays incomplete.
            if (Directory.Exists(directory_path))
                RecordFilesOf(directory_path, uid, out_uids);
            return uid;
        }

        public long CollectAllFilesInDirectory(string path)
        {
            return CollectAllFilesInDirectory(path, SystemView.Default);
        }

        void IFileInfoCollector.CollectAllFilesInDirectory(string path) { CollectAllFilesInDirectory(path); }

        /// <summary>
        /// Records the directory with everything under it; out_uids gets the UIDs of the
        /// directories and files.
        /// </summary>
        public long CollectDirectoryTree(string directory_path, SystemView view, List<long> out_uids = null)
        {
            var dirs = new List<long>();
            var files = new List<long>();
            // A missing directory gets only its own row, so the result still has one directory
            // UID.
            if (Directory.Exists(directory_path))
                RecordTree(directory_path, null, true, dirs, files);
            else
                dirs.Add(RecordDirectory(directory_path));
            // out_uids gets the directories first, in walk order, and then the files.
            if (out_uids != null)
            {
                out_uids.AddRange(dirs);
                out_uids.AddRange(files);
            }
            // dirs[0] is always the root: RecordTree adds it first, and the other branch adds it
            // alone.
            return dirs[0];
        }

        public long CollectDirectoryTree(string path)
        {
            return CollectDirectoryTree(path, SystemView.Default);
        }

        void IFileInfoCollector.CollectDirectoryTree(string path) { CollectDirectoryTree(path); }

        #endregion

        #region contents

        public long CollectFileContents(string file_path, SystemView view,
            FormatType format = FormatType.Binary, uint size_limit = int.MaxValue,
            SizeExceededAction action_if_exceeded = SizeExceededAction.Head)
        {
            // The UID is returned even when the contents could not be kept.
            long uid = RecordFile(file_path);
            CollectFileContents(uid, format, size_limit, action_if_exceeded);
            return uid;
        }

        /// <summary>
        /// Keeps the file's bytes in the database as a Blob. A file over size_limit is left out
        /// (Discard) or cut to its first (Head) or last (Tail) size_limit bytes.
        /// </summary>
        public bool CollectFileContents(long file_uid,
            FormatType format = FormatType.Binary, uint size_limit = int.MaxValue,
            SizeExceededAction action_if_exceeded = SizeExceededAction.Head)
        {
            IFileInfo info = Lookup(file_uid);
            // A file FsObject.IsPresent does not accept is left as it is and gives false.
            if (!FsObject.IsPresent(info))
                return false;

            byte[] data;
            ContentPart part = ContentPart.All;
            try
            {
                using (var stream = new FileStream(info.NativePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    long length = stream.Length;
                    // For a 10,000-byte file with a limit of 4,096, Head keeps bytes 0 to 4,095;
                    // Tail seeks to 5,904 and keeps the last 4,096; Discard returns false and
                    // keeps nothing.
                    if (length > size_limit)
                    {
                        if (action_if_exceeded == SizeExceededAction.Discard)
                            return false;
                        part = action_if_exceeded == SizeExceededAction.Tail ? ContentPart.Tail : ContentPart.Head;
                        if (part == ContentPart.Tail)
                            stream.Seek(length - size_limit, SeekOrigin.Begin);
                        length = size_limit;
                    }
                    data = new byte[length];
                    int read = 0, n;
                    // Read may give fewer bytes than asked, so reading goes on until the buffer is
                    // full or the stream ends.
                    while (read < data.Length && (n = stream.Read(data, read, data.Length - read)) > 0)
                        read += n;
                    // A file that shrank while being read is kept at the bytes that arrived.
                    if (read < data.Length)
                        Array.Resize(ref data, read);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }

            // The blob is inserted before the row is updated, so ContentsID always names a blob
            // that exists; the flags are set so the object agrees with what Store writes.
            info.ContentsID = Blob.InsertBlob(_Db, data);
            info.ContentsPart = part;
            info.Format = format;
            info.AreContentsCollectedInDatabase = true;
            info.AreContentsCollected = true;
            info.Store(_Db);
            return true;
        }

        public CollectionResult CollectWholeFile(out long uid, string file_path, SystemView view, byte[] initial_data)
        {
            return CollectWholeFile(out uid, file_path, view, null, initial_data);
        }

        public CollectionResult CollectWholeFile(out long uid, string file_path, SystemView view, string directory_in_archive, byte[] initial_data)
        {
            uid = RecordFile(file_path);
            return CollectWholeFile(uid, directory_in_archive, initial_data);
        }

        public CollectionResult CollectWholeFile(out long uid, string file_path, SystemView view, FileExaminerFn filter)
        {
            uid = RecordFile(file_path);
            return CollectWholeFile(uid, null, filter);
        }

        /// <summary>
        /// Implemented for the interface only: the class's own form of these parameters takes the
        /// first one by ref (see below), and the two cannot stand side by side.
        /// </summary>
        CollectionResult IFileInfoCollector.CollectWholeFile(out long uid, string file_path, SystemView view, string directory_in_archive, FileExaminerFn filter)
        {
            // Records the path first, then goes on like the UID form with a filter.
            uid = RecordFile(file_path);
            return CollectWholeFile(uid, directory_in_archive, filter);
        }

        /// <summary>
        /// For a run of files that share a parent: fsFileFk is 0 before the first call, which sets
        /// it to the UID of the first file's directory, and keeps it for the later calls.
        /// </summary>
        public CollectionResult CollectWholeFile(ref long fsFileFk, string file_path, SystemView view, string directory_in_archive, FileExaminerFn filter)
        {
            long uid = RecordFile(file_path);
            // Only the first call of a run sets it; a nonzero value passed in is left unchanged.
            if (fsFileFk == 0)
                fsFileFk = Lookup(uid).ParentUID;
            return CollectWholeFile(uid, directory_in_archive, filter);
        }

        public CollectionResult CollectWholeFile(long uid, byte[] initial_data)
        {
            return CollectWholeFile(uid, null, initial_data);
        }

        /// <summary>
        /// With initial_data, those bytes stand for the file: they are kept in the database and the
        /// file is put in the archive under the same name.
        /// </summary>
        public CollectionResult CollectWholeFile(long uid, string directory_in_archive, byte[] initial_data)
        {
            IFileInfo info = Lookup(uid);
            if (info == null)
                return CollectionResult.ErrorCollecting;
            // Given bytes are kept even for a file that is missing on disk; without them the file
            // must be present.
            if (initial_data != null)
            {
                info.ContentsID = Blob.InsertBlob(_Db, initial_data);
                info.ContentsPart = ContentPart.All;
                info.AreContentsCollectedInDatabase = true;
            }
            else if (!FsObject.IsPresent(info))
            {
                return CollectionResult.ErrorCollecting;
            }
            // The blob ID and flags reach the row through the Store that MapIntoArchive calls.
            return MapIntoArchive(info, directory_in_archive);
        }

        public CollectionResult CollectWholeFile(long uid, FileExaminerFn filter = null)
        {
            return CollectWholeFile(uid, null, filter);
        }

        /// <summary>
        /// Puts the file in the report archive under directory_in_archive. The filter sees the
        /// opened file and may turn it down (ContentsDidNotMatch), as does CollectOnlyExecutables
        /// for a file that is no executable.
        /// </summary>
        public CollectionResult CollectWholeFile(long uid, string directory_in_archive, FileExaminerFn filter)
        {
            IFileInfo info = Lookup(uid);
            if (!FsObject.IsPresent(info))
                return CollectionResult.ErrorCollecting;
            // Checked before the file is opened, so a non-executable is never read when only
            // executables are wanted.
            if (_CollectOnlyExecutables && info.ExeFileType == ExecutableFileType.NotExecutable)
                return CollectionResult.ContentsDidNotMatch;
            if (filter != null)
            {
                try
                {
                    // The stream is closed before the file is mapped; a file that cannot be opened
                    // gives ErrorCollecting.
                    using (var stream = new FileStream(info.NativePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    {
                        if (!filter(info, stream))
                            return CollectionResult.ContentsDidNotMatch;
                    }
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    return CollectionResult.ErrorCollecting;
                }
            }
            return MapIntoArchive(info, directory_in_archive);
        }

        /// <summary>
        /// A file already in the archive keeps its first path.
        /// </summary>
        CollectionResult MapIntoArchive(IFileInfo info, string directory_in_archive)
        {
            if (string.IsNullOrEmpty(info.GetPathInArchive()))
            {
                // Backslashes become slashes and outer slashes are trimmed: "Logs\App\" with name
                // "setup.log" gives "Logs/App/setup.log"; no directory gives just the name.
                string dir = (directory_in_archive ?? string.Empty).Replace('\\', '/').Trim('/');
                info.SetPathInArchive(string.IsNullOrEmpty(dir) ? info.Name : dir + "/" + info.Name);
            }
            // Store runs even for a file already mapped; FileInfo.Store then adds no second
            // archive row.
            info.Store(_Db);
            return CollectionResult.ContentsCollected;
        }

        /// <summary>
        /// Puts each file in the archive under its directory; fn is told the progress and may stop
        /// the run by returning false. Gives how many were put in.
        /// </summary>
        public int CollectWholeFiles(Dictionary<long, string> files, ProgressCallbackFn fn = null)
        {
            int count = 0;
            // fn sees how many files were handled before the current one: for three files (0, 3),
            // (1, 3), (2, 3); it is not called again after the last.
            ulong pos = 0, range = (ulong)files.Count;
            foreach (var file in files)
            {
                CheckForCancel();
                // A false answer stops before the current file, so it and all later ones are left
                // out.
                if (fn != null && !fn(pos, range))
                    break;
                // The cast picks the filter overload, as a bare null would also fit the byte[]
                // one; only ContentsCollected counts.
                if (CollectWholeFile(file.Key, file.Value, (FileExaminerFn)null) == CollectionResult.ContentsCollected)
                    count++;
                pos++;
            }
            return count;
        }

        #endregion

        #region hashes and signatures

        static string Hash(string path, HashType hash_type)
        {
            // Any type other than MD5 and SHA1 takes SHA256.
            using (HashAlgorithm algorithm = hash_type == HashType.MD5 ? (HashAlgorithm)System.Security.Cryptography.MD5.Create()
                : hash_type == HashType.SHA1 ? (HashAlgorithm)System.Security.Cryptography.SHA1.Create() : System.Security.Cryptography.SHA256.Create())
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                // Uppercase hex with the dashes removed: bytes AB 01 give "AB01".
                return BitConverter.ToString(algorithm.ComputeHash(stream)).Replace("-", string.Empty);
            }
        }

        static void SetHash(IFileInfo file, HashType hash_type)
        {
            // Only sets the property; the row changes when Store runs.
            string hash = Hash(file.NativePath, hash_type);
            switch (hash_type)
            {
                case HashType.MD5: file.MD5 = hash; break;
                case HashType.SHA1: file.SHA1 = hash; break;
                // Any type other than MD5 and SHA1 fills SHA256, as Hash also picks it.
                default: file.SHA256 = hash; break;
            }
        }

        public long CollectFileHash(string path, HashType hash_type, SystemView view)
        {
            long uid = RecordFile(path);
            IFileInfo info = Lookup(uid);
            // A file that is not present is recorded but not hashed.
            if (FsObject.IsPresent(info))
                CollectFileHash(info, hash_type);
            return uid;
        }

        public void CollectFileHash(IFileInfo file, HashType hash_type)
        {
            // The file must be readable: an open failure in Hash reaches the caller and nothing is
            // stored.
            SetHash(file, hash_type);
            file.Store(_Db);
        }

        /// <summary>
        /// Checks the Authenticode signature of a Windows executable: NotPresent without one,
        /// Valid when its certificate chain builds, else Invalid. Other files are NotSupported.
        /// </summary>
        public SigStatusType CollectFileValidSig(IFileInfo file)
        {
            SigStatusType status;
            // Missing files are NotChecked and non-PE files NotSupported without being opened.
            if (!FsObject.IsPresent(file))
                status = SigStatusType.NotChecked;
            else if (file.ExeFileType != ExecutableFileType.WindowsExecutablePE)
                status = SigStatusType.NotSupported;
            else
            {
                try
                {
                    // CreateFromSignedFile throws CryptographicException for a file without an
                    // Authenticode signature, which the first catch maps to NotPresent.
                    var cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(file.NativePath));
                    using (var chain = new X509Chain())
                    {
                        // The chain is built with the default policy of X509Chain.
                        status = chain.Build(cert) ? SigStatusType.Valid : SigStatusType.Invalid;
                    }
                }
                catch (CryptographicException)
                {
                    status = SigStatusType.NotPresent;
                }
                catch (Exception)
                {
                    status = SigStatusType.ErrorDuringCheck;
                }
            }
            // Only the object is changed; callers such as CollectSigAndHash store it.
            file.SigStatus = status;
            return status;
        }

        /// <summary>
        /// Checks the signature and takes the MD5 and SHA256 hashes, the hashes of a validly signed
        /// file only when hash_if_sig_valid.
        /// </summary>
        public void CollectSigAndHash(IFileInfo file, bool hash_if_sig_valid = true, bool write_to_db = true)
        {
            SigStatusType status = CollectFileValidSig(file);
            // A file that is not Valid is always hashed; a Valid one only when hash_if_sig_valid.
            // A missing file gets no hashes, but its status is still stored when write_to_db.
            if (FsObject.IsPresent(file) && (status != SigStatusType.Valid || hash_if_sig_valid))
            {
                SetHash(file, HashType.MD5);
                SetHash(file, HashType.SHA256);
            }
            if (write_to_db)
                file.Store(_Db);
        }

        public void UpdateCollectFile(long uid, string md5, string sha256, SigStatusType sigStatus)
        {
            // Writes the values as given, without reading the file; SHA1 and the other columns are
            // left as they are.
            using (var sql = new Sql<FsFiles>(_Db))
            {
                sql.AddField(FsFiles.MD5_LTH, md5);
                sql.AddField(FsFiles.SHA256_LTH, sha256);
                sql.AddField(FsFiles.SigStatusI, (int)sigStatus);
                sql.AddField(FsFiles.SigStatus_LTH, sigStatus.ToString());
                sql.Where.And(FsFiles.UID, SqlWhere.Operator.Equals, uid);
                sql.Update();
            }
        }

        #endregion

        #region permissions

        public long CollectFilePermissions(string file_path, SystemView view)
        {
            long uid = RecordFile(file_path);
            // The file is recorded even when missing, but permissions are read only for an
            // existing one.
            if (File.Exists(file_path))
                WritePermissions(uid, PermissionsOwner.FsItemType.File, () => File.GetAccessControl(file_path));
            return uid;
        }

        public long CollectDirectoryPermissions(string dir_path, SystemView view)
        {
            long uid = RecordDirectory(dir_path);
            if (Directory.Exists(dir_path))
                WritePermissions(uid, PermissionsOwner.FsItemType.Directory, () => Directory.GetAccessControl(dir_path));
            return uid;
        }

        /// <summary>
        /// Writes the owner, the group and each access rule of the object. Where the system gives
        /// no access control lists (or may not be read), nothing is written.
        /// </summary>
        void WritePermissions(long uid, PermissionsOwner.FsItemType type, Func<FileSystemSecurity> read)
        {
            FileSystemSecurity security;
            try
            {
                // Exceptions other than those listed below reach the caller.
                security = read();
            }
            catch (Exception e) when (e is PlatformNotSupportedException || e is NotSupportedException || e is UnauthorizedAccessException || e is IOException || e is NotImplementedException)
            {
                return;
            }

            using (var sql = new Sql<PermissionsOwner>(_Db))
            {
                sql.AddField(PermissionsOwner.ItemUID_LTH, uid);
                sql.AddField(PermissionsOwner.ItemType_LTHD, (int)type);
                // Convert.ToString gives an empty string for a null owner or group, so a row is
                // still written.
                sql.AddField(PermissionsOwner.OwnerSid_LTH, Convert.ToString(security.GetOwner(typeof(SecurityIdentifier))));
                sql.AddField(PermissionsOwner.GroupSid_LTH, Convert.ToString(security.GetGroup(typeof(SecurityIdentifier))));
                sql.Insert();
            }

            // Rules are numbered from 0 in the order GetAccessRules gives them, explicit and
            // inherited rules both included.
            int index = 0;
            foreach (FileSystemAccessRule rule in security.GetAccessRules(true, true, typeof(SecurityIdentifier)))
            {
                using (var sql = new Sql<PermissionsAcl>(_Db))
                {
                    sql.AddField(PermissionsAcl.ItemUID_LTH, uid);
                    sql.AddField(PermissionsAcl.ItemType_LTHD, (int)type);
                    sql.AddField(PermissionsAcl.AceIndex_LTH, index++);
                    sql.AddField(PermissionsAcl.Sid_LTH, rule.IdentityReference.Value);
                    sql.AddField(PermissionsAcl.AceTypeI, (int)rule.AccessControlType);
                    sql.AddField(PermissionsAcl.AceFlags_LTH, AceFlags(rule));
                    // The rights are stored as their integer mask.
                    sql.AddField(PermissionsAcl.AccessMask_LTH, (int)rule.FileSystemRights);
                    sql.Insert();
                }
            }
        }

        /// <summary>
        /// The flags in the form of an ACE header: object inherit 1, container inherit 2, no
        /// propagate 4, inherit only 8, inherited 0x10.
        /// </summary>
        static int AceFlags(FileSystemAccessRule rule)
        {
            // A rule with object and container inherit that was itself inherited gives 0x1 | 0x2 |
            // 0x10 = 0x13.
            int flags = 0;
            if ((rule.InheritanceFlags & InheritanceFlags.ObjectInherit) != 0) flags |= 0x1;
            if ((rule.InheritanceFlags & InheritanceFlags.ContainerInherit) != 0) flags |= 0x2;
            if ((rule.PropagationFlags & PropagationFlags.NoPropagateInherit) != 0) flags |= 0x4;
            if ((rule.PropagationFlags & PropagationFlags.InheritOnly) != 0) flags |= 0x8;
            if (rule.IsInherited) flags |= 0x10;
            return flags;
        }

        #endregion

        /// <summary>
        /// System.IO sees one view, so both paths are the full path.
        /// </summary>
        public void GetNativePathsFromViews(string path, out string native_path_for_wow64, out string native_path)
        {
            native_path = System.IO.Path.GetFullPath(path);
            native_path_for_wow64 = native_path;
        }

        public static void GetNativePathsFromViews(Db db, string path, out string native_path_for_wow64, out string native_path)
        {
            native_path = System.IO.Path.GetFullPath(path);
            native_path_for_wow64 = native_path;
        }
    }
}
