/*
 * Builds the threat-scan configuration wizard step from one page. The page's view model takes the
 * child view models from four sub-controls and watches their property changes. Before leaving the
 * page it validates the choices and has each child save its settings. After a reboot requested for
 * the rootkit scan, it rereads ThreatScanSettings from the database, disables the view and waits
 * for the RepDb test. On success it moves to the next step; on failure it offers retry, proxy and
 * scan commands. Choosing rootkit scanning together with specific user profiles triggers a Yes/No
 * prompt that turns one of them off.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Ui;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    /// <summary>
    /// Interaction logic for ThreatAnalysisConfiguration.xaml
    /// </summary>
    public partial class ThreatAnalysisConfiguration 
        : UserControl
    {
        public ThreatAnalysisConfiguration()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Sets the step title and adds its single page, giving the page a back-reference to this step.
    /// </summary>
    public class ThreatAnalysisConfigurationStep
        : ScanStep
    {
        public ThreatAnalysisConfigurationStep(ScanOverlayVM dialog) : base(dialog)
        {
            Title = "Configuration_LT";

            AddPage(new ThreatAnalysisConfigurationVM() { Step = this });
        }
    }

    [Localize]
    public class ThreatAnalysisConfigurationVM : ScanStepPageVM<ThreatAnalysisConfiguration>
    {
        /// <summary>
        /// True only when the app came back from the rootkit-scan reboot and the saved settings
        /// were read. While true, the view is disabled, History is hidden and Next stays off.
        /// </summary>
        private bool IsRebootedForRootkitScan = false;
        private TAS_RepDbTestVM _RepDbTest;
        private TAS_BasicOptionsVM _BasicOpts;
        private TAS_ScanAdditionalFilesVM _OtherFiles;
        private TAS_ScanOtherUserProfilesVM _OtherUsers;
        
        private ButtonItem[] _Buttons;

        /// <summary>
        /// Order matters. The child view models come from the already built View. The reboot check
        /// and settings read must run before InitButtons and InitValues, because both branch on
        /// IsRebootedForRootkitScan.
        /// </summary>
        public ThreatAnalysisConfigurationVM()
        {
            _RepDbTest = View.RepDbTest.ViewModel;
            _BasicOpts = View.BasicOpts.ViewModel;
            _OtherFiles = View.AddtlFiles.ViewModel;
            _OtherUsers = View.AddtlUsers.ViewModel;

            _RepDbTest.PropertyChanged += _RepDbTest_PropertyChanged;
            _BasicOpts.PropertyChanged += _BasicOpts_PropertyChanged;
            _OtherUsers.PropertyChanged += _OtherUsers_PropertyChanged;

            if (AppUi.Current.RebootState == AppUi.RebootType.From_RootkitScan)
            {
                // The reboot state is cleared whether or not the read works. If the read throws,
                // the flag falls back to false and the page acts as a normal configuration.
                AppUi.Current.ClearReboot();

                IsRebootedForRootkitScan = true;

                try
                {
                    using ( Framework.Db db = App.Current.Sdb.OpenDb() )
                    {
                        ThreatScanSettings.Read(db);
                    }
                }
                catch
                {
                    IsRebootedForRootkitScan = false;
                }
            }

            InitButtons();

            InitValues();
        }

        /// <summary>
        /// This also fires when WarnMutuallyExclusive itself turns rootkits off, but by then the
        /// conflict is gone, so no second prompt appears.
        /// </summary>
        void _BasicOpts_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ScanForRootkits")
            {
                WarnMutuallyExclusive(true);
            }
        }

        /// <summary>
        /// This also fires when the prompt switches profiles to All, but by then the conflict is
        /// gone, so no second prompt appears.
        /// </summary>
        void _OtherUsers_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "ScanSpecificProfiles") || (e.PropertyName == "ScanProfiles"))
            {
                WarnMutuallyExclusive(false);
            }
        }

        /// <summary>
        /// The following could potentially result in not being able to detect rootkits.
        /// SMR only scans user profiles specified by the logged in user with rootkit scanning. So prompt.
        /// </summary>
        private void WarnMutuallyExclusive(bool is_rootkit_scan)
        {
            // Only the combination of rootkit scan, profile scan and Specific profiles prompts.
            // For a rootkit change, Yes switches profiles to All and No turns rootkits off. For a
            // profile change, Yes turns rootkits off and No switches to All, so either answer
            // clears the conflict.
            if (_BasicOpts.ScanForRootkits && _OtherUsers.ScanProfiles && _OtherUsers.ScanSpecificProfiles)
            {
                string message = is_rootkit_scan ? "RootKitScanOpt_LT" : "UserProfScanOpt_LT";

                // The first delegate is empty; the prompt and the changes it causes are in the
                // second delegate passed to SdBackgroundWorker.Do.
                SdBackgroundWorker.Do
                (
                    () => { },
                    () =>
                    {
                        // Any answer other than "Yes_LT" takes the No branch.
                        string res = LtMessageBox.Show(message, "Alvovio Diagnostic Tool", "Yes_LT", "No_LT");

                        if (is_rootkit_scan)
                        {
                            if (res == "Yes_LT")
                            {
                                _OtherUsers.ScanAllProfiles = true;
                            }
                            else
                            {
                                _BasicOpts.ScanForRootkits = false;
                            }
                        }
                        else
                        {
                            if (res == "Yes_LT")
                            {
                                _BasicOpts.ScanForRootkits = false;
                            }
                            else
                            {
                                _OtherUsers.ScanAllProfiles = true;
                            }
                        }
                    }
                );
            }
        }

        public override bool IsVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Null when no History button applies: after the rootkit reboot, when no .dat file exists,
        /// or when listing the folder fails.
        /// </summary>
        public override IEnumerable<ButtonItem> AddButtons
        {
            get
            {
                return _Buttons;
            }
        }

        /// <summary>
        /// History is offered only if the SPE history folder holds a file ending in .dat in any
        /// letter case, such as "s1.DAT". A missing folder or any other error leaves no buttons.
        /// </summary>
        private void InitButtons()
        {
            if (!IsRebootedForRootkitScan)
            {
                try
                {
                    string SpeHistoryFolder = GlobalSmr.GetSpeHistoryFolder();

                    if (System.IO.Directory.GetFiles(SpeHistoryFolder).TrueForAny((string file) => file.EndsWith(".dat", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        _Buttons = new ButtonItem[] 
                        {
                            new SecondaryButtonItem(){ Label="History_LT", Command = new RelayCommand(o => ShowHistory())}
                        };
                    }
                }
                catch (Exception )
                {
                    _Buttons = null;
                }
            }
        }

        private void ShowHistory()
        {
            ThreatPreviousSessionsVM showTasHistory = new ThreatPreviousSessionsVM();

            showTasHistory.ShowDialog();
        }

        /// <summary>
        /// Next is off while the RepDb test runs, and throughout the reboot path, where the page is
        /// left through MoveNext or ScanCmd.
        /// </summary>
        public override bool IsNextEnabled
        {
            get
            {
                return (!_RepDbTest.IsTestingRepDb) && (!IsRebootedForRootkitScan);
            }
        }

        /// <summary>
        /// Runs on every IsTestingRepDb change. In the reboot path an Ok status moves on, guarded
        /// by UseRootkitResults so that a repeated notification does not call MoveNext twice. A
        /// Failed status re-enables the view and shows the failure choices, and other statuses do
        /// nothing.
        /// </summary>
        private void _RepDbTest_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsTestingRepDb")
            {
                OnPropertyChanged("IsNextEnabled");
                if (IsRebootedForRootkitScan)
                {
                    if (_RepDbTest.TestStatus == TAS_RepDbTestVM.Status.Ok)
                    {
                        if (!ThreatScanSettings.Current.UseRootkitResults)
                        {
                            ThreatScanSettings.Current.UseRootkitResults = true;
                            ScanDialog.MoveNext();
                        }
                    }
                    else if (_RepDbTest.TestStatus == TAS_RepDbTestVM.Status.Failed)
                    {
                        IsRepDbFailedAfterReboot = true;
                        View.IsEnabled = true;
                        // Retry and Proxy set this back to false before retesting, which lets a
                        // later Ok move on.
                        ThreatScanSettings.Current.UseRootkitResults = true;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the advanced section; set only in InitValues.
        /// </summary>
        public bool ShowAdvanced { get; set; }

        /// <summary>
        /// In the reboot path, only ShowAdvanced is set and the view stays disabled until the test
        /// reports. Otherwise, if neither advanced option is on and EnableScanSystemFiles is false,
        /// the advanced section opens and each still-enabled option in it is checked.
        /// </summary>
        private void InitValues()
        {
            ShowAdvanced = _OtherFiles.IsOptionSelected || _OtherUsers.IsOptionSelected;

            if (IsRebootedForRootkitScan)
            {
                View.IsEnabled = false;
                return;
            }

            if (!ShowAdvanced && !_BasicOpts.EnableScanSystemFiles)
            {
                // User cannot select options on the basic page. Show advanced.
                ShowAdvanced = true;

                if (_OtherFiles.EnableScanInstalledPrograms)
                {
                    _OtherFiles.ScanInstalledPrograms = true;
                }

                if (_OtherFiles.EnableScanCustomFiles)
                {
                    _OtherFiles.ScanCustomFiles = true;
                }
            }
        }

        /// <summary>
        /// The button type is not read. Children save only after Validate passes, although a
        /// refused rootkit prompt comes after Validate has already set DisableRepDbCheck.
        /// </summary>
        public override bool ConfirmNavigateFrom(WizardButton.Type? buttonType)
        {
            string messageString = null;

            if(Validate(out messageString))
            {
                SaveConfig();

                return true;
            }
            else
            {
                if(! String.IsNullOrEmpty(messageString))
                {
                    // A false result with no message means the user answered No to a prompt, so
                    // nothing more is shown.
                    LtMessageBox.Show(messageString, null);
                }

                return false;
            }
        }
        
        /// <summary>
        /// Checks run in order. Specific profiles with an empty list fail with a message. A failed
        /// RepDb test then sets DisableRepDbCheck, silently in the reboot path and otherwise only
        /// after a Yes to scanning offline. Finally, a rootkit scan still to run needs a Yes to the
        /// reboot prompt.
        /// </summary>
        private bool Validate(out string message_ltid)
        {
            message_ltid = null;

            if (_OtherUsers.ScanProfiles && (_OtherUsers.ScanSpecificProfiles) && (_OtherUsers.UsersList.Count == 0))
            {
                message_ltid = "NoUserProfilesSpecified_LT";
                return false;
            }
            else
            {
                if (_RepDbTest.IsRepDbFailed)
                {
                    if (IsRebootedForRootkitScan)
                    {
                        ThreatScanSettings.Current.DisableRepDbCheck = true;
                    }
                    else
                    {
                        if (LtMessageBox.Show("TAS_PromptForOfflineScan_LT", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                        {
                            return false;
                        }
                        else
                        {
                            ThreatScanSettings.Current.DisableRepDbCheck = true;
                        }
                    }
                }
                else
                {
                    // Cleared when the test passes, so a value set on an earlier visit does not
                    // carry over.
                    ThreatScanSettings.Current.DisableRepDbCheck = false;
                }
            }

            // No reboot prompt is needed when rootkits are off, when the app has already rebooted
            // for them, or when ScanLPCompleted is set.
            if (!_BasicOpts.ScanForRootkits || IsRebootedForRootkitScan || ThreatScanSettings.Current.ScanLPCompleted)
            {
                return true;
            }
            else
            {
                return LtMessageBox.Show(LtString.Format("TAS_PromptForRootkitReboot_LT", "Alvovio Diagnostic Tool"), System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes;
            }
        }

        /// <summary>
        /// Each child writes its own part of ThreatScanSettings.Current; the RepDb child has
        /// nothing to save.
        /// </summary>
        private void SaveConfig()
        {
            _BasicOpts.SaveConfig();
            _OtherFiles.SaveConfig();
            _OtherUsers.SaveConfig();
        }

        #region AV_RepDbFailedOnRebootChoice Stuff

        /// <summary>
        /// Set only in the reboot path and raises PropertyChanged, so the view can show or hide the
        /// failure choices.
        /// </summary>
        private bool _IsRepDbFailedAfterReboot = false;

        public bool IsRepDbFailedAfterReboot
        {
            get
            {
                return _IsRepDbFailedAfterReboot;
            }

            set
            {
                _IsRepDbFailedAfterReboot = value;
                OnPropertyChanged("IsRepDbFailedAfterReboot");
            }
        }

        /// <summary>
        /// Localized warning text with the tool name filled into its format.
        /// </summary>
        public string RebootRepWarningStr { get { return LtString.Format("RebootRepDbWarning_LT", "Alvovio Diagnostic Tool"); } }

        /// <summary>
        /// Only a confirmed proxy dialog starts a retest. It disables the view, hides the failure
        /// choices and clears UseRootkitResults, so an Ok result moves on through
        /// _RepDbTest_PropertyChanged.
        /// </summary>
        public System.Windows.Input.ICommand ProxyCmd
        {
            get
            {
                return new RelayCommand(o =>
                    {
                        ThreatAnalysisProxySettings proxySettingsDialog = new ThreatAnalysisProxySettings();

                        if (proxySettingsDialog.ShowDialog() == true)
                        {
                            View.IsEnabled = false;
                            IsRepDbFailedAfterReboot = false;
                            ThreatScanSettings.Current.UseRootkitResults = false;
                            _RepDbTest.BeginRepDbTest();
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Does the same as a confirmed ProxyCmd, but without showing the dialog.
        /// </summary>
        public System.Windows.Input.ICommand RetryCmd
        {
            get
            {
                return new RelayCommand(o =>
                    {
                        View.IsEnabled = false;
                        IsRepDbFailedAfterReboot = false;
                        ThreatScanSettings.Current.UseRootkitResults = false;
                        _RepDbTest.BeginRepDbTest();
                    }
                );
            }
        }

        /// <summary>
        /// Moves on despite the failed test, with UseRootkitResults left true as set on failure.
        /// </summary>
        public System.Windows.Input.ICommand ScanCmd
        {
            get
            {
                return new RelayCommand(o =>
                    {
                        ScanDialog.MoveNext();
                    }
                );
            }
        }

        #endregion
    };
}
