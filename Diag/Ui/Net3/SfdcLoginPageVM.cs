/*
 * Drives the login page of the upload dialog, where the user picks an upload route (Salesforce
 * account, MFT, agent pick-up or save locally), signs in on background workers and is then sent to
 * the next page. On the first load it runs the endpoint picker once, sets which routes are visible
 * from the chosen endpoint, and preselects a default route. LoginCmd either sends SSO users to the
 * SSO page, which later calls LoginSSO, or starts the Salesforce and MFT logins in parallel. Each
 * completion handler clears its own in-progress flag, and the second one to complete calls
 * FinishLogin, unless the Salesforce run was cancelled. FinishLogin sets the parent's login type
 * and MFT cases before it moves to the ConfirmCase, Choice or Cases page, or it stays on the login
 * page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Alvovio.Diag.Framework;
using WinApi = Alvovio.Diag.Framework.WinApi;
using static Alvovio.Diag.Ui.ViewModel;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Ui.Net3.Controls;
using Alvovio.Diag.Ui.Net3.Dialogs.Sfdc.Pages;
using Alvovio.Diag.Ui.Net3.SfdcWidgets;
using Alvovio.Help;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.SaaUpload;
using Alvovio.Diag.Tables;

using Globals = Alvovio.Help.Globals;
namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    public class SfdcLoginPageVM : SfdcSessionViewModel<SfdcLoginPage>
    {
        /// <summary>
        /// Mode holds one of these values, and PageVisibility, SpinnerVisibility, IsLoggingIn and
        /// IsLoggedOut are derived from it; Progress is set when a login starts, and LoginPage is
        /// restored when the login ends or is cancelled.
        /// </summary>
        private enum UiMode
        {
            // The login page itself.
            LoginPage,
            // Waiting for login to complete.
            Progress,
        }

        private bool _IsMftVisible;
        private bool _IsAgentPickupVisible;
        private bool _IsSfdcSelected;
        private bool _IsMftSelected;
        private bool _IsAgentPickupSelected;
        private bool _IsSaveLocallySelected;
        private string _CaseNumber;
        private bool _IsSSO;
        /// <summary>
        /// Only written through LoginErrorCode, which also turns the code into the LoginError text.
        /// </summary>
        private SfdcSession.AuthError _LoginErrorCode;
        private string _LoginError;
        private string _MftLoginError;
        private string _ProgressText;
        private UiMode _Mode;
        /// <summary>
        /// Makes sure the endpoint picker runs only on the first OnLoaded, not on every later load.
        /// </summary>
        private bool _HasUrlEndpointBeenSet;
        /// <summary>
        /// Filled by LoginSSO before it starts the worker, and read on that worker thread by
        /// Authenticate.
        /// </summary>
        private SfdcSSOPageVM.SSOResult _SSOCredentials;

        /// <summary>
        /// Together with _SfdcLoginInProgress, this decides which completion handler calls
        /// FinishLogin.
        /// </summary>
        private bool _MftLoginInProgress;
        /// <summary>
        /// Null means the MFT lookup failed, was cancelled or has not run; an empty list means it
        /// ran but returned no cases.
        /// </summary>
        private List<CaseNumberInfo> _MftCases;
        /// <summary>
        /// Set on the worker by LookupEnteredCase after a successful authentication, and read by
        /// GoToEnteredCase.
        /// </summary>
        private SfdcCase _EnteredCase;
        private bool _HasEnteredCase;

        public override SfdcUploadVM.Page PageId => SfdcUploadVM.Page.Login;

        /// <summary>
        /// Prefills the case number from the parent's customer info; any exception, such as a
        /// missing Parent or CustomerInfo, is swallowed and leaves CaseNumber unchanged.
        /// </summary>
        private void View_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                CaseNumber = this.Parent.CustomerInfo.Case;
            }
            catch
            { }

            // Only for the ChalLenGermAnalyst brand, and only when no case number came from the
            // customer info, the "CaseNumber" file variable in the user database is used instead;
            // a failed read leaves the value empty.
            if (Help.UI.UiProperties.Current.UiProductDisplayMode == ProductBrand.ChalLenGermAnalyst && string.IsNullOrEmpty(CaseNumber))
            {
                using (Db sdb = Globals.UserSdb.Current.OpenDb())
                {
                    try
                    {
                        CaseNumber = SdVar.Get<string>(sdb, "CaseNumber", SdVarTbl.VarType.File);
                    }
                    catch (Exception)
                    { }
                }
            }
        }

        /// <summary>
        /// Hooks DataContextChanged so the case number is filled once the page is bound, and builds
        /// the page's single upload button.
        /// </summary>
        public SfdcLoginPageVM(SfdcLoginPage view)
            : base(view)
        {
            try
            {
                View.DataContextChanged += View_DataContextChanged;
            }
            catch
            { }

            var b = new ButtonItem
            {
                Label = "Upload_LT",
                Command = UploadFtpCmd,
            };
            if (View != null)
            {
                // The button becomes the default and is enabled only while the view's UploadToFTP
                // control is checked; clicking it runs UploadFtpCmd.
                BindingOperations.SetBinding(b, ButtonItem.DefaultProperty, new Binding("IsChecked") { Source = View.UploadToFTP });
                BindingOperations.SetBinding(b, ButtonItem.EnabledProperty, new Binding("IsChecked") { Source = View.UploadToFTP });
                // Visible while the agent pick-up route is shown.
                BindingOperations.SetBinding(b, ButtonItem.VisibleProperty, new Binding("IsAgentPickupVisible") { Source = this });
            }
            _Buttons = new[] { b };
        }

        #region MFT & login type

        /// <summary>
        /// Salesforce starts out visible and the other routes start hidden; OnLoaded overwrites all
        /// three from the endpoint.
        /// </summary>
        private bool _IsSfdcVisible = true;
        public bool IsSfdcVisible
        {
            get { return _IsSfdcVisible; }
            set { _IsSfdcVisible = value; this.OnPropertyChanged("IsSfdcVisible"); }
        }

        public bool IsMftVisible
        {
            get { return _IsMftVisible; }
            set { _IsMftVisible = value; this.OnPropertyChanged("IsMftVisible"); }
        }

        public bool IsAgentPickupVisible
        {
            get { return _IsAgentPickupVisible; }
            set { _IsAgentPickupVisible = value; OnPropertyChanged("IsAgentPickupVisible"); }
        }

        /// <summary>
        /// The save-locally route is offered only after some caller has assigned SaveLocallyCmd;
        /// DependsOn raises this property again whenever that command changes.
        /// </summary>
        [DependsOn("SaveLocallyCmd")]
        public bool IsSaveLocallyVisible => SaveLocallyCmd != null;

        /// <summary>
        /// The IsOnly properties work through IsOnlySaveLocallyVisible: with every route hidden it
        /// is true, which makes IsOnlySfdcVisible false; with only Salesforce visible it is false,
        /// which makes IsOnlySfdcVisible true.
        /// </summary>
        [DependsOn("IsMftVisible", "IsAgentPickupVisible", "IsOnlySaveLocallyVisible")]
        public bool IsOnlySfdcVisible => !IsMftVisible && !IsAgentPickupVisible && !IsOnlySaveLocallyVisible;

        [DependsOn("IsSfdcVisible", "IsAgentPickupVisible", "IsOnlySaveLocallyVisible")]
        public bool IsOnlyMftVisible => !IsSfdcVisible && !IsAgentPickupVisible && !IsOnlySaveLocallyVisible;

        [DependsOn("IsSfdcVisible", "IsMftVisible", "IsOnlySaveLocallyVisible")]
        public bool IsOnlyAgentPickupVisible => !IsSfdcVisible && !IsMftVisible && !IsOnlySaveLocallyVisible;

        [DependsOn("IsSfdcVisible", "IsMftVisible", "IsAgentPickupVisible")]
        public bool IsOnlySaveLocallyVisible => !IsSfdcVisible && !IsMftVisible && !IsAgentPickupVisible;

        /// <summary>
        /// The four Selected setters act as a radio group: setting one to true first clears the
        /// other three, while setting one to false leaves the others alone, so all four can be
        /// false. The equality check ends the recursion, because clearing a flag that is already
        /// false returns at once.
        /// </summary>
        public bool IsSfdcSelected
        {
            get { return _IsSfdcSelected; }
            set
            {
                if (_IsSfdcSelected != value)
                {
                    if (value)
                    {
                        IsMftSelected = false;
                        IsAgentPickupSelected = false;
                        IsSaveLocallySelected = false;
                    }
                    _IsSfdcSelected = value;
                    OnPropertyChanged("IsSfdcSelected");
                }
            }
        }

        /// <summary>
        /// Same radio-group rule as IsSfdcSelected.
        /// </summary>
        public bool IsMftSelected
        {
            get { return _IsMftSelected; }
            set
            {
                if (_IsMftSelected != value)
                {
                    if (value)
                    {
                        IsSfdcSelected = false;
                        IsAgentPickupSelected = false;
                        IsSaveLocallySelected = false;
                    }
                    _IsMftSelected = value;
                    OnPropertyChanged("IsMftSelected");
                }
            }
        }

        /// <summary>
        /// Same radio-group rule as IsSfdcSelected.
        /// </summary>
        public bool IsAgentPickupSelected
        {
            get { return _IsAgentPickupSelected; }
            set
            {
                if (_IsAgentPickupSelected != value)
                {
                    if (value)
                    {
                        IsSfdcSelected = false;
                        IsMftSelected = false;
                        IsSaveLocallySelected = false;
                    }
                    _IsAgentPickupSelected = value;
                    OnPropertyChanged("IsAgentPickupSelected");
                }
            }
        }

        /// <summary>
        /// Same radio-group rule as IsSfdcSelected.
        /// </summary>
        public bool IsSaveLocallySelected
        {
            get { return _IsSaveLocallySelected; }
            set
            {
                if (_IsSaveLocallySelected != value)
                {
                    if (value)
                    {
                        IsSfdcSelected = false;
                        IsMftSelected = false;
                        IsAgentPickupSelected = false;
                    }
                    _IsSaveLocallySelected = value;
                    OnPropertyChanged("IsSaveLocallySelected");
                }
            }
        }
        #endregion

        #region Login UI

        /// <summary>
        /// Puts the protocol name into the localized warning, for example "SFTP" when the endpoint
        /// uses SFTP, and is raised again whenever UploadProtocol changes.
        /// </summary>
        [DependsOn("UploadProtocol")]
        public string PIIWarning => LtString.Format("SfdcPIIWarning_LT", UploadProtocol);

        /// <summary>
        /// Stays "FTP" until OnLoaded reads the endpoint.
        /// </summary>
        private string _UploadProtocol = "FTP";
        public string UploadProtocol
        {
            get { return _UploadProtocol; }
            set { _UploadProtocol = value; OnPropertyChanged("UploadProtocol"); }
        }

        public string CaseNumber
        {
            get { return _CaseNumber; }
            set { _CaseNumber = value; OnPropertyChanged("CaseNumber"); }
        }

        public bool IsSSO
        {
            get { return _IsSSO; }
            set { _IsSSO = value; OnPropertyChanged("IsSSO"); }
        }

        /// <summary>
        /// The setter raises no change for itself; it maps the code to message text through
        /// MessageForAuthError, and that setter raises the change. Passed or MftVisible give null,
        /// which clears any message shown.
        /// </summary>
        public SfdcSession.AuthError LoginErrorCode
        {
            get
            {
                return _LoginErrorCode;
            }
            set
            {
                _LoginErrorCode = value;
                LoginError = MessageForAuthError(value);
            }
        }

        public string LoginError
        {
            get
            {
                return _LoginError;
            }
            set
            {
                _LoginError = value;
                OnPropertyChanged("LoginError");
            }
        }

        public string MftLoginError
        {
            get { return _MftLoginError; }
            set { _MftLoginError = value; OnPropertyChanged("MftLoginError"); }
        }

        public string ProgressText
        {
            get { return _ProgressText; }
            set { _ProgressText = value; OnPropertyChanged("ProgressText"); }
        }

        /// <summary>
        /// Hidden rather than Collapsed, so the page keeps its layout space while the spinner is
        /// shown.
        /// </summary>
        [DependsOn("Mode")]
        public Visibility PageVisibility => _Mode == UiMode.LoginPage ? Visibility.Visible : Visibility.Hidden;

        [DependsOn("Mode")]
        public Visibility SpinnerVisibility => _Mode == UiMode.Progress ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// Private, but it still raises "Mode" so that the DependsOn properties refresh.
        /// </summary>
        private UiMode Mode
        {
            get { return _Mode; }
            set { _Mode = value; OnPropertyChanged("Mode"); }
        }
        [DependsOn("Mode")]
        public bool IsLoggingIn => _Mode == UiMode.Progress;

        [DependsOn("Mode")]
        public bool IsLoggedOut => _Mode == UiMode.LoginPage;

        /// <summary>
        /// Returns a resource key chosen by IsSSO, not display text.
        /// </summary>
        [DependsOn("IsSSO")]
        public string LoginStr => IsSSO ? "OpenOrUpdateASupportCase_LT" : "SfdcLoginSymAccountOrMFT_LT";

        /// <summary>
        /// True when either the Salesforce message or the MFT message is non-empty;
        /// ProcessLoginResultSfdc checks it before forcing the Other error.
        /// </summary>
        private bool IsLoginError => !String.IsNullOrEmpty(LoginError) || !String.IsNullOrEmpty(MftLoginError);

        /// <summary>
        /// Filled by ExtractLoginCredentials on the UI thread, then read on worker threads by
        /// Authenticate and DoMftLogin.
        /// </summary>
        internal string Username { get; set; }

        internal WinApi.SdSecureString Password { get; set; }
        #endregion

        /// <summary>
        /// If the endpoint picker returns null on the first load, the whole window is closed and
        /// nothing else is set up. Every later load skips the picker and only refreshes the route
        /// visibility from the current endpoint.
        /// </summary>
        protected override void OnLoaded()
        {
            if (!_HasUrlEndpointBeenSet)
            {
                _HasUrlEndpointBeenSet = true;

                if (UrlEndpoint.SetUrlEndpoint(new SfdcPickUrlsVM(), true, Help.UI.UiProperties.Current.UiProductDisplayMode == ProductBrand.ChalLenGermAnalyst) == null)
                {
                    Parent.LogoutCloseWindow();
                    return;
                }
            }

            var endpoint = UrlEndpoint.GetUrlEndpoint();

            IsSSO = endpoint.IsSSO;
            IsSfdcVisible = endpoint.IsSfdcAvailable;
            // MFT is offered only when the endpoint supports MFT and also uses SSO.
            IsMftVisible = endpoint.IsMFT && IsSSO;
            IsAgentPickupVisible = endpoint.IsAgentPickUpAvailable;

            UploadProtocol = endpoint.IsSFTP ? "SFTP" : "FTP";

            SetDefaultOption();
        }

        /// <summary>
        /// Set the default login option:
        /// 1. SFDC if available
        /// 2. MFT if available
        /// 3. AgentPickup if available
        /// </summary>
        private void SetDefaultOption()
        {
            // Salesforce also needs its widget to be enabled; when no route is visible, the
            // selections are left as they are.
            if (IsSfdcVisible && View.SfdcWidget.IsEnabled)
            {
                IsSfdcSelected = true;
            }
            else if (IsMftVisible)
            {
                IsMftSelected = true;
            }
            else if (IsAgentPickupVisible)
            {
                IsAgentPickupSelected = true;
            }
        }

        /// <summary>
        /// Anything other than ILoginCredentials, including null, clears both values, so
        /// credentials from an earlier attempt are not reused.
        /// </summary>
        private void ExtractLoginCredentials(object o)
        {
            if (o is ILoginCredentials login)
            {
                Username = login.Username;
                Password = login.Password;
                return;
            }

            Username = null;
            Password = null;
        }

        #region SFDC/MFT login
        /// <summary>
        /// A new command is built on each read. For SSO, the SSO page is reset and shown, and the
        /// login goes on later through LoginSSO. Otherwise the Salesforce and MFT logins run at the
        /// same time with the same credentials.
        /// </summary>
        public ICommand LoginCmd => new RelayCommand(o =>
        {
            if (IsSSO)
            {
                Parent.View.SSOPage.ViewModel.Reset(false);
                Parent.CurrentPage = SfdcUploadVM.Page.SSO;
            }
            else
            {
                ExtractLoginCredentials(o);
                Mode = UiMode.Progress;

                // Both flags are set before either worker starts, so neither completion handler
                // can call FinishLogin before the other route has reported.
                _SfdcLoginInProgress = true;
                _MftLoginInProgress = true;

                _Worker = new SfdcBackgroundWorker(Parent.SfdcSession).Do(DoLogin, ProcessLoginResultSfdc,
                        progress =>
                        {
                            // Shows the progress state, a resource key such as
                            // "SfdcProgressAuthenticating_LT"; a null state becomes an empty
                            // string.
                            ProgressText = (progress.UserState ?? "").ToString();
                        });

                SdBackgroundWorker.Do(DoMftLogin, ProcessLoginResultMft);
            }
        });

        /// <summary>
        /// Runs on the worker thread and returns a boxed AuthError that ProcessLoginResultSfdc
        /// unboxes. The result starts as Timeout, so an exception thrown before Authenticate
        /// assigns it is reported as Timeout. Cancellation is rethrown so that the worker completes
        /// as Cancelled.
        /// </summary>
        private object DoLogin(SfdcBackgroundWorker bw)
        {
            SfdcSession.AuthError result = SfdcSession.AuthError.Timeout;

            try
            {
                // A new SfdcSession is created everytime we try to login.
                var session = Parent.ResetSfdcSession();

                if (Authenticate(bw, session, out result))
                {
                    DebugLog.Current.Write(DebugLog.EntryType.Low, "OAuth succeeded");

                    bw.CheckForCancel();

                    // The entered case is looked up only after authentication has passed.
                    LookupEnteredCase(session);
                }
                else
                {
                    DebugLog.Current.Write(DebugLog.EntryType.Error, "OAuth failed with error: " + result);
                }

                bw.CheckForCancel();
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                DebugLog.Current.Write(DebugLog.EntryType.Error, "OAuth failed with exception: " + e.Message);
            }

            bw.CheckForCancel();

            return result;
        }

        /// <summary>
        /// Sends a telemetry ping that names the outcome, and returns true only for Passed; the
        /// error code itself goes out through the out parameter.
        /// </summary>
        private bool Authenticate(BackgroundWorker bw, SfdcSession session, out SfdcSession.AuthError error)
        {
            SfdcSession.AuthError result;

            if (IsSSO)
            {
                DebugLog.Current.Write(DebugLog.EntryType.Low, "Authenticating using JWT token");

                bw.ReportProgress(0, "SfdcProgressLoggingIn_LT");

                // Uses the credentials that LoginSSO stored just before it started this worker.
                result = session.AuthenticateSSO(_SSOCredentials.uid, _SSOCredentials.email, _SSOCredentials.assertion, _SSOCredentials.jwt);
            }
            else
            {
                DebugLog.Current.Write(DebugLog.EntryType.Low, "Authenticating using username/password");

                bw.ReportProgress(0, "SfdcProgressAuthenticating_LT");

                // The callback checks for cancellation and reports the second progress step in the
                // middle of authentication.
                result = session.Authenticate(Username, Password, () =>
                {
                    bw.CheckForCancel();

                    bw.ReportProgress(0, "SfdcProgressLoggingIn_LT");
                });

                bw.CheckForCancel();
            }

            error = result;

            DebugLog.Current.Write(DebugLog.EntryType.Low, "Authentication result: " + result);

            UiActivityType loginResult;
            // Any code without its own case, such as NotSet or MftVisible, falls through to
            // default.
            switch (result)
            {
                case SfdcSession.AuthError.Passed:
                    loginResult = UiActivityType.LoginPass;
                    break;
                case SfdcSession.AuthError.NoPortalAccount:
                    loginResult = UiActivityType.LoginNoPortalAccount;
                    break;
                case SfdcSession.AuthError.Timeout:
                    loginResult = UiActivityType.LoginTimedOut;
                    break;
                case SfdcSession.AuthError.BadCredentials:
                    loginResult = UiActivityType.LoginBadCredentials;
                    break;
                case SfdcSession.AuthError.Other:
                    loginResult = UiActivityType.LoginFail;
                    break;
                default:
                    loginResult = UiActivityType.LoginFailSuccessfully;
                    break;
            }
            SelsarexTelemetry.SendUiPing(loginResult.ToString());

            return result == SfdcSession.AuthError.Passed;
        }

        /// <summary>
        /// Has three states: true while the login runs, false when it has finished or was never
        /// started, and null after a cancel. Null stops ProcessLoginResultMft from calling
        /// FinishLogin.
        /// </summary>
        private bool? _SfdcLoginInProgress = false;
        /// <summary>
        /// On cancel, this returns to the login page and clears both messages, since Passed maps to
        /// a null message. When the worker failed, reading e.Result throws, so NotSet is recorded.
        /// If no message is set yet but the session is not authenticated, the code is forced to
        /// Other, which gives "SfdcErrorAuthFailed_LT".
        /// </summary>
        private void ProcessLoginResultSfdc(RunWorkerCompletedEventArgs e)
        {
            _SfdcLoginInProgress = false;
            if (e.Cancelled)
            {
                _SfdcLoginInProgress = null;
                Mode = UiMode.LoginPage;
                LoginErrorCode = SfdcSession.AuthError.Passed;
                MftLoginError = null;
                return;
            }

            try
            {
                LoginErrorCode = (SfdcSession.AuthError)e.Result;
            }
            catch
            {
                LoginErrorCode = SfdcSession.AuthError.NotSet;
            }

            var session = Parent.SfdcSession;
            if (!IsLoginError && (session == null || !session.IsAuthenticated))
            {
                LoginErrorCode = SfdcSession.AuthError.Other;
            }

            // FinishLogin runs here only when the MFT lookup has already completed or was never
            // started.
            if (!_MftLoginInProgress)
            {
                FinishLogin();
            }
        }

        /// <summary>
        /// Called with the result of the SSO page. Only the Salesforce login runs, so MFT is marked
        /// done and this completion handler finishes the login. Clearing the list leaves it empty
        /// rather than null, and FinishLogin treats an empty list as having no MFT cases.
        /// </summary>
        internal void LoginSSO(SfdcSSOPageVM.SSOResult result)
        {
            Mode = UiMode.Progress;
            _SfdcLoginInProgress = true;
            _MftLoginInProgress = false;

            _SSOCredentials = result;
            _MftCases?.Clear();

            _Worker = new SfdcBackgroundWorker(Parent.SfdcSession).Do(DoLogin, ProcessLoginResultSfdc,
                progress =>
                {
                    ProgressText = (progress.UserState ?? "").ToString();
                });
        }
        #endregion

        #region MFT Login
        /// <summary>
        /// Runs the MFT lookup on its own; with the Salesforce flag false, the MFT completion
        /// handler calls FinishLogin.
        /// </summary>
        public ICommand MftLoginCmd => new RelayCommand(o =>
        {
            ExtractLoginCredentials(o);
            Mode = UiMode.Progress;

            _SfdcLoginInProgress = false;
            _MftLoginInProgress = true;

            SdBackgroundWorker.Do(DoMftLogin, ProcessLoginResultMft);
        });

        /// <summary>
        /// Returns the list of MFT cases for the credentials; an exception ends up in e.Error for
        /// ProcessLoginResultMft.
        /// </summary>
        private object DoMftLogin(BackgroundWorker bw)
        {
            return new SupportFtpUploader(bw).GetMftCaseNumbers(Username, Password);
        }

        /// <summary>
        /// A cancelled or failed call clears _MftCases, so no list from an earlier run is kept.
        /// </summary>
        private void ProcessLoginResultMft(RunWorkerCompletedEventArgs e)
        {
            _MftLoginInProgress = false;
            if (!e.Cancelled && e.Error == null)
            {
                _MftCases = e.Result as List<CaseNumberInfo>;
            }
            else
            {
                _MftCases = null;
            }

            // Messages are shown only when MFT is the selected route. MftVisible blanks the
            // Salesforce message, and any failure leaves _MftCases null, so the bad-credentials
            // key is the text that remains.
            if (IsMftSelected)
            {
                LoginErrorCode = SfdcSession.AuthError.MftVisible;
                if (e.Error != null)
                {
                    MftLoginError = e.Error.Message;
                }
                if (_MftCases == null)
                {
                    MftLoginError = "SfdcErrorAuthBadCredentialsOrNoEvidenceRequests_LT";
                }
            }

            if (_SfdcLoginInProgress == false)
            {
                // SFDC process finish already.
                FinishLogin();
            }
        }
        #endregion

        #region Upload to FTP
        /// <summary>
        /// Uploads only after the view has accepted the typed case number.
        /// </summary>
        public ICommand UploadFtpCmd => new RelayCommand(o =>
        {
            if (View.UploadToFTP.ValidateCaseNumber())
            {
                UploadFtp();
            }
        });

        /// <summary>
        /// Builds a case with the Ftp source from the typed number, hands it to the upload page and
        /// starts the upload there, then switches to that page and resets the spinner.
        /// </summary>
        private void UploadFtp()
        {
            var cas = new SfdcCasesPageVM.CaseInfo()
            {
                CaseNumberInfo = new CaseNumberInfo(CaseNumberInfo.SourceType.Ftp, CaseNumber)
            };

            Parent.View.UploadPage.ViewModel.Case = cas;
            Parent.View.UploadPage.ViewModel.UploadFtp();

            Parent.CurrentPage = SfdcUploadVM.Page.Upload;
            Mode = UiMode.LoginPage;

            SelsarexTelemetry.SendUiPing(UiActivityType.UploadDirect.ToString());
        }
        #endregion

        /// <summary>
        /// For example, with BadCredentials and two MFT cases: there is no entitlement, no other
        /// failure and an MFT case list, so LoginType is MFT, no question is asked and the Cases
        /// page opens. With Timeout instead and Salesforce selected, otherLoginFailure is true, so
        /// the user is asked first; answering No clears the cases and keeps the login page.
        /// </summary>
        private void FinishLogin()
        {
            bool haveEntitlement = this.LoginErrorCode == SfdcSession.AuthError.Passed;
            bool otherLoginFailure = !(this.LoginErrorCode == SfdcSession.AuthError.BadCredentials || haveEntitlement);

            bool haveMFTCase = this._MftCases != null;
            bool noEntitlements = haveMFTCase && this._MftCases.Count == 0;
            bool hasMFTCaseArr = haveMFTCase && !noEntitlements;

            /* Must copy the cases *before* we launch the pages below, because those pages will
             * retrieve cases from here to populate themselves.
             */
            this.Parent.LoginType = SfdcUploadVM.SessionType.None;
            // Both flags can be set at once, giving an account plus MFT login.
            if (haveEntitlement)
            {
                this.Parent.LoginType |= SfdcUploadVM.SessionType.SymAccount;
            }
            if (hasMFTCaseArr)
            {
                this.Parent.LoginType |= SfdcUploadVM.SessionType.MFT;
            }
            if (IsSfdcSelected && hasMFTCaseArr && otherLoginFailure && !AskContinueToMFT())
            {
                hasMFTCaseArr = false;
                _MftCases = null;
            }

            // if we could not get any valid cases at all, then stay on the login page
            if (!haveEntitlement && !hasMFTCaseArr)
            {
                Mode = UiMode.LoginPage;
                return;
            }

            // Parent.MftCases is always replaced, with an empty set when there are no usable
            // cases.
            if (hasMFTCaseArr)
                this.Parent.MftCases = new Set<CaseNumberInfo>(_MftCases);
            else
                this.Parent.MftCases = new Set<CaseNumberInfo>();

            // A confirmed entered case takes priority over the Choice and Cases pages.
            if (!GoToEnteredCase())
            {
                /* Populate the cases page as soon as possible. We want to populate it (synchronously) before launching
                 * the Cases page for two reasons:
                 * 
                 *      1. so that when we transition to the page, we don't immediately start a file transfer due to selecting a new case
                 *          this can suddenly transition to the upload page, which is disorienting and bad
                 *         
                 *      2. so that we don't do redundant work - the cases page populates itself when it is launched
                 */
                Parent.View.CasesPage.ViewModel.LoadCases();

                /* If logged into Alvovio, go to Contextual Support Choice
                 * else go to cases */
                if (haveEntitlement)
                {
                    Parent.CurrentPage = SfdcUploadVM.Page.Choice;
                }
                else
                {
                    Parent.CurrentPage = SfdcUploadVM.Page.Cases;
                }

                Mode = UiMode.LoginPage;
            }
        }

        /// <summary>
        /// Only an explicit "Yes_LT" answer returns true; any other result counts as No. The
        /// question includes the current LoginError text.
        /// </summary>
        private bool AskContinueToMFT()
        {
            var result = LtMessageBox.Show(LtString.Format("AskContinueToMft_LT", LoginError),
                Help.UiNames.ThisApp, "Yes_LT", "No_LT");
            if (result == "Yes_LT")
                return true;
            return false;
        }

        /// <summary>
        /// Succeeds only when a case was looked up and the ConfirmCase page accepts it; otherwise
        /// FinishLogin goes on to the Choice or Cases page.
        /// </summary>
        private bool GoToEnteredCase()
        {
            if (_HasEnteredCase)
            {
                if (Parent.View.ConfirmCasePage.ViewModel.SetCase(_EnteredCase))
                {
                    Parent.CurrentPage = SfdcUploadVM.Page.ConfirmCase;
                    Mode = UiMode.LoginPage;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs on the worker thread. _HasEnteredCase is only ever set to true in this class; with
        /// no case number, only _EnteredCase is reset.
        /// </summary>
        private void LookupEnteredCase(SfdcSession session)
        {
            var caseInfo = Parent.CustomerInfo;
            if (caseInfo != null && !string.IsNullOrEmpty(caseInfo.Case))
            {
                _EnteredCase = session.GetCase(caseInfo.Case);
                _HasEnteredCase = true;
            }
            else
            {
                _EnteredCase = null;
            }
        }
        private ICommand _SaveLocallyCmd;
        /// <summary>
        /// Assigned from outside this class; while it is null, IsSaveLocallyVisible is false.
        /// </summary>
        public ICommand SaveLocallyCmd
        {
            get { return _SaveLocallyCmd; }
            set
            {
                _SaveLocallyCmd = value;
                OnPropertyChanged("SaveLocallyCmd");
            }
        }

        /// <summary>
        /// Returns a resource key, or null for Passed and MftVisible; NotSet, Other and any other
        /// unlisted code get the generic failure key.
        /// </summary>
        internal string MessageForAuthError(SfdcSession.AuthError result)
        {
            switch (result)
            {
                // Okay case.
                case SfdcSession.AuthError.Passed:
                case SfdcSession.AuthError.MftVisible:
                    return null;
                case SfdcSession.AuthError.BadCredentials:
                    return "SfdcErrorAuthBadCredentials_LT";
                case SfdcSession.AuthError.NoPortalAccount:
                    return "SfdcErrorAuthNotAPortalUser_LT";
                case SfdcSession.AuthError.Timeout:
                    return "SfdcErrorAuthTimeout_LT";
                default:
                    return "SfdcErrorAuthFailed_LT";
            }
        }
    }
}
