using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    /// <summary>
    /// Runs the scanners of the chosen cleanup categories and groups what they find by location
    /// and selection. The menu (CTU.CtuMenuItemFactory) offers the same categories.
    /// </summary>
    internal class CleanupItemScanner
    {
        /// <summary>
        /// Each category is a fixed Guid that the menu leaves carry. CreateScanner compares against
        /// these same fields, so a new category needs a Guid here, a branch there and a leaf in the
        /// menu.
        /// </summary>
        public static readonly Guid IECache = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0001");
        public static readonly Guid EdgeCache = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0002");
        public static readonly Guid EdgeHistory = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0003");
        public static readonly Guid ChromeCache = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0004");
        public static readonly Guid ChromeHistory = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0005");
        public static readonly Guid FirefoxCache = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0006");
        public static readonly Guid FirefoxHistory = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0018");
        public static readonly Guid SafariCache = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0007");
        public static readonly Guid SafariHistory = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0008");
        public static readonly Guid OperaCache = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0009");
        public static readonly Guid TempFiles = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0010");
        public static readonly Guid RecycleBin = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0011");
        public static readonly Guid DumpFiles = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0012");
        public static readonly Guid ErrorReports = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0013");
        public static readonly Guid PrefetchFiles = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0014");
        public static readonly Guid FontCache = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0015");
        public static readonly Guid ThumbnailCache = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0016");
        public static readonly Guid WindowsLogs = new Guid("6e0c6a52-2f43-4c3e-9a62-0b7a0c2e0017");

        public event EventHandler<ProgressEventArgs> ProgressChanged;

        /// <summary>
        /// A new scanner of the category with its Location and Selection set, or null for an
        /// unknown category.
        /// </summary>
        public static ICleanupItemScanner CreateScanner(Guid category)
        {
            ICleanupItemScanner scanner;
            // Every branch up to the history scanners keeps the browser location. Only the else
            // block switches to the system location before it tests the system categories.
            string location = "CTU_Browsers_LT";
            if (category == IECache) scanner = Cache(new BrowserIE(), "CTU_Browser_IE_LT");
            else if (category == EdgeCache) scanner = Cache(new BrowserEdge(), "CTU_Browser_Edge_LT");
            else if (category == ChromeCache) scanner = Cache(new BrowserGoogle(), "CTU_Browser_Chrome_LT");
            else if (category == FirefoxCache) scanner = Cache(new BrowserFirefox(), "CTU_Browser_Firefox_LT");
            else if (category == SafariCache) scanner = Cache(new BrowserSafari(), "CTU_Browser_Safari_LT");
            else if (category == OperaCache) scanner = Cache(new BrowserOpera(), "CTU_Browser_Opera_LT");
            else if (category == EdgeHistory) scanner = new EdgeHistoryScanner { Selection = "CTU_Browser_Edge_History_LT" };
            else if (category == ChromeHistory) scanner = new ChromeHistoryScanner { Selection = "CTU_Browser_Chrome_History_LT" };
            else if (category == FirefoxHistory) scanner = new FirefoxHistoryScanner { Selection = "CTU_Browser_Firefox_History_LT" };
            else if (category == SafariHistory) scanner = new SafariHistoryScanner { Selection = "CTU_Browser_Safari_History_LT" };
            else
            {
                // An unknown Guid falls through every test and returns null before Location is
                // set, so callers must check for null.
                location = "CTU_System_LT";
                if (category == TempFiles) scanner = new SystemTempFilesScanner { Selection = "CTU_System_TempFiles_LT" };
                else if (category == RecycleBin) scanner = new SystemRecycleBinScanner { Selection = "CTU_System_RecycleBin_LT" };
                else if (category == DumpFiles) scanner = new SystemDumpFileScanner { Selection = "CTU_System_DumpFiles_LT" };
                else if (category == ErrorReports) scanner = new SystemErrorReportingFileScanner { Selection = "CTU_System_ErrorReports_LT" };
                else if (category == PrefetchFiles) scanner = new SystemPrefetchFilesScanner { Selection = "CTU_System_Prefetch_LT" };
                else if (category == FontCache) scanner = new SystemFontCacheScanner { Selection = "CTU_System_FontCache_LT" };
                else if (category == ThumbnailCache) scanner = new SystemThumbnailCacheScanner { Selection = "CTU_System_ThumbnailCache_LT" };
                else if (category == WindowsLogs) scanner = new SystemWinLogsScanner { Selection = "CTU_System_WindowsLogs_LT" };
                else return null;
            }
            // Location is set once here for all branches, so each scanner's initializer only
            // supplies Selection.
            scanner.Location = location;
            return scanner;
        }

        private static ICleanupItemScanner Cache(BrowserGeneric browser, string selection)
        {
            // Browser first, so Location and Selection reach it too.
            return new BrowserCacheScanner { Browser = browser, Selection = selection };
        }

        /// <summary>
        /// Scans each category in turn; a scanner that fails is logged and the rest still run.
        /// Items are grouped into one summary per location and selection, in scan order.
        /// </summary>
        public ICollection<CtuCleanupSummaryItem> GetScanResults(ICollection<Guid> categories)
        {
            var results = new List<CtuCleanupSummaryItem>();
            int done = 0;
            foreach (Guid category in categories)
            {
                ICleanupItemScanner scanner = CreateScanner(category);
                if (scanner != null)
                {
                    try
                    {
                        // ToList runs the whole scan inside the try. An exception thrown lazily
                        // during enumeration is then caught and logged here instead of escaping
                        // later.
                        var items = scanner.Scan().ToList();
                        // A scan that finds nothing adds no summary, so there is at most one
                        // summary per category and none is empty.
                        if (items.Count > 0)
                            results.Add(new CtuCleanupSummaryItem(scanner.Location, scanner.Selection, items));
                    }
                    catch (Exception e)
                    {
                        // The log entry reads "Location/Selection: message", so the failing
                        // category can be identified.
                        LoggingHelper.LogCTUEntry(string.Format("{0}/{1}: {2}", scanner.Location, scanner.Selection, e.Message), SdCmdLogTbl.EntryType.Error);
                    }
                }
                // Null and failing scanners are counted too, so progress reaches 100 after the
                // last category. With 3 categories, integer division reports 33, 66, 100. An empty
                // collection never enters the loop, so there is no division by zero.
                done++;
                ProgressChanged?.Invoke(this, new ProgressEventArgs(ProgressEventArgs.Progress.eDownloading, done * 100 / categories.Count));
            }
            return results;
        }
    }
}
