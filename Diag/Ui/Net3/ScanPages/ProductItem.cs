/*
 * Wraps one product plugin as a checkable list entry. It takes the entry's display name and debug
 * settings from the plugin, and can switch between the full and short names. It sorts by name and
 * resolves "requires product" links between checked products. The static ProcessRequiresProduct
 * runs over a whole product list: it checks and locks every product that a checked product needs,
 * then repeats on the products it just checked until no pass finds more.
 */
namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    using Diag.Ui;
    using Alvovio.Help;
    using static Tables.SdProd;
    using App = Diag.Framework.App;
    using LtString = Diag.Framework.LtString;
    using IProductPlugin = Alvovio.Help.IProductPlugin;
    using System.Linq;
    using static Diag.Framework.Language;
    using System;
    using System.Collections.Generic;
    using static Alvovio.Diag.Database.ProdScan;


    [Localize]
    public class ProductItem : CheckableItem, IProductListEntry, IComparable<ProductItem>
    {
        private IProductPlugin _Product;
        private bool _UseShortName;
        private bool _EnableDebug;

        /// <summary>
        /// When the plugin supports debug logging, its current debug settings become the enabled
        /// settings and have default debugging switched on. Otherwise EnabledDebugSettings stays
        /// null.
        /// </summary>
        public ProductItem(IProductPlugin product)
        {
            this._Product = product;
            Name = _Product.DisplayName;
            if (_Product.HasDebugLogging)
            {
                EnabledDebugSettings = _Product.CurrentDebugSettings;
                EnabledDebugSettings.EnableDefaultDebug();
            }
        }

        /// <summary>
        /// A single item always counts as one product, so family and group totals count leaf items.
        /// </summary>
        public int ProductCount => 1;

        public IProductPlugin Plugin => _Product;

        public int CompareTo(IProductListEntry that)
        {
            return String.Compare(Name.Text, that.Name.Text, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Hands off to the IProductListEntry overload, so items sort by the same case-insensitive
        /// name rule as families.
        /// </summary>
        public int CompareTo(ProductItem that)
        {
            return CompareTo((IProductListEntry)that);
        }

        public LtString Name { get; set; }


        public string ShortName => Plugin.ShortName;


        private bool _IsEnabled = true;
        /// <summary>
        /// False while a checked product requires this one, so it cannot be unchecked.
        /// </summary>
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set { _IsEnabled = value; OnPropertyChanged("IsEnabled"); }
        }

        public bool UseShortName
        {
            get { return _UseShortName; }
            set
            {
                // The name is only rebuilt when the flag really changes, and it is only reassigned
                // when its Id differs from the wanted plugin name.
                if (value != _UseShortName)
                {
                    _UseShortName = value;
                    var RqdName = value ? _Product.ShortDisplayName : _Product.DisplayName;
                    if (Name.Id != RqdName)
                    {
                        Name = RqdName;
                    }
                }
            }
        }

        public DebugModel EnabledDebugSettings { get; set; }

        public DebugModel PreviousDebugSettings { get; set; }

        public bool EnableDebug 
        {
            get
            {
                return _EnableDebug;
            }
            set
            {
                _EnableDebug = value;
                OnPropertyChanged("EnableDebug");
            }
        }

        public bool HasAdvancedScanOptions(Set<CategoryType> selected_categories)
        {
            // A null plugin or a null category list gives null, and "== true" turns that into
            // false. It returns true as soon as any advanced-option category is among the selected
            // ones.
            return Plugin?.CategoriesWithAdvancedScanOptions?.Any(v => selected_categories.Contains(v)) == true;
        }

        internal static void ProcessRequiresProduct(IEnumerable<ProductItem> products)
        {
            // The list is turned into an array only once because it is walked on every pass of the
            // loop.
            var product_array = products as ProductItem[] ?? products.ToArray();
            List<string> processed_products = new List<string>();
            // The loop keeps going while the last pass checked at least one required product.
            // Example: with the order C, B, A and only A checked, where A needs B and B needs C,
            // pass 1 checks B, pass 2 checks C, and pass 3 finds that C needs nothing, so the loop
            // stops.
            bool found_new;
            do
            {
                found_new = false;
                foreach (ProductItem product in product_array)
                {
                    // Products are tracked by ShortName, so each checked product has its
                    // requirements handled once. With duplicate short names, only the first one is
                    // handled.
                    if (product.IsChecked == true && !processed_products.Contains(product.ShortName))
                    {
                        processed_products.Add(product.ShortName);
                        
                        foreach (ProductShortName shortName in product.Plugin.RequiresProduct)
                        {
                            // A required product missing from the list is skipped. If several
                            // share the name, only the first match is used.
                            ProductItem child = product_array.FirstOrDefault(p => (p.ShortName == shortName.ToString()));
                            if (child != null)
                            {
                                child.IsChecked = true;
                                // The required product is locked so the user can't clear it while
                                // the product that needs it is still checked.
                                child.IsEnabled = false;
                                found_new = true;
                            }
                        }
                    }
                }
            } while (found_new);
        }
    }
}
