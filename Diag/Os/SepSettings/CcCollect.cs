/*
 * Copies the native settings tree into the database. For each whitelisted root it first inserts
 * the root's ancestor path rows. It then walks the child setting names depth-first, writing one
 * path row per node and one value row per setting value, with parent ids linking the rows. Path
 * ids are cached so that each path is written once per instance. Values named in BlackList are
 * replaced by a note.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Tables.Sep;
using Alvovio.Help;
using ObjectName = Alvovio.Diag.Framework.ObjectName;

namespace Alvovio.Diag.Os.SepSettings {
internal class CcCollect
    {
        private readonly Framework.Db _db;

        /// <summary>
        /// Maps a path to its row id. Failed inserts are cached here too, as -1.
        /// </summary>
        private readonly Dictionary<string, long> _paths = new Dictionary<string, long>();
        /// <summary>
        /// Static, so once any instance finishes or finds existing rows, every later Write in the
        /// process returns at once, whatever Db it holds.
        /// </summary>
        private static bool _isCollected;
        private static List<CcDto.CcValueType> _sensitiveSizeTypes = new List<CcDto.CcValueType>
        {
            CcDto.CcValueType.Binary,
            CcDto.CcValueType.String
        };
        private static readonly object _lock = new object();

        public CcCollect(Framework.Db db)
        {
            _db = db;      
        }

        internal void Write()
        {
            // Unlocked fast path. The flag is checked again under the lock so that two threads
            // cannot both collect.
            if (_isCollected) { return; }

            lock (_lock)
            {
                // Existing rows in the path table mean an earlier run already collected, so
                // nothing is written again.
                if (_isCollected || Framework.Sql.HasRows(_db, CcPathTbl.ToString()))
                {
                    _isCollected = true;
                    return;
                }
                // Until we are ready to clean up SepSettings
                // we will write everything to the database.
                foreach (string path in WhiteList.Settings)
                {
                    long id = CollectPath(path);
                    CcSettings ccSettings = new CcSettings(path);
                    // A failed listing is only logged. Names is then empty so the loop adds
                    // nothing, but the values at the path are still tried.
                    if (!ccSettings.TryGet(_db))
                    {
                        Framework.DbLog.Entry(_db,
                            Framework.DbLog.EntryType.Warning,
                            new ObjectName(this),
                            $"Unable to collect data from ccSettings: {path}");
                    }
                    foreach (string name in ccSettings.Names)
                    {
                        Settings($"{path}\\{name}", id);
                    }
                    Values(path, id);
                }
                _isCollected = true;
            }
        }

        /// <summary>
        /// Inserts ancestors first so that each row gets its parent's id. For
        /// "SEP\\Settings\\Client" it writes "SEP" with parent 0, then "SEP\\Settings", then the
        /// path itself, reusing any cached ids.
        /// </summary>
        private long CollectPath(string path)
        {
            string directory = Path.GetDirectoryName(path);
            if (!directory.IsNullOrEmpty())
            {
                long parentId = CollectPath(directory);
                return SettingOnly(path, parentId);
            }

            return SettingOnly(path, 0);
        }

        private long SettingOnly(string path, long parentId)
        {
            if (_paths.TryGetValue(path, out long pathId))
            {
                return pathId;  // Found it in cache
            }
            return InsertPath(path, parentId);
        }

        /// <summary>
        /// Unlike a root, a child whose listing fails is logged and gets no value rows. Its own
        /// path row is still written.
        /// </summary>
        private void Settings(string path, long parentId)
        {
            if (!_paths.TryGetValue(path, out long pathId))
            {
                pathId = InsertPath(path, parentId);
            }
            CcSettings ccSettings = new CcSettings(path);
            if (!ccSettings.TryGet(_db))
            {
                Framework.DbLog.Entry(_db,
                    Framework.DbLog.EntryType.Warning,
                    new ObjectName(this),
                    $"Unable to collect data for ccSettings path: {path}");
                return;
            }
            foreach (string name in ccSettings.Names)
            {
                Settings($"{path}\\{name}", pathId);
            }
            Values(path, pathId);
        }

        private long InsertPath(string path, long parentId)
        {
            // An empty path gets -1 and is not cached.
            if (string.IsNullOrEmpty(path))
            {
                return -1;
            }

            long pathId;
            try
            {
                // Name is the last segment, for example "Client" for "SEP\\Settings\\Client".
                pathId = new CcPath
                {
                    Name = System.IO.Path.GetFileName(path),
                    ParentId = parentId,
                    Path = path,
                }.Write(_db);
            }
            catch (Exception e)
            {
                // On failure the path is cached as -1. Its children are then written with parent
                // id -1, and the insert is not retried.
                e.ReportTo(ReportException.To.DebugLogAndDb, _db, $"ccPath: {path}");
                pathId = -1;
            }

            _paths.Add(path, pathId);
            return pathId;
        }

        private void Values(string path, long pathId)
        {
            CcValues ccValues = new CcValues(path);
            if (!ccValues.TryGet(_db))
            {
                return;
            }
            // Blacklisted names are matched exactly. Their rows keep the real name but store type
            // String and a note instead of the value.
            List<string> blacklistNames = BlackList.GetValues(path);
            foreach (CcValue value in ccValues.Values)
            {
                if (blacklistNames.Contains(value.Name))
                {
                    new global::Alvovio.Diag.Tables.Sep.CcValue
                    {
                        CcPathId = pathId,
                        Name = value.Name,
                        Type = CcDto.CcValueType.String.ToString(),
                        Str = SensitiveValue(value)
                    }.Write(_db);
                    continue;
                }
                new global::Alvovio.Diag.Tables.Sep.CcValue
                {
                    CcPathId = pathId,
                    Name = value.Name,
                    Type = value.Type.ToString(),
                    Str = value.AsString
                }.Write(_db);
            }
        }

        private string SensitiveValue(CcValue value)
        {
            string message = $"NOTE: Value was not collected as it has sensitive information.";
            // Only binary and string values report their length. A 16-byte binary gives the note
            // plus "Value has a size of 16 bytes"; other types get the note alone.
            if (!_sensitiveSizeTypes.Contains(value.Type))
            { 
                return message;
            }

            return $"{message} Value has a size of {value.Len} bytes"; 
        }
    }
}
