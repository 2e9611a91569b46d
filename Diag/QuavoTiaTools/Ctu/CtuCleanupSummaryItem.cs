using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    /// <summary>
    /// What one scan location and selection found: its items, their totals, and after a clean the
    /// deleted, warning (removable after a restart) and error counts and sizes.
    /// </summary>
    internal class CtuCleanupSummaryItem : NotifyPropertyChanged
    {
        /// <summary>
        /// New summaries start selected.
        /// </summary>
        private bool _isSelected = true;

        public CtuCleanupSummaryItem(string scanLocation, string selection, IEnumerable<CtuCleanupItem> items)
        {
            ScanLocation = scanLocation;
            Selection = selection;
            Items = new List<CtuCleanupItem>(items);
        }

        public event EventHandler<CleanupEventArgs> ProgressChanged;

        public string ScanLocation { get; private set; }
        public string Selection { get; private set; }
        public List<CtuCleanupItem> Items { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public int Count { get { return Items.Count; } }
        /// <summary>
        /// Recomputed on every read by summing the item sizes.
        /// </summary>
        public long TotalFileSize { get { return Items.Sum(i => i.Size); } }

        public int DeletedCount { get; private set; }
        public long DeletedFileSize { get; private set; }
        public int WarningCount { get; private set; }
        public long WarningFileSize { get; private set; }
        public int ErrorCount { get; private set; }
        public long ErrorFileSize { get; private set; }

        public bool IsError { get { return ErrorCount > 0; } }
        public bool IsWarning { get { return WarningCount > 0; } }
        public bool IsSuccess { get { return !IsError && !IsWarning; } }

        /// <summary>
        /// Removes every item, tallies the outcome and stores each item's result so the report
        /// and the details list can read it.
        /// </summary>
        public void DeleteItems()
        {
            // Counters reset first so a repeated call reports only that pass, not a running total.
            DeletedCount = WarningCount = ErrorCount = 0;
            DeletedFileSize = WarningFileSize = ErrorFileSize = 0;
            foreach (var item in Items)
            {
                switch (item.Remove())
                {
                    case CtuCleanupResult.Success:
                        item.IsDeleted = true;
                        DeletedCount++;
                        DeletedFileSize += item.Size;
                        break;
                    case CtuCleanupResult.Warning:
                        item.IsWarning = true;
                        WarningCount++;
                        WarningFileSize += item.Size;
                        break;
                    // Any result other than Success or Warning counts as an error.
                    default:
                        item.IsError = true;
                        ErrorCount++;
                        ErrorFileSize += item.Size;
                        break;
                }
                // One event per item with a step of 1, whatever the outcome.
                ProgressChanged?.Invoke(this, new CleanupEventArgs(1));
            }
            // Results are saved once, after every item has its flag set.
            CleanupItemDataManager.SaveItems(Items);
            // Only the three status flags raise change notifications; the count and size
            // properties do not.
            OnPropertyChanged("IsError");
            OnPropertyChanged("IsWarning");
            OnPropertyChanged("IsSuccess");
        }
    }
}
