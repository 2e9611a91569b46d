/*
 * Collects file and directory information, hashes, signatures, permissions and contents, mostly
 * returning a uid or a list of uids for what was stored. The collector is configured through its
 * properties before the collect calls: archive paths, executables only, progress display and
 * controller, background worker and script command. Most methods take a SystemView; the path-only
 * overloads do not, and some of them return a second uid through uid_wow64. The collector is
 * IDisposable, so whoever creates it must dispose it.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Db = Alvovio.Diag.Framework.Db;

namespace Alvovio.Help.DC
{
    public interface IFileInfoCollector : IDisposable
    {
        bool AllowMultipleArchivePaths { get; set; }

        /// <summary>
        /// CollectOnlyExecutables, DisplayProgress and ProgressController are write-only, so
        /// callers cannot read back through this interface what was set.
        /// </summary>
        bool CollectOnlyExecutables { set; }

        bool DisplayProgress { set; }

        ProgressController ProgressController { set; }

        ScriptBackgroundWorker BackgroundWorker { get; set; }

        ScriptEngine.IScriptCmd ScriptCmd { get; set; }

        long CollectFileInfo(string file_path, SystemView view);

        /// <summary>
        /// LinkDemand checks only the immediate caller for unmanaged-code permission, at link time
        /// rather than on each call.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        long CollectFileHash(string path, HashType hash_type, SystemView view);

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        void CollectFileHash(IFileInfo file, HashType hash_type);

        SigStatusType CollectFileValidSig(IFileInfo file);

        /// <summary>
        /// Both flags default to true, so a call with only the file hashes it and writes to the
        /// database.
        /// </summary>
        void CollectSigAndHash(IFileInfo file, bool hash_if_sig_valid = true, bool write_to_db = true);

        void UpdateCollectFile(long uid, string md5, string sha256, SigStatusType sigStatus);

        long CollectFilePermissions(string file_path, SystemView view);

        /// <summary>
        /// size_limit is a uint but defaults to int.MaxValue, and SizeExceededAction.Head is the
        /// default action when a file is larger than the limit.
        /// </summary>
        long CollectFileContents(string file_path, SystemView view,
            FormatType format = FormatType.Binary, uint size_limit = int.MaxValue,
            SizeExceededAction action_if_exceeded = SizeExceededAction.Head);

        /// <summary>
        /// The uid overload returns bool, whereas the path overload above returns a long.
        /// </summary>
        bool CollectFileContents(long file_uid,
            FormatType format = FormatType.Binary, uint size_limit = int.MaxValue,
            SizeExceededAction action_if_exceeded = SizeExceededAction.Head);

        /// <summary>
        /// When a literal null is passed as the fourth argument, it matches this byte[] overload,
        /// the FileExaminerFn overload and the string overload at once, so the call does not
        /// compile without a cast. A call with only three arguments resolves to the overload whose
        /// last two parameters are optional.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        CollectionResult CollectWholeFile(out long uid, string file_path, SystemView view,
            byte[] initial_data);

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        CollectionResult CollectWholeFile(out long uid, string file_path, SystemView view,
            string directory_in_archive, byte[] initial_data);

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        CollectionResult CollectWholeFile(out long uid, string file_path, SystemView view,
            FileExaminerFn filter);

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        CollectionResult CollectWholeFile(out long uid, string file_path, SystemView view,
            string directory_in_archive = null, FileExaminerFn filter = null);

        /// <summary>
        /// Likewise, CollectWholeFile(uid, null) is ambiguous between byte[] and FileExaminerFn,
        /// whereas CollectWholeFile(uid) resolves to the overload with the optional filter.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        CollectionResult CollectWholeFile(long uid, byte[] initial_data);

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        CollectionResult CollectWholeFile(long uid, string directory_in_archive,
            byte[] initial_data);

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        CollectionResult CollectWholeFile(long uid, FileExaminerFn filter = null);

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        CollectionResult CollectWholeFile(long uid, string directory_in_archive,
            FileExaminerFn filter);

        /// <summary>
        /// Takes uids mapped to strings and an optional ProgressCallbackFn, and returns an int
        /// rather than a uid.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        int CollectWholeFiles(Dictionary<long, string> files, ProgressCallbackFn fn = null);

        /// <summary>
        /// out_uids is an ordinary List argument, not an out parameter, so uids can reach the
        /// caller through it only if the caller supplies a list; it defaults to null.
        /// </summary>
        long CollectAllFilesInDirectory(string directory_path, SystemView view,
            List<long> out_uids = null);

        long CollectDirectoryTree(string directory_path, SystemView view, List<long> out_uids = null);

        List<long> CollectDirectoriesInfo(string wildcard_expr, SystemView view,
            List<string> exclude_subdirs, CollectType collect, bool collect_file_info,
            List<long> root_uids);

        List<long> CollectFilesInfo(string wildcard_expr, SystemView view);

        /// <summary>
        /// outRelativePathMap is a Dictionary the caller supplies, not an out parameter.
        /// </summary>
        List<long> CollectFilesInfo(string wildcard_expr, Diag.Framework.SystemView view,
            List<string> exclude_directories, Dictionary<long, PathMap> outRelativePathMap,
            string instancename, Set<string> file_extensions);

        List<long> CollectFilesInfo(string directory, string wildcard_expr,
            SystemView view);

        List<long> CollectFilesInfo(string directory, string wildcard_expr,
            string exclude_subdir, SystemView view);

        /// <summary>
        /// The path-only overloads take no SystemView; this overload returns one uid and a second
        /// through uid_wow64.
        /// </summary>
        long CollectFileInfo(string path, out long uid_wow64);
        void CollectFileInfo(string path);
        void CollectFilesInfo(string wildcard_expr);

        void CollectAllFilesInDirectory(string path);
        void CollectDirectoryTree(string path);

        long CollectDirectoryInfo(string directory_path, SystemView view);

        void CollectDirectoryStats(string directory_path, SystemView view, Diag.Framework.CollectType collect,
            System.Collections.Generic.List<string> exclude);

        long CollectDirectoryInfo(string path, out long uid_wow64);

        void CollectDirectoryInfo(string path);

        long CollectDirectoryPermissions(string dir_path, SystemView view);

        /// <summary>
        /// Returns two native paths for one input path through out parameters, one of them named
        /// for wow64.
        /// </summary>
        void GetNativePathsFromViews(string path, out string native_path_for_wow64, out string native_path);
    }
}
