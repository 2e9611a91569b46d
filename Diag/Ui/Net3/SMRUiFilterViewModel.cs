/*
 * View model of the filter dialog. Score settings and the all/between flags pass straight through
 * to the SmrItemFilters object the caller supplies, so edits made in the dialog change that object
 * directly. The constructor loads the localized captions, then fills the type list and the status
 * list. It hands each list to its SMRUiFilterList control inside the window.
 */
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using static Alvovio.Diag.Ui.ViewModel;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    class SMRUiFilterViewModel : WindowViewModel<SMRUiFilter>
    {
        public List<SmrItemFilter> ResultsList { get; set; }
        /// <summary>
        /// Passed in by the caller. The report pages pass true only for the load-point report.
        /// </summary>
        public bool IsScoreVisible { get; set; }
        /// <summary>
        /// Reads and writes go to the shared filters object. This view model keeps no copy.
        /// </summary>
        public bool IsAllChecked
        {
            get
            {
                return _SmrItemFilters.IsAllChecked;
            }
            set
            {
                _SmrItemFilters.IsAllChecked = value;
            }
        }
        public bool IsBetweenChecked
        {
            get
            {
                return _SmrItemFilters.IsBetweenChecked;
            }
            set
            {
                _SmrItemFilters.IsBetweenChecked = value;
            }
        }
        /// <summary>
        /// ScoreMin and ScoreMax store no bounds check of their own. Whatever limits exist are kept
        /// by SmrItemFilters.
        /// </summary>
        public int ScoreMin
        {
            get
            {
                return _SmrItemFilters.ScoreMin;
            }
            set
            {
                _SmrItemFilters.ScoreMin = value;
            }
        }
        public int ScoreMax
        {
            get
            {
                return _SmrItemFilters.ScoreMax;
            }
            set
            {
                _SmrItemFilters.ScoreMax = value;
            }
        }
        private List<SmrItemFilter> _TypeList;
        public List<SmrItemFilter> TypeList { get { return _TypeList; } set { _TypeList = value; } }

        public LtString TitleStr { get; set; }
        public LtString TypeStr { get; set; }
        public LtString ScoreStr { get; set; }
        public LtString StatusStr { get; set; }
        public LtString AllStr { get; set; }
        public LtString BetweenStr { get; set; }
        public LtString OkStr { get; set; }
        public LtString CancelStr { get; set; }

        /// <summary>
        /// Shared with the caller. Nothing here restores it if the dialog is cancelled.
        /// </summary>
        SmrItemFilters _SmrItemFilters;
        
        internal SMRUiFilterViewModel(SmrItemFilters smrItemFilters, bool isScoreVisible)
        {
            TitleStr = (LtString)"FilterDisplay_LT";
            TypeStr = (LtString)"Type_LT";
            ScoreStr = (LtString)"Score_LT";
            StatusStr = (LtString)"Status_LT";

            AllStr = (LtString)"All_LT";
            BetweenStr = (LtString)"Between_LT";

            OkStr = (LtString)"Ok_LT";
            CancelStr = (LtString)"Cancel_LT";

            _SmrItemFilters = smrItemFilters;
            IsScoreVisible = isScoreVisible;
            // Both list builders reach into the window through Control. They therefore run after
            // the base constructor and after _SmrItemFilters is set.
            CreateTypeList(smrItemFilters);
            CreateResultsList(smrItemFilters);
        }

        private void CreateTypeList(SmrItemFilters smrItemFilters)
        {
            TypeList = new List<SmrItemFilter>();
            // Each program filter is added as the same object, so checking it in the dialog
            // updates ProgramFilterList.
            foreach (SmrProgramTypeFilter filter in smrItemFilters.ProgramFilterList)
            {
                TypeList.Add(filter);
            }
            ((Control as SMRUiFilter).DisplayTypeList.DataContext as SMRUiFilterListViewModel).SetList(TypeList);
        }

        private void CreateResultsList(SmrItemFilters smrItemFilters)
        {
            ResultsList = new List<SmrItemFilter>();
            foreach (SmrResultFilter filter in smrItemFilters.ResultFilterList)
            {
                ResultsList.Add(filter);
            }
            ((Control as SMRUiFilter).StatusTypeList.DataContext as SMRUiFilterListViewModel).SetList(ResultsList);

        }
    }
}
