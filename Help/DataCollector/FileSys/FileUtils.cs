/*
 * Reads file-system records from a diagnostic database and turns each result row into IFileInfo
 * objects through SdFactory. The static column arrays fix the order of the selected fields. The
 * readers walk each DataRow by offsets computed from the lengths of those arrays, so the arrays
 * and that offset arithmetic must change together. On Mac and Unix the Linux columns are placed
 * right after their block, which shifts every later offset. LookupWithConditions and
 * LookupAllWithPermissions also fill the parent directory, version and archive path, and
 * LookupWithConditions runs a second query to set HasPermissions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;

namespace Alvovio.Help.DataCollector.FileSys
{
    public partial class FileUtils
    {
        /// <summary>
        /// Every query below checks this to decide whether it selects the Linux column arrays and
        /// counts them in its offsets.
        /// </summary>
        public static bool IsLinuxFileSystem
        {
            get
            {
                // The platform is read from UserSdb.Current on each access and is never cached, so
                // each query sees the current setting.
                return (UserSdb.Current.Sdb.Settings.PlatformId == PlatformId.Mac || UserSdb.Current.Sdb.Settings.PlatformId == PlatformId.Unix);
            }
        }
        /// <summary>
        /// Fourteen directory fields, read as one block from a start offset, so reordering or
        /// adding entries moves every block after it.
        /// </summary>
        private static readonly Field[] dirColumns = new Field[]
        {
            FsDirectories.UID, FsDirectories.ParentDirectory_LTH, FsDirectories.Wow64ParentDirectory_LTH,
            FsDirectories.Name_LTH, FsDirectories.ShortName_LTH, FsDirectories.TimeCreated_LTH,
            FsDirectories.TimeAccessed_LTH, FsDirectories.TimeModified_LTH, FsDirectories.Attributes_LTH,
            FsDirectories.ReparseTag_LTH, FsDirectories.Exists_LTHD, FsDirectories.Error_LTHD,
            FsDirectories.Path_LTH, FsDirectories.IsComplete_LTHD
        };

        /// <summary>
        /// Seven version fields; the first one, FileUIDFK, is tested for emptiness to tell whether
        /// the left join found a version row.
        /// </summary>
        private static readonly Field[] fileVersionColumns = new Field[]
        {
            FsFileVersion.FileUIDFK, FsFileVersion.FileVersion_LTH, FsFileVersion.FileDescription_LTH,
            FsFileVersion.Comments_LTH, FsFileVersion.CompanyName_LTH, FsFileVersion.ProductName_LTH,
            FsFileVersion.ProductVersion_LTH
        };

        /// <summary>
        /// Always selected first, so a file's data starts at index 0; its 24 entries are the base
        /// offset for every block that follows.
        /// </summary>
        private static readonly Field[] fileColumns = new Field[]
        {
            FsFiles.UID, FsFiles.ParentDirectory_LTH, FsFiles.Wow64ParentDirectory_LTH,
            FsFiles.Filename_LTH, FsFiles.ShortName_LTH, FsFiles.TimeCreated_LTH, FsFiles.TimeAccessed_LTH,
            FsFiles.TimeModified_LTH, FsFiles.Attributes_LTH, FsFiles.ReparseTag_LTH, FsFiles.Exists_LTHD,
            FsFiles.Error_LTHD, FsFiles.Size_LTH, FsFiles.Contents_LTH, FsFiles.ContentsPart_LTHD,
            FsFiles.MD5_LTH, FsFiles.SHA1_LTH, FsFiles.IsProtected_LTH, FsFiles.ExecutableFileType_LTHD,
            FsFiles.ContentsHtml, FsFiles.FormatTypeI, FsFiles.SHA256_LTH, FsFiles.SigStatusI,
            FsFiles.SigStatus_LTH
        };

        /// <summary>
        /// Eleven extra file fields, selected only on Mac and Unix, right after fileColumns, so the
        /// next block starts at 35 there instead of 24.
        /// </summary>
        private static readonly Field[] linuxFileColumns = new Field[]
        {
            FsFiles.BlockAllocated_LTH, FsFiles.BlockSize_LTH, FsFiles.DeviceId_LTH, FsFiles.DeviceType_LTH,
            FsFiles.FileAccessPermission_LTH, FsFiles.FileSpecialAttributes_LTH, FsFiles.FileType_LTH,
            FsFiles.Inode_LTH, FsFiles.LinkCount_LTH, FsFiles.OwnerGroupId_LTH, FsFiles.OwnerUserId_LTH
        };

        /// <summary>
        /// Eleven Linux directory fields that follow dirColumns on Mac and Unix, which makes the
        /// directory block 25 fields wide there instead of 14.
        /// </summary>
        internal static readonly Field[] dirColumnsLinux = new Field[]
        {
            FsDirectories.BlockAllocated_LTH, FsDirectories.BlockSize_LTH, FsDirectories.DeviceId_LTH,
            FsDirectories.DeviceType_LTH, FsDirectories.FileAccessPermission_LTH, FsDirectories.FileSpecialAttributes_LTH,
            FsDirectories.FileType_LTH, FsDirectories.Inode_LTH, FsDirectories.LinkCount_LTH,
            FsDirectories.OwnerGroupId_LTH, FsDirectories.OwnerUserId_LTH
        };

        /// <summary>
        /// Returns the file with this UID, or null when uid is 0 or no row matches; a null db
        /// throws before any query is built.
        /// </summary>
        public static IFileInfo Lookup(Db db, long uid)
        {
            if (db == null)
            {
                throw new ArgumentNullException("db");
            }
            // A UID of 0 returns null without querying, and CollectValue treats that null as an
            // absent file.
            if (uid == 0)
            {
                return null;
            }
            Sql<FsFiles> select = new Sql<FsFiles>(db);
            select.AddFields(fileColumns);
            if (IsLinuxFileSystem)
                select.AddFields(linuxFileColumns);
            select.Where.And(FsFiles.UID, SqlWhere.Operator.Equals, uid);
            // Only the first row is used, because the loop returns on its first pass; null is
            // passed where LookupReferenced passes the parent directory.
            foreach (DataRow row in select.ExecuteRows(1).Rows)
            {
                return SdFactory.CreateArgs<IFileInfo>(TranslationContext.Sdb, db, row, null);
            }
            return null;
        }

        /// <summary>
        /// Finds files whose UID appears in the 7z map table, through an IN sub-select; it reads
        /// only file columns and sets no Parent, Version or archive path.
        /// </summary>
        public static ICollection<IFileInfo> LookupAllWithContentsInArchive(Db db)
        {
            if (db == null)
            {
                throw new ArgumentNullException("db");
            }
            // The sub-select is used inside the outer query, so the nested using blocks keep it
            // undisposed until the outer select has executed.
            using (Sql<FsFile7zMap> subSelect = new Sql<FsFile7zMap>(db))
            {
                subSelect.AddField(FsFile7zMap.FileUID_LTH);
                using (Sql<FsFiles> select = new Sql<FsFiles>(db))
                {

                    select.AddFields(fileColumns);
                    if (IsLinuxFileSystem)
                        select.AddFields(linuxFileColumns);
                    select.Where.And(FsFiles.UID, SqlWhere.Operator.InSelect, subSelect);
                    List<IFileInfo> files = new List<IFileInfo>();
                    // Unlike Lookup, this puts no row limit on ExecuteRows, so every matching file
                    // is returned.
                    foreach (DataRow row in select.ExecuteRows().Rows)
                    {
                        files.Add(SdFactory.CreateArgs<IFileInfo>(TranslationContext.Sdb, db, row, null));
                    }
                    return files;
                }
            }
        }

        /// <summary>
        /// Matches files whose Contents value is above 0 or whose 7z map path is not empty; the map
        /// column can be used because LookupWithConditions left-joins that table.
        /// </summary>
        public static ICollection<IFileInfo> LookupAllWithCollectedContents(Db db)
        {
            return LookupWithConditions(db, new SqlWhere().And(FsFiles.Contents_LTH, SqlWhere.Operator.GreaterThan, 0).Or(FsFile7zMap.PathIn7z_LTH, SqlWhere.Operator.IsNot, ""));
        }

        /// <summary>
        /// Runs clause against files left-joined to their parent directory, version and 7z map
        /// rows, so files that lack any of these still appear; a null db or clause throws.
        /// </summary>
        public static ICollection<IFileInfo> LookupWithConditions(Db db, SqlWhere clause)
        {
            if (db == null)
            {
                throw new ArgumentNullException("db");
            }
            if (clause == null)
            {
                throw new ArgumentNullException("clause");
            }
            using (Sql<FsFiles> select = new Sql<FsFiles>(db))
            {
                select.Join(SqlInst.JoinType.LeftOuter, FsDirectories.UID, FsFiles.ParentDirectory_LTH);
                select.Join(SqlInst.JoinType.LeftOuter, FsFileVersion.FileUIDFK, FsFiles.UID);
                select.Join(SqlInst.JoinType.LeftOuter, FsFile7zMap.FileUID_LTH, FsFiles.UID);

                // Column order is file, Linux file (optional), directory, Linux directory
                // (optional), version, then archive path; the index arithmetic in the loop must
                // follow this order.
                select.AddFields(fileColumns);
                if (IsLinuxFileSystem)
                    select.AddFields(linuxFileColumns);
                select.AddFields(dirColumns);
                if (IsLinuxFileSystem)
                    select.AddFields(dirColumnsLinux);
                select.AddFields(fileVersionColumns);
                select.AddField(FsFile7zMap.PathIn7z_LTH);
                // The caller's clause replaces the builder's Where and is used again by the
                // permissions query below, which has the same joins, so its columns resolve there
                // too.
                select.Where = clause;

                List<IFileInfo> files = new List<IFileInfo>();
                foreach (DataRow row in select.ExecuteRows().Rows)
                {
                    IFileInfo file = SdFactory.CreateArgs<IFileInfo>(TranslationContext.Sdb, db, row, null);
                    // idx points at the start of the directory block: 24 on other platforms, 24 +
                    // 11 = 35 on Mac and Unix.
                    int idx = !IsLinuxFileSystem ? fileColumns.Length : (fileColumns.Length + linuxFileColumns.Length);
                    // When a file has no parent, the left join leaves the directory columns empty;
                    // IsPresentInRow decides whether a parent object is built from this offset.
                    if (DirUtils.IsPresentInRow(row, idx))
                    {
                        file.Parent = SdFactory.CreateArgs<IDirectoryInfo>(TranslationContext.Sdb, db, row, null, idx);
                    }
                    // This skips the directory block and lands on the version block: 24 + 14 = 38
                    // on other platforms, or 35 + 25 = 60 on Mac and Unix.
                    idx += !IsLinuxFileSystem ? dirColumns.Length : (dirColumns.Length + dirColumnsLinux.Length);
                    // The first version column is FileUIDFK, and an empty value means the version
                    // join found no row, so Version stays unset.
                    if (!string.IsNullOrEmpty(row[idx].ToString()))
                    {
                        file.Version = SdFactory.CreateArgs<IFileVersion>(TranslationContext.Sdb, row, idx);
                    }
                    // Adding the seven version fields reaches PathIn7z, the last selected column,
                    // at index 45 or 67.
                    idx += fileVersionColumns.Length;
                    // A DBNull cell gives an empty string through ToString, and the ?? covers a
                    // null cell, so files with no map row get an empty archive path.
                    file.SetPathInArchive((row[idx] ?? "").ToString());
                    files.Add(file);
                }
                // Collects the UIDs of matching files that have owner records for file items,
                // using the same joins plus an inner join on PermissionsOwner.
                using (Sql<FsFiles> select2 = new Sql<FsFiles>(db))
                {
                    select2.Join(SqlInst.JoinType.LeftOuter, FsDirectories.UID, FsFiles.ParentDirectory_LTH);
                    select2.Join(SqlInst.JoinType.LeftOuter, FsFileVersion.FileUIDFK, FsFiles.UID);
                    select2.Join(SqlInst.JoinType.LeftOuter, FsFile7zMap.FileUID_LTH, FsFiles.UID);
                    select2.Join(SqlInst.JoinType.Inner, PermissionsOwner.ItemUID_LTH, FsFiles.UID);
                    select2.AddField(FsFiles.UID);
                    select2.Where.And(PermissionsOwner.ItemType_LTHD, SqlWhere.Operator.Equals, (int)PermissionsOwner.FsItemType.File);
                    // The caller's conditions are ANDed after the item-type filter, so this query
                    // sees the same file set as the first one.
                    select2.Where.And(clause);
                    // Used as a set; when several owner rows exist for one UID, they overwrite the
                    // same key.
                    Dictionary<long, bool> uids = new Dictionary<long, bool>();
                    foreach (DataRow row in select2.ExecuteRows().Rows)
                    {
                        uids[SdConvert.ChangeType<long>(row[0])] = true;
                    }
                    foreach (IFileInfo file in files)
                    {
                        // HasPermissions is assigned only when at least one owner row matched;
                        // when none match, every file keeps the value the factory gave it.
                        if (uids.Count > 0)
                            file.HasPermissions = uids.ContainsKey(file.UID);
                    }
                }
                return files;
            }
        }

        /// <summary>
        /// Pairs each file with its PathIn7z. The inner join returns only mapped files, and a file
        /// with several map rows appears once for each row.
        /// </summary>
        public static ICollection<KeyValuePair<IFileInfo, string>> LookupAllMappingsWithContentsInArchive(Db db)
        {
            if (db == null)
            {
                throw new ArgumentNullException("db");
            }
            using (Sql<FsFiles> select = new Sql<FsFiles>(db))
            {
                select.AddFields(fileColumns);
                if (IsLinuxFileSystem)
                    select.AddFields(linuxFileColumns);
                // The join and PathIn7z are added after the optional Linux columns, so the archive
                // path is the next column after the file block.
                select.Join(SqlInst.JoinType.Inner, FsFile7zMap.FileUID_LTH, FsFiles.UID);
                select.AddField(FsFile7zMap.PathIn7z_LTH);

                List<KeyValuePair<IFileInfo, string>> mappedFiles = new List<KeyValuePair<IFileInfo, string>>();
                foreach (DataRow row in select.ExecuteRows().Rows)
                {
                    IFileInfo file = SdFactory.CreateArgs<IFileInfo>(TranslationContext.Sdb, db, row, null);
                    // The archive path follows the file block; on Mac and Unix the Linux columns
                    // precede PathIn7z, so the index skips them too.
                    string fileName = row[!IsLinuxFileSystem ? fileColumns.Length : (fileColumns.Length + linuxFileColumns.Length)].ToString();
                    mappedFiles.Add(new KeyValuePair<IFileInfo, string>(file, fileName));
                }
                return mappedFiles;
            }
        }

        /// <summary>
        /// Returns files whose UID matches key, a column of another table, through inner joins, so
        /// only files that are referenced and have a directory row appear; where, when given,
        /// replaces the builder's Where.
        /// </summary>
        public static ICollection<IFileInfo> LookupReferenced(Db db, Field key, SqlWhere where = null)
        {
            if (db == null)
            {
                throw new ArgumentNullException("db");
            }
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            using (var select = new Sql<FsFiles>(db))
            {
                // A file referenced by several rows of key's table produces one result for each
                // reference.
                select.Join(SqlInst.JoinType.Inner, key, FsFiles.UID);
                select.Join(SqlInst.JoinType.Inner, FsDirectories.UID, FsFiles.ParentDirectory_LTH);
                if (where != null)
                {
                    select.Where = where;
                }
                var files = new List<IFileInfo>();
                select.AddFields(fileColumns);
                if (IsLinuxFileSystem)
                    select.AddFields(linuxFileColumns);
                // Directory columns start right after the file block, Linux file columns included
                // on Mac and Unix, which is the offset passed below.
                select.AddFields(dirColumns);
                if (IsLinuxFileSystem)
                    select.AddFields(dirColumnsLinux);

                foreach (DataRow row in select.ExecuteRows().Rows)
                {
                    // The directory is built first so it can be passed to the file factory as the
                    // parent; no presence check is needed, because the inner join ensures a
                    // directory row.
                    var dir = SdFactory.CreateArgs<IDirectoryInfo>(TranslationContext.Sdb, db, row, null, !IsLinuxFileSystem ? fileColumns.Length : (fileColumns.Length + linuxFileColumns.Length));
                    var file = SdFactory.CreateArgs<IFileInfo>(TranslationContext.Sdb, db, row, dir);
                    files.Add(file);
                }
                return files;
            }
        }

        /// <summary>
        /// Returns files that have owner records for file items, with parent, version and archive
        /// path filled in as in LookupWithConditions, and HasPermissions set to true.
        /// </summary>
        public static ICollection<IFileInfo> LookupAllWithPermissions(Db db)
        {
            if (db == null)
            {
                throw new ArgumentNullException("db");
            }
            using (var select = new Sql<FsFiles>(db))
            {
                // The inner join on owner records returns a file once for each of its owner rows.
                select.Join(SqlInst.JoinType.Inner, PermissionsOwner.ItemUID_LTH, FsFiles.UID);
                select.Join(SqlInst.JoinType.LeftOuter, FsDirectories.UID, FsFiles.ParentDirectory_LTH);
                select.Join(SqlInst.JoinType.LeftOuter, FsFileVersion.FileUIDFK, FsFiles.UID);
                select.Join(SqlInst.JoinType.LeftOuter, FsFile7zMap.FileUID_LTH, FsFiles.UID);
                // No Linux columns are selected here, so the offsets below are the same on every
                // platform: directory at 24, version at 38, archive path at 45.
                select.AddFields(fileColumns);
                select.AddFields(dirColumns);
                select.AddFields(fileVersionColumns);
                select.AddField(FsFile7zMap.PathIn7z_LTH);
                select.Where.And(PermissionsOwner.ItemType_LTHD, SqlWhere.Operator.Equals, (int)PermissionsOwner.FsItemType.File);

                List<IFileInfo> files = new List<IFileInfo>();
                foreach (DataRow row in select.ExecuteRows().Rows)
                {
                    IFileInfo file = SdFactory.CreateArgs<IFileInfo>(TranslationContext.Sdb, db, row, null);
                    int idx = fileColumns.Length;
                    if (DirUtils.IsPresentInRow(row, idx))
                    {
                        file.Parent = SdFactory.CreateArgs<IDirectoryInfo>(TranslationContext.Sdb, db, row, null, idx);
                    }
                    idx += dirColumns.Length;
                    if (!string.IsNullOrEmpty(row[idx].ToString()))
                    {
                        file.Version = SdFactory.CreateArgs<IFileVersion>(TranslationContext.Sdb, row, idx);
                    }
                    idx += fileVersionColumns.Length;
                    file.SetPathInArchive((row[idx] ?? "").ToString());
                    file.HasPermissions = true;
                    files.Add(file);
                }
                return files;
            }
        }

        /// <summary>
        /// False for null and for an object whose Exists flag is false.
        /// </summary>
        public static bool IsPresent(IFsObject fsObject)
        {
            if (fsObject == null || !fsObject.Exists)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the file-info collector to collect filePath in the given view, then reads the
        /// stored row back through Lookup using the UID it returns.
        /// </summary>
        public static IFileInfo CollectValue(Db db, string filePath, SystemView view)
        {
            try
            {
                long fileUID = SdFactory.CreateArgs<IFileInfoCollector>(TranslationContext.Sdb, db).CollectFileInfo(filePath, view);
                IFileInfo fileInfo = Lookup(db, fileUID);
                if (IsPresent(fileInfo))
                {
                    return fileInfo;
                }
            }
            catch (Exception)
            {

            }
            // Every failed path in the try ends here with the same generic exception: a collector
            // exception, a UID of 0, a missing row or a file that does not exist.
            throw new Exception("No file");
        }

        /// <summary>
        /// Splits bare_path into a directory and a file name, and returns null when either part is
        /// empty or the directory is not found; otherwise it lets LookupByName search that
        /// directory.
        /// </summary>
        public static IFileInfo LookupByPath(Db db, string bare_path, SystemView view)
        {
            IFileInfo ret = null;
            string dir = DirUtils.GetDirectory_NoPrefix(bare_path);
            if (string.IsNullOrEmpty(dir))
            {
                return ret;
            }
            string filename = DirUtils.GetFilename(bare_path);
            if (string.IsNullOrEmpty(filename))
            {
                return ret;
            }
            IDirectoryInfo dirInfo = DirUtils.LookupByPath(db, dir, view);
            if (dirInfo != null)
            {
                ret = LookupByName(db, dirInfo, filename, view);
            }
            return ret;
        }
    }
}
