/*
 * View model for the data-selection page of the scan wizard. On load it builds a list of
 * debuggable products from the products chosen for scanning and listens for changes to that list.
 * It raises change notices for all derived debug properties together so the view stays in step.
 * Mode and recent-log choices are written at once into the shared help properties. On leaving the
 * page, the debug timer value is saved to the database. It also offers a button to go back to
 * product selection, and it can skip ahead on its own when the mode was auto-detected.
 */
namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    using System.Collections.Generic;
    using System.Windows.Input;
    using static Alvovio.Diag.Framework.Language;
    using Alvovio.Help;
    using Alvovio.Help.Globals;
    using Alvovio.Help.Settings;
    using Alvovio.Help.UI;

    using App = Diag.Framework.App;
    using Db = Diag.Framework.Db;
    using DbVar = Diag.Framework.DbVar;
    using LtString = Diag.Framework.LtString;
    using ObjectName = Diag.Framework.ObjectName;
    using RelayCommand = Diag.Ui.RelayCommand;


    [Localize]
    public class SelectDataVM : ScanStepPageVM<SelectData>
    {
        public override bool IsVisible
        {
            get { return true; }
        }

        const string DebugLoggingVarName = "DebugLoggingMode";

        private bool _isDebugModeMulti;
        private bool _isDebugModeSingle;
        private bool _recentLogsOnly;

        private ButtonItem[] _Buttons;

        public SelectDataVM()
        {
            // The only extra button opens product selection and steps back a page, then asks the
            // view to fetch AddButtons again.
            _Buttons = new ButtonItem[]
            {
                new SecondaryButtonItem()
                {
                    Label = "OtherProductsButton_LT",
                    Command = new RelayCommand(o =>
                    {
                        ScanDialog.ShowSelectProducts();
                        ScanDialog.MovePrevious();
                        OnPropertyChanged("AddButtons");
                    }),
                }
            };
            // Turns on the radio option that matches the stored logging mode. Setting
            // RecentLogsOnly afterwards also writes true into the shared properties.
            InitializeUi();
            this.RecentLogsOnly = true;
        }

        public void InitializeUi()
        {
            if (SymHelpProperties.Current.DebugLoggingMode == SymHelpProperties.WppLoggingMode.MULTI)
            {
                IsDebugModeMulti = true;
            }
            else
            {
                IsDebugModeSingle = true;
            }
        }

        public bool IsDebugLoggingEnabled
        {
            get
            {
                // Debug logging only counts in MOBILE display mode, and then only when some
                // debuggable product is checked.
                if (UiProperties.Current.UiProductDisplayMode == ProductBrand.MOBILE)
                    return DebuggableProducts.TrueForAny(p => p.IsChecked.Value);
                return false;
            }
        }

        public bool IsDebugModeMulti
        {
            get { return _isDebugModeMulti; }
            set
            {
                _isDebugModeMulti = value;
                OnPropertyChanged("IsDebugModeMulti");
                // Only the option being turned on writes the mode. A radio button being turned off
                // must not overwrite the choice made by its partner.
                if (value)
                {
                    SymHelpProperties.Current.DebugLoggingMode = SymHelpProperties.WppLoggingMode.MULTI;
                }
            }
        }

        public bool IsDebugModeSingle
        {
            get { return _isDebugModeSingle; }
            set
            {
                _isDebugModeSingle = value;
                OnPropertyChanged("IsDebugModeSingle");
                if (value)
                {
                    SymHelpProperties.Current.DebugLoggingMode = SymHelpProperties.WppLoggingMode.SINGLE;
                }
            }
        }

        public bool IsRecentLogsOnlyVisible
        {
            get { return ApplicationSettings.IsConsumerMode(); }
        }

        public bool RecentLogsOnly
        {
            get { return _recentLogsOnly; }
            set { _recentLogsOnly = value; OnPropertyChanged("RecentLogsOnly"); SymHelpProperties.Current.RecentLogsOnly = _recentLogsOnly; }   
        }

        public override System.Collections.Generic.IEnumerable<ButtonItem> AddButtons
        {
            // The button shows only when this is the first step. Later steps get null, meaning no
            // extra buttons.
            get { return (Step.Ordinal == 1) ? _Buttons : null; }
        }


        public override void RunSilent()
        {
            //Default DataCollection type. Right now the tool sets data collection type only
            //When logs are selected in the UI. So we need to set it as default for silent mode.
            if (ScanDialog.DataCollectionType == ProductDataCollectionType.UNKNOWN)
            {
                ScanDialog.DataCollectionType = ProductDataCollectionType.NEW_LOGS;
            }
        }

        protected override void OnLoaded()
        {
            //Default DataCollection type. Right now the tool sets data collection type only
            //When logs are selected in the UI. So we need to set it as default here as well.
            if (ScanDialog.DataCollectionType == ProductDataCollectionType.UNKNOWN)
            {
                ScanDialog.DataCollectionType = ProductDataCollectionType.NEW_LOGS;
            }

            // The list is filled before the handler is attached, and the fill calls UpdateDebugUi
            // itself, so the view is refreshed for the new list either way.
            FillDebugProductsList();
            ScanDialog.DebuggableProducts.ItemChanged += OnDebuggableProduct;
            OnPropertyChanged("AddButtons");

            // Moves on by itself only if the mode was auto-detected and the matching command-line
            // option was given, and the page also allows and enables Next.
            if (this.ScanDialog.IsModeAutoDetected && App.Current.CmdLine.IsCmdLineOption(CmdLineOption.AUTODETECTED_MODE))
            {
                if (IsNextAllowed && IsNextEnabled)
                {
                    ScanDialog.MoveNext();
                }
            }
        }

        public override bool ConfirmNavigateFrom(WizardButton.Type? buttonType)
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                // A hidden timer is stored as 0 rather than the last minutes value. The value is
                // stored under this page's object name.
                if (IsTimerVisible)
                {
                    DbVar.Set(db, "DEBUGTIMERVALUE", TimerMinutes, new ObjectName(this));
                }
                else
                {
                    DbVar.Set(db, "DEBUGTIMERVALUE", 0U, new ObjectName(this));    
                }
            }

            // Delegates to the base ConfirmNavigateFrom with the same button type.
            return base.ConfirmNavigateFrom(buttonType);
        }

        private void OnDebuggableProduct(object sender, System.EventArgs e)
        {
            UpdateDebugUi();
        }

        protected override void OnUnloaded()
        {
            // Detaches the handler that OnLoaded attached, so a page that has been unloaded no
            // longer reacts to list changes.
            ScanDialog.DebuggableProducts.ItemChanged -= OnDebuggableProduct;
        }


        public string DebugLoggingProductListDescription
        {
            get
            {
                return LtString.Format("DebugLoggingProductListDescription_LT", "Alvovio Diagnostic Tool");
            }
        }

        public bool HasAdvancedDebug
        {
            get { return DebuggableProducts.TrueForAny(product => product.Plugin.HasAdvancedDebugOptions); }
        }

        public System.Collections.Generic.ICollection<ProductItem> DebuggableProducts
        {
            // Hands back a new List each time. Callers get the same item objects, but adding to or
            // removing from the list does not change the dialog's collection.
            get { return new System.Collections.Generic.List<ProductItem>(ScanDialog.DebuggableProducts); }
        }

        public bool HasDebuggableProducts
        {
            get { return DebuggableProducts.Count > 0; }
        }

        public bool IsAdvancedDebugButtonEnabled
        {
            get { return DebuggableProducts.TrueForAny(product => product.IsChecked != false && product.Plugin.HasAdvancedDebugOptions); }
        }

        /// <summary>
        /// The timer starts at 10 minutes until the user changes it.
        /// </summary>
        private uint _TimerMinutes = 10;
                                                        
        public uint TimerMinutes
        {
            get { return this._TimerMinutes; }
            set
            {
                this._TimerMinutes = value;
                // Setting zero shows a notice dialog before the change is announced.
                if (_TimerMinutes == 0)
                {
                    TimerNotificationVM timerVM = new TimerNotificationVM("TimerZeroDescription_LT", "OK_LT");
                    timerVM.ShowDialog();
                }
                this.OnPropertyChanged("TimerMinutes");
            }
        }

        public bool IsTimerVisible
        {
            // Needs a product that is checked or partly checked, whose debug settings don't need a
            // reboot, outside MOBILE display mode. EnabledDebugSettings is never null here,
            // because only plugins with debug logging are added to the list.
            get { return DebuggableProducts.TrueForAny(product => product.IsChecked != false && !product.EnabledDebugSettings.RequiresReboot && UiProperties.Current.UiProductDisplayMode != ProductBrand.MOBILE); }
        }

        private void FillDebugProductsList()
        {
            ScanDialog.DebuggableProducts.Clear();
            foreach (var product in ScanDialog.ScanProducts)
            {
                // Takes scan products that are checked or partly checked and whose plugin supports
                // debug logging. Each one is wrapped in a new item, so the debug checkbox is kept
                // apart from the scan checkbox.
                if (product.IsChecked != false && product.Plugin.HasDebugLogging)
                {
                    // Starts checked for MOBILE-brand plugins, or when the plugin enables debug
                    // tracing by default.
                    ScanDialog.DebuggableProducts.Add(new ProductItem(product.Plugin) { IsChecked = (product.Plugin.Brand == ProductBrand.MOBILE ) || product.Plugin.CurrentDebugSettings.EnableDebugTracingByDefault });
                }
            }
            UpdateDebugUi();
        }

        private void UpdateDebugUi()
        {
            // Every property that depends on the debuggable list or on its checked states is
            // announced here, so any change to the list should end with this call.
            OnPropertyChanged("HasDebuggableProducts");
            OnPropertyChanged("HasAdvancedDebug");
            OnPropertyChanged("IsAdvancedDebugButtonEnabled");
            OnPropertyChanged("DebuggableProducts");
            OnPropertyChanged("IsTimerVisible");
            OnPropertyChanged("IsDebugLoggingEnabled");
        }

        /// <summary>
        /// A new command is built on every read.
        /// </summary>
        public ICommand AdvDebugCmd { get { return new RelayCommand(o =>
        {
            try
            {
                // The dialog is greyed while the options window is open, and the finally block
                // clears it even if the window throws.
                ScanDialog.IsGrayed = true;
                var vm = new AdvDebugOptsVM(DebuggableProducts);
                // The options are saved back to the items only when the user confirms.
                if (vm.ShowDialog() == true)
                {
                    vm.SaveTo(DebuggableProducts);
                    UpdateDebugUi();
                }
            }
            finally
            {
                ScanDialog.IsGrayed = false;
            }
        }); } }
    }
}
