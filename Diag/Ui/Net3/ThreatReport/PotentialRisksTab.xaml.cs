/*
 * Backs a WPF tab that lists potential risk items read from the database, lets the user narrow
 * them with recommendation checkboxes, a score filter and an advanced filter, and act on them
 * (copy, remove, insight, export to clipboard). The view creates its view model, makes it the
 * DataContext and forwards score filter changes and subcommands to it. The view model loads items
 * on a background worker, sorts them by score and keeps them in _Risks. FilterItems then rebuilds
 * the display list from _Risks and the shared ThreatListFilter, and refreshes the checkbox states,
 * per-status counts and available score range. Checkbox changes, the advanced dialog and the
 * default reset all change that one filter object and then call FilterItems again.
 */
using Alvovio.Help;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using Microsoft.Win32;
using Alvovio.Diag.Reporting;
using System.Windows.Input;
using Alvovio.Diag.Smr;
using System.Text;

using SmrStatusType = Alvovio.Diag.Tables.SmrLpFileTbl.StatusType;
using SmrDefStatusType = Alvovio.Diag.Framework.Win.SMR.Smr.DefStatusType;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework.Win.SMR;

using SdPath = Alvovio.Diag.Framework.Win.SdPath;

namespace Alvovio.Diag.Ui.Net3.ThreatReport
{
    public partial class PotentialRisksTab : UserControl
    {
        public PotentialRisksTab()
        {
            InitializeComponent();

            // The view model keeps a reference to this view, and it is also the DataContext, so
            // XAML bindings resolve against it.
            DataContext = ViewModel = new PotentialRisksTabVM(this);
        }

        PotentialRisksTabVM ViewModel { get; set; }

        // The QuickScoreFilter is declared in XAML and so is not accessible by the
        // compiler. That is why this handler is here.
        private void QuickScoreFilter_SelectionChangedByUser(object sender, RoutedEventArgs e)
        {
            // Refiltering reads the filter's current score bounds, so the bounds must already hold
            // the new values when this runs.
            ViewModel.ApplyScoreFilter();
        }

        internal void ExecuteSubcommand(string command)
        {
            ViewModel.ExecuteSubcommand(command);
        }

    }

    /// <summary>
    /// Holds the full risk list, the filter state and the commands behind the tab. Every filter
    /// change goes through FilterItems, which replaces DisplayList rather than editing it.
    /// </summary>
    class PotentialRisksTabVM : UserControlViewModel<PotentialRisksTab>
    {
        /// <summary>
        /// Pairs one CombinedSmrItem with the checkbox state shown in the grid row.
        /// </summary>
        public class PotentialRisk : CheckableItem
        {
            public PotentialRisk(CombinedSmrItem item)
            {
                Item = item;
            }

            public CombinedSmrItem Item { get; private set; }
        }

        /// <summary>
        /// Full sorted list of every loaded item. It stays null until the background load finishes,
        /// and FilterItems returns at once while it is null.
        /// </summary>
        List<PotentialRisk> _Risks;
        /// <summary>
        /// Null while loading. IsLoaded, AreItemsPresent and IsListEmpty are all derived from this
        /// one field.
        /// </summary>
        CheckableCollection<PotentialRisk> _DisplayList;
        QuickScoreFilter.Range? _AvailableScoreRange;

        /// <summary>
        /// Starts with Investigate and Bad shown. The Good flags keep the type's own defaults, and
        /// FilterItems copies whatever they are onto the Good checkbox.
        /// </summary>
        ThreatListFilter Filter = new ThreatListFilter()
        {
            ShowInvestigateItems = true,
            ShowBadItems = true,
        };

        List<RiskAction> _Actions = new List<RiskAction>();
        List<RecommendationFilter> _RecommendationFilters = new List<RecommendationFilter>();
        RecommendationFilter _BadFilter;
        RecommendationFilter _InvestigateFilter;
        RecommendationFilter _GoodFilter;
        SmrDefStatusType _SmrDefStatus;

        /// <summary>
        /// The command text is not examined, so any subcommand resets the filter to its defaults
        /// and refilters.
        /// </summary>
        internal void ExecuteSubcommand(string command)
        {
            SetDefaultFilter();
        }

        /// <summary>
        /// The recommendation filters must be created here, before any FilterItems call, because
        /// FilterItems writes to _BadFilter, _InvestigateFilter and _GoodFilter without null
        /// checks.
        /// </summary>
        public PotentialRisksTabVM(PotentialRisksTab tab) : base(tab)
        {
            InitRecommendationFilters();
            InitActions();
        }

        public List<PotentialRisk> Risks
        {
            get { return _Risks; }
        }

        public CheckableCollection<PotentialRisk> DisplayList
        {
            get { return _DisplayList; }
        }

        /// <summary>
        /// These three flags give the tab's states: a null list means loading. Once loaded, exactly
        /// one of AreItemsPresent and IsListEmpty is true.
        /// </summary>
        [DependsOn("DisplayList")]
        public bool IsLoaded { get { return _DisplayList != null; } }

        [DependsOn("DisplayList")]
        public bool AreItemsPresent { get { return _DisplayList != null && _DisplayList.Count > 0; } }

        [DependsOn("DisplayList")]
        public bool IsListEmpty { get { return _DisplayList != null && _DisplayList.Count == 0; } }

        protected override void OnCreated()
        {
            ReloadItems();
        }

        void ReloadItems()
        {
            // Clearing the list and notifying first puts the UI into its loading state before the
            // slow database work begins.
            _DisplayList = null;
            OnPropertyChanged("DisplayList");

            // The first delegate does the load and filtering. The second raises the single
            // DisplayList notification once the work is done, which is why FilterItems is called
            // with notify false inside the work.
            SdBackgroundWorker.Do(() =>
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    var list = CombinedSmrItem.LookupList(db);
                    // Sorts ascending by score, e.g. scores 40, 10, 25 become 10, 25, 40.
                    list.Sort((a, b) => a.Score.CompareTo(b.Score));

                    _Risks = list.ConvertAll(item => new PotentialRisk(item));

                    FilterItems(false);
                }
            },
            () => OnPropertyChanged("DisplayList"));
        }

        /// <summary>
        /// Copies the checkbox states into the filter. For Bad and Investigate, a null IsChecked
        /// counts as false. For Good, a null (indeterminate) state leaves both good flags as they
        /// are, so a mixed signed/unsigned setting survives. A true or false state sets both flags
        /// to that value.
        /// </summary>
        internal void ApplyRecommendationFilter()
        {
            Filter.ShowBadItems = _BadFilter.IsChecked == true;
            Filter.ShowInvestigateItems = _InvestigateFilter.IsChecked == true;
            if (_GoodFilter != null)
            {
                if (_GoodFilter.IsChecked != null)
                {
                    Filter.ShowGoodSignedItems = Filter.ShowGoodUnsignedItems = (_GoodFilter.IsChecked == true);
                }
            }
            FilterItems(true);
        }

        internal void ApplyScoreFilter()
        {
            FilterItems(true);
        }

        /// <summary>
        /// Pushes the filter flags back onto the checkboxes through UpdateIsChecked, so their
        /// change handlers do not call back here. It then walks every risk once to build the new
        /// display list, the per-status counts and the score range. When notify is false, the
        /// caller is responsible for raising the DisplayList change.
        /// </summary>
        void FilterItems(bool notify)
        {
            if (_Risks == null) return;

            _BadFilter.UpdateIsChecked(Filter.ShowBadItems);
            _InvestigateFilter.UpdateIsChecked(Filter.ShowInvestigateItems);
            // The Good checkbox covers two flags. If they agree, it shows their shared value. If
            // they differ (e.g. signed shown, unsigned hidden), it shows the indeterminate null
            // state.
            if (Filter.ShowGoodSignedItems == Filter.ShowGoodUnsignedItems) _GoodFilter.UpdateIsChecked(Filter.ShowGoodSignedItems);
            else _GoodFilter.UpdateIsChecked(null);

            var new_list = new CheckableCollection<PotentialRisk>();

            int goodcount = 0;
            int investigatecount = 0;
            int badcount = 0;
            // Sentinels that stay untouched when no item matches the score part of the filter. The
            // check after the loop relies on this.
            int min_score = Int32.MaxValue;
            int max_score = Int32.MinValue;

            foreach (var risk in _Risks)
            {
                bool score_match;
                bool count;
                // Matches decides whether the item is displayed. It also reports, separately,
                // whether the score alone matches and whether the item counts toward the checkbox
                // totals.
                if (Filter.Matches(risk.Item, out score_match, out count))
                {
                    new_list.Add(risk);
                }

                // We compute the available score range even when the item doesn't
                // match the advanced filter because we use the range to auto-populate
                // the Advanced Filter Dialog's score fields. If the items that would otherwise
                // determine the available range are outside that range, then the dialog
                // confuses the user who doesn't want the range to change when they
                // open the dialog. That's why we want score_match: even if the item
                // doesn't match other fields of the advanced filter we will still
                // include its score in the available range. But if it doesn't match
                // the score portion of the advanced filter then we exclude it entirely
                // (that's for AvailableScoreRange purposes; for the item count filter
                // the filter is still applied).
                if (score_match)
                {
                    min_score = Math.Min(min_score, risk.Item.Score);
                    max_score = Math.Max(max_score, risk.Item.Score);
                }

                if (count)
                {
                    switch (risk.Item.Status)
                    {
                        // GoodUnSigned is counted under Good, as the Good checkbox covers both
                        // good statuses; statuses not listed here are not counted
                        // anywhere.
                        case SmrStatusType.Good:
                        case SmrStatusType.GoodUnSigned: goodcount++; break;
                        case SmrStatusType.Caution: investigatecount++; break;
                        case SmrStatusType.Bad: badcount++; break;
                    }
                }
            }

            if (_DisplayList != null) _DisplayList.Clear();   // Clear the SortableGrid selections, otherwise very large lists get cut off
            _DisplayList = new_list;

            // Both sentinels unchanged means no score matched, so no range is offered. Otherwise,
            // e.g. matching scores 10, 25 and 40 give a range of 10 to 40.
            if (min_score == Int32.MaxValue && max_score == Int32.MinValue) AvailableScoreRange = null;
            else AvailableScoreRange = new QuickScoreFilter.Range() { Minimum = min_score, Maximum = max_score };

            // The counts come from the count flag, not from display membership, so they can
            // include items hidden by their own checkbox.
            _BadFilter.Count = badcount;
            _InvestigateFilter.Count = investigatecount;
            _GoodFilter.Count = goodcount;

            if (notify) OnPropertyChanged("DisplayList");
        }

        /// <summary>
        /// The setter always raises the change, even when the value is the same.
        /// </summary>
        public QuickScoreFilter.Range? AvailableScoreRange
        {
            get { return _AvailableScoreRange; }
            set
            {
                _AvailableScoreRange = value;
                OnPropertyChanged("AvailableScoreRange");
            }
        }

        /// <summary>
        /// A new RelayCommand is built on every read of this property.
        /// </summary>
        public ICommand AdvancedFiltersCmd
        {
            get { return new RelayCommand(o => ShowFilterDlg()); }
        }

        public bool IsAdvancedFilterEnabled
        {
            get { return Filter.IsAdvancedEnabled(); }
        }

        public ICommand ClearAdvancedFiltersCmd
        {
            get { return new RelayCommand(o => ClearAdvancedFilters()); }
        }

        /// <summary>
        /// The dialog receives every loaded item, not only the displayed ones, plus the current
        /// filter. The filter is changed only if the user confirms. The explicit score properties
        /// are notified afterwards because they read straight from Filter.
        /// </summary>
        void ShowFilterDlg()
        {
            var vm = new ThreatItemFilterDlgVM(_Risks.ConvertAll(risk => risk.Item), Filter);

            if (vm.ShowDialog() == true)
            {
                vm.SaveFilter(Filter);
                
                FilterItems(true);

                OnPropertyChanged("ExplicitLowScore");
                OnPropertyChanged("ExplicitHighScore");
                OnPropertyChanged("IsAdvancedFilterEnabled");
            }
        }

        void ClearAdvancedFilters()
        {
            // Only the advanced part is cleared; the recommendation flags keep their values and
            // are re-applied by FilterItems.
            Filter.ClearAdvanced();
            FilterItems(true);
            OnPropertyChanged("IsAdvancedFilterEnabled");
        }

        void SetDefaultFilter()
        {
            Filter.SetDefault();
            FilterItems(true);

            OnPropertyChanged("ExplicitLowScore");
            OnPropertyChanged("ExplicitHighScore");
            OnPropertyChanged("IsAdvancedFilterEnabled");
        }

        /// <summary>
        /// Re-reads the definitions status each time the view is loaded, opening and closing its
        /// own database connection.
        /// </summary>
        protected override void OnLoaded()
        {
            using (var db = App.Current.Sdb.OpenDb())
                UpdateSmrDefStatus(db);
        }

        public ICommand ItemClickedCmd
        {
            get { return new RelayCommand(o => ItemClicked(o as CombinedSmrItem)); }
        }

        /// <summary>
        /// The command parameter is cast with as, so a null or non-CombinedSmrItem parameter does
        /// nothing.
        /// </summary>
        void ItemClicked(CombinedSmrItem item)
        {
            if (item == null) return;

            var dlg = new PotentialRiskDetailsDlg(item);
            dlg.ShowDialog();
        }

        public List<RiskAction> Actions { get { return _Actions; } }

        /// <summary>
        /// The order of adding fixes the order of the actions list: copy, remove, insight.
        /// </summary>
        void InitActions()
        {
            _Actions.Add(new RiskCopyAction
            {
                Command = new RelayCommand(o => CopyFiles()),
            });
            _Actions.Add(new RiskRemoveAction
            {
                Command = new RelayCommand(o => RemoveItems()),
            });
            _Actions.Add(new RiskInsightAction
            {
                Command = new RelayCommand(o => ShowInsightDlg()),
            });
        }

        /// <summary>
        /// With no argument, it works on the whole display list. It returns true once a copy has
        /// run, whatever the result for each file. It returns false when the folder prompt is
        /// cancelled or the folder cannot be created. PromptCopyItems uses this result to decide
        /// whether removal goes ahead.
        /// </summary>
        bool CopyFiles(IEnumerable<PotentialRisk> files = null)
        {
            if (files == null)
                files = DisplayList;

            string partial_dialog_title;
            // The title is translated inside the language scope opened by OpenDbLang and disposed
            // right after.
            using (App.Current.OpenDbLang())
                partial_dialog_title = LtStringEx.Translate("SelectFolderCopiedTo_LT", null, null);

            string destFolder = SdFolderBrowserDialog.ShowDialog(partial_dialog_title, null);

            // A null or empty path means the user left the folder browser without choosing.
            if (!String.IsNullOrEmpty(destFolder))
            {

                if (SdPath.CreateDirPath(destFolder))
                {
                    // copy files with a progress dialog
                    var dlg = new QuickProgressVM<List<KeyValuePair<string, string>>>(
                        "CopyingFilesDots_LT",
                        (worker) => DoCopy(destFolder, files, worker));

                    dlg.ShowDialog();

                    new CopyResultVM(dlg.Result).ShowDialog();
                    return true;
                }
                else
                {
                    LtMessageBox.Show(LtString.Format("UnableToCreateFolderX_LT", destFolder));
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        private List<KeyValuePair<string, string>> DoCopy(string destfolder, IEnumerable<PotentialRisk> itemlist, 
            System.ComponentModel.BackgroundWorker worker)
        {
            var copyfiles = new CopyFiles();
            copyfiles.Worker = worker;

            // Wraps the CombinedSmrItem list so CopyItems can take it as a sequence of SmrItem.
            // The items keep their original paths (CopyOriginalPath).
            var smr_item_list = new EnumerableConverter<CombinedSmrItem, SmrItem>(GetSmrItemList(itemlist));
            return copyfiles.CopyItems(destfolder, smr_item_list, UiActionCopy.CopyType.CopyOriginalPath);
        }

        /// <summary>
        /// Writes each item's IsSelected from its checkbox; null or false both become false. The
        /// list returned holds every item passed in, checked or not, so IsSelected is the only
        /// record of the user's checks.
        /// </summary>
        private List<CombinedSmrItem> GetSmrItemList(IEnumerable<PotentialRisk> itemlist)
        {
            var item_list = new List<CombinedSmrItem>();

            foreach (var i in itemlist)
            {
                i.Item.IsSelected = i.IsChecked == true;
                item_list.Add(i.Item);
            }

            return item_list;
        }
        void ShowInsightDlg()
        {
            // The insight dialog gets the whole display list, with IsSelected already set from the
            // checkboxes.
            var vm = new ThreatInsightDlgVM(GetSmrItemList(DisplayList));
            vm.ShowDialog();
        }

        /// <summary>
        /// Removal runs only after PromptCopyItems agrees. If at least one item was removed, a
        /// reboot is requested. On success the app shuts down; otherwise a message reports the
        /// failed reboot.
        /// </summary>
        void RemoveItems()
        {
            if (!PromptCopyItems())
                return;

            bool atleast_one_removed = false;
            new ThreatListRemoveHandler(GetSmrItemList(DisplayList)).Run(out atleast_one_removed);

            if (atleast_one_removed)
            {
                if (AppUi.Current.EnableReboot(AppUi.RebootType.SdtRemove, false))
                    AppUi.Current.Shutdown();
                else
                    LtMessageBox.Show(LtString.Format("ThreatFailedReboot_LT", "Alvovio Diagnostic Tool"));
            }
        }

        /// <summary>
        /// Only checked items that can be copied and are not yet copied trigger the prompt. E.g.
        /// with checked A (copyable, not copied), B (already copied) and C (not copyable), only A
        /// needs a copy. If none need one, removal proceeds without asking.
        /// </summary>
        bool PromptCopyItems()
        {
            var items_without_copy = new List<PotentialRisk>();

            foreach (var i in DisplayList)
                if (i.IsChecked == true && i.Item.CanCopy && !i.Item.IsCopied)
                    items_without_copy.Add(i);

            // all the checked items already have copies
            if (items_without_copy.Count == 0)
                return true;

            // ask user: Copy first or Remove without copying?
            var result = LtMessageBox.Show("TAS_RemoveWithoutCopyWarning_LT", UiNames.ThisApp,
                 "CopyThenRemove_LT", "RemoveWithoutCopying_LT", "Cancel_LT") ?? "";

            switch (result)
            {
                case "CopyThenRemove_LT":
                    // A cancelled folder prompt here makes CopyFiles return false, which also
                    // stops the removal.
                    return CopyFiles(items_without_copy);   // copy only the files that don't already have copies

                case "RemoveWithoutCopying_LT":
                    return true;   // if going to remove anyway

                default:
                    return false;
            }
        }

        //============================================
        // Recommendation Filter
        //============================================
        public List<RecommendationFilter> RecommendationFilters { get { return _RecommendationFilters; } }

        /// <summary>
        /// Builds the Bad, Investigate and Good checkboxes in that order. Each starts checked from
        /// its constructor, and Good is then set to unchecked. FilterItems later overwrites all
        /// three from the filter flags.
        /// </summary>
        void InitRecommendationFilters()
        {
            _RecommendationFilters = new List<RecommendationFilter>();
            _BadFilter = new RecommendationFilter(this) { Status = SdRptTbl.StatusType.Bad };
            _InvestigateFilter = new RecommendationFilter(this) { Status = SdRptTbl.StatusType.Caution };
            _GoodFilter = new RecommendationFilter(this) { Status = SdRptTbl.StatusType.Good, IsChecked = false };
            _RecommendationFilters.Add(_BadFilter);
            _RecommendationFilters.Add(_InvestigateFilter);
            _RecommendationFilters.Add(_GoodFilter);

            OnPropertyChanged("RecommendationFilters");
        }

        /// <summary>
        /// One status checkbox plus its item count. _last_ischecked holds the last value this
        /// object saw, so OnChanged refilters only on a real change.
        /// </summary>
        public class RecommendationFilter : CheckableItem
        {
            const bool TRUE = true;
            private bool? _last_ischecked;
            PotentialRisksTabVM _report;
            int _Count;

            public RecommendationFilter(PotentialRisksTabVM parent)
            {
                _report = parent;
                _last_ischecked = TRUE;
                IsChecked = TRUE;
                // Checked and Unchecked share one handler, which compares against the last value
                // seen.
                Checked += new EventHandler(OnChanged);
                Unchecked += new EventHandler(OnChanged);
            }

            /// <summary>
            /// Calls back into the view model only when IsChecked differs from the last value seen,
            /// then records the new value.
            /// </summary>
            void OnChanged(object sender, EventArgs e)
            {
                if (IsChecked != _last_ischecked)
                {
                    _last_ischecked = IsChecked;
                    _report.ApplyRecommendationFilter();
                }
            }

            public void UpdateIsChecked(bool? value)
            {
                // Avoid unnecessary filtering whenever the program,
                // not the user, changes the filter value. The filter
                // function compares the filter values to IsChecked 
                // errantly triggering reload when they are not changed.
                _last_ischecked = value;
                // _last_ischecked is set first, so any Checked or Unchecked raised by this
                // assignment finds the two values equal and does not call FilterItems again.
                IsChecked = value;
            }
            public SdRptTbl.StatusType Status { get; set; }
            /// <summary>
            /// Caution, and any status other than Bad or Good, uses the Investigate label id.
            /// </summary>
            public string BaseLTID
            {
                get
                {
                    switch (Status)
                    {
                        case SdRptTbl.StatusType.Bad: return "Bad_LT";
                        case SdRptTbl.StatusType.Good: return "Good_LT";
                        default: return "Investigate_LT";
                    }
                }
            }

            public int Count
            {
                get { return _Count; }
                // Raises Text only when the count actually changes, because Text is built from
                // Count.
                set
                {
                    if (_Count != value)
                    {
                        _Count = value;
                        OnPropertyChanged("Text");
                    }
                }
            }

            public string Text
            {
                get
                {
                    // Rebuilt on every read from the label id and the current count.
                    return LtString.Format("{1} ({2})", BaseLTID, Count);
                }
            }
        }

        //=============================
        // SMR DEFS STATUS
        //==============================
        void UpdateSmrDefStatus(Db db)
        {
            // Falls back to Unavailable when no value is stored. The enum value is kept for the
            // definitions dialog, while the bound string is its single-word id.
            _SmrDefStatus = DbVar.Get<SmrDefStatusType>(db, "SpeDefStatus", SmrDefStatusType.Unavailable);
            SmrDefStatus = SpeStatus.DefStatusTypeSingleWord(_SmrDefStatus).Id;
            OnPropertyChanged("SmrDefStatus");
        }

        public string SmrDefStatus { get; private set; }

        public string SmrVersion { get { return GetSmrVersion.SmrDllVersion; } }

        public ICommand SmrDefStatusCmd
        {
            get { return new RelayCommand(o => new SmrDefsDialog(_SmrDefStatus).ShowDialog()); }
        }

        //==================================
        //  score filter

        public int? ExplicitLowScore
        {
            get { return Filter.MinScore; }
            set { Filter.MinScore = value; }
        }

        public int? ExplicitHighScore
        {
            get { return Filter.MaxScore; }
            set { Filter.MaxScore = value; }
        }

        //============================================
        // Copy List Export
        //============================================
         public ICommand CopyListCmd
        {
            get { return new RelayCommand(o => CopyList()); }
        }

        public ICommand CopyFilePathListCmd
        {
            get { return new RelayCommand(o => CopyList(true)); }
        }

        /// <summary>
        /// Exports the rows in the grid's own item collection, as tab-separated lines under a
        /// translated header, and puts the text on the clipboard. Each row holds score, translated
        /// recommendation, item and translated type. With includeFilePath, the item column uses the
        /// looked-up path when the file id has one, and the item name otherwise.
        /// </summary>
        void CopyList(bool includeFilePath = false)
        {
            using (var lang = App.Current.OpenDbLang())
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(LtStringEx.Translate(LtString.Format("{1}\t{2}\t{3}\t{4}", "Score_LT", "Recommendation_LT", "Item_LT", "Type_LT"), lang));

                Dictionary<long, string> filePathLookup = includeFilePath ? GetFilePaths() : null;

                // The rows come from the grid rather than DisplayList, so the export follows the
                // items as the grid holds them.
                foreach (var item in View.TheGrid.Items)
                {
                    var potentialRisk = item as PotentialRisk;
                    if (null != potentialRisk)
                    {
                        sb.AppendLine(potentialRisk.Item.Score + "\t" +
                            LtStringEx.Translate(potentialRisk.Item.StatusText, lang) + "\t" +
                            (includeFilePath && filePathLookup.ContainsKey(potentialRisk.Item.FileId) ? filePathLookup[potentialRisk.Item.FileId] : potentialRisk.Item.Name)+ "\t" +
                            LtStringEx.Translate(potentialRisk.Item.Type.Id, lang));
                    }
                }

                SdClipboard.SetText(sb.ToString());
            }
        }

        /// <summary>
        /// Looks up paths for the file ids of the same grid items in one query, on a connection
        /// opened and closed here.
        /// </summary>
        private Dictionary<long, string> GetFilePaths()
        {
            long[] fileIds = View.TheGrid.Items
                .Cast<PotentialRisk>()
                .Select(x => x.Item.FileId)
                .ToArray();

            using (Db db = App.Current.Sdb.OpenDb())
            {
                return FsFiles.LookupFilePath(db, fileIds);
            }
        }
    }

    //=================================
    // RISK ACTION
    //=================================
    public abstract class RiskAction : NotifyPropertyChanged
    {
        public bool IsEnabled { get { return true; } }
        public ICommand Command { get; set; }

        public abstract bool IsVisible { get; }
        public abstract object Icon { get; }
        public abstract string Title { get; }
    }

    class RiskCopyAction : RiskAction
    {
        public override bool IsVisible { get { return true; } }
        public override object Icon { get { return _Icon; } }
        public override string Title { get { return "CopyFiles_LT"; } }

        /// <summary>
        /// The icon is created once per action instance and returned on every read.
        /// </summary>
        object _Icon = new IconCopy();
    }

    class RiskRemoveAction : RiskAction
    {
        /// <summary>
        /// Remove is offered only when AppUi.Current.IsSameSession() returns true.
        /// </summary>
        public override bool IsVisible { get { return AppUi.Current.IsSameSession(); } }
        public override object Icon { get { return _Icon; } }
        public override string Title { get { return "Remove_LT"; } }

        object _Icon = new IconRemove();
    }

    class RiskInsightAction : RiskAction
    {
        public override bool IsVisible { get { return true; } }
        public override object Icon { get { return _Icon; } }
        public override string Title { get { return "Insight_LT"; } }

        object _Icon = new IconInsight();
    }
}
