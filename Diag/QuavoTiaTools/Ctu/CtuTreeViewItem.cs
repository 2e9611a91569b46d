using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    /// <summary>
    /// An entry of the cleanup menu tree: a leaf carries the category it scans.
    /// </summary>
    internal class CtuTreeViewItem : NotifyPropertyChanged
    {
        /// <summary>
        /// Entries start selected, like the cleanup summaries.
        /// </summary>
        private bool _isSelected = true;

        public string Title { get; set; }
        public string ToolTipLTID { get; set; }
        /// <summary>
        /// Only leaves set Category; branches keep the default.
        /// </summary>
        public Guid Category { get; set; }
        public List<CtuTreeViewItem> SubMenuItems { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Each child's setter does the same, so the value reaches every descendant. This
                // item's notification is raised after its children's.
                _isSelected = value;
                if (SubMenuItems != null)
                    SubMenuItems.ForEach(i => i.IsSelected = value);
                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsAnySubMenuSelected
        {
            // True if a descendant at any depth is selected. A leaf, with null SubMenuItems, gives
            // false.
            get { return SubMenuItems != null && SubMenuItems.Any(i => i.IsSelected || i.IsAnySubMenuSelected); }
        }
    }

    /// <summary>
    /// The cleanup menu: browsers first (their titles are the keys of
    /// CtuHelper.GetBrowsersProcessNames), then the system locations.
    /// </summary>
    internal static class CtuMenuItemFactory
    {
        public static List<CtuTreeViewItem> GetCleanupMenuItems()
        {
            // The browser branch titles are display names; "Internet Explorer" equals
            // BrowserIE.Name.
            return new List<CtuTreeViewItem>
            {
                Branch("CTU_Browsers_LT",
                    Branch("Internet Explorer", Leaf("CTU_Cache_LT", CleanupItemScanner.IECache)),
                    Branch("Microsoft Edge", Leaf("CTU_Cache_LT", CleanupItemScanner.EdgeCache), Leaf("CTU_History_LT", CleanupItemScanner.EdgeHistory)),
                    Branch("Google Chrome", Leaf("CTU_Cache_LT", CleanupItemScanner.ChromeCache), Leaf("CTU_History_LT", CleanupItemScanner.ChromeHistory)),
                    Branch("Mozilla Firefox", Leaf("CTU_Cache_LT", CleanupItemScanner.FirefoxCache), Leaf("CTU_History_LT", CleanupItemScanner.FirefoxHistory)),
                    Branch("Safari", Leaf("CTU_Cache_LT", CleanupItemScanner.SafariCache), Leaf("CTU_History_LT", CleanupItemScanner.SafariHistory)),
                    Branch("Opera", Leaf("CTU_Cache_LT", CleanupItemScanner.OperaCache))),
                Branch("CTU_System_LT",
                    Leaf("CTU_System_TempFiles_LT", CleanupItemScanner.TempFiles),
                    Leaf("CTU_System_RecycleBin_LT", CleanupItemScanner.RecycleBin),
                    Leaf("CTU_System_DumpFiles_LT", CleanupItemScanner.DumpFiles),
                    Leaf("CTU_System_ErrorReports_LT", CleanupItemScanner.ErrorReports),
                    Leaf("CTU_System_Prefetch_LT", CleanupItemScanner.PrefetchFiles),
                    Leaf("CTU_System_FontCache_LT", CleanupItemScanner.FontCache),
                    Leaf("CTU_System_ThumbnailCache_LT", CleanupItemScanner.ThumbnailCache),
                    Leaf("CTU_System_WindowsLogs_LT", CleanupItemScanner.WindowsLogs))
            };
        }

        private static CtuTreeViewItem Branch(string title, params CtuTreeViewItem[] items)
        {
            // The title doubles as the tooltip id.
            return new CtuTreeViewItem { Title = title, ToolTipLTID = title, SubMenuItems = items.ToList() };
        }

        private static CtuTreeViewItem Leaf(string title, Guid category)
        {
            return new CtuTreeViewItem { Title = title, ToolTipLTID = title, Category = category };
        }
    }
}
