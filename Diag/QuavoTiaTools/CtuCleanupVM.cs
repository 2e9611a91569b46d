/*
 * A view model for a scan-then-clean workflow over the categories ticked in a menu tree. Scan
 * sends the selected leaf categories to a scanner on a thread-pool thread. It then moves the
 * results back to the UI thread, where they are saved, added to CleanupItems and summarized. Clean
 * deletes the contents of each selected summary item on a pool thread and sends telemetry for
 * each. Back on the UI thread it totals success, warning and error sizes into a result message.
 * CleanupItems is shared between these threads, and the members that walk or change it take
 * _cleanupItemCollectionLock; both operations first offer to close any running browser whose
 * entries are selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Diag.QuavoTiaTools.Ctu;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Help;
using Alvovio.Help.UI;

namespace Alvovio.Diag.QuavoTiaTools
{
    class CtuCleanupVM : NotifyPropertyChanged
    {
        CleanupItemScanner _scanner;
        List<CtuTreeViewItem> _menuItems;

        private bool _canScan;
        private bool _isCleanPerformed;
        private bool _isCleanEnable;
        private int _progressPercentage;

        /// <summary>
        /// Running count of files reported by CleanupProgressChanged during a clean;
        /// SetFlagForCleanup resets it to zero before each clean.
        /// </summary>
        private int TotalNumberFilesProcessed { get; set; }
        /// <summary>
        /// Recomputed under the lock on every read, and counts only selected items; this is the
        /// denominator for the clean progress percentage.
        /// </summary>
        private int TotalFileCount
        {
            get
            {
                int totalNumberOfFiles = 0;
                lock (_cleanupItemCollectionLock)
                {
                    foreach (var item in CleanupItems)
                    {
                        if (item.IsSelected)
                            totalNumberOfFiles += item.Count;
                    }
                }
                return totalNumberOfFiles;
            }
        }

        /// <summary>
        /// Guards the contents of CleanupItems, which the UI thread reads while a pool thread
        /// deletes items during Clean.
        /// </summary>
        private readonly object _cleanupItemCollectionLock;
        public CtuCleanupVM()
        {
            _menuItems = CtuMenuItemFactory.GetCleanupMenuItems();
            _cleanupItems = new ObservableCollection<CtuCleanupSummaryItem>();

            _scanner = new CleanupItemScanner();
            // Scanner progress drives ProgressPercentage while a scan is running.
            _scanner.ProgressChanged += new EventHandler<ProgressEventArgs>(ScannerProgressChanged);

            _canScan = true;
            _cleanupItemCollectionLock = new object();
        }

        ~CtuCleanupVM()
        {
            // Removing a newly built delegate works because delegates compare equal when their
            // target and method match.
            _scanner.ProgressChanged -= new EventHandler<ProgressEventArgs>(ScannerProgressChanged);
        }

        public List<CtuTreeViewItem> MenuItems { get { return _menuItems; } }

        public bool HasData
        {
            get
            {
                lock (_cleanupItemCollectionLock)
                {
                    return CleanupItems.Count > 0;
                }
            }
        }

        /// <summary>
        /// True only after a scan has produced at least one item and no clean has run since then.
        /// The IsCleanPerformed setter raises this change, while HasData changes are raised
        /// separately by Scan and ProcessScanResults.
        /// </summary>
        public bool CanClean
        {
            get
            {
                return HasData && !IsCleanPerformed;
            }
        }

        public bool CanScan
        {
            get
            {
                return _canScan;
            }
            set
            {
                _canScan = value;
                this.OnPropertyChanged("CanScan");
            }
        }

        public bool IsCleanPerformed
        {
            get
            {
                return _isCleanPerformed;
            }
            set
            {
                _isCleanPerformed = value;
                this.OnPropertyChanged("IsCleanPerformed");
                this.OnPropertyChanged("CanClean");
            }
        }

        public bool IsCleanEnable
        {
            get
            {
                return _isCleanEnable;
            }
            set
            {
                _isCleanEnable = value;
                this.OnPropertyChanged("IsCleanEnable");
            }
        }

        public int ProgressPercentage
        {
            get
            {
                return _progressPercentage;
            }

            set
            {
                _progressPercentage = value;
                this.OnPropertyChanged("ProgressPercentage");
            }
        }

        public bool IsError
        {
            get
            {
                lock (_cleanupItemCollectionLock)
                {
                    // Stays false until a clean has run, so the error state never shows for plain
                    // scan results.
                    return IsCleanPerformed && CleanupItems.TrueForAny(item => item.IsError);
                }
            }
        }

        public bool IsWarning
        {
            get
            {
                lock (_cleanupItemCollectionLock)
                {
                    // Errors take precedence over warnings, so IsError and IsWarning are never
                    // both true.
                    return IsCleanPerformed
                           && !CleanupItems.TrueForAny(item => item.IsError)
                           && CleanupItems.TrueForAny(item => item.IsWarning);
                }
            }
        }

        public bool IsSuccess
        {
            get
            {
                // Also true before any clean, because IsError and IsWarning stay false until
                // IsCleanPerformed is set, unless a clean is in progress.
                return !IsError && !IsWarning && !IsProcessing;
            }
        }

        private bool _isProcessing;
        public bool IsProcessing
        {
            get
            {
                return _isProcessing;
            }

            set
            {
                _isProcessing = value;
                this.OnPropertyChanged("IsProcessing");
                this.OnPropertyChanged("IsSuccess");
            }
        }

        public LtString OperationTimeSummary { get; set; }
        public LtString OperationDataSummary { get; set; }

        LtString _toolTip;
        public LtString ToolTip
        {
            get
            {
                return _toolTip;
            }
            set
            {
                _toolTip = value;
                this.OnPropertyChanged("ToolTip");
            }
        }

        ObservableCollection<CtuCleanupSummaryItem> _cleanupItems;
        public ObservableCollection<CtuCleanupSummaryItem> CleanupItems
        {
            get
            {
                return _cleanupItems;
            }
            set
            {
                _cleanupItems = value;
            }
        }

        CtuCleanupSummaryItem selectedCtuCleanupSummaryItem;
        public CtuCleanupSummaryItem SelectedCtuCleanupSummaryItem
        {
            get
            {
                return selectedCtuCleanupSummaryItem;
            }
            set
            {
                selectedCtuCleanupSummaryItem = value;
                // The tooltip is updated before the change notification, so listeners see the new
                // ToolTip by the time the selection change arrives.
                CtuCleanupSummaryItemSelectionChanged(selectedCtuCleanupSummaryItem);
                this.OnPropertyChanged("SelectedCtuCleanupSummaryItem");
            }
        }

        #region Commands

        public ICommand MenuItemCommand
        {
            get
            {
                // Each read builds a new RelayCommand.
                return new RelayCommand(MenuItemClicked);
            }
        }

        private void MenuItemClicked(object item)
        {
            var clickedItem = item as CtuTreeViewItem;
            if (clickedItem == null) return;
            // After a clean, clearing the selection also blanks ToolTip, and the next line then
            // replaces it with the clicked item's tooltip.
            SelectedCtuCleanupSummaryItem = null;
            ToolTip = clickedItem.ToolTipLTID;
        }

        public ICommand ScanButtonCommand
        {
            get
            {
                return new RelayCommand(Scan);
            }
        }

        private void Scan(object item)
        {
            //Delete any undeleted items from previous clean and locking attempts
            if (!CleanupItemDataManager.CleanUndeletedItems())
            {
                // Failure is only logged, and the scan goes ahead.
                LoggingHelper.LogCTUEntry("The undeleted file items could not be removed from the database.", SdCmdLogTbl.EntryType.FStatus);
            }
            // Stops here if the user refuses to close running browsers that the selection would
            // clean.
            if (IsAnySelectedBrowserOpen())
                return;

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // Handlers are removed before clearing, so items from an earlier scan no longer move
            // the progress bar.
            ResetCleanupItems();
            this.OnPropertyChanged("HasData");
            ProgressPercentage = 0;
            CanScan = false;
            IsCleanEnable = false;

            SelectedCtuCleanupSummaryItem = null;

            // The scanner call blocks, so it runs off the UI thread; CanScan and IsCleanEnable
            // stay false until ProcessScanResults resets them.
            ThreadPool.QueueUserWorkItem(o =>
            {
                SelsarexTelemetry.SendUiPing(UiActivityType.CTUScanTrigger.ToString());
                var sw = new Stopwatch();
                sw.Start();

                // Generate the scan results synchronously...
                var results = _scanner.GetScanResults(GetSelectedCategories());

                sw.Stop();

                // ...and ensure that it gets processed on the UI thread!
                UiProperties.Current.InvokeUiThread(new SdAction(() => ProcessScanResults(results, sw.Elapsed)), false);
            });
        }

        /// <summary>
        /// Runs on the UI thread. Results are displayed even if saving them fails. Items are added
        /// before GetTotalItemSize so the size summary covers the new results, and IsCleanPerformed
        /// is set false to re-enable CanClean.
        /// </summary>
        private void ProcessScanResults(ICollection<CtuCleanupSummaryItem> items, TimeSpan elapsed)
        {
            if (!SaveScanResults(items))
            {
                LoggingHelper.LogCTUEntry("The list of scanned items could not be saved to the database.", SdCmdLogTbl.EntryType.FStatus);
            }

            AddCleanupItems(items);
            // Elapsed time is shown with two decimals, so 1.234 seconds becomes "1.23".
            OperationTimeSummary = LtString.Format("CTU_Scan_Result_Summary_Time_LT", string.Format("{0:0.00}", elapsed.TotalSeconds));
            OperationDataSummary = LtString.Format("CTU_Scan_Result_Summary_Size_LT", GetTotalItemSize());
            this.OnPropertyChanged("HasData");
            this.OnPropertyChanged("OperationTimeSummary");
            this.OnPropertyChanged("OperationDataSummary");
            IsCleanPerformed = false;
            IsCleanEnable = true;
            this.OnPropertyChanged("IsError");
            this.OnPropertyChanged("IsWarning");
            this.OnPropertyChanged("IsSuccess");
            CanScan = true;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Flattens every summary item's individual entries into one list so they are stored in a
        /// single call.
        /// </summary>
        private bool SaveScanResults(IEnumerable<CtuCleanupSummaryItem> summaryItems)
        {
            var cleanupItems = new List<CtuCleanupItem>();
            foreach (var item in summaryItems)
            {
                cleanupItems.AddRange(item.Items);
            }

            return CleanupItemDataManager.SaveItems(cleanupItems);
        }

        public ICommand CleanButtonCommand
        {
            get
            {
                return new RelayCommand(Clean);
            }
        }

        private void Clean(object item)
        {
            if (IsAnySelectedBrowserOpen())
                return;

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // Drive free space is recorded before anything is deleted.
            CtuHelper.UpdateWindowDriveFreeSpaceInDB();
            SetFlagForCleanup();
            ThreadPool.QueueUserWorkItem(o =>
                                         {
                                             UiActivityType uiActivity = UiActivityType.CTUCleanTrigger;
                                             SelsarexTelemetry.SendUiPing(uiActivity.ToString());

                                             var sw = new Stopwatch();
                                             // The lock is held for the whole deletion pass, so
                                             // UI-thread reads such as HasData or IsError wait
                                             // until it ends. Monitor locks are reentrant, so a
                                             // handler on this thread that reads TotalFileCount
                                             // does not deadlock.
                                             lock (_cleanupItemCollectionLock)
                                             {
                                                 sw.Start();
                                                 foreach (var summaryItem in CleanupItems)
                                                 {
                                                     // Unselected summary items are neither deleted nor
                                                     // reported to telemetry.
                                                     if (!summaryItem.IsSelected) continue;

                                                     summaryItem.DeleteItems();
                                                     SendTelemetryPing(summaryItem);
                                                 }
                                                 sw.Stop();
                                             }

                                             // Ensure that the UI gets updated on the UI thread
                                             UiProperties.Current.InvokeUiThread(new SdAction(() => ProcessCleanResults(sw.Elapsed)), false);
                                         });
        }

        /// <summary>
        /// Runs on the UI thread before the background work starts. It disables both buttons, marks
        /// processing, clears the selection and shows placeholder summary texts until
        /// ProcessCleanResults replaces them.
        /// </summary>
        private void SetFlagForCleanup()
        {
            ProgressPercentage = 0;
            TotalNumberFilesProcessed = 0;
            IsCleanEnable = false;
            CanScan = false;
            IsProcessing = true;

            SelectedCtuCleanupSummaryItem = null;

            OperationTimeSummary = LtStringEx.Translate("CTU_Clean_PleaseWait_LT", null, null);
            this.OnPropertyChanged("OperationTimeSummary");
            OperationDataSummary = LtStringEx.Translate("CTU_Clean_InProgress_LT", null, null);
            this.OnPropertyChanged("OperationDataSummary");
        }

        /// <summary>
        /// One ping per selected summary item, sent after its deletion so the deleted, warning and
        /// error counts and sizes are final.
        /// </summary>
        private static void SendTelemetryPing(CtuCleanupSummaryItem summaryItem)
        {
            SelsarexTelemetry.SendCTUPing(
                new LtString(summaryItem.ScanLocation).GetTranslation(),
                new LtString(summaryItem.Selection).GetTranslation(),
                summaryItem.DeletedCount,
                summaryItem.DeletedFileSize,
                summaryItem.WarningCount,
                summaryItem.WarningFileSize,
                summaryItem.ErrorCount,
                summaryItem.ErrorFileSize);
        }

        private void ProcessCleanResults(TimeSpan elapsed)
        {
            // Set first so that the later IsError and IsWarning notifications reflect the clean,
            // and so that selecting an item now shows a per-item result tooltip.
            IsCleanPerformed = true;
            OperationTimeSummary = LtString.Format("CTU_Clean_Result_Summary_Time_LT", string.Format("{0:0.00}", elapsed.TotalSeconds));
            DetermineCleanupStatus();
            CtuEventPublisher.SendEnableReport();
            this.OnPropertyChanged("OperationTimeSummary");
            this.OnPropertyChanged("OperationDataSummary");
            this.OnPropertyChanged("IsError");
            this.OnPropertyChanged("IsWarning");
            this.OnPropertyChanged("IsSuccess");
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            IsProcessing = false;
            CanScan = true;
        }

        /// <summary>
        /// Success size is each selected item's total minus its error and warning sizes. For
        /// example, 100 MB total with 10 MB warning and 5 MB error gives 85 MB success and picks
        /// the combined message. The reboot option is enabled whenever there is any warning size,
        /// but not for errors alone.
        /// </summary>
        private void DetermineCleanupStatus()
        {
            long totalSuccessSize = 0;
            long totalWarningSize = 0;
            long totalErrorSize = 0;

            lock (_cleanupItemCollectionLock)
            {
                foreach (var item in CleanupItems)
                {
                    if (!item.IsSelected) continue;

                    totalErrorSize += item.ErrorFileSize;
                    totalWarningSize += item.WarningFileSize;
                    totalSuccessSize += (item.TotalFileSize - item.ErrorFileSize - item.WarningFileSize);
                }
            }

            if (totalWarningSize > 0 && totalErrorSize > 0)
            {
                OperationDataSummary = LtString.Format("CTU_Clean_Result_ErrorAndWarning_Summary_Size_LT", CtuHelper.GetSizeString(totalSuccessSize), CtuHelper.GetSizeString(totalWarningSize), CtuHelper.GetSizeString(totalErrorSize));
                CtuEventPublisher.SendEnableReboot();
            }
            else if (totalWarningSize > 0)
            {
                OperationDataSummary = LtString.Format("CTU_Clean_Result_Warning_Summary_Size_LT", CtuHelper.GetSizeString(totalSuccessSize), CtuHelper.GetSizeString(totalWarningSize));
                CtuEventPublisher.SendEnableReboot();
            }
            else if (totalErrorSize > 0)
            {
                OperationDataSummary = LtString.Format("CTU_Clean_Result_Error_Summary_Size_LT", CtuHelper.GetSizeString(totalSuccessSize), CtuHelper.GetSizeString(totalErrorSize));
            }
            else
            {
                OperationDataSummary = LtString.Format("CTU_Clean_Result_Success_Summary_Size_LT", CtuHelper.GetSizeString(totalSuccessSize));
            }
        }

        /// <summary>
        /// Fires during a scan and copies the scanner's percentage straight into the bar.
        /// </summary>
        private void ScannerProgressChanged(object sender, ProgressEventArgs e)
        {
            ProgressPercentage = e.PercentageCompleted;
        }

        #endregion

        /// <summary>
        /// Walks every top-level menu item and collects the Category of each selected leaf.
        /// </summary>
        private ICollection<Guid> GetSelectedCategories()
        {
            var categoryList = new List<Guid>();

            foreach (var item in _menuItems)
            {
                GetCategories(item, categoryList);
            }

            return categoryList;
        }

        /// <summary>
        /// Only leaves contribute, and the IsSelected flag of an inner node is never checked; the
        /// result is appended into the caller's list.
        /// </summary>
        private void GetCategories(CtuTreeViewItem item, List<Guid> categoryList)
        {
            if (item.SubMenuItems == null || item.SubMenuItems.Count == 0)
            {
                if (item.IsSelected)
                    categoryList.Add(item.Category);
            }
            else
            {
                foreach (var subItem in item.SubMenuItems)
                {
                    this.GetCategories(subItem, categoryList);
                }
            }
        }

        /// <summary>
        /// Sums every item, not just selected ones, because it describes the scan result before the
        /// user narrows the selection.
        /// </summary>
        private string GetTotalItemSize()
        {
            long sizeInBytes = 0;
            lock (_cleanupItemCollectionLock)
            {
                foreach (var item in CleanupItems)
                {
                    sizeInBytes += item.TotalFileSize;
                }
            }

            return CtuHelper.GetSizeString(sizeInBytes);
        }

        private void CleanupProgressChanged(object sender, CleanupEventArgs e)
        {
            TotalNumberFilesProcessed += e.NumberFilesProcessed;
            // With no selected files the percentage stays as it was, avoiding a division by zero.
            // Otherwise, for example, 30 of 120 files gives 25.
            if (TotalFileCount != 0)
            {
                ProgressPercentage = (int)((double)TotalNumberFilesProcessed / (double)TotalFileCount * 100);
            }
        }

        private void ResetCleanupItems()
        {
            lock (_cleanupItemCollectionLock)
            {
                foreach (var item in CleanupItems)
                {
                    item.ProgressChanged -= new EventHandler<CleanupEventArgs>(CleanupProgressChanged);
                }
                CleanupItems.Clear();
            }
        }

        /// <summary>
        /// Handlers are attached before the items become visible in the shared collection.
        /// </summary>
        private void AddCleanupItems(ICollection<CtuCleanupSummaryItem> items)
        {
            foreach (var item in items)
            {
                item.ProgressChanged += new EventHandler<CleanupEventArgs>(CleanupProgressChanged);
            }
            lock (_cleanupItemCollectionLock)
            {
                CleanupItems.AddRange(items);
            }
        }

        /// <summary>
        /// Returns true when the caller should abort. If the user answers Yes, the running browsers
        /// are closed and false is returned; any other answer returns true.
        /// </summary>
        private bool IsAnySelectedBrowserOpen()
        {
            List<CtuTreeViewItem> selectedBrowsers = GetSelectedBrowsers();
            if (selectedBrowsers == null || selectedBrowsers.Count == 0)
                return false;

            List<ProcessDetails> openBrowserList = GetOpenBrowserList(selectedBrowsers);
            if (openBrowserList.Count == 0)
                return false;

            string result = LtMessageBox.Show(LtString.Format("CTU_Browser_Open_Message_LT", GetMessageText(openBrowserList)), UiNames.ThisApp, new string[] { "Yes_LT", "No_LT" });

            if (result == "Yes_LT")
            {
                CtuHelper.CloseProcesses(openBrowserList);
                return false;
            }
            return true;

        }

        private List<CtuTreeViewItem> GetSelectedBrowsers()
        {
            // Treats the first top-level menu item as the browser group and returns null when it
            // is missing or has no children.
            if (_menuItems.Count == 0 || _menuItems[0].SubMenuItems == null)
                return null;

            var selectedBrowsers = new List<CtuTreeViewItem>();
            foreach (var item in _menuItems[0].SubMenuItems)
            {
                // A browser counts as selected if any of its sub-entries is selected.
                if (item.IsAnySubMenuSelected)
                    selectedBrowsers.Add(item);
            }
            return selectedBrowsers;
        }

        private List<ProcessDetails> GetOpenBrowserList(List<CtuTreeViewItem> selectedBrowsers)
        {
            Dictionary<string, string> browserNameProcessNameMap = CtuHelper.GetBrowsersProcessNames();
            var browsersToClose = new List<ProcessDetails>(selectedBrowsers.Count);
            foreach (CtuTreeViewItem item in selectedBrowsers)
            {
                string browserName = item.Title;
                // Each selected browser's Title must be a key in the name map, because the
                // dictionary indexer throws when it is not.
                ProcessDetails process = CtuHelper.IsProcessRunning(browserNameProcessNameMap[browserName]);
                if (process != null)
                {
                    process.ProcessDescription = browserName;
                    browsersToClose.Add(process);
                }
            }
            return browsersToClose;
        }

        private StringBuilder GetMessageText(List<ProcessDetails> processDetailsList)
        {
            StringBuilder messageText = new StringBuilder();
            foreach (ProcessDetails process in processDetailsList)
            {
                // Each browser name goes on its own line with a bullet, for insertion into the
                // confirmation message.
                messageText.Append(string.Format("\n • {0}", process.ProcessDescription));
            }
            return messageText;
        }

        /// <summary>
        /// Per-item result tooltips apply only after a clean. A null selection blanks the tooltip,
        /// and an item flagged as none of success, warning or error leaves the tooltip unchanged.
        /// </summary>
        private void CtuCleanupSummaryItemSelectionChanged(CtuCleanupSummaryItem ctuCleanupSummaryItem)
        {
            if (!IsCleanPerformed)
            {
                return;
            }

            if (null == ctuCleanupSummaryItem)
            {
                ToolTip = string.Empty;
                return;
            }

            if (ctuCleanupSummaryItem.IsSuccess)
            {
                UpdateToolTip(ctuCleanupSummaryItem, "CTU_Cleanup_Tooltip_Success_LT");
            }
            else if (ctuCleanupSummaryItem.IsWarning)
            {
                UpdateToolTip(ctuCleanupSummaryItem, "CTU_Cleanup_Tooltip_Warning_LT");
            }
            else if (ctuCleanupSummaryItem.IsError)
            {
                UpdateToolTip(ctuCleanupSummaryItem, "CTU_Cleanup_Tooltip_Error_LT");
            }
        }

        private void UpdateToolTip(CtuCleanupSummaryItem ctuCleanupSummaryItem, string toolTip)
        {
            // The tooltip resource is formatted with the item's scan location and selection.
            ToolTip = LtString.Format(toolTip, ctuCleanupSummaryItem.ScanLocation, ctuCleanupSummaryItem.Selection);
        }
    }
}
