using Alvovio.Diag.Framework;
using Alvovio.Diag.Smr;
using StatusType = Alvovio.Diag.Tables.SdRptTbl.StatusType;

namespace Alvovio.Diag.Ui.Net3.HomeWidgets
{
    /// <summary>
    /// A home widget: a title over up to four result lines (Item1 to Item4), filled by Update.
    /// </summary>
    public abstract class ScanResultsVM : NotifyPropertyChanged
    {
        private readonly ScanResult[] _Items = new ScanResult[4];
        private int _Count;
        private string _Title;
        private double _TitleFontSize = 12;

        protected ScanResultsVM(ScanResults view)
        {
            View = view;
        }

        public ScanResults View { get; private set; }

        public string Title
        {
            get { return _Title; }
            set { _Title = value; OnPropertyChanged("Title"); }
        }

        public double TitleFontSize
        {
            get { return _TitleFontSize; }
            set { _TitleFontSize = value; OnPropertyChanged("TitleFontSize"); }
        }

        public ScanResult Item1 { get { return _Items[0]; } }
        public ScanResult Item2 { get { return _Items[1]; } }
        public ScanResult Item3 { get { return _Items[2]; } }
        public ScanResult Item4 { get { return _Items[3]; } }

        public abstract void Update();

        /// <summary>
        /// Lines past the fourth are not shown.
        /// </summary>
        protected void Add(ScanResult item)
        {
            if (_Count < _Items.Length)
            {
                _Items[_Count] = item;
                ++_Count;
                OnPropertyChanged("Item" + _Count);
            }
        }

        protected void Clear()
        {
            for (int i = 0; i < _Items.Length; ++i)
            {
                _Items[i] = null;
                OnPropertyChanged("Item" + (i + 1));
            }
            _Count = 0;
        }

        /// <summary>
        /// The bad and investigate counts of a scan, or the all-clear line, each leading to page.
        /// </summary>
        protected void AddCounts(int countBad, int countInvestigate, string page)
        {
            if (countBad > 0)
                Add(new ScanResult { Status = StatusType.Error, Text = LtString.Format(countBad > 1 ? "BadFiles_LT" : "BadFile_LT", countBad), Command = new RelayCommand(o => AppUi3.Current.Navigate(page, StatusType.Error.ToString())) });
            if (countInvestigate > 0)
                Add(new ScanResult { Status = StatusType.Warning, Text = LtString.Format(countInvestigate > 1 ? "InvestigateFiles_LT" : "InvestigateFile_LT", countInvestigate), Command = new RelayCommand(o => AppUi3.Current.Navigate(page, StatusType.Warning.ToString())) });
            if (countBad + countInvestigate == 0)
                Add(new ScanResult { Status = StatusType.Okay, Text = "NoSuspiciousFiles_LT", Command = new RelayCommand(o => AppUi3.Current.Navigate(page, StatusType.Okay.ToString())) });
        }
    }

    /// <summary>
    /// Home widget lines for the completed threat scan; each line leads to the threat page.
    /// </summary>
    public class ThreatScanResultsVM : ScanResultsVM
    {
        public ThreatScanResultsVM(ScanResults view) : base(view)
        {
        }

        public override void Update()
        {
            Clear();
            if (ThreatScanSettings.Current.ScanLPCompleted)
            {
                LpaStatus status = new LpaStatus();
                AddCounts(status.CountBad, status.CountInvestigate, ThreatAnalysisPage.Name);
            }
        }
    }

    /// <summary>
    /// Home widget lines for the Power Eraser scan, when its report was saved.
    /// </summary>
    public class SpeScanResultsVM : ScanResultsVM
    {
        public SpeScanResultsVM(ScanResults view) : base(view)
        {
        }

        public override void Update()
        {
            Clear();
            SpeStatus status = new SpeStatus();
            if (status.IsReportSaved)
                AddCounts(status.CountBad, status.CountInvestigate, SpePage.Name);
        }
    }
}
