/*
 * View model for a dialog that looks up the online reputation of the selected scan items and shows
 * the results in a sortable list. The constructor keeps only the selected items and waits for the
 * view's Loaded event before it starts a BackgroundWorker. The worker fills each InsightResult
 * from the lookup responses. The completion handler then publishes the filled items as Results,
 * sorted by the current column order. Online, offline and checking states all derive from one
 * nullable flag. A proxy-settings dialog can restart the lookup, and the visible rows can be
 * copied to the clipboard as tab-separated text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading;
using Alvovio.Diag;
using static Alvovio.Diag.Ui.ViewModel;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using System.Collections.ObjectModel;
using System.Windows;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Help;
using System.Windows.Forms;
using System.Windows.Input;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    class ThreatInsightDlgVM : WindowViewModel<ThreatInsightDlg>
    {
        /// <summary>
        /// Column keys in sort priority, most recent first; the list starts with the item-name
        /// column.
        /// </summary>
        private List<string> _SortOrder = new List<string>() { Strings.ThreatItem_LT };
        /// <summary>
        /// Direction for each column key that has ever been sorted on; Compare reads it for every
        /// key in _SortOrder.
        /// </summary>
        private Dictionary<string, GridViewColumnLT.SortOrder> _SortDirection = new Dictionary<string, GridViewColumnLT.SortOrder>() { { Strings.ThreatItem_LT, GridViewColumnLT.SortOrder.Ascending } };

        /// <summary>
        /// Empty until a lookup completes successfully, when UpdateUI replaces the whole
        /// collection.
        /// </summary>
        public ObservableCollection<InsightResult> Results { get; private set; }
        /// <summary>
        /// Every selected item, filled in place by the worker thread before being shown.
        /// </summary>
        private List<InsightResult> ItemsToScan = new List<InsightResult>();
        private Dictionary<SmrRepTbl.RepType, LtString> ReputationMap;
        private Dictionary<SmrRepTbl.PrevalenceType, LtString> PrevalenceMap;
        
        #region UI Strings
        public LtString TitleStr { get; set; }
        public LtString CheckingStr { get; set; }
        public LtString OfflineStr { get; set; }
        public LtString ChangeProxyStr { get; set; }
        public LtString HeaderStr { get; set; }
        public LtString NoteStr { get; set; }
        [Localize]
        public List<LtString> ReputationStrs { get; set; }
        [Localize]
        public List<LtString> PrevalenceStrs { get; set; }
        public LtString InaccessibleStr { get; set; }
        public LtString UnknownStr { get; set; }
        public LtString FirstSeenStr { get; set; }
        public LtString PrevalenceStr { get; set; }
        public LtString ScoreStr { get; set; }
        public ICommand CopyToClipBoardCmd { get; set; }
        public LtString CopylisttoclipboardStr { get; private set; }

        private void InitStrings()
        {
            TitleStr = UiNames.ThisApp;
            CheckingStr = Strings.ThreatInsightChecking_LT;
            OfflineStr = Strings.ThreatInsightOffline_LT;
            ChangeProxyStr = Strings.ChangeProxySettings_LT;
            HeaderStr = Strings.ThreatInsightResults_LT;
            NoteStr = Strings.ThreatInsightNote_LT;
            UnknownStr = Strings.Unknown_LT;
            InaccessibleStr = Strings.InaccessibleOrNotAFile_LT;
            FirstSeenStr = Strings.FirstSeen_LT;
            PrevalenceStr = Strings.Prevalence_LT;
            ScoreStr = Strings.Score_LT;
            ReputationMap = new Dictionary<SmrRepTbl.RepType, LtString>
            {
                { SmrRepTbl.RepType.MAL_CONFLICT, Strings.ThreatInsight_NoTrustMany_LT },
                { SmrRepTbl.RepType.MAL, Strings.ThreatInsight_NoTrustSome_LT },
                { SmrRepTbl.RepType.UNKNOWN, Strings.ThreatInsight_NotEnoughInfo_LT },
                { SmrRepTbl.RepType.TRUSTED, Strings.ThreatInsight_TrustSome_LT },
                { SmrRepTbl.RepType.TRUSTED_S, Strings.ThreatInsight_AlvovioTrusted_LT },
            };
            // Exposes the label set for localization; the dictionary itself is used by Format to
            // turn a reputation value into its label.
            ReputationStrs = new List<LtString>(ReputationMap.Values);
            PrevalenceMap = new Dictionary<SmrRepTbl.PrevalenceType, LtString>
            {
                { SmrRepTbl.PrevalenceType.LOW, Strings.ThreatInsight_FewUsers_LT },
                { SmrRepTbl.PrevalenceType.HIGH, Strings.ThreatInsight_ManyUsers_LT },
            };
            PrevalenceStrs = new List<LtString>(PrevalenceMap.Values);
            CopylisttoclipboardStr = Strings.Copylisttoclipboard_LT;
        }
        #endregion

        #region State
        /// <summary>
        /// Tri-state connection flag: null while a lookup runs, true when it succeeded and false
        /// when it failed; each set raises change notices for the three derived properties.
        /// </summary>
        private bool? _IsOnline
        {
            get { return __IsOnline; }
            set
            {
                __IsOnline = value;
                OnPropertyChanged("IsRepComplete"); 
                OnPropertyChanged("IsOffline");
                OnPropertyChanged("IsCheckingRep");
            }
        }

        public bool IsRepComplete { get { return _IsOnline == true; } }
        public bool IsOffline { get { return _IsOnline == false; } }
        public bool IsCheckingRep { get { return !_IsOnline.HasValue; } }
        #endregion

        #region Progress
        private double _Progress = 0;
        private bool? __IsOnline = null;

        /// <summary>
        /// Progress value.
        /// </summary>
        public double Progress { get { return _Progress; } set { _Progress = value; OnPropertyChanged("Progress"); } }
        #endregion

        /// <summary>
        /// Each read creates a new command; if the proxy dialog returns true, the lookup is run
        /// again with the new settings.
        /// </summary>
        public ICommand ProxySettingsCmd { get { return new RelayCommand((o) => { if (new ThreatAnalysisProxySettings().ShowDialog() == true) GetReputation(); }); } }

        #region Sort Support
        /// <summary>
        /// Makes the clicked column the primary sort key and returns its resulting direction; a
        /// null header is treated as the key "Check", which Compare ranks as equal.
        /// </summary>
        internal GridViewColumnLT.SortOrder SortBy(string header_ltid)
        {
            var key = header_ltid ?? "Check";
            var index = _SortOrder.IndexOf(key);
            // New column: it goes to the front, ascending, and older keys remain as tie-breakers.
            // For example, from [item name], clicking reputation gives [reputation, item name].
            if (index < 0)
            {
                _SortDirection[key] = GridViewColumnLT.SortOrder.Ascending;
                _SortOrder.Insert(0, key);
            }
            else if (index == 0)
            {
                // Clicking the current primary column again flips the direction of every column
                // seen so far, not only this one, so tie-breakers reverse together with it.
                foreach (var item in new List<string>(_SortDirection.Keys))
                {
                    if (_SortDirection[item] == GridViewColumnLT.SortOrder.Ascending)
                    {
                        _SortDirection[item] = GridViewColumnLT.SortOrder.Descending;
                    }
                    else
                    {
                        _SortDirection[item] = GridViewColumnLT.SortOrder.Ascending;
                    }
                }
            }
            else
            {
                // A column already in the list moves to the front and restarts ascending.
                _SortOrder.RemoveAt(index);
                _SortOrder.Insert(0, key);
                _SortDirection[key] = GridViewColumnLT.SortOrder.Ascending;
            }

            SortDisplayItems();
            return _SortDirection[key];
        }

        private void SortDisplayItems()
        {
            if (_SortOrder.Count > 0)
            {
                Results.Sort((a, b) => { return Compare(a, b); });
            }
        }

        /// <summary>
        /// The first column in priority order that tells the two rows apart decides the result, and
        /// a descending column negates it; rows equal on all columns return 0.
        /// </summary>
        private int Compare(InsightResult a, InsightResult b)
        {
            foreach (var column in _SortOrder)
            {
                var value = Compare(column, a, b);
                if (value != 0)
                {
                    if (_SortDirection[column] == GridViewColumnLT.SortOrder.Descending)
                    {
                        return -value;
                    }
                    else
                    {
                        return value;
                    }
                }
            }
            return 0;
        }

        private static string TextOf(LtString value)
        {
            return value == null ? null : value.Text;
        }

        private int Compare(string column, InsightResult a, InsightResult b)
        {
            switch (column)
            {
                case Strings.ThreatItem_LT: return String.Compare(a.Name, b.Name, StringComparison.InvariantCultureIgnoreCase);
                // Reputation and prevalence sort by their displayed label text, not by an
                // underlying rank.
                case Strings.Reputation_LT: return String.Compare(TextOf(a.Reputation), TextOf(b.Reputation), StringComparison.InvariantCultureIgnoreCase);
                case Strings.Prevalence_LT: return String.Compare(TextOf(a.Prevalence), TextOf(b.Prevalence), StringComparison.InvariantCultureIgnoreCase);
                // FirstSeen is a formatted date string, so this ordering is by text, not by date.
                case Strings.FirstSeen_LT: return String.Compare(a.FirstSeen, b.FirstSeen, StringComparison.InvariantCultureIgnoreCase);
                case Strings.Path_LT: return String.Compare(a.Path, b.Path, StringComparison.InvariantCultureIgnoreCase);
                default: return 0;
            }
        }
        #endregion // Sort

        #region Constructor
        public ThreatInsightDlgVM(IEnumerable<CombinedSmrItem> items)
        {
            InitStrings();
            // Created here rather than on each read, unlike ProxySettingsCmd.
            CopyToClipBoardCmd = new RelayCommand((o) => { CopyListToClipboard(); });
            this.Results = new ObservableCollection<InsightResult>();
            // Unselected items are dropped and never looked up.
            foreach (var item in items)
            {
                if (item.IsSelected)
                {
                    ItemsToScan.Add(new InsightResult(item, this));
                }
            }
            this.Loaded += ThreatInsightDlgVM_Loaded;
        }
        #endregion

        #region Item Handlers
        void ThreatInsightDlgVM_Loaded(object sender, object eventArgs)
        {
            // Unsubscribes first, so the lookup starts only on the first Loaded event.
            this.Loaded -= ThreatInsightDlgVM_Loaded;
            GetReputation();
        }
        #endregion

        #region Copy links
        private void CopyListToClipboard()
        {
            // Reads the rows from the view's list, so the copied order matches what is displayed.
            if (View == null || View.ResultsList == null) return;
            var sb = View.ResultsList.GetTabDelimitedHeaders();
            if (View.ResultsList.Items != null)
            {
                foreach (var o in View.ResultsList.Items)
                {
                    var item = o as InsightResult;
                    if (item != null)
                        sb.AppendLine(item.Name + "\t" + TextOf(item.OriginalReputation) + "\t" + TextOf(item.Reputation) + "\t\"" + item.Details + "\"\t" + item.Path);
                }
            }
            SdClipboard.SetData(System.Windows.DataFormats.UnicodeText, sb.ToString());
        }
        #endregion

        #region Reputation Check
        private void GetReputation()
        {
            // Switches the UI to its checking state before the worker starts.
            _IsOnline = null;
            var backgroundWorker = new BackgroundWorker() { WorkerReportsProgress = true };
            backgroundWorker.DoWork += DoGetReputation;
            backgroundWorker.RunWorkerCompleted += UpdateUI;
            backgroundWorker.ProgressChanged += ProgressChanged;
            // The worker passes itself as the argument so DoGetReputation can hand it to the
            // collector for progress reporting.
            backgroundWorker.RunWorkerAsync(backgroundWorker);
        }
        #endregion

        #region UI Changes
        void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Progress = e.ProgressPercentage;
        }

        /// <summary>
        /// A lookup counts as online only if the worker did not throw and set a result;
        /// DoGetReputation leaves the result null when a needed response is missing.
        /// </summary>
        void UpdateUI(object sender, RunWorkerCompletedEventArgs e)
        {
            _IsOnline = (e.Error == null && e.Result != null);
            if (IsRepComplete)
            {
                UpdateIsoText();
                // The property has no change notification of its own, so a new collection is
                // built, sorted, and then announced by name.
                Results = new ObservableCollection<InsightResult>(ItemsToScan);
                SortDisplayItems();
                OnPropertyChanged("Results");
            }
        }
        #endregion

        #region Worker Thread
        /// <summary>
        /// Runs on the worker thread. It sends all items to the reputation collector with the
        /// current proxy configuration, then copies the responses into the matching InsightResult
        /// objects.
        /// </summary>
        void DoGetReputation(object sender, DoWorkEventArgs e)
        {
            var items = ItemsToScan.ConvertAll<ThreatScan.Item>((item) => item.Item.ToThreatScanItem());
            new SmrLpRep(null) { BackgroundWorker = e.Argument as BackgroundWorker }.Collect(ThreatScanSettings.Current.Proxy.GetProxyConfig(), items, true);
            // Responses are indexed by UID, skipping UID 0 and empty responses; each result is
            // then matched on its item's FileId.
            var map = new Dictionary<long, SmrReputation>();
            foreach (var item in items)
            {
                if ((item.UID != 0) && (item.ReputationResponse != null))
                {
                    map[item.UID] = item.ReputationResponse;
                }
            }
            foreach (var result in ItemsToScan)
            {
                SmrReputation reputation;
                if (map.TryGetValue(result.Item.FileId, out reputation))
                {
                    result.FirstSeen = Format(reputation.FirstSeen);

                    // Keeps the item's earlier reputation next to the new one, using the unknown
                    // label when the item had none.
                    if (result.Item.SmrRep != null)
                    {
                        result.OriginalRepStatus = ConvertRep(result.Item.SmrRep.Rep);
                        result.OriginalReputation = Format(result.Item.SmrRep.Rep);
                    }
                    else
                    {
                        result.OriginalRepStatus = SmrLpFileTbl.StatusType.UNKNOWN;
                        result.OriginalReputation = Format(SmrRepTbl.RepType.UNKNOWN);
                    }

                    var rep = SmrFileRep.Reputation(reputation.Reputation, reputation.FirstSeen);
                    result.Reputation = Format(rep);
                    result.RepStatus = ConvertRep(rep);
                    result.Prevalence = Format(SmrFileRep.Prevelance(reputation.PrevalenceBand));
                }
            }

            // Succeeds only when every item either has neither an MD5 nor a SHA256 or received a
            // response. One hashed item without a response leaves the result unset and shows the
            // offline state.
            if (items.TrueForAll((item) => HasRepIfNeeded(item)))
            {
                e.Result = true;
            }
        }

        /// <summary>
        /// Both trusted variants map to TRUSTED and MAL_CONFLICT maps to MAL_HARD; any other value
        /// becomes UNKNOWN.
        /// </summary>
        private SmrLpFileTbl.StatusType ConvertRep(SmrRepTbl.RepType rep)
        {
            switch (rep)
            {
                case SmrRepTbl.RepType.TRUSTED:
                case SmrRepTbl.RepType.TRUSTED_S: return SmrLpFileTbl.StatusType.TRUSTED;
                case SmrRepTbl.RepType.MAL: return SmrLpFileTbl.StatusType.MAL;
                case SmrRepTbl.RepType.MAL_CONFLICT: return SmrLpFileTbl.StatusType.MAL_HARD;
                default: return SmrLpFileTbl.StatusType.UNKNOWN;
            }
        }

        /// <summary>
        /// Values missing from the map fall back to the generic unknown label.
        /// </summary>
        private LtString Format(SmrRepTbl.RepType rep)
        {
            LtString value;
            if (!ReputationMap.TryGetValue(rep, out value))
            {
                value = UnknownStr;
            }
            return value;
        }

        private LtString Format(SmrRepTbl.PrevalenceType prevalence)
        {
            LtString value;
            if (!PrevalenceMap.TryGetValue(prevalence, out value))
            {
                value = UnknownStr;
            }
            return value;
        }

        private string Format(DateTime date)
        {
            // Dates before 1950 display as blank, e.g. DateTime.MinValue (year 1) gives "".
            if (date.Year < 1950)
            {
                return "";
            }
            return date.ToShortDateString();
        }

        private bool HasRepIfNeeded(ThreatScan.Item item)
        {
            return ((String.IsNullOrEmpty(item.MD5)) && (String.IsNullOrEmpty(item.SHA256))) || (item.ReputationResponse != null);
        }
        #endregion

        #region Misc
        /// <summary>
        /// Opens the details dialog for the row whose element Tag holds an InsightResult.
        /// </summary>
        internal void OnItemClicked(object sender)
        {
            var item = ((sender as FrameworkElement).Tag as InsightResult).Item;
            if (item != null)
            {
                new ThreatItemDetailsDlg(item).ShowDialog();
            }
        }
        #endregion

        /// <summary>
        /// One displayed row. Name, Path and Details are computed from the wrapped item and the
        /// parent's labels, and the remaining fields are filled by DoGetReputation.
        /// </summary>
        public class InsightResult
        {
            private ThreatInsightDlgVM _Parent;
            public CombinedSmrItem Item { get; set; }


            public LtString OriginalReputation { get; set; }
            public LtString Reputation { get; set; }
            public LtString Prevalence { get; set; }

            public SmrLpFileTbl.StatusType OriginalRepStatus { get; set; }
            public SmrLpFileTbl.StatusType RepStatus { get; set; }

            public string FirstSeen { get; set; }
            public string Details
            {
                get
                {
                    // Three label/value lines separated by CRLF, with the labels taken from the
                    // parent view model.
                    return String.Format("{0}: {1}\r\n{2}: {3}\r\n{4}: {5}", _Parent.FirstSeenStr, FirstSeen, _Parent.PrevalenceStr, Prevalence, _Parent.ScoreStr, Item.Score);
                }
            }
            public string Name { get { return Item.Name; } }
            public string Path { get { return Item.FilePath; } }
            public InsightResult(CombinedSmrItem item, ThreatInsightDlgVM parent)
            {
                _Parent = parent;
                Item = item; Reputation = null; Prevalence = null; FirstSeen = "";
            }
        }
    }
}
