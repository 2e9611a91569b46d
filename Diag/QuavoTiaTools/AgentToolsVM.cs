/*
 * View models for the agent tools page, the computer tune-up page, a case ID entry dialog and a
 * cleanup details window. The two pages bind themselves as DataContext of their views, subscribe
 * to static publishers and events in their constructors, and remove most of those subscriptions in
 * their finalizers. Both keep an SFDC connection status text up to date from
 * SFDC.ConnectionStatusChanged and from authenticate-session progress events. Every upload path
 * opens a CaseAuthorizationVM through ViewModelFactory with a parameter dictionary whose
 * "UploadType" entry picks what is sent. Work-performed items come both from stored tasks loaded
 * on a pool thread and from live events, and both go through the same UI-thread handler.
 */
using Alvovio.Diag.QuavoTiaTools.Ctu;
using Alvovio.Diag.QuavoTiaTools.Properties;
using Newtonsoft.Json;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.QuavoTiaTools;
using Alvovio.Diag.Products;
using Alvovio.Diag.Products.Events;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Help;
using Alvovio.Help.Globals;
using Alvovio.Help.UI;
using SymHelpShared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Alvovio.Diag.QuavoTiaTools.Ctu;
using Alvovio.Diag.Os;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// Navigation page that lists work-performed items, runs menu actions, and offers reboot and
    /// SFDC upload once their conditions are met.
    /// </summary>
    class AgentToolsVM : NavBarPage, WorkPerformedEventSubscriber,
        IAuthenticateSessionProgressChangedEventSubsriber, ISupportFtpUploadFinishedEventSubscriber,
        IApplicationShutdownRequestedEventSubscriber
    {

        public const string Name = "AgentTool_LT";

        private AgentTools _ui;
        private WorkPerformedDataManager workDataManager;
        private ObservableCollection<WorkPerformedItem> _lstWorkPerformed;
        private string _ToolTip;
        private bool _isRebootEnabled = false;
        private LtString _SFDCConnectionStatusText;

        #region Properties
        /// <summary>
        /// Comes from the shared AgentToolsMenu singleton, so every instance of this page shows the
        /// same menu items.
        /// </summary>
        public List<Alvovio.Help.CustomMenuItem> lstMenuItems
        {
            get
            {
                return AgentToolsMenu.getInstance.MenuItems;
            }
        }

        public ObservableCollection<WorkPerformedItem> ListWorkPerformed
        {
            get { return _lstWorkPerformed; }
            set { _lstWorkPerformed = value; }
        }

        public string ToolTip
        {
            get { return _ToolTip; }
            set
            {
                if (_ToolTip != value)
                {
                    _ToolTip = value;
                    OnPropertyChanged("ToolTip");
                }
            }
        }

        public LtString RebootButtonText { get; private set; }
        /// <summary>
        /// Starts false and only turns true when FixActionBase raises RebootNotification; nothing
        /// here sets it back to false.
        /// </summary>
        public bool IsRebootEnabled
        {
            get { return _isRebootEnabled; }
            set
            {
                if (_isRebootEnabled != value)
                {
                    _isRebootEnabled = value;
                    OnPropertyChanged("IsRebootEnabled");
                }
            }
        }

        /// <summary>
        /// Computed from the list count and has no change notification of its own, so
        /// OnWorkPerformedEvent raises "IsUploadEnabled" after each add.
        /// </summary>
        public bool IsUploadEnabled
        {
            get
            {
                return ListWorkPerformed.Count > 0;
            }
        }

        /// <summary>
        /// The string key is converted to an LtString on each read, as with the other key-valued
        /// text properties here.
        /// </summary>
        public LtString UploadButtonText
        {
            get { return "AgentTools_Upload_SFDC_LT"; }
        }

        public LtString SFDCConnectionStatusText
        {
            get
            {
                return _SFDCConnectionStatusText;
            }
            set
            {
                _SFDCConnectionStatusText = value;
                OnPropertyChanged("SFDCConnectionStatusText");
            }
        }

        #endregion //Properties
        /// <summary>
        /// Order matters: the collection is created before subscribing to work-performed events and
        /// before LoadWorkPerformed is queued, because OnWorkPerformedEvent enumerates
        /// _lstWorkPerformed and would fail on a null list.
        /// </summary>
        public AgentToolsVM()
            : base()
        {
            base.Name = AgentToolsVM.Name;

            this._ui = new AgentTools()
            {
                DataContext = this
            };
            base.PageContent = this._ui;

            this.ListWorkPerformed = new ObservableCollection<WorkPerformedItem>();
            WorkPerformedEventPublisher.Subscribe(this);

            FixActionBase.RebootNotification += new EventHandler(FixAction_RebootNotification);

            workDataManager = new WorkPerformedDataManager();
            RebootButtonText = "DynamicFixRebootButtonText_LT";

            // call api to load work performed here
            ThreadPool.QueueUserWorkItem((object state) => LoadWorkPerformed(), null);

            AuthenticateSessionEventPublisher.Subscribe(this);
            SupportFtpUploadEventPublisher.Subscribe(this);
            ApplicationShutdownRequestedEventPublisher.Subsribe(this);

            SFDC.ConnectionStatusChanged += SFDC_ConnectionStatusChanged;
            // Starting text that is shown until an SFDC status or authentication event replaces
            // it.
            SFDCConnectionStatusText = "AgentTools_Not_Connected_LT";
            AutomaticTasksManager.setCallUpdateDefinitionForLRTAllowed();
        }

        /// <summary>
        /// Marshals to the UI thread before touching the bound text. Only eComplete and
        /// eUploadingUnauthorized change it; any other status leaves the current text in place.
        /// </summary>
        private void SFDC_ConnectionStatusChanged(object sender, SFDCProgressEventArgs e)
        {
            UiProperties.Current.InvokeUiThread(new SdAction(() =>
            {

                if (e._Status == SFDCProgressEventArgs.Progress.eComplete)
                {
                    // The connected text is formatted with the current case number from
                    // SFDC.getCaseNumber.
                    SFDCConnectionStatusText = LtString.Format("AgentTools_Connected_LT", SFDC.getCaseNumber());
                }
                else if (e._Status == SFDCProgressEventArgs.Progress.eUploadingUnauthorized)
                {
                    SFDCConnectionStatusText = e.ErrorMessage;
                }

            }), false);
        }

        /// <summary>
        /// Only these four statuses copy the event message into the status text; any other status
        /// is ignored.
        /// </summary>
        public void OnAuthenticateSessionProgressChanged(object sender, AuthenticateSessionProgressEventArgs e)
        {
            switch (e._Status)
            {
                case AuthenticateSessionProgressEventArgs.Progress.eComplete:
                case AuthenticateSessionProgressEventArgs.Progress.eFailed:
                case AuthenticateSessionProgressEventArgs.Progress.eFailedWithNavigationToPortal:
                case AuthenticateSessionProgressEventArgs.Progress.eException:
                    SFDCConnectionStatusText = e.Message;
                    break;
            }
        }

        /// <summary>
        /// Handler for FixActionBase.RebootNotification; enables the reboot button bound to
        /// IsRebootEnabled.
        /// </summary>
        private void FixAction_RebootNotification(object sender, EventArgs e)
        {
            this.IsRebootEnabled = true;
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes this instance; it removes the
        /// subscriptions made in the constructor and disposes the data manager.
        /// </summary>
        ~AgentToolsVM()
        {
            AuthenticateSessionEventPublisher.UnSubscribe(this);

            // Removal works with a fresh delegate because delegates that wrap the same method on
            // the same target compare equal.
            FixActionBase.RebootNotification -= new EventHandler(FixAction_RebootNotification);
            WorkPerformedEventPublisher.UnSubscribe(this);
            SFDC.ConnectionStatusChanged -= SFDC_ConnectionStatusChanged;
            this.workDataManager.Dispose();
            SupportFtpUploadEventPublisher.Unsubscribe(this);
        }

        /// <summary>
        /// Each read builds a new RelayCommand around OnMenuItemClicked.
        /// </summary>
        public ICommand OnMenutItemCommand
        {
            get
            {
                return new RelayCommand(OnMenuItemClicked);
            }
        }
        /// <summary>
        /// Selecting an item only updates the tooltip, and only when its DescriptionID is
        /// non-empty; nothing is run here.
        /// </summary>
        public void OnMenuItemClicked(object item)
        {
            SelsarexCustomMenuItem menuItem = item as SelsarexCustomMenuItem;
            if (!string.IsNullOrEmpty(menuItem.DescriptionID))
            {
                SetToolTip(menuItem.DescriptionID);
            }
        }

        public ICommand OnMenuItemRunCommand
        {
            get
            {
                return new RelayCommand(OnMenuItemRunClicked);
            }
        }

        /// <summary>
        /// Runs the item's action through the AgentToolsMenu singleton when LTID is not null, after
        /// showing its description as the tooltip.
        /// </summary>
        public void OnMenuItemRunClicked(object item)
        {
            SelsarexCustomMenuItem menuItem = item as SelsarexCustomMenuItem;
            if (menuItem.LTID != null)
            {
                SetToolTip(menuItem.DescriptionID);
                AgentToolsMenu.getInstance.RunAction(menuItem.LTID);
            }
        }

        public ICommand RebootCommand
        {
            get
            {
                return new RelayCommand(ExecuteReboot);
            }
        }

        /// <summary>
        /// Marks a reboot of type AgentTools as enabled and then shuts the application down.
        /// </summary>
        public void ExecuteReboot(Object item)
        {
            AppUi.Current.EnableReboot(AppUi.RebootType.AgentTools, true);
            AppUi.Current.Shutdown();
        }

        public ICommand UploadWorkCommand
        {
            get
            {
                return new RelayCommand(UploadWorkToSFDC);
            }
        }

        /// <summary>
        /// Opens the case authorization dialog with UploadType WorkPerformed so the listed work is
        /// sent to the SFDC case.
        /// </summary>
        public void UploadWorkToSFDC(Object item)
        {
            var dicPrarms = new Dictionary<string, object>();
            dicPrarms["UploadType"] = SfdcUploadType.WorkPerformed;

            var view = ViewModelFactory.CreateViewModel<CaseAuthorizationVM>(dicPrarms);
            view.ShowDialog();
        }

        /// <summary>
        /// Goes through InvokeUiThread so callers on any thread can update the bound tooltip; the
        /// setter raises a change only when the text differs.
        /// </summary>
        public void SetToolTip(string descriptionID)
        {
            UiProperties.Current.InvokeUiThread(new SdAction(() =>
            {
                this.ToolTip = descriptionID;
            }), false);
        }

        /// <summary>
        /// Shared entry point for live events and for items replayed by LoadWorkPerformed; a null
        /// argument is ignored.
        /// </summary>
        public void OnWorkPerformedEvent(object sender, WorkPerformedEventArgs e)
        {
            if (e != null)
            {
                SdFactory.Return<IUiProperties>().InvokeUiThread(new SdAction(() =>
                {
                    // The new item starts expanded and every earlier item is collapsed first, so
                    // only the newest entry stays expanded.
                    var item = new WorkPerformedItem(e);
                    item.IsExpanded = true;
                    foreach (var i in _lstWorkPerformed)
                    {
                        i.IsExpanded = false;
                    }
                    this.ListWorkPerformed.Add(item);
                    // Raised by hand because the list reference does not change and
                    // IsUploadEnabled depends on the new count.
                    this.OnPropertyChanged("ListWorkPerformed");
                    this.OnPropertyChanged("IsUploadEnabled");
                }), false);
            }
        }

        /// <summary>
        /// Turns every stored task into a WorkPerformedEventArgs and passes it to
        /// OnWorkPerformedEvent as if it had just been reported.
        /// </summary>
        private void LoadWorkPerformed()
        {
            var tasks = WorkPerformedDataManager.LoadAllTasks();
            foreach (var task in tasks)
            {
                // Success is the default, so a status other than Completed, Error or Incomplete is
                // shown as a success.
                AutofixResult.Type type = AutofixResult.Type.Success;
                switch (task.Status)
                {
                    case TaskStatus.Completed:
                        type = AutofixResult.Type.Success;
                        break;
                    case TaskStatus.Error:
                        type = AutofixResult.Type.Error;
                        break;
                    case TaskStatus.Incomplete:
                        type = AutofixResult.Type.RequiresUserIntervention;
                        break;
                }
                var workLogArgs = new WorkPerformedEventArgs(task.Name, type);
                // The task's single output becomes a one-element outputs list.
                workLogArgs.Outputs = new List<LtString>{ task.Output};
                OnWorkPerformedEvent(this, workLogArgs);
            }
        }

        public void OnSupportFtpUploadFinished(object sender, SupportFtpUploadEventArgs e)
        {
            // Only in Selsarex display mode and only after a successful upload. The dialog gets the
            // uploaded file name so that file is the data sent to the case.
            if(UiProperties.Current.UiProductDisplayMode == ProductBrand.Selsarex && e.Status == UploadStatus.Success)
            {
                // The dialog is built inside InvokeUiThread so its window is created on the UI
                // thread, as WPF windows require.
                UiProperties.Current.InvokeUiThread(new SdAction(() =>
                {
                    var dicPrarms = new Dictionary<string, object>();
                    dicPrarms["UploadType"] = SfdcUploadType.Data;
                    dicPrarms["Data"] = e.FileName;

                    var view = ViewModelFactory.CreateViewModel<CaseAuthorizationVM>(dicPrarms);
                    view.ShowDialog();
                }), false);
            }
        }

        /// <summary>
        /// On shutdown request, shows on the UI thread up to two upload dialogs, the CTU report
        /// first and then work performed, each flagged UploadOnExit, and then shuts the application
        /// down.
        /// </summary>
        public void OnApplicationShutdownRequested(object sender, EventArgs e)
        {
            UiProperties.Current.InvokeUiThread(new SdAction(() =>
            {
                // A dialog is opened only for the data kinds SymHelpProperties reports as
                // available; with neither available the application shuts down at once.
                if (SymHelpProperties.Current.IsCtuDataAvailable)
                {
                    var dicParams = new Dictionary<string, object>();
                    dicParams["UploadType"] = SfdcUploadType.CtuReport;
                    dicParams["UploadOnExit"] = true;

                    var view = ViewModelFactory.CreateViewModel<CaseAuthorizationVM>(dicParams);
                   view.ShowDialog();
                }
                if (SymHelpProperties.Current.IsAgentDataAvailable)
                {
                    var dicParams = new Dictionary<string, object>();
                    dicParams["UploadType"] = SfdcUploadType.WorkPerformed;
                    dicParams["UploadOnExit"] = true;

                    var view = ViewModelFactory.CreateViewModel<CaseAuthorizationVM>(dicParams);
                    view.ShowDialog();
                }

                // Removing this page from the publisher before shutdown means a further shutdown
                // request no longer reaches this handler and cannot open the dialogs again.
                ApplicationShutdownRequestedEventPublisher.Unsubscribe(this);
                Application.Current.Shutdown();
            }), false);
        }
    }

    /// <summary>
    /// Dialog view model for entering a case ID; its result is carried by the view's DialogResult.
    /// </summary>
    [Localize]
    public class CaseIdVM : WindowViewModel<CaseID>, IWindowVMResult
    {

        private bool isValidCaseId;

        #region Properties
        /// <summary>
        /// Always Undefined; callers read the outcome from DialogResult set in Close.
        /// </summary>
        public FinalResultType FinalResult
        {
            get { return FinalResultType.Undefined; }
        }

        public LtString Title { get; set; }

        public LtString EntryPrompt { get; set; }

        public LtString CreateButtonText { get; set; }

        public LtString CancelButtonText { get; set; }

        public String CaseId { get; set;}

        /// <summary>
        /// Set from outside this class; it is one of the conditions for enabling the create button.
        /// </summary>
        public Boolean IsValidCaseId
        {
            get { return isValidCaseId; }
            set
            {
                isValidCaseId = value;
                OnPropertyChanged("IsValidCaseId");
            }
        }

        #endregion //Properties Region

        #region Public interface
        public CaseIdVM()
            : base()
        {
            InitializeUi();
        }

        #endregion

        #region Private interface

        /// <summary>
        /// Assigns localization keys to the bound texts; each string is converted to an LtString.
        /// </summary>
        private void InitializeUi()
        {
            Title = "CTU_CaseId_Title_LT";
            EntryPrompt = "CTU_CaseId_Prompt_LT";
            CreateButtonText = "CTU_CaseId_Confirm_LT";

            CancelButtonText = "LRT_BUTTON_CANCEL_LT";
        }

        #endregion

        #region Commands

        /// <summary>
        /// Create closes with true and is enabled only while IsCreateButtonEnable holds.
        /// </summary>
        public ICommand CreateButtonCommand
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    Close(true);
                },
                    (o) =>
                    {
                        return IsCreateButtonEnable();
                    }

                    );
            }
        }

        public ICommand CancelButtonCommand
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    Close(false);
                }
                    );
            }
        }

        /// <summary>
        /// DialogResult is set before the window closes so the caller of ShowDialog sees true for
        /// create and false for cancel.
        /// </summary>
        private void Close(Boolean result)
        {
            View.DialogResult = result;
            CloseWindow();
        }

        /// <summary>
        /// Requires a valid flag and a length of 7 to 20 characters: a 6-character ID is rejected,
        /// 7 and 20 are accepted, 21 is rejected.
        /// </summary>
        private Boolean IsCreateButtonEnable()
        {
            return IsValidCaseId && CaseId.Length > 6 && CaseId.Length < 21;
        }

        #endregion
    }

    /// <summary>
    /// Navigation page for computer tune-up with tabs, reboot, notes, report and report upload,
    /// plus an SFDC connection status line.
    /// </summary>
    class ComputerTuneUpVM : NavBarPage , IAuthenticateSessionProgressChangedEventSubsriber
    {
        public const string Name = "ComputerTuneUp_LT";

        private String CaseId { get; set; }
        #region properties

        public LtString CleanupTabName
        {
            get { return "CTU_Cleanup_Tab_Title_LT"; }
        }

        public LtString UninstallTabName
        {
            get { return "CTU_Uninstall_Tab_Title_LT"; }
        }

        public LtString StartupTabName
        {
            get { return "CTU_Startup_Tab_Title_LT"; }
        }

        public LtString DiskSpaceTabName
        {
            get { return "CTU_DiskSpace_Tab_Title_LT"; }
        }

        public LtString SystemRestoreTabName
        {
            get { return "CTU_SystemRestore_Tab_Title_LT"; }
        }

        /// <summary>
        /// Starts false and is set true only by CtuEventPublisher.EnableReboot.
        /// </summary>
        private Boolean _canReboot;

        public Boolean CanReboot
        {
            get { return _canReboot; }
            set
            {
                _canReboot = value;
                OnPropertyChanged("CanReboot");
            }
        }

        /// <summary>
        /// Starts from CtuDataInfo.HasReportData in the constructor and can later be set true by
        /// CtuEventPublisher.EnableReport.
        /// </summary>
        private Boolean _canReport;

        public Boolean CanReport
        {
            get { return _canReport; }
            set
            {
                _canReport = value;
                OnPropertyChanged("CanReport");
            }
        }

        private LtString _SFDCConnectionStatusText;

        public LtString SFDCConnectionStatusText
        {
            get
            {
                return _SFDCConnectionStatusText;
            }
            set
            {
                _SFDCConnectionStatusText = value;
                OnPropertyChanged("SFDCConnectionStatusText");
            }
        }
        #endregion

        #region public interface
        /// <summary>
        /// The authenticate-session subscription is made before DetermineConnectionStatus, so
        /// progress from an authentication it starts reaches OnAuthenticateSessionProgressChanged.
        /// </summary>
        public ComputerTuneUpVM()
            : base()
        {
            base.Name = ComputerTuneUpVM.Name;

            base.PageContent = new ComputerTuneUp()
            {
                DataContext = this
            };

            this.CanReport = CtuDataInfo.HasReportData();

            CtuEventPublisher.EnableReboot += CtuEventPublisher_EnableReboot;
            CtuEventPublisher.EnableReport += CtuEventPublisher_EnableReport;
            SFDC.ConnectionStatusChanged += SFDC_ConnectionStatusChanged;
            AuthenticateSessionEventPublisher.Subscribe(this);
            DetermineConnectionStatus();
        }

        /// <summary>
        /// Finalizer that removes the CTU publisher handlers and the authenticate-session
        /// subscription.
        /// </summary>
        ~ComputerTuneUpVM()
        {
            CtuEventPublisher.EnableReboot -= CtuEventPublisher_EnableReboot;
            CtuEventPublisher.EnableReport -= CtuEventPublisher_EnableReport;
            AuthenticateSessionEventPublisher.UnSubscribe(this);
        }
        #endregion

        #region commands

        public ICommand RebootButtonCommand
        {
            get { return new RelayCommand(Reboot); }
        }

        /// <summary>
        /// Marks a reboot of type ComputerTuneUp as enabled and then asks SdRebooter to exit
        /// Windows, unlike the agent tools page, which only shuts the application down.
        /// </summary>
        private void Reboot(Object item)
        {
            AppUi.Current.EnableReboot(AppUi.RebootType.ComputerTuneUp, true);
            SdRebooter.ExitWindows();
        }

        public ICommand ReportButtonCommand
        {
            get { return new RelayCommand(CreateReport); }
        }

        /// <summary>
        /// Opens the CTU notes dialog with EnableReport set; ShowNotes opens the same dialog with
        /// an empty parameter dictionary.
        /// </summary>
        private void CreateReport(Object item)
        {
            var dicPrarms = new Dictionary<string, object>();
            dicPrarms["EnableReport"] = true;
            var view = ViewModelFactory.CreateViewModel<CtuNotesVM>(dicPrarms);

            view.ShowDialog();
        }

        public ICommand UploadReportCommand
        {
            get { return new RelayCommand(UploadReport); }
        }

        /// <summary>
        /// Opens the case authorization dialog with UploadType CtuReport.
        /// </summary>
        private void UploadReport(Object item)
        {
            var dicPrarms = new Dictionary<string, object>();
            dicPrarms["UploadType"] = SfdcUploadType.CtuReport;

            var view = ViewModelFactory.CreateViewModel<CaseAuthorizationVM>(dicPrarms);
            view.ShowDialog();
        }

        public ICommand NotesButtonCommand
        {
            get { return new RelayCommand(ShowNotes); }
        }

        private void ShowNotes(Object item)
        {
            var dicPrarms = new Dictionary<string, object>();

            var view = ViewModelFactory.CreateViewModel<CtuNotesVM>(dicPrarms);

            view.ShowDialog();
        }
        #endregion

        #region Private Interface

        private void CtuEventPublisher_EnableReport(object sender, EventArgs e)
        {
            this.CanReport = true;
        }

        private void CtuEventPublisher_EnableReboot(object sender, EventArgs e)
        {
            this.CanReboot = true;
        }

        /// <summary>
        /// Same status rules as in AgentToolsVM: eComplete shows the connected text with the case
        /// number, eUploadingUnauthorized shows the error message, and other statuses are ignored;
        /// here the property is set directly, without InvokeUiThread.
        /// </summary>
        private void SFDC_ConnectionStatusChanged(object sender, SFDCProgressEventArgs e)
        {

            if (e._Status == SFDCProgressEventArgs.Progress.eComplete)
            {
                SFDCConnectionStatusText = LtString.Format("AgentTools_Connected_LT", SFDC.getCaseNumber());
            }
            else if (e._Status == SFDCProgressEventArgs.Progress.eUploadingUnauthorized)
            {
                SFDCConnectionStatusText = e.ErrorMessage;
            }

        }

        /// <summary>
        /// Copies the event message into the status text for these four statuses only.
        /// </summary>
        public void OnAuthenticateSessionProgressChanged(object sender, AuthenticateSessionProgressEventArgs e)
        {
            switch (e._Status)
            {
                case AuthenticateSessionProgressEventArgs.Progress.eComplete:
                case AuthenticateSessionProgressEventArgs.Progress.eFailed:
                case AuthenticateSessionProgressEventArgs.Progress.eFailedWithNavigationToPortal:
                case AuthenticateSessionProgressEventArgs.Progress.eException:
                    SFDCConnectionStatusText = e.Message;
                    break;
            }
        }

        /// <summary>
        /// With a case number already known the connected text is shown at once; with a null or
        /// empty one a session authentication is started and the text is later set by its progress
        /// events.
        /// </summary>
        private void DetermineConnectionStatus()
        {
            String caseNumber = SFDC.getCaseNumber();

            if (String.IsNullOrEmpty(caseNumber))
            {
                AuthenticateSession authenticateSession = new AuthenticateSession();
                authenticateSession.StartSessionAuthentication();
            }
            else
            {
                SFDCConnectionStatusText = LtString.Format("AgentTools_Connected_LT", caseNumber);
            }
        }

        #endregion
    }

    /// <summary>
    /// Window view model that shows the locations scanned for one cleanup location and selection,
    /// and the items named as error paths for them.
    /// </summary>
    public class CtuCleanupDetailsVM : NotifyPropertyChanged
    {
        IEnumerable<CtuCleanupItem> _scannedLocations;
        public IEnumerable<CtuCleanupItem> ScannedLocations
        {
            get { return _scannedLocations; }
            set
            {
                _scannedLocations = value;
                OnPropertyChanged("ScannedLocations");
            }
        }

        IEnumerable<CtuCleanupItem> _skippedLocations;
        public IEnumerable<CtuCleanupItem> SkippedLocations
        {
            get { return _skippedLocations; }
            set
            {
                _skippedLocations = value;
                OnPropertyChanged("SkippedLocations");
            }
        }

        public String Location { get; set; }

        public String Selection { get; set; }

        /// <summary>
        /// Location and Selection are assigned before GetErrorPaths runs, because it looks up items
        /// by those two values.
        /// </summary>
        public CtuCleanupDetailsVM(String location, String selection, IEnumerable<CtuCleanupItem> ctuCleanupItem)
        {
            Location = location;
            Selection = selection;
            ScannedLocations = ctuCleanupItem;
            SkippedLocations = GetErrorPaths();
        }
        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    CloseWindow(o);
                });
            }
        }

        /// <summary>
        /// The command parameter is expected to be the window; any other parameter, or null, is
        /// ignored.
        /// </summary>
        void CloseWindow(Object o)
        {
            Window myWindow = o as Window;
            if (myWindow != null)
            {
                myWindow.Close();
            }
        }

        /// <summary>
        /// Keeps the first item for each Path from CleanupItemDataManager and drops later ones with
        /// an equal Path, keeping the original order; paths A, B, A give A, B.
        /// </summary>
        IEnumerable<CtuCleanupItem> GetErrorPaths()
        {
            Collection<CtuCleanupItem> skippedLocations = new Collection<CtuCleanupItem>();

            foreach (CtuCleanupItem item in CleanupItemDataManager.GetItems(Location, Selection))
            {
                // Path.Equals is an ordinal, case-sensitive string comparison, so paths that
                // differ only in case are both kept.
                bool PathPresent = skippedLocations.TrueForAny(x => x.Path.Equals(item.Path));
                if (!PathPresent)
                {
                    skippedLocations.Add(item);
                }
            }
            return skippedLocations;
        }
    }
}
