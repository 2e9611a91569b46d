/*
 * Backs the page where the user picks an entitlement for a new case. LoadEntitlements fetches all
 * entitlements on a background worker. On completion, AddEntitlements wraps each one in
 * EntitlementInfo, narrows the product dropdown to the families present, then filters and sorts
 * the visible list. AllEntitlements holds the full set, and Entitlements is the filtered view
 * rebuilt whenever SelectedProduct changes, keeping the earlier selection by Id when it survives.
 * The selected row becomes the details panel's DataContext, which NextCmd hands to the create-case
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using static Alvovio.Diag.Ui.ViewModel;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.Sfdc;
using System.ComponentModel;
using Alvovio.Diag.Ui.Net3.SfdcWidgets;
using System.Collections.ObjectModel;
using System.Windows.Data;
using Extensions = Alvovio.Diag.Framework.ExtensionMethods;
using System.Windows.Documents;


namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    public partial class SfdcEntitlementsPageVM : SfdcSessionViewModel<SfdcEntitlementsPage>
    {
        /// <summary>
        /// Every entitlement from the last load. Entitlements is refilled from these same objects
        /// on each filter change.
        /// </summary>
        private ObservableCollection<EntitlementInfo> _AllEntitlements = new ObservableCollection<EntitlementInfo>();
        private ObservableCollection<EntitlementInfo> _Entitlements = new ObservableCollection<EntitlementInfo>();
        /// <summary>
        /// -1 means no row is selected; IsEntitlementSelected, and through it the Next button, keys
        /// off that value.
        /// </summary>
        private int _SelectedEntitlementIndex = -1;
        /// <summary>
        /// Index into ProductNames rather than an id, so it only stays meaningful if it is set
        /// again after ProductNames is replaced or sorted, as TrySelect does.
        /// </summary>
        private int _SelectedProduct = 0;
        /// <summary>
        /// Zero hides the progress bar through LoadProgressVisible, so nothing shows until the
        /// first nonzero report.
        /// </summary>
        private double _LoadProgress = 0;
        private bool _EntitlementsLoaded = false;

        public override SfdcUploadVM.Page PageId { get { return SfdcUploadVM.Page.Entitlements; } }
        /// <summary>
        /// Display wrapper around one entitlement that flattens account and date fields for binding
        /// and carries filter and sort flags, which FilterEntitlements fills in once and marks with
        /// IsProcessed.
        /// </summary>
        public class EntitlementInfo
        {
            public List<string> ProductFamilies { get; set; }
            public List<string> ProductNames { get; set; }
            internal bool IsScannedProduct { get; set; }
            internal bool IsScannedProductFamily { get; set; }
            internal bool IsBCS { get; set; }
            internal bool IsProcessed { get; set;  }

            internal bool IsCloudEntitlement { get { return string.IsNullOrEmpty(Id);} }

            public EntitlementInfo()
            {
                SfdcEntitlement = new EntitlementWithProducts();
                ProductFamilies = new List<string>();
            }

            public EntitlementInfo(EntitlementWithProducts sfdc_entitlement)
            {
                SfdcEntitlement = sfdc_entitlement;

                // The sets drop duplicates, so a family named on several products is kept once; a
                // null name or family becomes an empty string, which AddEntitlements skips when
                // building the dropdown.
                Set<string> pfams = new Set<string>();
                Set<string> prodnames = new Set<string>();
                if (null != sfdc_entitlement.ProductDetails)
                {
                    foreach (var prod in sfdc_entitlement.ProductDetails)
                    {
                        prodnames.Add(prod.Name ?? "");
                        pfams.Add(prod.Product_Family__c ?? "");
                    }
                }
                ProductFamilies = new List<string>(pfams);
                ProductNames = new List<string>(prodnames);
            }

            // For now, directly expose most of the Entitlement & Product information.  Eventually, if they will be
            // good reason to hide the "Sfdc" datatypes from the user interface, more items in those classes can be 
            // exposed directly.  Until then, those datatypes can be used directly in the page's xaml.
            public string Id { get { return SfdcEntitlement.Id; } }
            public string CompanyName { get { return SfdcEntitlement.AccountName; } }
            public string AccountId { get { return SfdcEntitlement.AccountId; } }
            public string Type { get { return SfdcEntitlement.Type; } }
            public string EntitlementName { get { return SfdcEntitlement.Name; } }
            public string Address { get { return SfdcEntitlement.InstalledAtAddress; } }
            public string ProductName { get { return SfdcEntitlement.EntitlementDescription; } }
            public string StartDate { get { return SfdcEntitlement.StartDate.ToShortDateString(); } }
            public string EndDate { get { return SfdcEntitlement.EndDate.ToShortDateString(); } }

            public EntitlementWithProducts SfdcEntitlement { get; set; }                // for exposing other fields to XAML.
        }

        public ObservableCollection<EntitlementInfo> AllEntitlements { get { return _AllEntitlements; } }
        public ObservableCollection<EntitlementInfo> Entitlements { get { return _Entitlements; } }

        [Localize]
        public ObservableCollection<LtString> ProductNames { get; set; }

        /// <summary>
        /// Setting this refilters at once, so ProductNames must already hold an entry at the new
        /// index.
        /// </summary>
        public int SelectedProduct
        {
            get
            {
                return _SelectedProduct;
            }
            set
            {
                _SelectedProduct = value;
                FilterEntitlements();

                OnPropertyChanged("SelectedProduct");
            }
        }

        /// <summary>
        /// A negative value clears the index but leaves the details panel on its previous
        /// entitlement; a non-negative value must index into the filtered Entitlements.
        /// </summary>
        public int SelectedEntitlementIndex
        {
            get
            {
                return _SelectedEntitlementIndex;
            }
            set
            {
                _SelectedEntitlementIndex = value;

                if (value >= 0)
                {
                    View.EntitlementDetails.DataContext = Entitlements[value];
                }

                OnPropertyChanged("SelectedEntitlementIndex");
            }
        }

        /// <summary>
        /// The constructor binds the Next button's Enabled state to this.
        /// </summary>
        [DependsOn("SelectedEntitlementIndex")]
        public bool IsEntitlementSelected
        {
            get { return (_SelectedEntitlementIndex != -1); }
        }


        public double LoadProgress
        {
            get
            {
                return _LoadProgress;
            }
            set
            {
                _LoadProgress = value;
                OnPropertyChanged("LoadProgress");
            }
        }

        [DependsOn("LoadProgress")]
        public bool LoadProgressVisible
        {
            get
            {
                return (_LoadProgress != 0);
            }
        }

        /// <summary>
        /// Each Compare helper returns true only while the pair still ties, so the &amp;&amp; chain
        /// in SortEntitlements stops at the first differing key with result holding the answer. A
        /// shared reference gives 0 and stops, a single null sorts first (-1 or 1) and stops, and
        /// two distinct non-null items leave 0 and continue.
        /// </summary>
        private bool CompareRef(ref int result, object a, object b)
        {
            if (a == b)
            {
                result = 0;
                return false;
            }
            if (null == a)
                result = -1;
            if (null == b)
                result = 1;
            return (0 == result);           // both are non-null
        }
        /// <summary>
        /// True sorts before false: a=true, b=false gives -1. result is written only on a
        /// difference, so it relies on entering as 0, which the chain guarantees.
        /// </summary>
        private bool CompareBool(ref int result, bool a, bool b)
        {
            if (a && !b)
                result = -1;
            if (b && !a)
                result = 1;
            return (0 == result);
        }
        /// <summary>
        /// Null counts as empty; this String.Compare overload compares using the current culture.
        /// </summary>
        private bool CompareString(ref int result, string a, string b)
        {
            result = String.Compare(a ?? "", b ?? "");
            return (0 == result);
        }

        /// <summary>
        /// Order is BCS first, then Type alphabetically, then scanned-product matches, then
        /// scanned-family matches, then name. For example, a non-BCS "Gold" row precedes a non-BCS
        /// "Silver" row even when only the Silver one matches a scanned product.
        /// </summary>
        private void SortEntitlements()
        {
            Entitlements.Sort((a, b) =>
            {
                int result = 0;

                // The if only evaluates the chain for its effect on result; its body is empty.
                if (CompareRef(ref result, a, b) &&
                    CompareBool(ref result, a.IsBCS, b.IsBCS) &&
                    CompareString(ref result, a.Type, b.Type) &&
                    CompareBool(ref result, a.IsScannedProduct, b.IsScannedProduct) &&
                    CompareBool(ref result, a.IsScannedProductFamily, b.IsScannedProductFamily) &&
                    CompareString(ref result, a.EntitlementName, b.EntitlementName))
                { }
                return result;
            });
        }

        /// <summary>
        /// The selected dropdown entry maps to a family. A null family shows everything, and
        /// "ScannedFamilies" and "Scanned" are markers that filter on the scan flags instead of a
        /// family name.
        /// </summary>
        private void FilterEntitlements()
        {
            var family = Parent.GetFamilyForLTID(ProductNames[SelectedProduct].Id);

            // Remembers the selected row's Id before clearing, so AutoselectEntitlement can
            // reselect it if it passes the new filter.
            string selected_id = null;
            if (SelectedEntitlementIndex >= 0 && SelectedEntitlementIndex < Entitlements.Count)
                selected_id = Entitlements[SelectedEntitlementIndex].Id;
            Entitlements.Clear();

            foreach (var e in AllEntitlements)
            {
                // Flags are computed on an entitlement's first pass only; later changes to the
                // parent's scanned sets do not reach entitlements already processed.
                if (!e.IsProcessed)
                {
                    e.IsScannedProduct = Parent.ScannedSfdcProducts.ContainsAny(e.ProductNames);
                    e.IsScannedProductFamily = Parent.ScannedFamilies.ContainsAny(e.ProductFamilies);
                    // Case-sensitive substring test on Type, so both "Business Critical Support"
                    // and "BCS Gold" count.
                    e.IsBCS = (null != e.Type && ((e.Type.Contains("Business Critical") || e.Type.Contains("BCS"))));
                    e.IsProcessed = true;
                }
                // Null is mapped to "" only for the switch; the default branch still tests the
                // original null to let every entitlement through.
                switch (family ?? "")
                {
                    case "ScannedFamilies":
                        if (e.IsScannedProductFamily)
                            Entitlements.Add(e);
                        break;
                    case "Scanned":
                        if (e.IsScannedProduct)
                            Entitlements.Add(e);
                        break;
                    default:
                        if (null == family || e.ProductFamilies.Contains(family))
                            Entitlements.Add(e);
                        break;
                }
            }

            AutoselectEntitlement(selected_id);
        }

        /// <summary>
        /// Falls back to row 0 when the Id is not in the filtered list; the search starts at 1
        /// because 0 is already the default. If the remembered row is now fourth, index 3 is
        /// chosen; an empty list sets -1, which disables Next.
        /// </summary>
        private void AutoselectEntitlement(string id)
        {
            if (Entitlements.Count > 0)
            {
                var sel = 0;
                for (var i = 1; i < Entitlements.Count; ++i)
                {
                    if (id == Entitlements[i].Id)
                    {
                        sel = i;
                        break;
                    }
                }
                SelectedEntitlementIndex = sel;

            }
            else
            {
                SelectedEntitlementIndex = -1;
            }
        }

        public SfdcEntitlementsPageVM(SfdcEntitlementsPage view) : base(view) 
        {
            Loaded += SfdcEntitlementsPageVM_Loaded;
            var next = new ButtonItem { Label = "Next_LT", Command = NextCmd, Default = true };
            BindingOperations.SetBinding(next, ButtonItem.EnabledProperty, new Binding("IsEntitlementSelected") { Source = this });
            _Buttons = new[]
            {
                new SecondaryButtonItem { Label = "Back_LT", Command = BackCmd },
                next
            };
        }

        /// <summary>
        /// On first show the dropdown offers every family, before any entitlements exist.
        /// </summary>
        void SfdcEntitlementsPageVM_Loaded(object sender, object eventArgs)
        {
            SetProductNames();
        }
        /// <summary>
        /// Initialize Product Names to valid families, regardless of whether they are detected.
        /// Then append ProdFamilies/ProdNames if they are.
        /// </summary>
        /// <param name="detected_products"></param>
        private void SetProductNames(Set<string> detected_products = null, Set<string> detected_product_names = null)
        {
            if (null == detected_products)
                ProductNames = new ObservableCollection<LtString>(Parent.ProductFamilies);
            else
            {
                try
                {
                    string id = ProductNames[SelectedProduct].Id;
                }
                catch { }
                // Adds the marker families only when some loaded family or product was scanned, so
                // the Scanned entries survive the filter below only then. This changes the
                // caller's set.
                if (detected_products.ContainsAny(Parent.ScannedFamilies))
                    detected_products.Add("ScannedFamilies");
                if (detected_product_names.ContainsAny(Parent.ScannedSfdcProducts))
                    detected_products.Add("Scanned");
                ProductNames = new ObservableCollection<LtString>();
                foreach (var pf in Parent.ProductFamilies)
                {
                    var family = Parent.GetFamilyForLTID(pf.Id);
                    // Entries with no family, such as one for any product, are always kept.
                    if (null == family || detected_products.Contains(family))
                        ProductNames.Add(pf);
                }
            }
            UpdateIsoText();
            // Sorting by display text before TrySelect makes the stored index match the final
            // order.
            Extensions.Sort(ProductNames, (a, b) => { return a.Text.CompareTo(b.Text); });
            // Selecting goes through the SelectedProduct setter and so refilters; if
            // "AnyProduct_LT" is absent, the old index is kept unchanged.
            TrySelect("AnyProduct_LT");
        }

        /// <summary>
        /// Selects the product entry with the given LT id, when the list has it.
        /// </summary>
        private void TrySelect(string ltid)
        {
            for (int i = 0; i < ProductNames.Count; i++)
            {
                if (ProductNames[i].Id == ltid)
                {
                    SelectedProduct = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Clearing the flag first keeps EntitlementsEmpty false while the request runs.
        /// </summary>
        internal void LoadEntitlements()
        {
            EntitlementsLoaded = false;
            AllEntitlements.Clear();
            // GetEntitlements produces the result, AddEntitlements handles completion and
            // LoadProgressChanged handles progress reports.
            _Worker = new SfdcBackgroundWorker(Parent.SfdcSession)
                        .Do<SfdcBackgroundWorker, object>(GetEntitlements, AddEntitlements, LoadProgressChanged);
        }

        private void LoadProgressChanged(ProgressChangedEventArgs e)
        {
            LoadProgress = e.ProgressPercentage;
        }

        private object GetEntitlements(SfdcBackgroundWorker bw)
        {
            return bw.SfdcSession.GetAllEntitlements(bw);
        }

        private void AddEntitlements(RunWorkerCompletedEventArgs e)
        {
            // A cancelled load logs out and closes the window instead of showing an empty list.
            if (e.Cancelled)
            {
                Parent.LogoutCloseWindow();
                return;
            }
            // Distinct non-empty families and product names across all entitlements, used to limit
            // the dropdown to what the account has.
            var families = new Set<string>();
            var products = new Set<string>();
            AllEntitlements.Clear();
            // A null or differently typed result leaves the list empty, which EntitlementsEmpty
            // then reports.
            IEnumerable<EntitlementWithProducts> entitlements = e.Result as IEnumerable<EntitlementWithProducts>;
            if (null != entitlements)
            {
                foreach (var ent in entitlements)
                {
                    var info = new EntitlementInfo(ent);
                    AllEntitlements.Add(info);
                    if (null != info.ProductFamilies)
                    {
                        foreach (var pf in info.ProductFamilies)
                        {
                            if (!(string.IsNullOrEmpty(pf)))
                            {
                                families.Add(pf);
                            }
                        }
                        foreach (var pn in info.ProductNames)
                        {
                            if (!(string.IsNullOrEmpty(pn)))
                            {
                                products.Add(pn);
                            }
                        }
                    }
                }
            }
            SetProductNames(families, products);
            View.EntitlementList.ClearSort();
            FilterEntitlements();
            // Sorting must follow filtering, because FilterEntitlements re-adds rows in
            // AllEntitlements order.
            SortEntitlements();
            // Set after filtering so EntitlementsEmpty reflects the filtered count.
            EntitlementsLoaded = true;
            if (Entitlements.Count > 0)
            {
                View.EntitlementList.SelectedIndex = 0;
                View.EntitlementList.Focus();
                System.Windows.Input.Keyboard.Focus(View.EntitlementList);
            }
        }

        public bool EntitlementsLoaded
        {
            get
            {
                return _EntitlementsLoaded;
            }
            set
            {
                _EntitlementsLoaded = value;
                OnPropertyChanged("EntitlementsLoaded");
            }
        }

        /// <summary>
        /// True only after a finished load leaves nothing passing the filter, so an empty message
        /// never shows mid-load.
        /// </summary>
        [DependsOn("EntitlementsLoaded")]
        public bool EntitlementsEmpty
        {
            get
            {
                return (EntitlementsLoaded && (null == Entitlements || Entitlements.Count == 0));
            }
        }

        /// <summary>
        /// Each get builds a new RelayCommand; the constructor keeps one instance per button.
        /// </summary>
        public ICommand BackCmd
        {
            get
            {
                return new RelayCommand(o =>
                {
                    Parent.CurrentPage = SfdcUploadVM.Page.Choice;
                });
            }
        }

        public ICommand NextCmd
        {
            get
            {
                return new RelayCommand(o =>
                {
                    // Hands the entitlement shown in the details panel, placed there by
                    // SelectedEntitlementIndex, to the create-case view model before switching
                    // pages, so it is in place when that page appears.
                    Parent.View.CreateCasePage.ViewModel.Entitlement = View.EntitlementDetails.DataContext as EntitlementInfo;
                    Parent.CurrentPage = SfdcUploadVM.Page.CreateCase;
                });
            }
        }
        public ICommand EntitlementNotListedCmd
        {
            get
            {
                return new RelayCommand(o =>
                {
                    Parent.CurrentPage = SfdcUploadVM.Page.NoEntitlements;
                });
            }
        }
    }
}
