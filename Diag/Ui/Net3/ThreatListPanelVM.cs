/*
 * Loads the combined threat-scan items from the database when the panel's Loaded event fires,
 * preselects the Bad, Warning and Investigate ones, and runs them through a shared
 * ThreatListFilter. The result is a sorted DisplayList, per-status counts and a score histogram.
 * FilterItems is the hub: the score toggles, the filter dialog and reloads all call it, and it
 * recomputes counts, select-all state and button enablement. Sorting keeps the clicked column keys
 * with the most recent first, each with its own direction, and Compare uses the later keys as
 * tie-breakers. Toolbar buttons copy files, show insight, remove items (with an optional copy
 * first and a possible reboot), or open the filter dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;
using static Alvovio.Diag.Ui.ViewModel;
using Alvovio.Help;
using Alvovio.Help.UI;
using DefStatusType = Alvovio.Diag.Framework.Win.SMR.Smr.DefStatusType;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    public class ThreatListPanelVM : UserControlViewModel<ThreatListPanel>
    {
        #region UX Strings

        public LtString SmrVersionStr { get; private set; }
        public LtString DefinitionsStr { get; private set; }

        public LtString NoItemsPresentStr { get; private set; }
        public LtString HistogramTipStr { get; private set; }
        public LtString MinScoreReservation { get; private set; }
        public LtString WarningText { get; private set; }

        [Localize]
        public ObservableCollection<ThreatListButton> ButtonList { get; private set; }

        private LtString _BadCountStr;
        [DependsOn("BadCount")]
        public LtString BadCountStr
        {
            // UpdateString caches the LtString and translates it again only when the formatted id
            // differs from the cached one; DependsOn re-reads this when BadCount raises its
            // change.
            get { return UpdateString(ref _BadCountStr, LtString.Format("WordParen_LT", "Bad_LT", BadCount)); }
        }

        private LtString _InvestigateCountStr;
        [DependsOn("InvestigateCount")]
        public LtString InvestigateCountStr
        {
            get { return UpdateString(ref _InvestigateCountStr, LtString.Format("WordParen_LT", "Investigate_LT", InvestigateCount)); }
        }

        private LtString _GoodCountStr;
        [DependsOn("GoodCount")]
        public LtString GoodCountStr
        {
            get { return UpdateString(ref _GoodCountStr, LtString.Format("WordParen_LT", "Good_LT", GoodCount)); }
        }
        #endregion

        #region Threat Item filtering UI

        /// <summary>
        /// Default key used by SortBy when it receives a null header; it sorts by the IsSelected
        /// checkbox state.
        /// </summary>
        private const string SortColumn = "Check";

        /// <summary>
        /// Column keys, most recently chosen first; Compare treats the first as primary and later
        /// ones as tie-breakers. Keys are moved to the front but never removed, so the list grows
        /// to at most one entry per distinct column clicked.
        /// </summary>
        private List<string> _SortOrder = new List<string>() { "Score_LT" };

        /// <summary>
        /// Direction for each key in _SortOrder; SortBy adds a key here whenever it inserts one
        /// into _SortOrder, so Compare's lookups find every key.
        /// </summary>
        private Dictionary<string, GridViewColumnLT.SortOrder> _SortDirection
            = new Dictionary<string, GridViewColumnLT.SortOrder>() { { "Score_LT", GridViewColumnLT.SortOrder.Ascending } };

        /// <summary>
        /// These stay null when InitButtons does not create them, which is why UpdateButtons
        /// null-checks each one.
        /// </summary>
        ThreatListButton CopyButton = null;
        ThreatListButton InsightButton = null;
        ThreatListButton RemoveButton = null;

        /// <summary>
        /// Set by ReloadItems from the database and read later by DefinitionStatusClick.
        /// </summary>
        DefStatusType definitionStatus;
        /// <summary>
        /// Every item read from the database, with no filter applied; FilterItems iterates it, so
        /// ReloadItems must have run first.
        /// </summary>
        internal List<CombinedSmrItem> _AllItems = null;
        private List<CombinedSmrItem> _FilteredItems = null;

        #region Score Based Filtering

        public bool ShowBadItems
        {
            get { return Filter.ShowBadItems; }
            set
            {
                // The toggle writes straight into the shared Filter, so the filter dialog sees the
                // same value, and the list is rebuilt immediately.
                Filter.ShowBadItems = value;
                OnPropertyChanged("ShowBadItems");
                FilterItems();
            }
        }

        public bool ShowInvestigateItems
        {
            get { return Filter.ShowInvestigateItems; }
            set
            {
                Filter.ShowInvestigateItems = value;
                OnPropertyChanged("ShowInvestigateItems");
                FilterItems();
            }
        }

        /// <summary>
        /// Tri-state over two filter flags: null when the signed and unsigned good toggles disagree
        /// (for example, after the filter dialog sets only one), otherwise their common value.
        /// </summary>
        public bool? ShowGoodItems
        {
            get
            {
                if (Filter.ShowGoodSignedItems != Filter.ShowGoodUnsignedItems)
                    return null;
                return Filter.ShowGoodSignedItems;
            }
            set
            {
                // Setting null (the indeterminate state) clears both flags, so the good items are
                // hidden rather than left mixed.
                Filter.ShowGoodUnsignedItems = Filter.ShowGoodSignedItems = value ?? false;
                OnPropertyChanged("ShowGoodItems");
                FilterItems();
            }
        }

        [DependsOn("BadCount")]
        public bool BadItemsPresent { get { return BadCount > 0; } }

        [DependsOn("InvestigateCount")]
        public bool InvestigateItemsPresent { get { return InvestigateCount > 0; } }

        [DependsOn("GoodCount")]
        public bool GoodItemsPresent { get { return GoodCount > 0; } }

        public bool ShowWarning { get { return !ThreatScanSettings.Current.WasSmrAvailable; } }

        #endregion

        #region Threat Histogram
        /// <summary>
        /// Maps each exact score to its per-status counts in ascending score order.
        /// UpdateFilterCounts replaces the whole map, so the private setter's change notification
        /// fires.
        /// </summary>
        public SortedDictionary<int, StatusCounts> QuickFilterScores
        {
            private set { _QuickFilterScores = value; OnPropertyChanged("QuickFilterScores"); }
            get { return _QuickFilterScores; }
        }

        private SortedDictionary<int, StatusCounts> _QuickFilterScores = null;
        #endregion

        #endregion

        #region Threats List
        public LtString DefStatus { get; private set; }

        public string SmrDllVersion { get { return GetSmrVersion.SmrDllVersion; } }

        /// <summary>
        /// FilterItems assigns a new collection instead of mutating the old one, so the DisplayList
        /// notification is what refreshes this flag.
        /// </summary>
        [DependsOn("DisplayList")]
        public bool AreItemsPresent { get { return DisplayList != null && DisplayList.Count > 0; } }

        private ObservableCollection<CombinedSmrItem> _DisplayList;
        [Localize]
        public ObservableCollection<CombinedSmrItem> DisplayList
        {
            private set
            {
                _DisplayList = value;
                OnPropertyChanged("DisplayList");
            }
            get { return _DisplayList; }
        }
        /// <summary>
        /// null means the displayed items are a mix of selected and unselected; see
        /// UpdateSelectAll.
        /// </summary>
        private bool? _IsSelectAllChecked = false;

        public bool? IsSelectAllChecked
        {
            set
            {
                _IsSelectAllChecked = value;
                OnPropertyChanged("IsSelectAllChecked");
                // The value is pushed to every displayed item, and null is treated as false, so
                // clicking an indeterminate box clears all selections; _DisplayList must already
                // exist.
                foreach (var item in _DisplayList)
                {
                    item.IsSelected = value ?? false;
                }
                // Buttons that act on a selection are enabled only when the new value selects
                // everything.
                UpdateButtons(value ?? false);
            }
            get { return _IsSelectAllChecked; }
        }

        public ICommand CopyToClipBoardCmd { get; set; }

        public LtString CopylisttoclipboardStr { get; private set; }

        #endregion
        private int _BadCount = 0;
        public int BadCount
        {
            get { return _BadCount; }
            set
            {
                _BadCount = value;
                // Raising BadCount also refreshes BadCountStr and BadItemsPresent through their
                // DependsOn attributes; the other two counters work the same way.
                OnPropertyChanged("BadCount");
            }
        }

        private int _InvestigateCount = 0;
        public int InvestigateCount
        {
            get { return _InvestigateCount; }
            set
            {
                _InvestigateCount = value;
                OnPropertyChanged("InvestigateCount");
            }
        }

        private int _GoodCount = 0;
        public int GoodCount
        {
            get { return _GoodCount; }
            set
            {
                _GoodCount = value;
                OnPropertyChanged("GoodCount");
            }
        }

        /// <summary>
        /// Proxies Filter.MinScore; setting it does not refilter, and ShowFilterDlg re-raises it
        /// after the dialog may have changed the bound.
        /// </summary>
        public int? ExplicitLowScore
        {
            get { return Filter.MinScore; }
            set { Filter.MinScore = value; OnPropertyChanged("ExplicitLowScore"); }
        }

        public int? ExplicitHighScore
        {
            get { return Filter.MaxScore; }
            set { Filter.MaxScore = value; OnPropertyChanged("ExplicitHighScore"); }
        }

        #region Construction

        /// <summary>
        /// Without an AppUi instance both checks return true, so the Copy and Remove buttons are
        /// not held back by the machine or session test.
        /// </summary>
        private bool IsSameMachine() { return AppUi.Current != null ? AppUi.Current.IsSameMachine() : true; }
        private bool IsSameSession() { return AppUi.Current != null ? AppUi.Current.IsSameSession() : true; }

        /// <summary>
        /// Bad and Investigate items are shown by default; the good toggles start with the filter's
        /// own defaults.
        /// </summary>
        private ThreatListFilter Filter = new ThreatListFilter { ShowInvestigateItems = true, ShowBadItems = true };

        internal ThreatListPanelVM(ThreatListPanel control)
            : base(control)
        {
            InitButtons();
            SmrVersionStr = "SMRVersion_LT";
            DefinitionsStr = "Definitions_LT";
            NoItemsPresentStr = "NoItemsToDisplay_LT";
            HistogramTipStr = "ThreatHistogramTip_LT";
            MinScoreReservation = LtString.Format("ThreatListScoreMin_LT", -1000);
            WarningText = "SmrFailedWarning_LT";

            CopyToClipBoardCmd = new RelayCommand(o =>
            {
                CopyListToClipboard();
            });
            CopylisttoclipboardStr = "Copylisttoclipboard_LT";
            // Items are loaded when the view is loaded, not in the constructor, so the lists and
            // counts are empty until then.
            Loaded += ThreatListPanelVM_Loaded;
        }

        private void ThreatListPanelVM_Loaded(object sender, object eventArgs)
        {
            ReloadItems();
        }

        private void InitButtons()
        {
            ButtonList = new ObservableCollection<ThreatListButton>();

            //if in the same machine show, otherwise hide it.
            if (IsSameMachine())
            {
                // Starts disabled; UpdateButtons enables it once any displayed item is selected.
                // Insight and Remove keep the button's default enabled state until the first
                // UpdateSelectAll.
                CopyButton = new ThreatListButton
                {
                    Label = "CopyThreatFiles_LT",
                    ImageSource = "/Alvovio;component/Images/Copy_32.png",
                    ToolTip = "CopyThreatFilesTip_LT",
                    ClickCmd = new RelayCommand(o => { CopyFiles(); }),
                    IsEnabled = false
                };
                ButtonList.Add(CopyButton);
            }

            InsightButton = new ThreatListButton
            {
                Label = "ThreatInsight_LT",
                ImageSource = "/Alvovio;component/Images/Cloud.png",
                ToolTip = "ThreatInsightTip_LT",
                ClickCmd = new RelayCommand(o => { ShowInsightDlg(); })
            };
            ButtonList.Add(InsightButton);

            // Only create the Remove button if we're in the same session as the
            // scan.
            if (IsSameSession()
                && ThreatScanSettings.Current.WasRepDbAvailableDuringScan
                && ThreatScanSettings.Current.WasSmrAvailable)
            {
                RemoveButton = new ThreatListButton
                {
                    Label = "RemoveThreat_LT",
                    ImageSource = "/Alvovio;component/Images/delete.png",
                    ToolTip = "RemoveThreatTip_LT",
                    ClickCmd = new RelayCommand(o => { RemoveItems(); })
                };
                ButtonList.Add(RemoveButton);
            }

            ThreatListButton FilterButton = new ThreatListButton
            {
                Label = "Filter_LT",
                ImageSource = "/Alvovio;component/Images/Filter_32.png",
                ClickCmd = new RelayCommand(o => { ShowFilterDlg(); })
            };
            ButtonList.Add(FilterButton);

            OnPropertyChanged("ButtonList");

        }

        /// <summary>
        /// Returns true when removal should go ahead. It gathers the selected items that can be
        /// copied and are not yet copied; when there are none it proceeds without asking.
        /// </summary>
        private bool PromptCopyItems()
        {
            var copylist = new List<CombinedSmrItem>();
            foreach (CombinedSmrItem item in DisplayList)
            {
                if (item.IsSelected && item.CanCopy && !item.IsCopied)
                {
                    copylist.Add(item);
                }
            }
            if (copylist.Count == 0)
                return true;
            string option = LtMessageBox.Show("TAS_RemoveWithoutCopyWarning_LT",
                Alvovio.Help.UiNames.ThisApp, "CopyThenRemove_LT", "RemoveWithoutCopying_LT", "Cancel_LT")
                ?? "";
            switch(option)
            {
                case "CopyThenRemove_LT":
                    // Removal continues only if the copy succeeded, so cancelling the folder
                    // picker also cancels the removal.
                    return CopyFiles(copylist);
                case "RemoveWithoutCopying_LT":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Copies the specified items to a folder chosen by the user.
        /// </summary>
        /// <param name="files">if null, DisplayList is copied</param>
        /// <returns>true if the files were copied</returns>
        private bool CopyFiles(IEnumerable<CombinedSmrItem> files = null)
        {
            // The Copy button passes no list, so the whole DisplayList is handed on to DoCopy.
            files = files ?? DisplayList;

            string label;
            using (App.Current.OpenDbLang())
            {
                label = LtStringEx.Translate("SelectFolderCopiedTo_LT");
            }

            // An empty or null path means the user cancelled the folder picker, so nothing is
            // copied and false is returned.
            string destFolder = SdFolderBrowserDialog.ShowDialog(label);
            if (String.IsNullOrEmpty(destFolder))
            {
                return false;
            }
            else if (Alvovio.Diag.Framework.Win.SdPath.CreateDirPath(destFolder))
            {
                // DoCopy runs under a modal progress dialog with a BackgroundWorker; its list of
                // string pairs goes to the result dialog, and true is returned once both dialogs
                // close, whatever the individual outcomes.
                QuickProgressVM<List<KeyValuePair<string, string>>> vm =
                    new QuickProgressVM<List<KeyValuePair<string, string>>>(
                        "CopyingFilesDots_LT", (BackgroundWorker bw) =>
                        {
                            return DoCopy(destFolder, files, bw);
                        });
                vm.ShowDialog();
                CopyResultVM copyResultVm = new CopyResultVM(vm.Result);
                copyResultVm.ShowDialog();
                return true;
            }
            else
            {
                LtMessageBox.Show(LtString.Format("UnableToCreateFolderX_LT", destFolder));
                return false;
            }
        }

        private List<KeyValuePair<string, string>> DoCopy(
            string destfolder, IEnumerable<CombinedSmrItem> itemlist, BackgroundWorker worker)
        {
            CopyFiles copy = new CopyFiles();
            copy.Worker = worker;
            // Wraps the items so CopyItems can consume them as a sequence of SmrItem; the worker
            // is attached before the copy starts.
            var converter = new EnumerableConverter<CombinedSmrItem, SmrItem>(itemlist);
            return copy.CopyItems(destfolder, converter, UiActionCopy.CopyType.ThreatScan);
        }

        private void ShowInsightDlg()
        {
            if (_DisplayList.Exists(item => item.IsSelected))
            {
                // The whole displayed list is passed, not just the selected items.
                var dvm = new ThreatInsightDlgVM(_DisplayList);
                dvm.ShowDialog();
            }
            else
                LtMessageBox.Show("NoItemsSelected_LT");
        }

        private void RemoveItems()
        {
            // A false result means the user cancelled or the copy did not succeed.
            if (!PromptCopyItems()) 
                return;

            bool rebootFlag = false;
            (new ThreatListRemoveHandler(this.DisplayList)).Run(out rebootFlag);
            if (rebootFlag)
            {
                // Shuts down only if an AppUi exists and it accepts the reboot request; otherwise
                // the user is told the reboot failed.
                if (AppUi.Current != null && AppUi.Current.EnableReboot(AppUi.RebootType.Normal, false))
                    AppUi.Current.Shutdown();
                else
                    LtMessageBox.Show(LtString.Format("ThreatFailedReboot_LT", "Alvovio Diagnostic Tool"));
            }
        }

        private void ShowFilterDlg()
        {
            // The dialog sees every loaded item, not just the filtered ones, together with the
            // live Filter; changes are written back only when it returns true.
            var vm = new ThreatItemFilterDlgVM(_AllItems, this.Filter);
            if (vm.ShowDialog() == true)
            {
                vm.SaveFilter(this.Filter);
                FilterItems();
                // The dialog may have changed the score bounds, so their bindings are refreshed by
                // hand.
                OnPropertyChanged("ExplicitLowScore");
                OnPropertyChanged("ExplicitHighScore");
            }
        }

        /// <summary>
        /// Builds the definitions info box: the stored scan definition version (or a no-definitions
        /// line), then a line for definitionStatus, then a fixed notice.
        /// </summary>
        internal void DefinitionStatusClick()
        {
            StringBuilder infoStr = new StringBuilder();
            string Iso = App.Current.Iso;
            LtStringEx ltstr;
            using (DbLang lang = App.Current.OpenDbLang())
            {
                try
                {
                    //Attempt report of SPE scan def version
                    string scanDefVersion = "";
                    using (Db db = App.Current.Sdb.OpenDb())
                    {
                        scanDefVersion = DbVar.Get<string>(db, "SpeDefVersion", string.Empty);
                    }
                    if (!String.IsNullOrEmpty(scanDefVersion))
                    {
                        ltstr = new LtStringEx("ThreatScanDefs_LT", scanDefVersion);
                        ltstr.SetTranslation(Iso, lang);
                        infoStr.AppendLine(ltstr.Text);
                        infoStr.AppendLine("");
                    }
                }
                catch (Exception) { }

                if (infoStr.Length == 0)
                {
                    ltstr = new LtStringEx("NoScanDefs_LT");
                    ltstr.SetTranslation(Iso, lang);
                    infoStr.AppendLine(ltstr.Text);
                }
                // Default gets its own text, Latest and VendorCached share the "current" text, and
                // every other status, including NotInstalled, is reported as a download error.
                switch (definitionStatus)
                {
                    case DefStatusType.Default:
                        ltstr = new LtStringEx("DefaultDefs_LT");
                        break;
                    case DefStatusType.Latest:
                    case DefStatusType.VendorCached:
                        ltstr = new LtStringEx("CurrentDefs_LT");
                        break;
                    default:
                        ltstr = new LtStringEx("DefsDlError_LT");
                        break;
                }
                ltstr.SetTranslation(Iso, lang);
                infoStr.AppendLine(ltstr.Text);
                infoStr.AppendLine("");
                ltstr = new LtStringEx("NotProdDefs_LT");
                ltstr.SetTranslation(Iso, lang);
                infoStr.AppendLine(ltstr.Text);
                ltstr = new LtStringEx("SyvenorSpeDefs_LT");
                ltstr.SetTranslation(Iso, lang);
                SdMessageBox.Show(infoStr.ToString(), ltstr.Text);
            }
        }

        #endregion

        #region Methods

        private void ReloadItems()
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                _AllItems = CombinedSmrItem.LookupList(db);
                // When the variable is missing the status reads as NotInstalled, which
                // DefinitionStatusClick reports as a download error.
                definitionStatus = DbVar.Get<DefStatusType>(db, "SpeDefStatus", DefStatusType.NotInstalled);
                DefStatus = SpeStatus.DefStatusTypeSingleWord(definitionStatus);
            }

            // Every item with status Bad, Warning or Investigate starts selected, and all others
            // start unselected, before the first filtering.
            _AllItems.ForEach(item =>
                { item.IsSelected = 
                    item.Status == SmrLpFileTbl.StatusType.Bad 
                    || item.Status == SmrLpFileTbl.StatusType.Warning 
                    || item.Status == SmrLpFileTbl.StatusType.Investigate; }
            );
            FilterItems();
        }

        /// <summary>
        /// Called when one row's checkbox changes. The clicked state seeds the matching flag, so
        /// the scan can stop as soon as an item of the opposite state is found.
        /// </summary>
        internal void UpdateSelectAll(bool item_checked)
        {
            UpdateSelectAll(item_checked, !item_checked);
        }
        /// <summary>
        /// Scans the displayed items until both a selected and an unselected one are seen. For
        /// example, with three items where the first is selected and the second is not, the loop
        /// breaks at the second and the box becomes null.
        /// </summary>
        private void UpdateSelectAll(bool has_selected_item = false, bool has_deselected_item = false)
        {
            foreach (CombinedSmrItem item in _DisplayList)
            {
                if (item.IsSelected)
                {
                    has_selected_item = true;
                    if (has_deselected_item)
                        break;
                }
                else
                {
                    has_deselected_item = true;
                    if (has_selected_item)
                        break;
                }
            }
            // Both states seen gives null; otherwise true when no item is unselected. An empty
            // list therefore gives true, while the buttons are disabled because nothing is
            // selected.
            _IsSelectAllChecked = (has_selected_item && has_deselected_item)
                    ? null : (bool?)!has_deselected_item;

            // Buttons are enabled when at least one displayed item is selected.
            UpdateButtons(has_selected_item);
            OnPropertyChanged("IsSelectAllChecked");
        }

        private void UpdateButtons(bool enable)
        {
            if (CopyButton != null)
                CopyButton.IsEnabled = enable;
            if (InsightButton != null)
                InsightButton.IsEnabled = enable;
            if (RemoveButton != null)
                RemoveButton.IsEnabled = enable;
        }

        internal void OnItemClicked(object sender)
        {
            // The row's Tag is expected to hold its CombinedSmrItem; any other Tag opens no
            // dialog.
            CombinedSmrItem item = (sender as FrameworkElement).Tag as CombinedSmrItem;
            if (item != null)
            {
                ThreatItemDetailsDlg dlg = new ThreatItemDetailsDlg(item);
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Sorts the threat item rows based on the given column header.
        /// </summary>
        /// <param name="header_ltid">Header LTID that was clicked on to sort by</param>
        /// <returns>The sort direction of the given column</returns>
        internal GridViewColumnLT.SortOrder SortBy(string header_ltid)
        {
            // Three cases: a new key goes to the front as ascending; the current primary key flips
            // direction; an older key moves to the front reset to ascending. For example, with
            // [Score] a click on Name gives [Name, Score], another click on Name flips both
            // directions, and a click on Score gives [Score, Name] with Score ascending.
            var column_key_name = header_ltid ?? SortColumn; //default sort column

            var sort_index = _SortOrder.IndexOf(column_key_name);
            if (sort_index < 0)
            {
                _SortDirection[column_key_name] = GridViewColumnLT.SortOrder.Ascending;
                _SortOrder.Insert(0, column_key_name);
            }
            else if (sort_index == 0)
            {
                //decending the order and secondary columns.
                foreach (var item in new List<string>(_SortDirection.Keys))
                {
                    if (_SortDirection[item] == GridViewColumnLT.SortOrder.Ascending)
                        _SortDirection[item] = GridViewColumnLT.SortOrder.Descending;
                    else
                        _SortDirection[item] = GridViewColumnLT.SortOrder.Ascending;
                }
            }
            else
            {
                _SortOrder.RemoveAt(sort_index);
                _SortOrder.Insert(0, column_key_name);
                _SortDirection[column_key_name] = GridViewColumnLT.SortOrder.Ascending;
            }

            SortDisplayItems();
            return _SortDirection[column_key_name];
        }

        private void SortDisplayItems()
        {
            // Sorts the current collection in place instead of rebuilding it, so the DisplayList
            // reference stays the same.
            if (_SortOrder.Count > 0)
                _DisplayList.Sort((a, b) => Compare(a, b));
        }

        /// <summary>
        /// Compares key by key and returns the first nonzero result, negated when that key is
        /// descending; items equal on every key compare as 0.
        /// </summary>
        private int Compare(CombinedSmrItem a, CombinedSmrItem b)
        {
            foreach (var key in _SortOrder)
            {
                int return_value = Compare(key, a, b);
                if (return_value != 0)
                {
                    return _SortDirection[key] == GridViewColumnLT.SortOrder.Descending
                        ? -return_value : return_value; //UI direction
                }
            }

            return 0;
        }

        /// <summary>
        /// Unknown column keys compare as equal and so do not affect the order. Text columns
        /// compare their displayed strings in the invariant culture, ignoring case. For Check,
        /// unselected items come before selected ones when ascending.
        /// </summary>
        private int Compare(string column, CombinedSmrItem a, CombinedSmrItem b)
        {
            switch (column)
            {
                case "Check":
                    return a.IsSelected.CompareTo(b.IsSelected);
                case "Score_LT":
                    return a.Score.CompareTo(b.Score);
                case "ThreatItem_LT":
                    return String.Compare(a.Name, b.Name, StringComparison.InvariantCultureIgnoreCase);
                case "Type_LT":
                    return String.Compare(a.Type.Text, b.Type.Text, StringComparison.InvariantCultureIgnoreCase);
                case "Status_LT":
                    return String.Compare(a.StatusStr.Text, b.StatusStr.Text, StringComparison.InvariantCultureIgnoreCase);
                case "Recommendation_LT":
                    return String.Compare(a.RecommendStr.Text, b.RecommendStr.Text, StringComparison.InvariantCultureIgnoreCase);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Prevent infinite recursion because filtering can trigger the threat list filter to change, which calls
        /// filtering and so on.
        /// </summary>
        private bool _filtering = false;
        internal void FilterItems()
        {
            if (!_filtering)
            {
                _filtering = true;
                int good_count = 0;
                int invest_count = 0;
                int bad_count = 0;

                _FilteredItems = new List<CombinedSmrItem>();
                List<CombinedSmrItem> _AllScoreFilteredItems = new List<CombinedSmrItem>();

                // Matches decides display membership, while inGraph feeds the histogram and
                // inFilter feeds the status counts, so the three sets can differ.
                foreach (CombinedSmrItem item in _AllItems)
                {
                    bool inFilter, inGraph;
                    if (Filter.Matches(item, out inGraph, out inFilter))
                        _FilteredItems.Add(item);
                    if (inGraph)
                        _AllScoreFilteredItems.Add(item);

                    if (inFilter)
                    {
                        // GoodUnSigned counts as good and Warning counts with Investigate; any
                        // other status is left out of all three counters.
                        switch (item.Status)
                        {
                            case (SmrLpFileTbl.StatusType.GoodUnSigned):
                            case (SmrLpFileTbl.StatusType.Good): ++good_count; break;
                            case (SmrLpFileTbl.StatusType.Warning):
                            case (SmrLpFileTbl.StatusType.Investigate): ++invest_count; break;
                            case (SmrLpFileTbl.StatusType.Bad): ++bad_count; break;
                        }
                    }
                }

                // A new sorted collection replaces DisplayList, which raises its change and
                // refreshes AreItemsPresent.
                var observableDisplayList = new ObservableCollection<CombinedSmrItem>(_FilteredItems);
                if (_SortOrder.Count > 0)
                    observableDisplayList.Sort((a, b) => Compare(a, b));
                DisplayList = observableDisplayList;
                UpdateFilterCounts(_AllScoreFilteredItems);
                BadCount = bad_count;
                InvestigateCount = invest_count;
                GoodCount = good_count;
                // This runs after DisplayList is assigned because UpdateSelectAll scans
                // _DisplayList.
                UpdateSelectAll();
                // The filter flags may have been changed by the dialog, so the toggle bindings are
                // refreshed from Filter.
                OnPropertyChanged("ShowGoodItems");
                OnPropertyChanged("ShowInvestigateItems");
                OnPropertyChanged("ShowBadItems");
                UpdateIsoText();
                _filtering = false;
            }

        }

        /// <summary>
        /// Replaces the cached string when it is null or its Id differs from new_value, relying on
        /// the string-to-LtString assignment; an unchanged Id keeps the earlier translation.
        /// </summary>
        private LtString UpdateString(ref LtString to_update, string new_value)
        {
            if (to_update == null || to_update.Id != new_value)
            {
                to_update = new_value;
                // Ignoring exceptions because when the UI if first loading, it
                // breaks, but then soon after everything works fine.
                try
                {
                    using (DbLang lang = Alvovio.Help.Globals.UiSdb.Current.OpenDbLang())
                    {
                        to_update.SetTranslation(UiProperties.Current.Iso, lang);
                    }
                }
                catch { }
            }
            return to_update;
        }

        /// <summary>
        /// Buckets the histogram items by exact score. For example, scores 5 (Bad), 5 (Investigate)
        /// and 10 (Good) give {5: bad 1, warning 1; 10: good 1}. A GoodUnSigned item gets a bucket
        /// but raises no count.
        /// </summary>
        private void UpdateFilterCounts(List<CombinedSmrItem> _AllScoreFilteredItems)
        {
            int min = Int32.MaxValue;
            int max = Int32.MinValue;
            var counts = new SortedDictionary<int, StatusCounts>();
            foreach (CombinedSmrItem item in _AllScoreFilteredItems)
            {
                StatusCounts count = null;
                int score = item.Score;
                min = Math.Min(min, score);
                max = Math.Max(max, score);

                // The first item with a given score creates its bucket.
                if (!counts.TryGetValue(score, out count))
                {
                    count = new StatusCounts();
                    counts[score] = count;
                }

                switch (item.Status)
                {
                    case SmrLpFileTbl.StatusType.Good:
                        ++count.CountGood;
                        break;
                    case SmrLpFileTbl.StatusType.Bad:
                        ++count.CountBad;
                        break;
                    case SmrLpFileTbl.StatusType.Warning:
                    case SmrLpFileTbl.StatusType.Investigate:
                        ++count.CountWarning;
                        break;
                }
            }
            QuickFilterScores = counts;
        }

        /// <summary>
        /// Copies the currently listed items to the clipboard, one item per line, tab-delimiting the headers and display strings within the item rows 
        /// </summary>
        private void CopyListToClipboard()
        {
            // Reads the view's list control rather than DisplayList, so rows come out in the order
            // the list presents them, after the header line.
            var releaseItems = View.detectedRisksList;
            StringBuilder sb = releaseItems.GetTabDelimitedHeaders();

            foreach (object listItem in releaseItems.Items)
            {
                CombinedSmrItem item = listItem as CombinedSmrItem;
                if (item != null)
                {
                    // Each row holds score, name, type, status and recommendation, separated by
                    // tabs; entries that are not CombinedSmrItem are skipped.
                    sb.AppendLine(item.Score + "\t" + item.Name + "\t" + item.Type.Text + "\t" + item.StatusStr.Text + "\t" + item.RecommendStr.Text);
                }
            }

            SdClipboard.SetData(DataFormats.UnicodeText, sb.ToString());
        }

        #endregion
    }

    #region UI
    /// <summary>
    /// A bindable toolbar button built by InitButtons. Only IsEnabled raises change notifications;
    /// the other properties are set once in object initializers.
    /// </summary>
    [Localize]
    public class ThreatListButton : NotifyPropertyChanged
    {
        public ICommand ClickCmd { get; set; }
        public LtString ToolTip { get; set; }
        public string ImageSource { get; set; }
        public LtString Label { get; set; }
        /// <summary>
        /// Raises the change on every set, even when the value is unchanged; the default is
        /// enabled.
        /// </summary>
        public bool IsEnabled { get { return _IsEnabled; } set { _IsEnabled = value; OnPropertyChanged("IsEnabled"); } }
        bool _IsEnabled = true;

        public ThreatListButton() { }
    }
    #endregion
}
