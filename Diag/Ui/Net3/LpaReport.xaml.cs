/*
 * Provides the view and view model for the LPA report, which shows the number of analysed files
 * and each category as a share of that total, next to a detail grid. The view creates its view
 * model in its constructor and passes the copy-files click and the KB link click on to it. The
 * view model loads data only when App.Current exists and the LPA status is Submitted, so in every
 * other case its properties stay unset. UpdateViewModel reloads the data without checking the
 * status. The total count must be read before any percentage is built, because GetPercent divides
 * by it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Help;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Framework.Grid;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Ui.Net3
{
    public partial class LpaReport
    {
        /// <summary>
        /// This returns null if DataContext holds anything other than an LpaReportViewModel.
        /// </summary>
        internal new LpaReportViewModel ViewModel
        {
            get { return DataContext as LpaReportViewModel; }
        }

        public LpaReport()
        {
            InitializeComponent();
            DataContext = new LpaReportViewModel(this);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.CopyFilesClicked();
        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.KbClicked();
        }
    }

    [Localize]
    internal class LpaReportViewModel : UserControlViewModel<LpaReport>
    {
        /// <summary>
        /// These counts are kept between calls so that GetPercent can divide by _TotalCnt and the
        /// remainder can be worked out on the additional-check line.
        /// </summary>
        private int _TotalCnt, _SigCnt, _GoodRepCnt, _BadRepCnt;

        public LtStringEx TotalFiles { get; set; }
        public LtStringEx DigitalSigCount { get; set; }
        public LtStringEx RepDbCount { get; set; }
        public LtStringEx BadRepDbCount { get; set; }
        public LtStringEx AdditionalCheckCount { get; set; }
        public LtStringEx SubmitCount { get; set; }
        public LtStringEx InvestigateCount { get; set; }
        public LtStringEx KbTitle { get; set; }
        public ShGrid DisplayGrid { get; set; }
        public bool IsVisibleCopyButton { get; private set; }
        public LtString CopyFilesStr { get; set; }

        internal LpaReportViewModel(LpaReport lpaReport) : base(lpaReport)
        {
            if (App.Current != null && new LpaStatus().Status == LpaStatus.StatusType.Submitted)
                Init();
        }

        private void Init()
        {
            // The copy button is shown only when the database has no original file name.
            IsVisibleCopyButton = string.IsNullOrEmpty(App.Current.Sdb.FileNameOriginal);
            OnPropertyChanged("IsVisibleCopyButton");
            KbTitle = "LpaKbTitle_LT";
            CopyFilesStr = "CopyFilesFolder_LT";

            using (Db db = App.Current.Sdb.OpenDb())
            {
                // The total is set first because every later GetPercentLt call divides by it.
                _TotalCnt = GetLpaFileCount(db);
                TotalFiles = new LtStringEx("LpaAnalysis_LT", _TotalCnt);
                var smrLpReport = new SmrLpRep(null);
                _SigCnt = smrLpReport.GetSignedFileCount(db);
                DigitalSigCount = GetPercentLt("LpaDigitalSig_LT", _SigCnt);
                _GoodRepCnt = smrLpReport.GetGoodRep(db);
                RepDbCount = GetPercentLt("LpaRepVerified_LT", _GoodRepCnt);
                _BadRepCnt = smrLpReport.GetBadRep(db);
                BadRepDbCount = GetPercentLt("LpaBadRepVerified_LT", _BadRepCnt);
                // The additional-check count is whatever is neither signed nor has a good or bad
                // reputation. For example, 100 total, 40 signed, 30 good and 5 bad gives 25, which
                // is 0.25.
                AdditionalCheckCount = GetPercentLt("LpaAdditionalChk_LT", _TotalCnt - _SigCnt - _GoodRepCnt - _BadRepCnt);
                SubmitCount = GetPercentLt("LpaSendSyvenor_LT", smrLpReport.GetSubmitted(db));
                InvestigateCount = GetPercentLt("LpaInvestigate_LT", smrLpReport.GetInvestigated(db));
                DisplayGrid = new Smr.LpaReport().CreateGrid(db);
                OnPropertyChanged("DisplayGrid");
            }
        }

        /// <summary>
        /// The LtStringEx receives both the fraction and the raw count.
        /// </summary>
        private LtStringEx GetPercentLt(string ltid, int cnt)
        {
            return new LtStringEx(ltid, GetPercent(cnt), cnt);
        }

        public void CopyFilesClicked()
        {
            // This expects the control to be the direct content of a TabItem inside a TabControl;
            // any other layout makes these casts yield null. The method then selects the tab named
            // "TabFiles" and asks that tab's view model to show the files to submit.
            TabControl tabControl = (((Control as LpaReport).Parent as TabItem).Parent) as TabControl;
            TabItem tabItem = tabControl.FindName("TabFiles") as TabItem;
            if (tabItem != null)
            {
                tabControl.SelectedItem = tabItem;
                ((tabItem.Content as SMRUiScanEx).ViewModel as SMRUiScanExVMLpa).DisplayFilesToSubmit(tabControl);
            }
        }

        public void KbClicked()
        {
            // Any failure while opening the database, reading the link or launching it is
            // swallowed, so the click does nothing.
            try
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    // The KB link is stored in the database under the "LpaReport.KbLink" key.
                    string kbLink = Framework.DbVar.Get<string>(db, "LpaReport.KbLink");
                    Framework.WinApi.Process.LaunchFileOrURL(kbLink);
                }
            }
            catch { }
        }

        private int GetLpaFileCount(Db db)
        {
            var sqllist = new Sql<SmrLpFileTbl>(db);
            int fileCount = sqllist.RowCount();
            return fileCount;
        }

        /// <summary>
        /// The result is a fraction from 0 to 1, not a value times 100. A total of zero returns 0
        /// instead of the NaN that 0f/0f would give.
        /// </summary>
        private float GetPercent(int value)
        {
            if (_TotalCnt == 0)
                return 0f;
            return ((float) value)/((float) _TotalCnt);
        }

        public override void UpdateViewModel()
        {
            Init();
            UpdateIsoText();
        }
    }
}
