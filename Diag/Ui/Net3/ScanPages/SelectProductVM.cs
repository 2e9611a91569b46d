/*
 * Builds the product selection tree for a scan wizard page from the product plugins that are
 * marked for display, placing each in an installed, cloud or other group. Plugins that share a
 * family name are nested under a family node, and single plugins are listed directly. FillProducts
 * rebuilds the groups, ScanDialog.ScanProducts and the added lists from scratch at construction
 * and whenever the UI product display mode changes, then checks products named on the command line
 * or falls back to defaults by scan mode. Each later change to a group's check state re-runs data
 * type detection on the scan dialog and re-evaluates IsNextEnabled. Outside GUI run mode the page
 * can hide itself, and RunSilent picks groups without user input.
 */
using Alvovio.Diag.Framework;
using System.Collections.Generic;
using System;
using System.ComponentModel;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Help;
using Alvovio.Help.UI;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    [Localize]
    public class SelectProductVM : ScanStepPageVM<SelectProduct>
    {
        /// <summary>
        /// Starts true; SetInitialVisibility may clear it and Show sets it again.
        /// </summary>
        private bool _IsVisible = true;
        private List<ProductFamily> _AddedFamilies = new List<ProductFamily>();
        private List<ProductItem> _AddedProducts = new List<ProductItem>();

        private List<ProductGroup> _ProductGroups = new List<ProductGroup>();
        private ProductGroup _InstalledProducts = new ProductGroup() { Name = "InstalledProducts_LT" };
        private ProductGroup _OtherProducts = new ProductGroup() { Name = "OtherProducts_LT" };
        private ProductGroup _CloudProducts = new ProductGroup() { Name = "CloudProducts_LT" };
        /// <summary>
        /// Set by AutocheckProducts when the command line names products, and cleared again there
        /// if nothing ended up checked; SetInitialVisibility and RunSilent read it.
        /// </summary>
        private bool ProductsAreSelectedOnCmdLine = false;
        private const string DownloadLocation    = "https://downloads.example/downloads/premium_services/support/";


        /// <summary>
        /// FillProducts must run before SetInitialVisibility, because visibility reads
        /// ProductsAreChecked and ProductsAreSelectedOnCmdLine, which autocheck sets during the
        /// fill.
        /// </summary>
        public SelectProductVM(ScanStep step)
        {
            Step = step;
            FillProducts();
            SetInitialVisibility();

            // Without UiProperties.Current there is no subscription, so display mode changes do
            // not rebuild the list.
            if (UiProperties.Current != null)
            {
                UiProperties.Current.PropertyChanged += new PropertyChangedEventHandler(Current_PropertyChanged);
            }
        }

        void Current_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A display mode change can alter which brands are shown, so the whole tree is rebuilt
            // and the selection is reset to the first item.
            if (e.PropertyName == "UiProductDisplayMode")
            {
                FillProducts();
                View.SelectFirstItem();
            }
        }

        /// <summary>
        /// When the command line selected nothing, the installed group is checked. If that still
        /// leaves nothing checked, or one of the listed command line options is present, the other
        /// group is checked as well. Data type detection then runs on the final choice.
        /// </summary>
        public override void RunSilent()
        {
            if (!ProductsAreSelectedOnCmdLine)
            {
                _InstalledProducts.IsChecked = true;

                if (!ProductsAreChecked)
                {
                    _OtherProducts.IsChecked = true;                    
                }
                else if(Alvovio.Diag.Framework.App.Current.CmdLine.IsAnyCmdLineOption(CmdLineOption.noncp,
                    CmdLineOption.problemReporter, CmdLineOption.instband ,CmdLineOption.plugin))   // WPC too noncp is used
                {
                    _OtherProducts.IsChecked = true;
                }               
            }

            ScanDialog.DetectDataTypeFromSelectedProducts();
        }

        protected override void OnCreated()
        {
            View.SelectFirstItem();
            base.OnCreated();
            // These handlers are attached only here, after construction, so checks made by the
            // fill in the constructor do not reach them; FillProducts calls detection itself
            // instead.
            _InstalledProducts.PropertyChanged += new PropertyChangedEventHandler(_Products_PropertyChanged);
            _OtherProducts.PropertyChanged += new PropertyChangedEventHandler(_Products_PropertyChanged);
            _CloudProducts.PropertyChanged += new PropertyChangedEventHandler(_Products_PropertyChanged);

            // An exact equality test, unlike the flag test in AutocheckProducts, so a mode that
            // only includes WPC among other flags does not download.
            if (UiProperties.Current.UiProductDisplayMode == ProductBrand.WPC)
            {
                DownloadDynamicCollectionScript();
            }
        }

        protected override void OnUnloaded()
        {
            // Detection runs again when leaving the page so the dialog holds the data type for the
            // final selection.
            ScanDialog.DetectDataTypeFromSelectedProducts();
            base.OnUnloaded();
        }

        void _Products_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only check state changes matter here; other group property changes are ignored.
            if (e.PropertyName == "IsChecked")
            {
                ScanDialog.DetectDataTypeFromSelectedProducts();
                OnPropertyChanged("IsNextEnabled");
            }
        }
        public override bool IsNextEnabled
        {
            // Make sure that user selects at least something
            get { return ProductsAreChecked; }
        }

        public override bool IsVisible
        {
            get { return _IsVisible; }
        }

        public override void Show()
        {
            _IsVisible = true;
            OnPropertyChanged("IsVisible");
        }

        /// <summary>
        /// In GUI run mode the page is always shown. Otherwise it is hidden when something is
        /// checked and either the mode was auto detected with the askqueue option, or products came
        /// from the command line and the next page is not the scan. Example: not GUI, command line
        /// products matched, scan mode DataCollection, so NextPageIsScanning is false, isVisible is
        /// true and _IsVisible becomes false.
        /// </summary>
        private void SetInitialVisibility()
        {
            bool isUserMsp = ScanDialog.IsModeAutoDetected && BrileRoProperties.Current != null
                          && BrileRoProperties.Current.CmdLine.IsCmdLineOption(CmdLineOption.askqueue);

            bool isVisible = ProductsAreChecked && (isUserMsp || (ProductsAreSelectedOnCmdLine && !NextPageIsScanning()));
            if (BrileRoUi3.Current.Startup.RunMode == RunMode.GUI)
            {
                _IsVisible = true;
            }
            else
            {
                _IsVisible &= !isVisible;  //don't show this page
            }
            
        }

        private bool ProductsAreChecked
        {
            get
            {
                // Comparing with != false counts a null (partly checked) group state as a
                // selection.
                return _InstalledProducts.IsChecked != false ||
                      _OtherProducts.IsChecked != false ||
                      _CloudProducts.IsChecked != false;
            }
        }

        /// <summary>
        /// True only in CommonIssues mode when no additional files are to be chosen; every other
        /// case yields false.
        /// </summary>
        private bool NextPageIsScanning()
        {
            if (ScanDialog.ScanMode != ScanOverlayVM.Mode.CommonIssues)
            {
                return false;
            }

            if (ScanDialog.ChooseAdditionalFiles)
            {
                return false;
            }
            
            return true;
        }
        public string Label
        {
            get
            {
                // Returns a localization key, with one text for the CommonIssues scan and another
                // for every other mode.
                switch (ScanDialog.ScanMode)
                {
                    case ScanOverlayVM.Mode.CommonIssues:
                        return "SelectProductsForScan_LT";
                    default:
                        return "SelectProductsForCollect_LT";
                }
            }
        }

        [Localize]
        public List<ProductFamily> AddedFamilies
        {
            get { return _AddedFamilies; }
        }

        [Localize]
        public List<ProductItem> AddedProducts
        {
            get { return _AddedProducts; }
        }

        public List<ProductGroup> ProductGroups
        {
            get { return _ProductGroups; }
        }

        private void FillProducts()
        {
            _InstalledProducts.Clear();
            _OtherProducts.Clear();
            _CloudProducts.Clear();
            _AddedProducts.Clear();
            _AddedFamilies.Clear();
            // ScanProducts is cleared together with the groups, so a rebuild does not leave
            // duplicate entries from the previous fill.
            ScanDialog.ScanProducts.Clear();

            // new DictionaryList<familyname => all products of that family>
            DictionaryList<string, ProductItem> installedFamilies = new DictionaryList<string, ProductItem>();
            // other families are those that are neither installed nor cloud products
            DictionaryList<string, ProductItem> otherFamilies = new DictionaryList<string, ProductItem>();
            DictionaryList<string, ProductItem> cloudProducts = new DictionaryList<string, ProductItem>();

            if (UiProperties.Current != null && PelnoFenucts.Current != null && PelnoFenucts.Current.Plugins != null)
            {
                foreach (IProductPlugin plugin in PelnoFenucts.Current.Plugins.Values)
                {
                    // A plugin must be displayable itself and its brand must be shown in the
                    // current UI display mode; either alone is not enough.
                    if (plugin.IsDisplayed && UiProperties.Current.IsUiProductDisplayed(plugin.Brand))
                    {
                        ProductItem productItem = new ProductItem(plugin);

                        //so we could use later in perepping the scan adapter dictionary
                        ScanDialog.ScanProducts.Add(productItem);
                        // Installed takes precedence, so an installed cloud product goes into the
                        // installed group and not the cloud group.
                        if (plugin.IsInstalled)
                        {
                            installedFamilies.Add(plugin.FamilyName, productItem);
                        }
                        else if (plugin.IsACloudProduct)
                        {
                            cloudProducts.Add(plugin.FamilyName, productItem);
                        }
                        else
                        {
                            otherFamilies.Add(plugin.FamilyName, productItem);
                        }
                    }
                }
            }

            // Families in the installed and cloud groups start expanded, while those in the other
            // group start collapsed.
            AddProductFamilies(_InstalledProducts, installedFamilies, true);
            AddProductFamilies(_CloudProducts, cloudProducts, true);
            AddProductFamilies(_OtherProducts, otherFamilies, false);

            UpdateIsoText();

            // Sorting runs only after every family and group has been filled, so each sort sees
            // the complete contents.
            foreach (ProductFamily family in AddedFamilies)    
            {
                family.Sort();
            }
            _InstalledProducts.Sort();
            _OtherProducts.Sort();
            _CloudProducts.Sort();

            // Groups are re-added only when non-empty, in the fixed order installed, cloud, other;
            // autocheck runs before this and works on the group objects directly.
            ProductGroups.Clear();
            AutocheckProducts();

            if (_InstalledProducts.Count > 0)
            {
                ProductGroups.Add(_InstalledProducts);
            }

            if (_CloudProducts.Count > 0)
            {
                ProductGroups.Add(_CloudProducts);
            }

            if (_OtherProducts.Count > 0)
            {
                ProductGroups.Add(_OtherProducts);
            }

            OnPropertyChanged("ProductGroups");
            View.SelectFirstItem();
            ScanDialog.DetectDataTypeFromSelectedProducts();
        }

        /// <summary>
        /// A key with two or more products becomes a ProductFamily whose items switch to short
        /// names. A key with one product adds that item directly, and an empty key adds nothing.
        /// Example: three plugins of one family give one family node with three items, three
        /// entries in AddedProducts and one in AddedFamilies.
        /// </summary>
        private void AddProductFamilies(ProductGroup group, DictionaryList<string,ProductItem> families, bool expanded)
        {
            foreach (KeyValuePair<string, List<ProductItem>> entry in families)
            {
                if (entry.Value.Count > 1)
                {
                    ProductFamily family = new ProductFamily() { Name = entry.Key };

                    foreach(ProductItem productItem in entry.Value)
                    {
                        productItem.UseShortName = true;
                        family.IsInitiallyExpanded = expanded;
                        family.Add(productItem);
                        AddedProducts.Add(productItem);
                    }

                    group.Add(family);
                    AddedFamilies.Add(family);
                }
                else if(entry.Value.Count == 1)
                {
                    // no family; just add product
                    group.Add(entry.Value[0]);
                    AddedProducts.Add(entry.Value[0]);
                }
            }
        }

        /// <summary>
        /// Products listed on the command line are checked first. If nothing ends up checked, the
        /// command line flag is cleared and scan mode defaults apply. Modes other than the three
        /// handled cases leave the page with nothing checked.
        /// </summary>
        private void AutocheckProducts()
        {
            CmdLineProducts cmdlineproducts = new CmdLineProducts();

            if (cmdlineproducts.Count > 0) // check them out
            {
                ProductsAreSelectedOnCmdLine = true;

                CheckMatchingProducts(_InstalledProducts, cmdlineproducts);
                CheckMatchingProducts(_OtherProducts, cmdlineproducts);
                CheckMatchingProducts(_CloudProducts, cmdlineproducts);
            }

            if (!ProductsAreChecked)
            {
                ProductsAreSelectedOnCmdLine = false;
                
                switch (ScanDialog.ScanMode)
                {
                    case ScanOverlayVM.Mode.CommonIssues:
                        _InstalledProducts.IsChecked = true;
                        break;

                    case ScanOverlayVM.Mode.DataCollection:
                    case ScanOverlayVM.Mode.WizProd:
                        _InstalledProducts.IsChecked = true;

                        // Tests WPC as a bit flag, so it holds whenever the display mode includes
                        // WPC, even combined with other brands.
                        if ((UiProperties.Current.UiProductDisplayMode & ProductBrand.WPC) == ProductBrand.WPC) // WPC
                        {
                            _InstalledProducts.IsChecked = true;
                            _OtherProducts.IsChecked = true;
                        }
                        break;

                }

            }
        }


        /// <summary>
        /// Walks one level of entries and recurses into families. Leaf entries are matched against
        /// the command line by ShortName, and a family is expanded when anything inside it matched.
        /// Returns whether any entry was checked.
        /// </summary>
        private bool CheckMatchingProducts(IEnumerable<IProductListEntry> list, CmdLineProducts cmdlineproducts)
        {
            bool foundSomething = false;
            foreach (IProductListEntry iplE in list)
            {
                ProductFamily pf = iplE as ProductFamily;
                if (pf != null)
                {
                    if (CheckMatchingProducts(pf, cmdlineproducts))
                    {
                        pf.IsInitiallyExpanded = true; // there is something inside 
                        foundSomething = true;
                    }
                }
                else if (cmdlineproducts.Contains(iplE.ShortName))
                {
                    iplE.IsChecked = true;
                    foundSomething = true;
                }
            }
            return foundSomething;
        }

        /// <summary>
        /// Saves the file into the current working directory. WebClient.DownloadFile replaces any
        /// existing file of that name. A failed download is written as an Info entry to the log
        /// table and not rethrown, so page creation continues.
        /// </summary>
        private void DownloadDynamicCollectionScript()
        {
            string fileName = "SelsarexDynamicCollectionScript.xaml";
            string url = DownloadLocation + fileName;
            string file = System.IO.Path.Combine( Environment.CurrentDirectory, fileName);

            try
            {
                using (System.Net.WebClient wc = new System.Net.WebClient())
                {
                    wc.DownloadFile(url, file);
                }
            }
            catch (Exception ex)
            {
                using (Db db = Alvovio.Diag.Framework.App.Current.Sdb.OpenDb())
                {
                    new Tables.SdCmdLog(new ObjectName(), Tables.SdCmdLogTbl.EntryType.Info,
                                        string.Format("Could not download dynamic collection script '{0}': {1}", url, ex.Message))
                       .Write(db);
                }
            }
        }
    }

}
