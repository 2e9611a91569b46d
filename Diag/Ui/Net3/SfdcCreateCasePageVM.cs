/*
 * View model for the page that builds a support case. It takes an entitlement, lists that
 * entitlement's products sorted by name, fetches versions for the selected product in the
 * background, and hands the finished case to the upload page. Setting Entitlement starts the
 * chain: it derives the platform and version, fills the product list and tries to preselect a
 * product. Selecting a product starts the version lookup and then version preselection.
 * Preselection ranks candidates against scanned product versions and products the local database
 * lists as installed. Product and version selections are indices into ProductList and VersionList,
 * where -1 means none.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.Sfdc;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Database;
using Alvovio.Diag.Os;

using ProductStatus = Alvovio.Diag.Database.ProductStatus;
namespace Alvovio.Diag.Ui.Net3 {
    using Product = Alvovio.Diag.Framework.Sfdc.Product;

    [Localize]
    public class SfdcCreateCasePageVM : SfdcSessionViewModel<SfdcCreateCasePage> {
        public override SfdcUploadVM.Page PageId
        {
            get { return SfdcUploadVM.Page.CreateCase; }
        }

        public string Comment { get; set; }
        private string PlatformNote;

        /// <summary>
        /// Builds a two-line text naming the detected and the system-reported OS. Any exception,
        /// including a failed lookup that returns null, yields "Unknown".
        /// </summary>
        private string GetOsName() {
            try
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    SdSystem sys = DbVarClass<SdSystem>.Lookup(db, App.Current.ExecutionDir);
                    return "Actual OS detected by DalreLin: " + sys.Name + Environment.NewLine +
                           "OS name as reported by system: " + sys.ProductName;
                }
            } catch
            {
                return "Unknown";	// just in case
            }
        }

        private SfdcEntitlementsPageVM.EntitlementInfo _Entitlement;
        public SfdcEntitlementsPageVM.EntitlementInfo Entitlement {
            get { return _Entitlement; }
            // Setting the entitlement converts the platform, rebuilds the product list, which
            // resets and may preselect product and version, and fills an empty Description from
            // the parent's customer info.
            set {
                _Entitlement = value;

                string platform;
                string version;
                var result = SfdcPlatform.TryToConvert(out platform, out version);
                Platform = platform;
                PlatformVersion = version;

                // The detected OS text is kept only when conversion is not OK, and UploadCmd later
                // puts it ahead of the description.
                if (result != SfdcPlatform.Result.OK)
                    PlatformNote = GetOsName();

                FillProductList(_Entitlement.SfdcEntitlement);
                if (string.IsNullOrEmpty(Description)) {
                    var cstinfo = Parent.CustomerInfo;
                    if (cstinfo != null) {
                        Description = cstinfo.Issue;
                        OnPropertyChanged("Description");
                    }
                }
            }
        }

        private int _Severity;
        public int Severity {
            get { return _Severity; }
            set { _Severity = value; OnPropertyChanged("Severity"); }
        }

        [DependsOn("Severity")]
        public bool IsSev4
        {
            get { return _Severity == 4; }
            // Setting false does nothing, so unchecking one severity option never clears Severity;
            // only checking another option changes it.
            set { if (value) Severity = 4; }
        }

        [DependsOn("Severity")]
        public bool IsSev3
        {
            get { return _Severity == 3; }
            set { if (value) Severity = 3; }
        }

        [DependsOn("Severity")]
        public bool IsSev2
        {
            get { return _Severity == 2; }
            set { if (value) Severity = 2; }
        }

        [DependsOn("Severity")]
        public bool IsSev1
        {
            get { return _Severity == 1; }
            set { if (value) Severity = 1; }
        }

        [DependsOn("Description", "Subject", "SelectedProduct", "SelectedVersion")]
        public bool IsCaseReady
        {
            get
            {
                // SelectedVersion is checked along with SelectedProduct because UploadCmd indexes
                // both lists without further checks, and the Create button is enabled from this
                // value.
                return   SelectedProduct  >= 0
                      && SelectedVersion  >= 0
                      && !String.IsNullOrEmpty(Description)
                      && !String.IsNullOrEmpty(Subject);
            }
        }

        ContactMethod _ContactBy = ContactMethod.Email;
        public ContactMethod ContactBy {
            get { return _ContactBy; }
            set { _ContactBy = value; OnPropertyChanged("ContactBy"); }
        }

        [DependsOn("ContactBy")]
        public bool ContactByPhone
        {
            // Like the severity flags, only a true value changes ContactBy.
            get { return _ContactBy == ContactMethod.Phone; }
            set { if (value) ContactBy = ContactMethod.Phone; }
        }

        [DependsOn("ContactBy")]
        public bool ContactByEmail
        {
            get { return _ContactBy == ContactMethod.Email; }
            set { if (value) ContactBy = ContactMethod.Email; }
        }

        public enum ContactMethod
        {
            Phone,
            Email
        }

        public string Description
        {
            get { return _Description; }
            set
            {
                _Description = value;
                OnPropertyChanged("Description");
            }
        }
        private string _Description;

        public string Subject
        {
            get { return _Subject; }
            set { _Subject = value; OnPropertyChanged("Subject"); }
        }
        private string _Subject;

        public string OsNameVersion
        {
            // Platform and PlatformVersion raise OsNameVersion rather than their own names, since
            // this combined text is what gets refreshed.
            get { return Platform + " " + PlatformVersion; }
        }

        public string ProductError
        {
            get { return _ProductError; }
            set { _ProductError = value; OnPropertyChanged("ProductError"); }
        }
        private string _ProductError;

        [DependsOn("ProductError")]
        public bool IsProductErrorVisible
        {
            get { return !String.IsNullOrEmpty(ProductError); }
        }

        public string Platform
        {
            get { return _Platform; }
            set { _Platform = value;  OnPropertyChanged("OsNameVersion"); }
        }
        private string _Platform;

        public string PlatformVersion
        {
            get { return _PlatformVersion; }
            set { _PlatformVersion = value; OnPropertyChanged("OsNameVersion"); }
        }
        private string _PlatformVersion;

        public class ProductInfo : IComparable<ProductInfo>
        {
            /// <summary>
            /// Wraps one entitled product; a null product gives an empty Name, so sorting and
            /// display still work.
            /// </summary>
            public ProductInfo(Product prod) {
                Product = prod;
            }
            public Product Product { get; set; }

            public string Name {
                get { return Product != null ? Product.Name : ""; }
            }

            public override string ToString()
            {
                return Name;
            }

            public int CompareTo(ProductInfo that)
            {
                // Ordering is by Name only, using string.CompareTo, which is culture-sensitive;
                // FillProductList sorts with it before indices are handed out.
                return Name.CompareTo(that.Name);
            }
        }

        public ObservableCollection<ProductInfo>  ProductList { get { return _ProductList; } }
        private ObservableCollection<ProductInfo> _ProductList = new ObservableCollection<ProductInfo>();

        public bool	HasProductChoice
        {
            // These count-based flags are not refreshed automatically, so FillProductList raises
            // HasProductChoice itself after refilling the list.
            get { return _ProductList.Count > 1; }
        }

        [DependsOn("HasProductChoice")]
        public bool ShowProductAsList {
            // This differs from HasProductChoice only when the list is empty: zero products still
            // shows the list form, and exactly one shows a single fixed value.
            get { return _ProductList.Count != 1; }
        }

        [DependsOn("SelectedProduct")]
        public string SelectedProductName
        {
            // An index of -1 maps to an empty name instead of indexing the list.
            get { return SelectedProduct < 0 ? "" : _ProductList[SelectedProduct].Name; }
        }

        public int SelectedProduct
        {
            get
            {
                return _SelectedProduct;
            }
            set
            {
                // Version state is cleared first so a version index can never point into the
                // previous product's list. The field is set directly, so no SelectedVersion change
                // is raised at this point.
                _SelectedVersion = -1;
                VersionList.Clear();
                ProductError = null;
                _SelectedProduct = value;
                // Any index of 0 or more starts a background version lookup. Setting -1, as
                // FillProductList does, only clears state.
                if (value >= 0) {
                    // The lookup queries the product captured here, so a later selection change
                    // does not alter which product is queried.
                    var product = _ProductList[value].Product;
                    SdBackgroundWorker.Do<IEnumerable<ProductVersion>>(bw => Parent.SfdcSession.GetVersionsForProduct(product, bw),
                        e => {
                            // Results are applied only if the lookup was not cancelled and its
                            // product is still selected; HasVersionChoice is raised either way.
                            if (!e.Cancelled && _SelectedProduct >= 0 && _SelectedProduct < _ProductList.Count
                                && _ProductList[_SelectedProduct].Product == product) {
                                // Reset through the property this time, so bindings see no version
                                // selected while the list is rebuilt.
                                SelectedVersion = -1;
                                VersionList.Clear();
                                foreach (var ver in (IEnumerable<ProductVersion>) e.Result)
                                    VersionList.Add(new VersionInfo(ver));
                                if (VersionList.Count == 0)
                                    ProductError = "NoVersionsForSelectedProduct_LT";
									
								// Sorting by name here makes VersionList indices match the order
								// in which GetEntitledVersions and AutoselectVersion scan them.
								VersionList.Sort((VersionInfo a, VersionInfo b) => { return a.CompareTo(b); });
                                if (VersionList.Count > 0)
                                    AutoselectVersion();
                            }
                            OnPropertyChanged("HasVersionChoice");
                        });
                }
                OnPropertyChanged("SelectedProduct");
            }
        }
        private int _SelectedProduct = -1;

        public class VersionInfo : IComparable<VersionInfo>
        {
            public VersionInfo(ProductVersion prodver) {
                Version = prodver;
            }
            public ProductVersion Version { get; set; }

            public string Name
            {
                get { return Version != null ? Version.Name : ""; }
            }

            public override string ToString()
            {
                return Name;
            }

            /// <summary>
            /// Same name ordering as ProductInfo, and it is used for the version sort.
            /// </summary>
            public int CompareTo(VersionInfo that)
            {
                return Name.CompareTo(that.Name);
            }
        }

        public ObservableCollection<VersionInfo>  VersionList { get { return _VersionList; } }
        private ObservableCollection<VersionInfo> _VersionList = new ObservableCollection<VersionInfo>();

        public bool	HasVersionChoice
        {
            get { return _VersionList.Count > 1; }
        }

        [DependsOn("HasVersionChoice")]
        public bool ShowVersionAsList {
            get { return _VersionList.Count != 1; }
        }

        public int SelectedVersion
        {
            get
            {
                return _SelectedVersion;
            }
            set
            {
                _SelectedVersion = value;
                OnPropertyChanged("SelectedVersion");
            }
        }
        private int _SelectedVersion = -1;

        [DependsOn("SelectedVersion")]
        public string SelectedVersionName
        {
            get { return SelectedVersion < 0 ? "" : _VersionList[SelectedVersion].Name; }
        }

        /// <summary>
        /// Selections are reset before the lists are cleared, so no index ever points at a removed
        /// entry. Setting SelectedProduct to -1 also clears VersionList and ProductError.
        /// </summary>
        internal void FillProductList(EntitlementWithProducts entitlement)
        {
            SelectedVersion = -1;
            SelectedProduct = -1;
            VersionList.Clear();
            ProductList.Clear();
            foreach (var product in entitlement.ProductDetails)
                ProductList.Add(new ProductInfo(product));
			// Sorting must happen before AutoselectProduct, because the indices it returns refer
			// to this sorted order.
			ProductList.Sort((ProductInfo a, ProductInfo b) => { return a.CompareTo(b); });
            if (ProductList.Count > 0)
            {
                ProductError = null;
                AutoselectProduct();
            }
            else
                ProductError = "NoProductsForEntitlement_LT";

            // The following Hack makes the  Product list look consistently solid grey. 
            // Strangely, unless you perfom this hack, sometimes it looks black (esp, first
            // time you encounter case that has multiple products assossicated with it).
            View.Products.IsDropDownOpen = true;
            View.Products.IsDropDownOpen = false;

            // Both flags are computed from list counts, so they are raised here explicitly after
            // the lists change.
            OnPropertyChanged("HasProductChoice");
            OnPropertyChanged("HasVersionChoice");
        }

        /// <summary>
        /// Product preference order: the first entitled product whose name exactly matches a
        /// scanned product; then a unique prefix match against scanned names; then the same two
        /// checks against installed products. Example: entitled ["Alpha", "Beta Suite"] with
        /// scanned key "Beta" has no exact match, but "Beta Suite" is the only product starting
        /// with "Beta", so index 1 is chosen.
        /// </summary>
        private void AutoselectProduct()
        {
            var scanned = Parent.GetScannedProductVersions();
            var installed = GetInstalledButNotScannedProductVersions(scanned.Keys);
            var products = GetEntitledProducts();

            if (products.Count == 0)
                return;
            if (products.Count == 1)
            {   // only one to choose
                SelectedProduct = 0;
                return;
            }

            // FindSingleInitial can return -1 instead of null. Because -1 is not null, that result
            // ends this chain and leaves no product selected.
            int? chosen = FindFirst(products, p => scanned.ContainsKey(p.Name)) ??
                          FindSingleInitial(products, scanned.Keys) ??
                          FindFirst(products, p => installed.ContainsKey(p.Name)) ??
                          FindSingleInitial(products, installed.Keys);
            SelectedProduct = chosen != null ? (int)chosen : -1;
        }

        /// <summary>
        /// The preferred versions are every scanned or installed version recorded for the selected
        /// product name. When neither strategy picks a version, the last version in name order is
        /// chosen.
        /// </summary>
        private void AutoselectVersion()
        {
            var scanned = Parent.GetScannedProductVersions();
            var installed = GetInstalledButNotScannedProductVersions(scanned.Keys);
            var versions = GetEntitledVersions();

            string productname = ProductList[SelectedProduct].Name;
            var preferred_versions = new Set<string>();
            AddVersions(preferred_versions, scanned, productname);
            AddVersions(preferred_versions, installed, productname);

            // Example: preferred {"10.2"} with versions ["10.1", "11.0"]. No version starts with
            // "10.2", so every value is int.MaxValue and FindFirstMin returns null.
            // LongestInitialMatch then gives 3 for "10.1" and int.MinValue for "11.0", whose
            // 1-character match is not above 1, so index 0 is chosen.
            int? chosen = FindFirstMin(versions, p => ShortestBeginsWith(preferred_versions, p.Name)) ??
                          FindFirstMax(versions, p => LongestInitialMatch(preferred_versions, p.Name, 1));
            SelectedVersion = chosen != null ? (int)chosen : VersionList.Count - 1;
        }

        /// <summary>
        /// Maps list index to product in current list order. A SortedDictionary iterates in
        /// ascending key order, so the Find helpers favour the lowest index.
        /// </summary>
        private SortedDictionary<int, Product> GetEntitledProducts()
        {
            var dict = new SortedDictionary<int, Product>();
            int index = 0;
            foreach (ProductInfo pinfo in ProductList) {
                dict[index] = pinfo.Product;
                index++;
            }
            return dict;
        }

        private SortedDictionary<int, ProductVersion> GetEntitledVersions()
        {
            var dict = new SortedDictionary<int, ProductVersion>();
            int index = 0;
            foreach (VersionInfo vinfo in VersionList) {
                dict[index] = vinfo.Version;
                index++;
            }
            return dict;
        }

        private void AddVersions(Set<string> to, SetDictionary<string, string> from, string productname) {
            Set<string> versions;
            if (from.TryGetValue(productname, out versions))
                versions.ForEach(value => to.Add(value));
        }

        /// <summary>
        /// The database is read only on the first call and the result is cached in
        /// _InstalledProductVersions. Later calls return the cache whatever scanned_products holds.
        /// Only Normal-status products absent from the scanned names are kept, and only if they
        /// convert to a registered, non-empty platform and version.
        /// </summary>
        private SetDictionary<string, string> GetInstalledButNotScannedProductVersions(
                                                   IEnumerable<string> scanned_products) {
            string platform = null;
            string version = null;
            if (_InstalledProductVersions == null)
            {
                var dict = new SetDictionary<string, string>();
                using (Db db = App.Current.Sdb.OpenDb())
                foreach (SdProd sdprod in SdProd.LookupList(db)) {
                    if (    sdprod.Status == ProductStatus.Normal
                        && scanned_products.TrueForAll(p => p != sdprod.ShortName)) {	// not in previous list
                        if (   SfdcProduct.TryToConvert(new Alvovio.Diag.Product(sdprod), ref platform, ref version) != SfdcProduct.Result.NotRegistered
                            && !String.IsNullOrEmpty(platform)
                            && !String.IsNullOrEmpty(version))
                            dict.Add(platform, version);
                    }
                }
                _InstalledProductVersions = dict;
            }
            return _InstalledProductVersions;
        }

        private SetDictionary<string, string> _InstalledProductVersions;

        private int? FindFirst<T>(SortedDictionary<int, T> dictionary, Predicate<T> condition) {
            foreach (var keyvalue in dictionary)
                if (condition(keyvalue.Value))
                    return keyvalue.Key;
            return null;
        }

        /// <summary>
        /// For each given name, records the single entitled product whose Name starts with it, or
        /// -1 if several do. It returns the first unique hit, null if no name matched anything, and
        /// -1 if every matched name was ambiguous.
        /// </summary>
        private int? FindSingleInitial(SortedDictionary<int, Product> dictionary, IEnumerable<string> products) {
            var firsts = new Dictionary<string, int>();	// whether initial character matches one product only
            foreach (string oneprod in products)
                foreach (var keyvalue in dictionary)
                    if (keyvalue.Value.Name.StartsWith(oneprod)) {
                        if (firsts.ContainsKey(oneprod))
                            firsts[oneprod] = -1;	// more than one match
                        else
                            firsts[oneprod] = keyvalue.Key;
                    }
            if (firsts.Count == 0)
                return null;
            foreach (var keyvalue in firsts)
                if (keyvalue.Value >= 0)
                    return keyvalue.Value;
            return -1;
        }

        // the following two functions are O(N), rather than using a binary search: N is very small, less than a 100
        private int? FindFirstMin<T>(SortedDictionary<int, T> dictionary, IntFn<T> fn) {
            // Starting at int.MaxValue means an item scoring int.MaxValue is never chosen, so "no
            // match" everywhere yields null. Ties keep the lowest index.
            int minimum = int.MaxValue;
            int? argmin = null;
            foreach (var keyvalue in dictionary) {
                int fnvalue = fn(keyvalue.Value);	// faster
                if (fnvalue < minimum) {
                    minimum = fnvalue;
                    argmin = keyvalue.Key;
                }
            }
            return argmin;
        }

        private int? FindFirstMax<T>(SortedDictionary<int, T> dictionary, IntFn<T> fn) {
            // Mirrors FindFirstMin: an item scoring int.MinValue is never chosen, and ties keep
            // the lowest index.
            int maximum = int.MinValue;
            int? argmax = null;
            foreach (var keyvalue in dictionary) {
                int fnvalue = fn(keyvalue.Value);	// faster
                if (fnvalue > maximum) {
                    maximum = fnvalue;
                    argmax = keyvalue.Key;
                }
            }
            return argmax;
        }

        /// <summary>
        /// Returns the length of the first non-empty entry of a, in enumeration order, that b
        /// starts with, or int.MaxValue when none does.
        /// </summary>
        private int ShortestBeginsWith(IEnumerable<string> a, string b) {
            foreach (string onea in a)
                if (onea.Length > 0 && b.StartsWith(onea))
                    return onea.Length;
            return int.MaxValue;
        }

        // minimum_match must be greater than 0 because result is initialized to int.MinValue
        // this function is not symmetric in its arguments
        private int LongestInitialMatch(IEnumerable<string> a, string b, int minimum_match) {
            int result = int.MinValue;
            foreach (string onea in a) {
                // MatchSize counts the shared leading characters. A match must be strictly longer
                // than minimum_match to count.
                int match = MatchSize(onea, b);
                if (match > minimum_match)
                    result = Math.Max(result, match);
            }
            return result;
        }

        private int MatchSize(string a, string b) {
            int index = 0;
            for (; index < a.Length && index < b.Length; index++)
                if (a[index] != b[index])
                    break;
            return index;
        }

        private delegate int IntFn<T>(T t);

        /// <summary>
        /// Severity starts at 4. Create's enabled state is bound to IsCaseReady, which keeps
        /// UploadCmd from running while a product or version index is -1.
        /// </summary>
        public SfdcCreateCasePageVM(SfdcCreateCasePage view) : base(view)
        {
            Severity = 4;
            var create = new ButtonItem { Label="Create_LT", Command = UploadCmd };
            BindingOperations.SetBinding
                (create, ButtonItem.EnabledProperty, new Binding("IsCaseReady") { Source = this });
            _Buttons = new ButtonItem[] { new SecondaryButtonItem
                                              { Label = "Back_LT",Command = BackCmd }, create };
        }

        public ICommand BackCmd
        {
            get
            {
                // A new command is built on every read. It only switches the parent back to the
                // entitlements page.
                return new RelayCommand(o => Parent.CurrentPage = SfdcUploadVM.Page.Entitlements);
            }
        }

        public ICommand UploadCmd
        {
            get
            {
                return new RelayCommand
                    (o => {
                        // Guards against no product being selected. The version index is not
                        // checked here and relies on the IsCaseReady binding.
                        if (_SelectedProduct < 0)
                            return;
                        string desc = Description;
                        if (!string.IsNullOrEmpty(PlatformNote))
                            desc = PlatformNote + Environment.NewLine + Environment.NewLine + desc;

                    
                        // Since clicking on the Create button sends the case, we can only determine
                        // after the event whether the case was created successfullt 
                        UiActivityType caseEvent;

                            caseEvent = UiActivityType.CaseUploadMod;

                        SelsarexTelemetry.SendUiPing(caseEvent.ToString());

                        // The Case Create currently fails across event boundaries, so we reuse the
                        // page to create the case.
                        var page = Parent.View.UploadPage.ViewModel;
                        var cse = new CaseCreate();
                        cse.Account_ID__c = Entitlement.AccountId;
                        // For severity 1 the description is sent unchanged. Otherwise a line
                        // naming ContactBy, rendered by enum ToString as "Phone" or "Email", is
                        // put in front.
                        cse.Description__c = IsSev1 ? desc : "Preferred contact method for this case: " + ContactBy +
                                                       Environment.NewLine + Environment.NewLine + desc;
                        cse.Entitlement_ID__c = Entitlement.Id;
                        cse.Platform__c = Platform;
                        cse.Platform_Version__c = PlatformVersion;
                        // Yields text such as "Severity 4".
                        cse.Severity__c = "Severity " + _Severity;
                        cse.Product_ID__c = ProductList[SelectedProduct].Product.Id;
                        cse.Product_Version_ID__c = VersionList[SelectedVersion].Version.Id;
                        cse.Subject__c = "Created by DalreLin - " + Subject;
                        page.CreateCase  (cse, Entitlement.CompanyName,
                                          ProductList[SelectedProduct].Name,
                                          VersionList[SelectedVersion].Name);
                        // The case is handed to the upload page's view model before that page is
                        // shown.
                        Parent.CurrentPage = SfdcUploadVM.Page.Upload;
                    });
            }
        }
    }
}
