using System;
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    /// <summary>
    /// One section of the tune-up report.
    /// </summary>
    internal interface ICtuReporter
    {
        string GetHtml();
    }

    internal static class CtuReporterFactory
    {
        /// <summary>
        /// The report's sections in the order they are shown.
        /// </summary>
        public static IEnumerable<ICtuReporter> CreateReporters()
        {
            return new List<ICtuReporter>
            {
                new CtuImprovementReporter(),
                new WorkPerformedReporter(),
                new CtuStartupReporter(),
                new CtuSystemReporter(),
                new CtuNotesReporter()
            };
        }
    }

    /// <summary>
    /// A startup scanner (services, scheduled tasks): stores what it finds and lists it.
    /// </summary>
    internal interface IStartupItemScanner
    {
        IEnumerable<CtuStartupDisplayItem> Scan();
        event EventHandler<ProgressEventArgs> ScanProgressUpdated;
    }

    /// <summary>
    /// A startup item as the startup list shows it.
    /// </summary>
    public class CtuStartupDisplayItem
    {
        /// <summary>
        /// The properties read through to Item on each access, so later changes to Item show up
        /// here.
        /// </summary>
        public CtuStartupDisplayItem(CtuStartupItem item)
        {
            Item = item;
        }

        public CtuStartupItem Item { get; private set; }
        public string ProgramName { get { return Item.ProgramName; } }
        public string Publisher { get { return Item.Publisher; } }
        public string ProgramDescription { get { return Item.ProgramDescription; } }
        public string FileName { get { return Item.FileName; } }
        public CtuStartupItemStatus CurrentStatus { get { return Item.CurrentStatus; } }
    }

    /// <summary>
    /// The startup items in the report database (table CtuStartup).
    /// </summary>
    internal static class StartupItemDataManager
    {
        /// <summary>
        /// All items share one database connection. Saving continues past an item whose Save
        /// returns false, and the result is false if any did. An exception is logged and also gives
        /// false.
        /// </summary>
        public static bool SaveItems(IEnumerable<CtuStartupItem> items)
        {
            try
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    bool saved = true;
                    foreach (var item in items)
                        saved &= item.Save(db);
                    return saved;
                }
            }
            catch (Exception e)
            {
                LoggingHelper.LogCTUEntry(e.Message, SdCmdLogTbl.EntryType.Error);
                return false;
            }
        }

        /// <summary>
        /// Never returns null: a failure is logged and gives an empty list.
        /// </summary>
        public static List<CtuStartupItem> GetAllItems()
        {
            try
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    return CtuStartupItem.LookupList(db);
                }
            }
            catch (Exception e)
            {
                LoggingHelper.LogCTUEntry(e.Message, SdCmdLogTbl.EntryType.Error);
                return new List<CtuStartupItem>();
            }
        }

        /// <summary>
        /// The items whose status the tune-up changed.
        /// </summary>
        public static IEnumerable<CtuStartupItem> GetModifiedItems()
        {
            // Items whose status was never changed compare equal and are left out. A read failure
            // gives an empty sequence.
            return GetAllItems().FindAll(i => i.CurrentStatus != i.InitialStatus);
        }
    }

    /// <summary>
    /// The files in the recycle bin folders ($Recycle.Bin, and RECYCLER on older Windows) of every
    /// fixed drive.
    /// </summary>
    internal static class RecycleBinHelper
    {
        public static IEnumerable<CtuCleanupItem> GetRecycleBinContent()
        {
            var items = new List<CtuCleanupItem>();
            foreach (var drive in DriveInfo.GetDrives())
            {
                // Only fixed drives that are ready are searched; any other drive is skipped before
                // its directories are touched.
                if (drive.DriveType != DriveType.Fixed || !drive.IsReady)
                    continue;
                // Both folder names are tried on every drive, and either may be absent.
                foreach (var name in new[] { "$Recycle.Bin", "RECYCLER" })
                {
                    string bin = Path.Combine(drive.RootDirectory.FullName, name);
                    if (!Directory.Exists(bin))
                        continue;
                    // A failure is logged at trace level and moves on to the next folder. Files
                    // already added from this folder stay in the list.
                    try
                    {
                        foreach (var file in Directory.GetFiles(bin, "*", SearchOption.AllDirectories))
                        {
                            // desktop.ini is skipped in any letter case.
                            if (Path.GetFileName(file).Equals("desktop.ini", StringComparison.OrdinalIgnoreCase))
                                continue;
                            items.Add(new CtuCleanupFileItem { Path = file, Size = new FileInfo(file).Length });
                        }
                    }
                    catch (Exception e)
                    {
                        LoggingHelper.LogCTUEntry(string.Format("{0}: {1}", bin, e.Message), SdCmdLogTbl.EntryType.Trace);
                    }
                }
            }
            return items;
        }
    }
}
