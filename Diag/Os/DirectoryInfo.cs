using System;
using System.Collections.Generic;
using System.Data;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;
using Alvovio.Help.DataCollector.FileSys;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// A directory as FileInfoCollector recorded it in FsDirectories, under its full path.
    /// </summary>
    public class DirectoryInfo : FsObject, IDirectoryInfo
    {
        string _Path;

        public bool IsComplete { get; private set; }

        public DirectoryInfo(Db db, DataRow row, IDirectoryInfo parent, int offset) : base(db)
        {
            ReadCommon(row, offset);
            _Path = ToStr(row[offset + 12]);
            IsComplete = ToBool(row[offset + 13]);
            if (parent != null)
                Parent = parent;
        }

        public override string NativePath
        {
            get { return _Path; }
        }

        public ICollection<IDirectoryInfo> GetSubdirs(SystemView view)
        {
            var dirs = DirUtils.LookupWithConditions(_Db, new SqlWhere().And(FsDirectories.ParentDirectory_LTH, SqlWhere.Operator.Equals, UID));
            foreach (IDirectoryInfo dir in dirs)
                dir.Parent = this;
            return dirs;
        }

        public ICollection<IFileInfo> GetFiles(SystemView view)
        {
            return FileInfo.LookupAllInDirectory(_Db, this, view);
        }

        /// <summary>
        /// The form a directory path is recorded under: absolute, without a trailing separator
        /// unless it is a root.
        /// </summary>
        internal static string NormalizePath(string path)
        {
            string full = System.IO.Path.GetFullPath(path);
            string root = System.IO.Path.GetPathRoot(full);
            while (full.Length > root.Length && (full.EndsWith("\\") || full.EndsWith("/")))
                full = full.Substring(0, full.Length - 1);
            return full;
        }

        public static IDirectoryInfo Lookup(Db db, long uid, IDirectoryInfo parent = null)
        {
            return DirUtils.Lookup(db, uid, parent);
        }

        /// <summary>
        /// The folder a registry value names: the value and then the folder are collected, and the
        /// folder's record is returned (null when the value is missing or empty).
        /// </summary>
        public static IDirectoryInfo LookupFromRegistryValue(Db db, string regKeyPath, string valueName, SystemView view)
        {
            StRegValue value = StRegValue.CollectValueOf(db, regKeyPath, valueName, view);
            string path = value == null ? null : value.ExpandedValue;
            if (string.IsNullOrEmpty(path))
                return null;
            return Lookup(db, new FileInfoCollector(db).CollectDirectoryInfo(path, view));
        }

        /// <summary>
        /// The recorded directory with this path, or null.
        /// </summary>
        public static IDirectoryInfo LookupByPath(Db db, string path, SystemView view)
        {
            string key;
            try
            {
                key = NormalizePath(path);
            }
            catch (ArgumentException)
            {
                return null;
            }
            foreach (IDirectoryInfo dir in DirUtils.LookupWithConditions(db, new SqlWhere().And(FsDirectories.Path_LTH, SqlWhere.Operator.Equals, key)))
                return dir;
            return null;
        }
    }
}
