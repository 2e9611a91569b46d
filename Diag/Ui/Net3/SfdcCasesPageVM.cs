/*
 * Lists the cases the user can attach the report to, for the upload wizard. LoadCases first lists
 * the file transfer cases held by Parent.MftCases. For an SFDC login it then reads the open cases
 * on a background worker, reports progress through LoadProgress, and AddCases appends them.
 * ChooseCase, reached by Next or a double-click, hands the selected case to the confirm-case page.
 * The other buttons switch to the case-by-number page, or load entitlements and then show the
 * entitlements page. Reset empties the list, the error and the progress.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Sfdc;
using Alvovio.Diag.SaaUpload;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Lists the user's open cases (and the file-transfer-only cases of an MFT login); the chosen
    /// case goes to the confirm-case page.
    /// </summary>
    public class SfdcCasesPageVM : SfdcSessionViewModel<SfdcCasesPage>
    {
        /// <summary>
        /// One case as the upload pages show and use it.
        /// </summary>
        public class CaseInfo
        {
            public CaseInfo()
            {
                // The constructors for a new case and for a file-transfer-only case chain here, so
                // both start as open.
                IsOpen = true;
            }

            public CaseInfo(SfdcCase sfdccase)
            {
                var kase = sfdccase.Case;
                Id = kase.Id;
                CaseNumberInfo = new CaseNumberInfo { CaseNumber = kase.CaseNumber };
                Subject = kase.Subject;
                Description = kase.Description;
                Status = kase.Status;
                Severity = kase.Severity__c;
                // A case with no account gets a null CompanyName.
                CompanyName = sfdccase.Account == null ? null : sfdccase.Account.Name;
                // Only a status of exactly "Closed" marks the case closed. Any other status, null
                // included, counts as open.
                IsOpen = kase.Status != "Closed";
            }

            /// <summary>
            /// A case being created: shown from what was entered until the service returns it.
            /// </summary>
            public CaseInfo(Alvovio.Diag.Framework.Sfdc.CaseCreate case_to_create)
                : this()
            {
                // The number is an empty string because the service has not assigned one yet.
                CaseNumberInfo = new CaseNumberInfo { CaseNumber = "" };
                Subject = case_to_create.Subject__c;
                Description = case_to_create.Description__c;
                Severity = case_to_create.Severity__c;
            }

            /// <summary>
            /// A case known only to the file transfer server (MFT login).
            /// </summary>
            public CaseInfo(CaseNumberInfo caseNumberInfo)
                : this()
            {
                CaseNumberInfo = caseNumberInfo;
                // Only the number is known, so every other text field stays null.
                IsSFTPOnly = true;
            }

            public string Id { get; set; }
            public CaseNumberInfo CaseNumberInfo { get; set; }
            public string Subject { get; set; }
            public string Description { get; set; }
            public string Status { get; set; }
            public string Severity { get; set; }
            public string CompanyName { get; set; }
            public string Product { get; set; }
            public string ProductVer { get; set; }
            public string PlatformName { get; set; }
            public bool IsOpen { get; set; }
            public bool IsSFTPOnly { get; set; }
            public string Comment { get; set; }
        }

        private string _ErrorText;
        private int _LoadProgress;

        public SfdcCasesPageVM(SfdcCasesPage view)
            : base(view)
        {
            // The create-case button starts loading entitlements before it switches pages, so that
            // page can fill in while it is shown.
            _Buttons = new ButtonItem[]
            {
                new ButtonItem { Label = "SfdcOtherCaseNumber_LT", Command = new RelayCommand(o => Parent.CurrentPage = SfdcUploadVM.Page.CaseByNumber) },
                new ButtonItem { Label = "SfdcCreateNewCase_LT", Command = new RelayCommand(o => { Parent.View.EntitlementsPage.ViewModel.LoadEntitlements(); Parent.CurrentPage = SfdcUploadVM.Page.Entitlements; }) },
                new ButtonItem { Label = "Next_LT", Command = new RelayCommand(o => ChooseCase()) },
            };
        }

        public override SfdcUploadVM.Page PageId
        {
            get { return SfdcUploadVM.Page.Cases; }
        }

        public ObservableCollection<CaseInfo> Cases { get; } = new ObservableCollection<CaseInfo>();

        public CaseInfo SelectedCase { get; set; }

        public string ErrorText
        {
            get { return _ErrorText; }
            set { _ErrorText = value; OnPropertyChanged("ErrorText"); }
        }

        public int LoadProgress
        {
            get { return _LoadProgress; }
            set { _LoadProgress = value; OnPropertyChanged("LoadProgress"); }
        }

        /// <summary>
        /// Reads the open cases of the session in the background; the MFT cases are listed first.
        /// </summary>
        internal void LoadCases()
        {
            // Clearing first keeps repeated loads from adding the same cases twice. File transfer
            // cases always come before the service's cases.
            Cases.Clear();
            if (Parent.MftCases != null)
            {
                foreach (var mft in Parent.MftCases)
                    Cases.Add(new CaseInfo(mft));
            }
            // For a login that is not SFDC, the list holds only the file transfer cases and
            // LoadProgress is left unchanged.
            if (!Parent.LoginType.IsSFDC())
                return;
            _Worker = new SfdcBackgroundWorker(Parent.SfdcSession)
                        .Do<SfdcBackgroundWorker, object>(bw => bw.SfdcSession.GetOpenCases(bw), AddCases, e => LoadProgress = e.ProgressPercentage);
        }

        private void AddCases(RunWorkerCompletedEventArgs e)
        {
            // A cancelled or failed load keeps just the file transfer cases, and this method sets
            // no error text.
            if (e.Cancelled || e.Error != null)
                return;
            // The Key holds the cases and the Value holds a ping that is sent on. Either may be
            // null, and a null part is skipped.
            var result = (KeyValuePair<IEnumerable<SfdcCase>, SfdcApiResultPing>)e.Result;
            if (result.Value != null)
                result.Value.Send();
            if (result.Key != null)
            {
                foreach (var kase in result.Key)
                    Cases.Add(new CaseInfo(kase));
            }
        }

        /// <summary>
        /// Hands the selected case to the confirm-case page and shows it.
        /// </summary>
        internal void ChooseCase()
        {
            // SelectedCase may be null. The page changes only when SetCase accepts the case.
            if (Parent.View.ConfirmCasePage.ViewModel.SetCase(SelectedCase))
                Parent.CurrentPage = SfdcUploadVM.Page.ConfirmCase;
        }

        public override void Reset()
        {
            // The base reset runs first. The list, the error and the progress then go back to
            // their starting values.
            base.Reset();
            Cases.Clear();
            ErrorText = null;
            LoadProgress = 0;
        }
    }
}
