using System;
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    /// <summary>
    /// Firefox keeps its history in each profile's SQLite files, which also hold bookmarks and
    /// settings: places.sqlite (visits, typed input) and formhistory.sqlite (form entries). An item
    /// is such a file; cleaning it deletes the history tables' rows through SqliteUtility and keeps
    /// the file.
    /// </summary>
    internal class FirefoxHistoryScanner : ICleanupItemScanner
    {
        private static readonly Dictionary<string, string[]> HistoryTables = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "places.sqlite", new[] { "moz_historyvisits", "moz_inputhistory" } },
            { "formhistory.sqlite", new[] { "moz_formhistory" } }
        };

        public string Location { get; set; }
        public string Selection { get; set; }

        public IEnumerable<CtuCleanupItem> Scan()
        {
            string profiles = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Mozilla\Firefox\Profiles");
            if (!Directory.Exists(profiles))
                yield break;

            var directoryWrapper = new DirectoryWrapper(Location, Selection);
            foreach (string profile in directoryWrapper.GetDirectories(profiles, "*.default*", SearchOption.TopDirectoryOnly))
            {
                foreach (var history in HistoryTables)
                {
                    string file = Path.Combine(profile, history.Key);
                    if (File.Exists(file))
                    {
                        yield return new FirefoxHistoryItem
                        {
                            Location = Location,
                            Selection = Selection,
                            Path = file,
                            Size = new FileInfo(file).Length,
                            Tables = history.Value
                        };
                    }
                }
            }
        }
    }

    /// <summary>
    /// A Firefox SQLite file whose history tables a clean empties.
    /// </summary>
    internal class FirefoxHistoryItem : CtuCleanupItem
    {
        public string[] Tables { get; set; }

        public override CtuCleanupResult Remove()
        {
            // A file Firefox holds open cannot be written; it can be cleaned after a restart.
            try
            {
                using (File.Open(Path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                }
            }
            catch (IOException e)
            {
                LoggingHelper.LogCTUEntry(e.Message, SdCmdLogTbl.EntryType.Trace);
                return CtuCleanupResult.Warning;
            }
            catch (Exception e)
            {
                LoggingHelper.LogCTUEntry(e.Message, SdCmdLogTbl.EntryType.Trace);
                return CtuCleanupResult.Error;
            }

            foreach (string table in Tables)
            {
                SqliteUtility.Delete(Path, table);
            }
            return CtuCleanupResult.Success;
        }
    }
}
