using System;
using System.Windows;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The program's displayed application: its menus (File, Tools, language, Help), the home
    /// page of a new collection or the pages of a report opened from the command line, the save
    /// page, and the Word export of the proactive-service documents.
    /// </summary>
    public class BrileRoUi3 : AppUi3
    {
        public new static BrileRoUi3 Current { get { return AppUi3.Current as BrileRoUi3; } }

        public StartupSymHelp Startup { get; private set; }

        public BrileRoUi3(StartupSymHelp startup)
        {
            Startup = startup;
            PsWordDoc = new Alvovio.Diag.Ui.Net4.PsDocx();
        }

        public override void CreateMenuButtons()
        {
            Menus.Add(new FileMenu());
            Menus.Add(new ToolsMenu());
            Menus.Add(new LangMenu());
            Menus.Add(new HelpMenu());
        }

        /// <summary>
        /// A report given on the command line is opened and shown; otherwise the home page, from
        /// which the scan wizard starts.
        /// </summary>
        public override void CreateWizardUi()
        {
            if (Startup.RunMode == RunMode.OpenSdb)
            {
                new OpenReportFile().OpenFile(App.Current.CmdLine.OpenFilename, true);
            }
            else
            {
                Pages.Add(new HomePage());
                if (Startup.RunMode == RunMode.Relaunch)
                    Startup.ReOpenSdbCompleted.Subscribe((s, e) => { OnRelaunched(); Startup.RunAutofixInSafemode(); });
            }
            NavigateFirst();
        }

        public override void AddSavePage()
        {
            AddPage(new SavePage());
        }

        /// <summary>
        /// The collected report is open now too, so the menu items of an open report (Save) show
        /// beside those of no opened file (Upload).
        /// </summary>
        public void FireScanCompleted()
        {
            OpenReportFileStatus |= Alvovio.Help.OpenReportFileStatus.ReportOpen;
            FileMenu.EnableSaveMenu();
        }

        /// <summary>
        /// Creates the application, starts up the plug-ins and runs the main window until it closes.
        /// </summary>
        public static void Run(StartupSymHelp startup)
        {
            var app = new Application();
            app.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/Alvovio;component/Resources/Dictionary.xaml", UriKind.Relative) });
            AppUi3.Current = new BrileRoUi3(startup);
            // Plug-ins add their Tools menu items to AppUi.Current while they are initialized.
            startup.Init();
            // A saved report is opened before its pages are made. The report of a relaunch and a new
            // collection start once the application runs, so that their workers complete on the UI
            // thread (a worker completes on the synchronization context it was started in).
            if (startup.RunMode == RunMode.OpenSdb)
                startup.BeginOpenSdb();
            else
                app.Startup += (s, e) =>
                {
                    if (startup.RunMode == RunMode.Relaunch)
                        startup.BeginReOpenSdb();
                    else
                        startup.BeginInitialDataCollection();
                };
            BrileRo.Current.AfterInitApp();

            var window = new SymHelpAppWindow();
            AppUi3.Current.SetBindings(window);
            AppUi3.Current.CreateMenuButtons();
            AppUi3.Current.CreateWizardUi();
            app.Run(window);

            // The licences shown and what was done with them (viewed, printed, reminders) in one ping.
            Alvovio.Diag.Framework.Singleton<LicensingPing>.Current.Send();
        }
    }

    /// <summary>
    /// The save entry of the navigation bar: shows the save overlay; the sub-command
    /// "UpdateCase" goes on to attach the report to a support case.
    /// </summary>
    public class SavePage : NavBarOverlayPage
    {
        public new const string Name = "SaveReport_LT";
        private SaveOverlayVM _Overlay;

        public SavePage()
        {
            base.Name = Name;
        }

        public override bool IsRightAligned { get { return true; } }

        public override void DisplayOverlay()
        {
            _Overlay = new SaveOverlayVM();
            AppUi3.Current.QueueOverlay(_Overlay);
        }

        public override void ExecuteSubcommand(string command)
        {
            if (command == "UpdateCase")
            {
                if (_Overlay == null)
                    DisplayOverlay();
                _Overlay.UpdateCase();
            }
        }
    }

    /// <summary>
    /// The home page of an opened report: its products and the results of its scans.
    /// </summary>
    public class HomeReadOnlyPage : NavBarPage
    {
        public new const string Name = "Home_LT";

        public HomeReadOnlyPage()
        {
            base.Name = Name;
            var panel = new System.Windows.Controls.StackPanel();
            panel.Children.Add(new HomeWidgets.InstalledProductsReadOnly());
            panel.Children.Add(new HomeWidgets.ScanStatusReadOnly());
            PageContent = new System.Windows.Controls.ScrollViewer { Content = panel };
        }
    }
}
