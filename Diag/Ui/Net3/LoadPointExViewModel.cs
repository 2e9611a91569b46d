/*
 * Drives the load-point analysis panel, choosing from the LPA status whether to show the report
 * element or the placeholder for no report, giving the tab captions as localized strings, and
 * recording whether any scanned process rows exist. The default constructor registers a top-menu
 * button whose subcommand can switch the panel to the completed state. The other constructor ties
 * the panel to a home view model, which makes the Done button visible and lets Close leave home.
 */
using LibWin = Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Grid;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Os;
using Alvovio.Diag.Smr;
using Alvovio.Diag.SymHelpPlugin;
using Alvovio.Diag.Ui.SymdiagXml;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Diagnostics.Eventing.Reader;
using Alvovio.Diag.Framework.Ini;
using System.Windows;
using Alvovio.Diag.Factory;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// A menu subcommand carries these args; with SetLpaComplete left false, SubCommand leaves the
    /// panel unchanged.
    /// </summary>
    public class LoadPointExMenuArgs : EventArgs
    {
        public bool SetLpaComplete { get; set; }

        public LoadPointExMenuArgs():this(false)
        { }

        public LoadPointExMenuArgs(bool setLpaComplete)
        {
            SetLpaComplete = setLpaComplete;
        }
    }

    [Localize]
    public class LoadPointExViewModel : UserControlViewModel<LoadPointEx>
    {
        #region Properties
        protected   SMRHomePageButton   SMRHomePageButton { get; private set; }
        private     ISMRHomeViewModel   _ISMRHomeViewModel;
        public      bool                IsLpaComplete { get; set; }
        public      LtString            TitleStr { get; set; }
        public      LtString            TabRptStr { get; set; }
        public      LtString            TabAutoRunStr { get; set; }
        public      LtString            TabFilesStr { get; set; }
        public      LtString            TabProcessesStr { get; set; }
        public      LtString            TabBestPracticeStr { get; set; }
        public      LtString            DoneStr { get; set; }

        public      bool                IsVisibleDoneButton
        {
            // True only when the panel was built with a home view model, and Close has an effect
            // only in that case too.
            get{ return _ISMRHomeViewModel != null; }
        }
        public      bool                IsProcessScaned { get; set; }
        #endregion

        #region Construction
        public LoadPointExViewModel()
        {
            Loaded      += LoadPointExViewModel_Loaded;
            Unloaded    += LoadPointExViewModel_Unloaded;

            // Registers the panel's own top-menu button, and its SubCommand event is routed to
            // SubCommand below.
            MenuButton<LoadPointExMenuArgs> topMenuLpa = new MenuButton<LoadPointExMenuArgs>(
                            this, 
                            (int)AppUi.Button.LoadPointEx, 
                            AppUi.Button.LoadPointEx, 
                            "/Alvovio;component/Images/Reports_reflective_24.png", 
                            "/Alvovio;component/Images/Reports_reflective_24_gray.png"
                );
            topMenuLpa.SubCommand += SubCommand;

           Init();
        }
        
        /// <summary>
        /// This path does not hook Loaded and Unloaded or create the menu button. Passing a null
        /// home view model hides Done and makes Close do nothing.
        /// </summary>
        public LoadPointExViewModel(ISMRHomeViewModel iSMRHomeViewModel, SMRHomePageButton sMRHomePageButton)
        {
            _ISMRHomeViewModel = iSMRHomeViewModel;
            SMRHomePageButton  = sMRHomePageButton;
            Init();
        }
        #endregion

        #region Initialize
        private void Init()
        {
            // String keys are assigned through LtString and stand for the tab and button captions.
            TitleStr               = "LoadPointAnalysis_LT";
            TabRptStr              = "Report_LT";
            TabAutoRunStr          = "Autorun_LT";
            TabFilesStr            = "Files_LT";
            TabProcessesStr        = "Processes_LT";
            TabBestPracticeStr     = "BestPractice_LT";
            DoneStr                = "Done_LT";

            var lpaStatus = new LpaStatus();
            // Only ResultsComplete counts as complete. The two view elements below are always set
            // to opposite visibility, so exactly one of them shows.
            IsLpaComplete = lpaStatus.Status == LpaStatus.StatusType.ResultsComplete;
            OnPropertyChanged("IsLpaComplete");

            View.LpaRepDb.Visibility    = IsLpaComplete ? Visibility.Visible : Visibility.Collapsed;
            View.LpaNoRepDb.Visibility  = IsLpaComplete ? Visibility.Collapsed : Visibility.Visible;

            IsProcessScaned = false;
            using (DbLang dbLang = App.Current.Sdb.OpenDbLang() )
            {
                // Only the row count is used: IsProcessScaned turns true when at least one process
                // row has a linked file.
                string queryProcess = "select ProcessTbl.ProcessID_LTH, ProcessTbl.ProcessName_LTH, Bit_LTH, SmrRepTbl.Rep_LTHD, FsFileVersion.ProductName_LTH, FsFileVersion.CompanyName_LTH, FsDirectories.Path_LTH from ProcessTbl left join FsFiles on FsFiles.UID = ProcessTbl.FileIdFK left join FsFileVersion on FsFileVersion.FileUIDFk = FsFiles.UID left join SmrRepTbl on SmrRepTbl.FileIdFK = FsFiles.UID left join FsDirectories on FsDirectories.UID = FsFiles.ParentDirectory_LTH where ProcessTbl.FileIdFK NOT NULL order by lower(ProcessTbl.ProcessName_LTH) asc, ProcessTbl.Bit_LTH asc";
                if (Sql.ExecuteRows(dbLang, queryProcess).Rows.Count != 0)
                { 
                    IsProcessScaned = true; 
                }
            }
        }

        private void LoadPointExViewModel_Loaded(object sender, object eventArgs)
        {
        }

        private void LoadPointExViewModel_Unloaded(object sender, object eventArgs)
        {
        }

        private void SubCommand(object sender, LoadPointExMenuArgs e)
        {
            // A null argument, or one with SetLpaComplete false, is ignored. Otherwise the panel
            // shows the report element, refreshes the report's view model and then raises
            // IsLpaComplete for bindings.
            if (e != null && e.SetLpaComplete)
            {
                View.LpaRepDb.Visibility = Visibility.Visible;
                View.LpaNoRepDb.Visibility = Visibility.Collapsed;
                IsLpaComplete = true;
                View.lpaRpt.ViewModel.UpdateViewModel();

                OnPropertyChanged("IsLpaComplete");
            }
        }

        #endregion

        #region Events
        public void Close()
        {
            if (_ISMRHomeViewModel != null)
            {
                _ISMRHomeViewModel.ExitHome(FinalResultType.Complete);
            }
        }

        #endregion
    }
}
