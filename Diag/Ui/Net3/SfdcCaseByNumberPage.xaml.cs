/*
 * Finds a case by the number the user types. The control creates its view model and makes it the
 * DataContext of LayoutRoot, and ViewModel reads it back from there. Next starts a background
 * lookup of the number with SfdcSession.GetCase. OnCaseFound gives the result to the confirm-case
 * page, and that page's SetCase decides whether the wizard moves on. Back returns to the cases
 * page.
 */
using System.ComponentModel;
using System.Windows.Controls;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Finds a case by the number the user enters.
    /// </summary>
    public partial class SfdcCaseByNumberPage : UserControl
    {
        public SfdcCaseByNumberPage()
        {
            InitializeComponent();
            // The view model is tied to this control. ViewModel returns null if the DataContext is
            // later replaced by another type.
            LayoutRoot.DataContext = new SfdcCaseByNumberPageVM(this);
        }

        internal SfdcCaseByNumberPageVM ViewModel
        {
            get { return LayoutRoot.DataContext as SfdcCaseByNumberPageVM; }
        }
    }

    /// <summary>
    /// Looks the entered number up in the background (SfdcSession.GetCase) and, when the case is
    /// found and open, goes on to the confirm-case page.
    /// </summary>
    public class SfdcCaseByNumberPageVM : SfdcSessionViewModel<SfdcCaseByNumberPage>
    {
        private string _ErrorText;

        public SfdcCaseByNumberPageVM(SfdcCaseByNumberPage view)
            : base(view)
        {
            _Buttons = new ButtonItem[]
            {
                new ButtonItem { Label = "Back_LT", Command = new RelayCommand(o => Parent.CurrentPage = SfdcUploadVM.Page.Cases) },
                new ButtonItem { Label = "Next_LT", Command = new RelayCommand(o => FindCase()) },
            };
        }

        public override SfdcUploadVM.Page PageId
        {
            get { return SfdcUploadVM.Page.CaseByNumber; }
        }

        public string CaseNumber { get; set; }

        public string ErrorText
        {
            get { return _ErrorText; }
            set { _ErrorText = value; OnPropertyChanged("ErrorText"); }
        }

        private void FindCase()
        {
            var number = CaseNumber;
            // A blank or whitespace-only number does nothing: no lookup runs and the old error
            // text stays.
            if (string.IsNullOrWhiteSpace(number))
                return;
            // The error is cleared before the lookup starts, so only the outcome of this lookup
            // can set it again.
            ErrorText = null;
            _Worker = new SfdcBackgroundWorker(Parent.SfdcSession)
                        .Do<SfdcBackgroundWorker, object>(bw => bw.SfdcSession.GetCase(number), OnCaseFound);
        }

        private void OnCaseFound(RunWorkerCompletedEventArgs e)
        {
            // A cancelled lookup leaves the page and its error text as they are.
            if (e.Cancelled)
                return;
            // A failed lookup, or a result that is not an SfdcCase, passes null to SetCase. When
            // SetCase returns false, the page shows the cases page's current error text instead of
            // moving on.
            var kase = e.Error == null ? e.Result as SfdcCase : null;
            if (Parent.View.ConfirmCasePage.ViewModel.SetCase(kase))
                Parent.CurrentPage = SfdcUploadVM.Page.ConfirmCase;
            else
                ErrorText = Parent.View.CasesPage.ViewModel.ErrorText;
        }

        public override void Reset()
        {
            base.Reset();
            CaseNumber = null;
            ErrorText = null;
        }
    }
}
