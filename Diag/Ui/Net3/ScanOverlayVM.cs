using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui.Net3.ScanPages;
using Alvovio.Help;
using static Alvovio.Diag.Database.ProdScan;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The scan wizard shown over the main window: its steps follow the mode, it keeps the
    /// products and data type chosen on its pages and enables their scans before the script
    /// engine runs (ConfigureScan), the way the silent run does.
    /// </summary>
    public class ScanOverlayVM : WizardOverlayVM
    {
        public enum Mode
        {
            CommonIssues,
            ThreatScan,
            DataCollection,
            CustomFilesOnly,
            WizProd,
        }

        private ProductDataCollectionType _DataCollectionType = ProductDataCollectionType.UNKNOWN;
        private bool _ChooseAdditionalFiles;
        private bool _IsProactive180Scan;
        private bool _IsProactiveFullScan;
        private readonly Dictionary<string, Set<CategoryType>> _DisabledScans = new Dictionary<string, Set<CategoryType>>();
        private SelectProductStep _SelectProductStep;
        private SelectDataStep _SelectDataStep;
        private SelectPsReportTypeStep _SelectPsReportTypeStep;

        public ScanOverlayVM(Mode mode, bool isModeAutoDetected)
        {
            ScanMode = mode;
            IsModeAutoDetected = isModeAutoDetected;
            _ChooseAdditionalFiles = mode == Mode.CustomFilesOnly;
            DebuggableProducts.ItemChanged += (s, e) => OnPropertyChanged("IsDebugConfigured");

            switch (mode)
            {
                case Mode.ThreatScan:
                    Steps.Add(new ThreatAnalysisConfigurationStep(this));
                    break;
                case Mode.CustomFilesOnly:
                    Steps.Add(new AdditionalOptionsStep(this));
                    break;
                case Mode.CommonIssues:
                    Steps.Add(_SelectProductStep = new SelectProductStep(this));
                    Steps.Add(new AdditionalOptionsStep(this));
                    AddDatabaseCredentialsSteps();
                    break;
                default:
                    Steps.Add(_SelectProductStep = new SelectProductStep(this));
                    Steps.Add(_SelectDataStep = new SelectDataStep(this));
                    // The products page detected the data type before the data step existed.
                    AddReportTypeStep();
                    Steps.Add(new AdditionalOptionsStep(this));
                    AddDatabaseCredentialsSteps();
                    Steps.Add(new CaseNumberStep(this));
                    Steps.Add(new ReproduceStep(this));
                    break;
            }
            Steps.Add(new ScanningStep(this));
            Steps.Add(new SaveStep(this));

            // After the reboot that debug logging asked for, the products and their settings are
            // read back from the report.
            if (IsRebootedForDebug)
                DebugActionsVM.ReloadDebugSettingsFromDb(ScanProducts, DebuggableProducts);

            MoveFirst();
        }

        /// <summary>
        /// A credentials step for each listed product whose plugin makes database credentials.
        /// </summary>
        private void AddDatabaseCredentialsSteps()
        {
            foreach (var product in ScanProducts)
            {
                var creator = product.Plugin.GetExtension<ICreateDatabaseCredential>();
                if (creator != null)
                    Steps.Add(new DatabaseCredentialsStep(this, new DbCredentialsModel(creator) { Header = product.Plugin.DisplayName }));
            }
        }

        public Mode ScanMode { get; private set; }

        public bool IsModeAutoDetected { get; private set; }

        /// <summary>
        /// The products listed by the select-products page, checked or not.
        /// </summary>
        public List<ProductItem> ScanProducts { get; } = new List<ProductItem>();

        /// <summary>
        /// The products whose debug logging the wizard turns on while the issue is reproduced.
        /// </summary>
        public ProductItemCollection DebuggableProducts { get; } = new ProductItemCollection();

        public bool IsDebugConfigured
        {
            get { return DebuggableProducts.TrueForAny(p => p.IsChecked == true); }
        }

        public bool IsRebootedForDebug
        {
            get { return AppUi.Current != null && AppUi.Current.RebootState == AppUi.RebootType.AfterInitialPage; }
        }

        /// <summary>
        /// Choosing proactive data adds the report-type step after the data step.
        /// </summary>
        public ProductDataCollectionType DataCollectionType
        {
            get { return _DataCollectionType; }
            set
            {
                _DataCollectionType = value;
                AddReportTypeStep();
                OnPropertyChanged("DataCollectionType");
                RefreshUi();
            }
        }

        /// <summary>
        /// Proactive data, once the data step exists, adds the report-type step after it (once).
        /// </summary>
        private void AddReportTypeStep()
        {
            if ((_DataCollectionType == ProductDataCollectionType.Proactive180 || _DataCollectionType == ProductDataCollectionType.ProactiveFull)
                && _SelectPsReportTypeStep == null && _SelectDataStep != null)
            {
                _SelectPsReportTypeStep = new SelectPsReportTypeStep(this);
                Steps.Insert(Steps.IndexOf(_SelectDataStep) + 1, _SelectPsReportTypeStep);
            }
        }

        public bool ChooseAdditionalFiles
        {
            get { return _ChooseAdditionalFiles; }
            set
            {
                _ChooseAdditionalFiles = value;
                OnPropertyChanged("ChooseAdditionalFiles");
            }
        }

        public bool IsProactive180Scan
        {
            get { return _IsProactive180Scan; }
            set
            {
                _IsProactive180Scan = value;
                OnPropertyChanged("IsProactive180Scan");
            }
        }

        public bool IsProactiveFullScan
        {
            get { return _IsProactiveFullScan; }
            set
            {
                _IsProactiveFullScan = value;
                OnPropertyChanged("IsProactiveFullScan");
            }
        }

        public void ShowSelectProducts()
        {
            if (_SelectProductStep != null)
                _SelectProductStep.Show();
        }

        public void Close(object page)
        {
            ViewModel.Close(this);
        }

        /// <summary>
        /// The highest default data type among the checked products; none checked leaves it.
        /// </summary>
        public void DetectDataTypeFromSelectedProducts()
        {
            var detected = ProductDataCollectionType.UNKNOWN;
            foreach (var product in ScanProducts)
            {
                if (product.IsChecked == true && product.Plugin.DataCollectionDefault > detected)
                    detected = product.Plugin.DataCollectionDefault;
            }
            if (detected != ProductDataCollectionType.UNKNOWN && detected != DataCollectionType)
                DataCollectionType = detected;
        }

        /// <summary>
        /// The scan categories of the mode; for data collection they follow the data type the way
        /// the silent run maps its options (logs, for support, all data).
        /// </summary>
        public IEnumerable<CategoryType> GetScanCategories()
        {
            var categories = new List<CategoryType>();
            switch (ScanMode)
            {
                case Mode.CommonIssues:
                    categories.Add(CategoryType.HealthCheck);
                    break;
                case Mode.ThreatScan:
                    categories.Add(CategoryType.Virus);
                    break;
                case Mode.CustomFilesOnly:
                    categories.Add(CategoryType.CustomFile);
                    break;
                default:
                    switch (DataCollectionType)
                    {
                        case ProductDataCollectionType.LogsOnly:
                            categories.Add(CategoryType.AllLogs);
                            break;
                        case ProductDataCollectionType.AllData:
                            categories.Add(CategoryType.PassiveScan);
                            categories.Add(CategoryType.ProductState);
                            categories.Add(CategoryType.ShowProduct);
                            categories.Add(CategoryType.AvailableOnDemandLogs);
                            break;
                        default:
                            categories.Add(CategoryType.PassiveScan);
                            categories.Add(CategoryType.ProductState);
                            break;
                    }
                    if (IsProactive180Scan || IsProactiveFullScan)
                        categories.Add(CategoryType.ProactiveServices);
                    if (IsDebugConfigured)
                        categories.Add(CategoryType.DebugLogs);
                    break;
            }
            return categories;
        }

        public void FilterOutScan(string product, CategoryType category)
        {
            Set<CategoryType> set;
            if (!_DisabledScans.TryGetValue(product, out set))
                _DisabledScans[product] = set = new Set<CategoryType>();
            set.Add(category);
        }

        public void RemoveScanFilter(string product, CategoryType category)
        {
            Set<CategoryType> set;
            if (_DisabledScans.TryGetValue(product, out set))
                set.Remove(category);
        }

        /// <summary>
        /// Enables the scans of the checked products in the report database, stores the options
        /// pages' choices and the custom file script, as the silent run does before the engine runs.
        /// </summary>
        public bool ConfigureScan(ScriptBackgroundWorker bw)
        {
            var products = new List<string>();
            foreach (var product in ScanProducts)
            {
                if (product.IsChecked == true)
                    products.Add(product.ShortName);
            }

            foreach (WizardStep step in Steps)
            {
                var options = step as AdditionalOptionsStep;
                if (options != null && options.IsVisible)
                {
                    // The options pages are product controls, so they are read on the UI thread.
                    var app = System.Windows.Application.Current;
                    if (app != null && !app.Dispatcher.CheckAccess())
                        app.Dispatcher.Invoke(new Action(options.Apply));
                    else
                        options.Apply();
                }
            }

            using (Db db = App.Current.Sdb.OpenDb())
            {
                foreach (CategoryType category in GetScanCategories())
                {
                    SdProdScan.EnableProductScans(db, category, ScanMode == Mode.ThreatScan ? null : products, _DisabledScans);
                }
            }

            if (CustomFileItem.LoadCustomFileScript())
                CustomFileItem.EnableCollector();
            return true;
        }

        /// <summary>
        /// Adds the pages that show the new report to the main window.
        /// </summary>
        public void OnScanComplete()
        {
            var ui = AppUi3.Current;
            if (ui == null)
                return;
            ui.AddReportPage();
            ui.AddInformationPage();
            ui.AddThreatAnalysisPage();
            ProactiveServiceTabs.Add(ui, false);
            ui.AddSavePage();
        }
    }

    /// <summary>
    /// Products with check boxes; ItemChanged tells of an item added, removed, checked or unchecked.
    /// </summary>
    public class ProductItemCollection : ObservableCollection<ProductItem>
    {
        public event EventHandler ItemChanged;

        protected override void InsertItem(int index, ProductItem item)
        {
            base.InsertItem(index, item);
            item.PropertyChanged += Item_PropertyChanged;
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= Item_PropertyChanged;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
                item.PropertyChanged -= Item_PropertyChanged;
            base.ClearItems();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            ItemChanged.FireEvent(this, EventArgs.Empty);
        }

        void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked")
                ItemChanged.FireEvent(this, EventArgs.Empty);
        }
    }
}
