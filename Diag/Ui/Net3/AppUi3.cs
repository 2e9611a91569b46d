/*
 * Acts as the shell state for the WPF user interface, holding the navigation pages, menus,
 * overlay, status bar text and title bar text that SetBindings ties to the application window, and
 * raising change notifications so the window follows them. Opening a report fills the page list
 * and closing one clears it. Pages are kept in order by AddPage, and navigation runs through the
 * OnNavigate event, which can cancel a change of page. Only one overlay is shown at a time, and
 * any others wait in a first-in, first-out queue. Internal features are on when switched on by
 * hand or when the network check passes, and a positive network result is cached in a static
 * field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Windows;
using System.Collections.ObjectModel;
using Alvovio.Diag;
using Alvovio.Diag.Factory;
using Alvovio.Diag.Tables;
using WinLib = Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using Alvovio.Diag.Imaging;
using Alvovio.Diag.Os;
using Alvovio.Diag.Smr;
using System.Windows.Data;
using System.Net.NetworkInformation;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    public abstract class AppUi3 : AppUi
    {
        #region Declarations
        /// <summary>
        /// Static, so shared by every instance; once true it stays true for the process, while a
        /// false result is checked again on each call to IsOnAlvovioNetwork.
        /// </summary>
        private static      bool                    _IsOnAlvovioNetwork;
        private             ViewModel               _SymHelpViewModel;
        /// <summary>
        /// Sticky flag: once any call to QueueOverlay passes exit_on_close as true, closing the
        /// last overlay shuts the application down instead of clearing the overlay.
        /// </summary>
        private             bool                    exit_on_overlay_close;
        private             object                  _Overlay;
        private             NavBarPage              _SelectedPage;
        private             string                  _StatusBarText;
        private             string                  _OpenReportFilenameForStatusBar;
        private             bool                    _SuppressWasHelpfulDlg;
        private             bool                    _SyvenorInternalFeaturesEnabledManually;

        private ObservableCollection<SdMenuItem>    _Menus = new ObservableCollection<SdMenuItem>();
        public  ObservableCollection<SdMenuItem>    Menus { get { return _Menus; } }

        /// <summary>
        /// Holds overlays waiting behind the one now shown in Overlay; the shown one is never kept
        /// in this queue.
        /// </summary>
        private Queue<IOverlayViewModel>            _Overlays = new Queue<IOverlayViewModel>();
        internal Queue<IOverlayViewModel>           Overlays { get { return _Overlays; } }

        public delegate void OnMenuButtonClick();
        
        /// <summary>
        /// AddPage keeps left-aligned pages ahead of right-aligned ones, and the window gets this
        /// order through the Pages binding.
        /// </summary>
        private ObservableCollection<NavBarPage>    _Pages = new ObservableCollection<NavBarPage>();
        public  ObservableCollection<NavBarPage>    Pages { get { return _Pages; } }

        // For Document Title
        private string                              _TitleBarText = UiNames.ThisApp;

        /// <summary>
        /// Starts as NoReport; the OpenReportFileStatus setter raises its event only when the value
        /// changes.
        /// </summary>
        private OpenReportFileStatus                _OpenReportFileStatus = OpenReportFileStatus.NoReport;
        public abstract void CreateMenuButtons();
        #endregion Declarations

        #region Construction
        static AppUi3()
        {
            // Inside the designer the factory registrations are skipped, so design-time instances
            // of the window do not register or build the message box and invoker types.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            { 
                SdFactory.Register<TCustomMessageBox, BulletMessageBoxVM>(TranslationContext.ApplicationText); 
                SdFactory.Register<TCustomMessageProgressBox, BulletMessageBoxVM>(TranslationContext.ApplicationText);
                SdFactory.Register<TUiThreadInvoker, Ui3Invoker>(TranslationContext.ApplicationText);
            }
        }
        #endregion Construction

        #region Public static properties
        /// <summary>
        /// Defines what UI version is in use for
        /// branching when necessary in functions
        /// that are defined inside base class AppUi
        /// </summary>
        public new static AppUi3         Current       { get { return (AppUi3)AppUi.Current; } set { AppUi.Current = value; } }
        #endregion Public static properties

        #region Public instance properties
        public ViewModel                SymHelpViewModel
        {
            get { return _SymHelpViewModel; }
            // Setting a view model also makes its control the application's display element, so
            // the value must not be null.
            protected set { _SymHelpViewModel = value; App.Current.DisplayElement = _SymHelpViewModel.Control; }
        }

        public IPsWordDoc               PsWordDoc { get; set; }
        #endregion Public instance properties

        #region Public methods

        /// <summary>
        /// Queue overlay linking to IVOverlayViewModel
        /// </summary>
        /// <param name="vm">Overlay IVViewModel</param>
        public void QueueOverlay(IOverlayViewModel vm, bool exit_on_close = false)
        {
            // Uses |= so a later call with false cannot clear a request to exit made earlier.
            exit_on_overlay_close |= exit_on_close;

            // For example, queuing A and then B shows A at once and puts B in the queue; closing A
            // then shows B.
            if (Overlay == null)
            {
                Overlay = vm.Control;
            }
            else
            {
                Overlays.Enqueue(vm);
            }
        }

        internal void CloseOverlay(IOverlayViewModel vm)
        {
            // Closing a view model whose control is not the one displayed has no effect, and if it
            // was queued it stays queued and is still shown later.
            if (Overlay == vm.Control)
            {
                if (Overlays.Count > 0)
                {
                    Overlay = Overlays.Dequeue().Control;
                }
                else
                {
                    if (exit_on_overlay_close)
                    {
                        // On shutdown the last overlay is left set rather than cleared.
                        Shutdown();
                    }
                    else
                    {
                        Overlay = null;
                    }
                }
            }
        }

        public Object Overlay
        {
            get { return _Overlay; }
            private set { _Overlay = value; OnPropertyChanged("Overlay"); }
        }

        public void AddPage(NavBarPage new_page)
        {
            // A page whose Name is already present is ignored. Otherwise the new page goes just
            // before the first right-aligned page, so adding Info to Home, Report, Help
            // (right-aligned) gives Home, Report, Info, Help; with no right-aligned page it is
            // appended.
            if (!Pages.TrueForAny(page => page.Name == new_page.Name))
            {
                Int32 index = 0;
                foreach (NavBarPage page in Pages)
                {
                    if (page.IsRightAligned)
                    {
                        Pages.Insert(index, new_page);
                        return;
                    }
                    ++index;
                }
                Pages.Add(new_page);
            }
        }

        public  NavBarPage      SelectedPage
        {
            get { return _SelectedPage; }
            set
            {
                // Choosing an overlay page only shows its overlay: the selected page stays as it
                // was and no change notification is raised.
                NavBarOverlayPage overlay_page = value as NavBarOverlayPage;
                if (overlay_page != null)
                {
                    overlay_page.DisplayOverlay();
                    return;
                }

                _SelectedPage = value;
                OnPropertyChanged("SelectedPage");
            }
        }

        public class NavigateEventArgs : CancelEventArgs
        {
            public string Page { get; set; }
            public string SubCommand { get; set; }
            public NavigateEventArgs(string page, string subcommand)
            {
                Page = page;
                SubCommand = subcommand;
            }
        }
        public delegate void NavigateEventHandler(object sender, NavigateEventArgs eventargs);
        public event    NavigateEventHandler            OnNavigate;

        public override void Navigate(string button_name, string subcommand = null)
        {
            // Choosing the page that is already selected, with no subcommand, does nothing and
            // does not fire OnNavigate.
            if (subcommand == null && SelectedPage != null && SelectedPage.Name == button_name)
            {

            }
            else
            {
                // Only the first page with a matching name is used, and an unknown name is
                // ignored. The page is selected before its subcommand runs, and if a handler
                // cancels, neither step happens.
                foreach (NavBarPage page in Pages)
                {
                    if (page.Name == button_name)
                    {
                        if (OkayToNavigate(button_name, subcommand))
                        {
                            SelectedPage = page;
                            page.ExecuteSubcommand(subcommand);
                        }
                        break;
                    }
                }
            }
        }

        public void NavigateFirst()
        {
            // Does nothing when there are no pages or when an OnNavigate handler cancels.
            if (Pages.Count > 0 && OkayToNavigate(Pages[0].Name, null))
            {
                SelectedPage = Pages[0];
            }
        }

        /// <summary>
        /// Every handler gets the same event args, so navigation goes ahead unless Cancel is true
        /// once all handlers have run.
        /// </summary>
        internal bool OkayToNavigate(string page, string subcommand)
        {
            NavigateEventHandler navigatehandler = OnNavigate;
            NavigateEventArgs e = new NavigateEventArgs(page, subcommand);
            if (navigatehandler != null) { OnNavigate(this, e); }
            return !e.Cancel;
        }

        public string   StatusBarText   { get { return _StatusBarText; } set { _StatusBarText = value; OnPropertyChanged("StatusBarText"); } }
        public string   TitleBarText    { get { return _TitleBarText; } set { _TitleBarText = value; OnPropertyChanged("TitleBarText"); } }

        private string  OpenReportFilenameForStatusBar
        {
            get { return _OpenReportFilenameForStatusBar; }
            set
            {
                _OpenReportFilenameForStatusBar = value;
                // A null value clears the status bar. A path ending in scan.sdb sets the title to
                // "scan.sdb  --  " followed by the application name, and a null value gives an
                // empty title. If GetFileName throws, the title falls back to the application name
                // alone.
                StatusBarText = value == null ? null : LtString.Format("StatusBarSource_LT", value);
                try 
                {
                    string name = Path.GetFileName(value);
                    TitleBarText = String.IsNullOrEmpty(name) ? "" : (name + "  --  " + UiNames.ThisApp);
                }
                catch { TitleBarText = UiNames.ThisApp; }
            }
        }

        public virtual void CreateWizardUi()
        {
        }

        /// <summary>
        /// Keeps the status bar hidden unless a subclass overrides this property.
        /// </summary>
        public virtual Visibility       StatusBarVisibility 
        {
            get
            {
                return Visibility.Hidden;
            }
        }
                
        /// <summary>
        /// Display name is what is shown in the Navigation button on the left
        /// </summary>
        /// <param name="shortname">short product name from help plugin</param>
        /// <returns>display name of the product from the plugin help</returns>
        public static string GetProductDisplayName(string shortname)
        {
            IProductPlugin plugin;
            // Falls back to the short name itself when no plugin is registered under it.
            return App.Current.ProductPlugins.TryGetValue(shortname, out plugin) ? plugin.DisplayName : shortname;
        }

        /// <summary>
        /// Look up product name in the database
        /// If the lookup fails do a regular lookup by product short code
        /// </summary>
        /// <param name="shortname">Short name of the product.  Can be UNKNOWN</param>
        /// <returns>Name of the product</returns>
        public static string GetSavedProductDisplayName(string shortname)
        {
            // Any exception, whether from opening the database or from the lookup and reading
            // Name, falls back to the plugin lookup.
            try
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    SdProd prod = SdProd.Lookup(db, shortname);
                    return prod.Name;
                }
            }
            catch
            {
                return AppUi3.GetProductDisplayName(shortname); // can either be read from help plugin or if all else fails just a short name
            }
        }

        protected override bool     OnReportClosing()
        {
            // The selection is cleared before the pages so that it does not keep pointing at a
            // page that has been removed; base.OnReportClosing runs last.
            SelectedPage = null;
            Pages.Clear();
            OpenReportFileStatus = OpenReportFileStatus.NoReport;
            OpenReportFilenameForStatusBar = null;

            return base.OnReportClosing();
        }

        public override void     OnReportOpened()
        {
            // Home is added straight to the list so that it comes first, and the other pages
            // follow through AddPage, which skips names already present.
            Pages.Add(new Net3.HomeReadOnlyPage());
            AddReportPage();
            AddInformationPage();
            AddThreatAnalysisPage();
            ProactiveServiceTabs.Add(this, true);

            OpenReportFileStatus = OpenReportFileStatus.ValidReport;
            OpenReportFilenameForStatusBar = App.Current.Sdb.FileNameOriginal;

            // Plugins are told only after the pages and the file status have been set up.
            foreach (var productPlugin in App.Current.ProductPlugins)
            {
                productPlugin.Value.OnSavedReportOpened();
            }
        }

        public void OnRelaunched()
        {
            // The | does not short-circuit: every Add call runs, whichever pages are added.
            if (AddReportPage() | AddInformationPage() | AddThreatAnalysisPage())
            {
                // Runs only when at least one of the three calls returned true.
                AddSavePage();
            }
        }

        /// <summary>
        /// The information page is added only when FlowDoc reports a non-empty table. Any exception
        /// while opening or reading the database skips the page and returns false, and
        /// InformationPage.Invalidate is called both on success and on failure.
        /// </summary>
        public bool AddInformationPage()
        {
            try 
            {
                bool add_page = false;
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    add_page = !FlowDoc.IsTableEmpty(db);
                }
                
                if (add_page)
                {
                    AddPage(new InformationPage());
                    InformationPage.Invalidate();
                    return true;
                }
            }
            catch { InformationPage.Invalidate(); } // if table empty or corrupt don't add
            return false;
        }

        /// <summary>
        /// Adds the report page only when SdRpt says there are reports to display; it follows the
        /// same error handling as AddInformationPage and returns true only when the page is added.
        /// </summary>
        public bool AddReportPage()
        { 
            try 
            {
                bool hasReportText = false;
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    hasReportText = SdRpt.AreReportsDisplayed(db);
                }
                if (hasReportText)
                {
                    AddPage(new ReportPage());
                    ReportPage.Invalidate();
                    return true;
                }
            }
            catch { ReportPage.Invalidate(); }
            return false;
        }
        
        public virtual void AddSavePage()
        {
        }

        /// <summary>
        /// When the load-point scan is complete, only the threat analysis page is added and true is
        /// returned at once. Otherwise an LPA page is added if its results are not empty, and then
        /// an SPE page if that report was saved; both of those paths return false, as does any
        /// exception.
        /// </summary>
        public bool AddThreatAnalysisPage()
        {
            try
            {
                if (ThreatScanSettings.Current.ScanLPCompleted) // Check whether smr finishes once all checks completed
                {
                    AddPage(new Net3.ThreatAnalysisPage());
                    ThreatAnalysisPage.Invalidate();
                    return true;
                }
                else // Check whether smr has already checked once (lpaCheck)
                {
                    LpaStatus lpaStatus = new LpaStatus();
                    if (lpaStatus.Status != LpaStatus.StatusType.ResultsEmpty)
                    {
                        AddPage(new Net3.LpaPage());
                    }
                }
                SpeStatus speStatus = new SpeStatus();
                if (speStatus.IsReportSaved)
                {
                    AddPage(new Net3.SpePage());
                }
            }
            catch { ThreatAnalysisPage.Invalidate(); }
            return false;
        }
        
        public           bool                           SuppressWasHelpfulDlg
        {
            get
            {
                // While a reboot is in progress the dialog is always suppressed, whatever value
                // was stored.
                return _SuppressWasHelpfulDlg || WinLib.SdRebooter.IsRebooting;
            }
            set { _SuppressWasHelpfulDlg = value; }
        }
        
        public Alvovio.Help.OpenReportFileStatus OpenReportFileStatus
        {
            get { return _OpenReportFileStatus; }
            set
            {
                if (value != _OpenReportFileStatus)
                {
                    _OpenReportFileStatus = value;
                    EventHandler handler = OpenReportFileStatusChanged;
                    if (handler != null)
                    {
                        // Handlers get null as the event args.
                        handler(this, null);
                    }
                }
            }
        }
        public event EventHandler   OpenReportFileStatusChanged;
        #endregion Public methods

        #region Public Product and Environment Competency methods
        public void SetBindings(SymHelpAppWindow appwindow)
        {
            // Each window property is bound by name to the matching property here, and the setters
            // above keep it current through OnPropertyChanged; the TitleBarText property feeds the
            // window's Title.
            appwindow.SetBinding(SymHelpAppWindow.PagesProperty, new Binding("Pages") { Source = this });
            appwindow.SetBinding(SymHelpAppWindow.MenusProperty, new Binding("Menus") { Source = this });
            appwindow.SetBinding(SymHelpAppWindow.OverlayProperty, new Binding("Overlay") { Source = this });
            appwindow.SetBinding(SymHelpAppWindow.SelectedPageProperty, new Binding("SelectedPage") { Source = this });
            appwindow.SetBinding(SymHelpAppWindow.StatusBarTextProperty, new Binding("StatusBarText") { Source = this });
            appwindow.SetBinding(SymHelpAppWindow.TitleProperty, new Binding("TitleBarText") { Source = this });
        }

        public bool IsOnAlvovioNetwork()
        {
            // Already know we're on a Alvovio network
            if (_IsOnAlvovioNetwork == true)
                return true;

            // Checks run from cheapest to most costly: the cached flag first, then the DNS domain
            // of the user, then whether a server can be reached.
            _IsOnAlvovioNetwork = IsUserDomainSyvenor();
            if (_IsOnAlvovioNetwork == true)
                return true;

            _IsOnAlvovioNetwork = new CheckForCedServer().IsAccessible;
            return _IsOnAlvovioNetwork;
        }

        public bool     IsSyvenorInternalFeaturesEnabled
        {
            get
            {
                // Reading this property can start the network check. The value is true if the
                // feature was switched on by hand or the machine is on the network.
                return _SyvenorInternalFeaturesEnabledManually || IsOnAlvovioNetwork();
            }
            set
            {
                // The event fires only when the manual flag changes, even if the combined value
                // returned by the getter stays the same.
                if (_SyvenorInternalFeaturesEnabledManually != value)
                {
                    _SyvenorInternalFeaturesEnabledManually = value;
                    IsSyvenorInternalFeaturesEnabledChanged.FireEvent(this, null);
                }
            }
        }

        public event EventHandler   IsSyvenorInternalFeaturesEnabledChanged;

        private static bool IsUserDomainSyvenor()
        {
            try
            {
                string userdomain = System.Environment.GetEnvironmentVariable("USERDNSDOMAIN");
                if (userdomain != null)
                {
                    // Lower-casing makes the match case-insensitive. A missing variable, or any
                    // exception, gives false.
                    userdomain = userdomain.ToLower();
                    if(userdomain.Contains("alvovio.com"))
                        return true;
                }
            }
            catch
            { }
            return false;
        }
        #endregion Public Product and Environment Competency methods
    }
}
