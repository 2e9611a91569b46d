/*
 * Reads directory records from the FsDirectories table of a Db and turns each row into an
 * IDirectoryInfo through SdFactory.CreateArgs, alongside string helpers that split Windows, UNC
 * and Unix paths into a parent and a last name. Every row-building query selects dirColumns, plus
 * dirColumnsLinux when FileUtils.IsLinuxFileSystem is true. FollowDirChain joins the two halves:
 * it cuts a path back to its root with the path helpers, finds the root row, then resolves each
 * name downward. The list lookups run a second query against PermissionsOwner to set
 * HasPermissions on what they return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;

namespace Alvovio.Help.DataCollector.FileSys
{
    public partial class DirUtils
    {
        /// <summary>
        /// Columns read for every directory row on any platform; the lookups add them before
        /// dirColumnsLinux.
        /// </summary>
        internal static Field[] dirColumns = new Field[]
                {
                    FsDirectories.UID, FsDirectories.ParentDirectory_LTH, FsDirectories.Wow64ParentDirectory_LTH, FsDirectories.Name_LTH,
                    FsDirectories.ShortName_LTH, FsDirectories.TimeCreated_LTH, FsDirectories.TimeAccessed_LTH, FsDirectories.TimeModified_LTH,
                    FsDirectories.Attributes_LTH, FsDirectories.ReparseTag_LTH, FsDirectories.Exists_LTHD, FsDirectories.Error_LTHD,
                    FsDirectories.Path_LTH, FsDirectories.IsComplete_LTHD
                };

        /// <summary>
        /// Extra Unix-style columns such as inode, owner ids and block data, appended only when
        /// FileUtils.IsLinuxFileSystem is true.
        /// </summary>
        internal static Field[] dirColumnsLinux = new[]
                {
                    FsDirectories.BlockAllocated_LTH, FsDirectories.BlockSize_LTH, FsDirectories.DeviceId_LTH, FsDirectories.DeviceType_LTH,
                    FsDirectories.FileAccessPermission_LTH, FsDirectories.FileSpecialAttributes_LTH, FsDirectories.FileType_LTH, FsDirectories.Inode_LTH,
                    FsDirectories.LinkCount_LTH, FsDirectories.OwnerGroupId_LTH, FsDirectories.OwnerUserId_LTH
                };
        /// <summary>
        /// A DBNull cell gives an empty string from ToString, so NULL columns count as not present,
        /// the same as empty text.
        /// </summary>
        internal static bool IsPresentInRow(DataRow row, int offset)
        {
            return !string.IsNullOrEmpty(row[offset].ToString());
        }

        /// <summary>
        /// Resolves a bare path by recursion, cutting one level at a time with
        /// GetDirectory_NoPrefix until no parent is left, then resolving each last component under
        /// its parent with LookupByName on the way back. For C:\Windows\System32 the chain is
        /// C:\Windows, then C:\, whose parent is empty, so C:\ is matched as a root row and Windows
        /// and System32 follow by name.
        /// </summary>
        private static IDirectoryInfo FollowDirChain(Db db, string bare_path, SystemView view)
        {
            string parentBarePath = GetDirectory_NoPrefix(bare_path);
            string name = GetFilename(bare_path);
            SqlWhere where;
            // Both empty and null end the recursion; the Unix branch of _GetDirectory returns null
            // at /.
            if (string.IsNullOrEmpty(parentBarePath))
            {
                where = new SqlWhere();
                where.And(FsDirectories.ParentDirectory_LTH, SqlWhere.Operator.Equals, 0L);
                where.And(FsDirectories.Path_LTH, SqlWhere.Operator.Like, bare_path);
                // A root is a row whose ParentDirectory is 0 and whose Path matches by LIKE; no
                // match gives null, which the callers up the chain pass on.
                return LookupSingleItem(db, where);
            }

            IDirectoryInfo parent = FollowDirChain(db, parentBarePath, view);

            if (parent == null)
            {
                return null;
            }

            return LookupByName(db, parent, name, view);
        }

        /// <summary>
        /// Parent is handed to the factory unchanged; null comes back when no row has this UID.
        /// </summary>
        public static IDirectoryInfo Lookup(Db db, long uid, IDirectoryInfo parent = null)
        {
            SqlWhere clause = new SqlWhere().And(FsDirectories.UID, SqlWhere.Operator.Equals, uid);
            return LookupSingleItem(db, clause, parent);
        }

        /// <summary>
        /// A null db throws here, while LookupAllRoots returns an empty array for the same input.
        /// </summary>
        public static IDirectoryInfo LookupSingleItem(Db db, SqlWhere clause, IDirectoryInfo parent = null)
        {
            if (db == null)
            {
                throw new ArgumentNullException("db");
            }

            using (var sql = new Sql<FsDirectories>(db))
            {
                sql.AddFields(dirColumns);

                if (FileUtils.IsLinuxFileSystem)
                {
                    sql.AddFields(dirColumnsLinux);
                }

                sql.Where = clause;

                // The loop returns on its first pass, so only the first row is used and an empty
                // result falls through to null.
                foreach (DataRow row in sql.ExecuteRows(1).Rows)
                {
                    return SdFactory.CreateArgs<IDirectoryInfo>(TranslationContext.Sdb, db, row, parent, 0);
                }

                return null;
            }
        }

        /// <summary>
        /// Determine if the specified path is a valid volume root.
        /// Since this can only be determined by using a matcher pattern,
        /// we've chosen as a simple 3-char specification
        /// </summary>
        private static bool _IsVolumeRoot(string bare_path)
        {
            // D: and D:\x both fail: the string must be exactly a drive letter, a colon and a
            // backslash.
            return (bare_path.Length == 3) && (bare_path[2] == '\\') && _HasVolume(bare_path);
        }

        /// <summary>
        /// Check to see if the path is rooted at a volume (e.g., C:\)
        /// </summary>
        private static bool _HasVolume(string bare_path)
        {
            // Only ASCII letters in either case count as drive letters, and strings shorter than
            // two characters are rejected before indexing.
            if (bare_path.Length >= 2)
            {
                if ((((bare_path[0] >= 'A') && (bare_path[0] <= 'Z')) ||
                     ((bare_path[0] >= 'a') && (bare_path[0] <= 'z'))) && bare_path[1] == ':')
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Given a path to a directory or file, determine the parent dir.
        /// </summary>
        private static string _GetDirectory(string bare_path)
        {
            // Stays null when neither the running platform nor the settings platform is Windows or
            // Unix.
            string dir = null;

            // strip off trailing back-slash(es)
            // NOTE: preserve volume root (e.g., C:\)
            if (OsProperties.Current.CodePlatform == PlatformId.Windows ||
                UserSdb.Current.Sdb.Settings.PlatformId == PlatformId.Windows)
            {
                while (bare_path.EndsWith(@"\"))
                {
                    bare_path = bare_path.Substring(0, bare_path.Length - 1);
                }

                if (_IsVolumeRoot(bare_path) || _IsUncRoot(bare_path))
                {
                    // Using this to allow a parent drill-down (i.e., recursive result set
                    // lookup) that will stop when the path is now empty, but also protecting
                    // against directory sets that do not have a NULL in the parent-key column,
                    // but instead have a non-null equals the UID of the parent
                    return string.Empty;
                }

                // Trace for C:\Windows\System32, 19 chars: name is System32, dir_len is 19 - 8 =
                // 11, and the backslash at index 10 takes it to 10, giving C:\Windows. With no
                // backslash, as for the C: left after stripping C:\, name is the whole string,
                // dir_len is 0 and the result is empty.
                string name = bare_path.Substring(bare_path.LastIndexOf('\\') + 1);

                int dir_len = bare_path.Length - name.Length;
                if ((dir_len > 0) && (bare_path[dir_len - 1] == '\\'))
                {
                    dir_len--;
                }

                var main_path = bare_path.Substring(0, dir_len);

                // If we ended up with just X: (volume root) return with '\' appended
                if ((main_path.Length == 2) &&
                    _HasVolume(main_path))
                {
                    return main_path + @"\";
                }

                // For \\server\share this gives \\server, which _IsUncRoot treats as a root on the
                // next call.
                dir = main_path;
            }
            else if ((OsProperties.Current.CodePlatform == PlatformId.Unix) ||
                     (UserSdb.Current.Sdb.Settings.PlatformId == PlatformId.Unix))
            {
                // One level up is taken here, the same depth as the Windows branch.
                DirectoryInfo parent = Directory.GetParent(bare_path);

                // Directory.GetParent gives null at the filesystem root, leaving dir null;
                // otherwise FullName is the parent's absolute path.
                if (parent != null)
                {
                    // always allow linux as it never has a volume root
                    dir = parent.FullName;
                }
            }

            return dir;
        }

        /// <summary>
        /// An empty or null result marks a root, the stop signal FollowDirChain relies on.
        /// </summary>
        public static string GetDirectory_NoPrefix(string bare_path)
        {
            return _GetDirectory(bare_path);
        }

        /// <summary>
        /// Determine the last path componenent of a file path.
        /// Splits on the platform's directory separator only, to properly
        /// handle Linux paths
        /// </summary>
        public static string GetFilename(string path)
        {
            // A path with no separator comes back whole, and one ending in a separator gives an
            // empty name.
            int bs = path.LastIndexOf(Path.DirectorySeparatorChar);

            if (bs >= 0)
            {
                return path.Substring(bs + 1);
            }

            return path;
        }

        /// <summary>
        /// Determine if the path is a valid UNC root.
        /// UNCs are a little bit tricky, as the view for UNCs is
        /// \\?\UNC\server\share\path\comp if accessed from the path
        /// API, or \\server\ipc$\view\path\comp if accessed from the
        /// domain bowsing API on older (I think XP) builds.
        /// </summary>
        private static bool _IsUncRoot(string bare_path)
        {
            // \\ and \\server are roots, as is \\server\ with the slash last; \\server\share is
            // not, nor is anything starting \\?.
            if (bare_path.StartsWith(@"\\"))
            {
                if (bare_path.Length > 2)
                {
                    if (bare_path[2] != '?')
                    {
                        int slash_pos = bare_path.IndexOf('\\', 2);

                        if (slash_pos < 0 || slash_pos == (bare_path.Length - 1))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same ParentDirectory of 0 that FollowDirChain treats as the root marker.
        /// </summary>
        public static ICollection<IDirectoryInfo> LookupAllRoots(Db db)
        {
            if (db == null)
            {
                return new IDirectoryInfo[]{ };
            }

            using (var sql = new Sql<FsDirectories>(db))
            {
                sql.AddFields(dirColumns);

                if (FileUtils.IsLinuxFileSystem)
                {
                    sql.AddFields(dirColumnsLinux);
                }

                sql.Where.And(FsDirectories.ParentDirectory_LTH, SqlWhere.Operator.Equals, 0L);

                var roots = new List<IDirectoryInfo>();

                foreach (DataRow row in sql.ExecuteRows(0).Rows)
                {
                    IDirectoryInfo info = SdFactory.CreateArgs<IDirectoryInfo>(TranslationContext.Sdb, db, row, null, 0);
                    roots.Add(info);
                }

                return roots;
            }
        }

        /// <summary>
        /// Reads only the Path column and returns the first row's value as text, or null when no
        /// directory has this UID.
        /// </summary>
        public static string LookupPath(Db db, long uid)
        {
            Sql<FsDirectories> sql = new Sql<FsDirectories>(db);

            sql.AddField(FsDirectories.Path_LTH);

            sql.Where.And(FsDirectories.UID, SqlWhere.Operator.Equals, uid);

            foreach (DataRow row in sql.ExecuteRows(1).Rows)
            {
                return row[0].ToString();
            }

            return null;
        }

        /// <summary>
        /// The same clause filters a second query that inner-joins PermissionsOwner rows of
        /// ItemType 2, and the UIDs it finds decide HasPermissions on each result.
        /// </summary>
        public static ICollection<IDirectoryInfo> LookupWithConditions(Db db, SqlWhere clause)
        {
            if (db == null)
            {
                throw new ArgumentNullException("db");
            }

            if (clause == null)
            {
                throw new ArgumentNullException("clause");
            }

            using (var sql = new Sql<FsDirectories>(db))
            {
                sql.AddFields(dirColumns);

                if (FileUtils.IsLinuxFileSystem)
                {
                    sql.AddFields(dirColumnsLinux);
                }

                sql.Where = clause;

                var infos = new List<IDirectoryInfo>();

                foreach (DataRow row in sql.ExecuteRows(0).Rows)
                {
                    infos.Add(SdFactory.CreateArgs<IDirectoryInfo>(TranslationContext.Sdb, db, row, null, 0));
                }

                using (var sql2 = new Sql<FsDirectories>(db))
                {
                    sql2.Join(SqlInst.JoinType.Inner, PermissionsOwner.ItemUID_LTH, FsDirectories.UID);

                    sql2.AddField(FsDirectories.UID);

                    sql2.Where.And(PermissionsOwner.ItemType_LTHD, SqlWhere.Operator.Equals, 2);

                    sql2.Where.And(clause);

                    Set<long> changedDirs = new Set<long>();

                    foreach (DataRow row in sql2.ExecuteRows(0).Rows)
                    {
                        changedDirs.Add(SdConvert.ChangeType<long>(row[0]));
                    }

                    foreach (IDirectoryInfo info in infos)
                    {
                        // When that query finds no UIDs, HasPermissions is left as the factory set
                        // it instead of being set false.
                        if (changedDirs.Count > 0)
                        {
                            info.HasPermissions = changedDirs.Contains(info.UID);
                        }
                    }
                }

                return infos;
            }
        }

        public static ICollection<IDirectoryInfo> LookupDirsInGroups(Db db, List<string> groups, SqlWhere clause)
        {
            if (db == null)
            {
                throw new ArgumentNullException("db");
            }

            if (clause == null)
            {
                throw new ArgumentNullException("clause");
            }

            if (groups == null)
            {
                throw new ArgumentNullException("groups");
            }

            // One IN-list string built from the group names serves both queries below.
            string groupCsv = SqlWhere.InString(groups.ToArray());
            List<IDirectoryInfo> infos = new List<IDirectoryInfo>();

            using (var sql = new Sql<FsDirectories>(db))
            {
                sql.Join(SqlInst.JoinType.Inner, SdGroupsTbl.ItemUID_LTH, FsDirectories.UID);

                sql.AddFields(dirColumns);

                sql.Where.And(SdGroupsTbl.TypeI_LTHD, SqlWhere.Operator.Equals, 4);
                sql.Where.And(SdGroupsTbl.Group_LTH, SqlWhere.Operator.In, groupCsv);
                sql.Where.And(clause);

                foreach (DataRow row in sql.ExecuteRows(0).Rows)
                {
                    IDirectoryInfo info = SdFactory.CreateArgs<IDirectoryInfo>(TranslationContext.Sdb, db, row, null, 0);
                    infos.Add(info);
                }
            }

            // Repeats the group filter and adds the PermissionsOwner join, so changedDirs holds
            // only grouped directories that also have owner entries.
            using (var sql = new Sql<FsDirectories>(db))
            {
                sql.Join(SqlInst.JoinType.Inner, SdGroupsTbl.ItemUID_LTH, FsDirectories.UID);

                sql.Join(SqlInst.JoinType.Inner, PermissionsOwner.ItemUID_LTH, FsDirectories.UID);

                sql.AddField(FsDirectories.UID);

                sql.Where.And(SdGroupsTbl.TypeI_LTHD, SqlWhere.Operator.Equals, 4);
                sql.Where.And(SdGroupsTbl.Group_LTH, SqlWhere.Operator.In, groupCsv);
                sql.Where.And(PermissionsOwner.ItemType_LTHD, SqlWhere.Operator.Equals, 2);
                sql.Where.And(clause);

                Set<long> changedDirs = new Set<long>();

                foreach (DataRow row in sql.ExecuteRows(0).Rows)
                {
                    changedDirs.Add(SdConvert.ChangeType<long>(row[0]));
                }

                foreach (IDirectoryInfo info in infos)
                {
                    if (changedDirs.Count > 0)
                    {
                        info.HasPermissions = changedDirs.Contains(info.UID);
                    }
                }
            }

            return infos;
        }

        /// <summary>
        /// The inner join means every returned directory has an owner entry, so HasPermissions is
        /// set true without a second query.
        /// </summary>
        public static ICollection<IDirectoryInfo> LookupAllWithPermissions(Db db)
        {
            if (db == null)
            {
                throw new ArgumentNullException("db");
            }

            using (var sql = new Sql<FsDirectories>(db))
            {
                sql.Join(SqlInst.JoinType.Inner, PermissionsOwner.ItemUID_LTH, FsDirectories.UID);

                sql.AddFields(dirColumns);

                if (FileUtils.IsLinuxFileSystem)
                {
                    sql.AddFields(dirColumnsLinux);
                }

                sql.Where.And(PermissionsOwner.ItemType_LTHD, SqlWhere.Operator.Equals, 2);

                var infos = new List<IDirectoryInfo>();

                foreach (DataRow row in sql.ExecuteRows(0).Rows)
                {
                    IDirectoryInfo info = SdFactory.CreateArgs<IDirectoryInfo>(TranslationContext.Sdb, db, row, null, 0);
                    info.HasPermissions = true;
                    infos.Add(info);
                }

                return infos;
            }
        }
    }
}
