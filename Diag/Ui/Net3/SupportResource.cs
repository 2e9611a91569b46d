using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.UI;
using Alvovio.Help;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Base class for support resources to be displayed in the notification popup.
    /// </summary>
    public abstract class SupportResource : NotifyPropertyChanged
    {
        /// <summary>
        /// The link key selects this resource's rows in the help-links table.
        /// </summary>
        protected SymHelpLink.Key Key;
        private ProductBrand  Brand;

        public abstract ICommand Clicked { get; }

        /// <summary>
        /// An icon used to display visually in front of the resource name.
        /// </summary>
        public object Icon { get; set; }

        /// <summary>
        /// The name of the resource to display in the notification popup.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Tool tip to use for this resource.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Create this item to launch only for explicitly listed products.
        /// Acknowledges content writing errors can leave unwanted URLS on lists.
        /// </summary>
        public bool SpecificProductsOnly { get; set; }

        /// <summary>
        /// Is this a training link (appears only on Corporate product builds)?
        /// </summary>
        public bool IsTrainingLink { get; set; }

        /// <summary>
        /// Visibility follows whether the brand's product is shown. The unset brand default is
        /// Unknown.
        /// </summary>
        public bool IsVisible { get { return UiProperties.Current.IsUiProductDisplayed(Brand); } }

        /// <summary>
        /// Constructor to create a support resource.
        /// </summary>
        /// <param name="name">The name of the resource to be displayed in the notification popup.</param>
        public SupportResource(object icon, string name, string tooltip, SymHelpLink.Key key, ProductBrand brand = ProductBrand.Unknown)
        {
            Icon = icon;
            Name = name;
            ToolTip = tooltip;
            Key = key;
            Brand = brand;
            // Subscribes to the shared UiProperties, which keeps every resource alive for as long
            // as it exists. Any property change re-raises IsVisible.
            UiProperties.Current.PropertyChanged += UiBrandChanged;
        }

        void UiBrandChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
        {
            OnPropertyChanged( "IsVisible" );
        }
    }

    /// <summary>
    /// A support resource which is an URL click into CED.
    /// </summary>
    public class SupportResourceCed : SupportResource
    {
        /// <summary>
        /// A new command is created on each get; it carries no state.
        /// </summary>
        public override ICommand Clicked { get { return new RelayCommand(delegate(object o) { LaunchUrlSet();}); } }

        /// <summary>
        /// Constructor to create a support resource CED link.
        /// </summary>
        /// <param name="name">The name of the resource to be displayed in the notification popup.</param>
        public SupportResourceCed(object icon, string name, string tooltip, SymHelpLink.Key key, ProductBrand brand = ProductBrand.Unknown)
            : base(icon, name, tooltip, key, brand)

        { }

        /// <summary>
        /// Builds a context menu of product-specific help links and opens it. A lone entry is run
        /// directly.
        /// </summary>
        private void LaunchUrlSet()
        {
            if (this.IsTrainingLink)
            {
                // this is a direct URL, not a menu well
                new CedLink { KbClick = "symhelp.producttraining", Type = Reporting.KbClickType.InternalLink }.Click();
                return;
            }

            List<SymHelpLink> lm_urls = new List<SymHelpLink>();
            try
            {
                using (var db = App.Current.Sdb.OpenDb())
                {
                    lm_urls.AddRange(SymHelpLink.LookupList(db, new SqlWhere().And<int>(SymHelpLinksTbl.Key_LTH, SqlWhere.Operator.Equals, (int)Key)));
                }
            }
            catch
            {
                // A database failure gives an empty list, so only the "all products" entries, or
                // the placeholder, remain.
                lm_urls.Clear();
            }

            string labelEnterprise = "AllEnterpriseProducts_LT";
            string labelSelsarex = "AllSelsarexProducts_LT";
            string brandSelsarex = "Selsarex";

            var menu = new ContextMenu();

            if (!SpecificProductsOnly)
            {
                if (UiProperties.Current.IsUiProductDisplayed(ProductBrand.Enterprise))
                {
                    menu.Items.Add(this.CreateMenuItem(labelEnterprise, this.CreateCedId(""), null));
                }

                if (UiProperties.Current.IsUiProductDisplayed(ProductBrand.Selsarex))
                {
                    menu.Items.Add(this.CreateMenuItem(labelSelsarex, this.CreateCedId(brandSelsarex), null));
                }
            }

            try
            {
                using (var lang = App.Current.Sdb.OpenDbLang())
                {
                    foreach (var link in lm_urls)
                    {
                        // Product names are translated in place before sorting, so the order
                        // follows the displayed language.
                        link.ForProduct = link.ForProduct.Translate("en", lang);
                    }
                    lm_urls.Sort(delegate(SymHelpLink a, SymHelpLink b) { return a.ForProduct.CompareTo(b.ForProduct); });
                }
            }
            catch
            {
                // If translation fails, the untranslated names are still sorted.
                lm_urls.Sort(delegate(SymHelpLink a, SymHelpLink b) { return a.ForProduct.CompareTo(b.ForProduct); });
            }

            foreach (var link in lm_urls)
            {
                if (UiProperties.Current.IsUiProductDisplayed((ProductBrand)link.Brand))
                {
                    // Only these two keys get per-product entries; other keys show just the "all
                    // products" entries.
                    if (Key == SymHelpLink.Key.SearchSupportKb || Key == SymHelpLink.Key.VisitProductSupportSite)
                    {
                        menu.Items.Add(this.CreateMenuItem(link.ForProduct, this.CreateCedId(link.CedId), null));
                    }
                }
            }
            // With one executable item it is executed and the menu is not opened. This check comes
            // before the empty check.
            if (menu.Items.Count == 1)
            {
                // only one thing on the menu - just do it. 
                var item = menu.Items[0] as MenuItem;
                if (item != null && item.Command != null && item.Command.CanExecute(item.CommandParameter))
                {
                    item.Command.Execute(item.CommandParameter);
                    return;
                }
            }
            if (menu.Items.Count == 0)
            {
                // A disabled placeholder makes an empty menu visibly say there is nothing to show.
                menu.Items.Add(new MenuItem { IsEnabled = false, Header = new LtTextBlock { Text = "NoItemsToDisplay_LT" } });
            }
            menu.IsOpen = true;
        }

        private string CreateCedId(string id)
        {
            // The link ID string is built through ResourceClicked.CreateError from the key and the
            // product ID.
            return ResourceClicked.CreateError(Key, id);
        }

        private MenuItem CreateMenuItem(String product, String ced_id, object override_tag = null)
        {
            return new MenuItem()
            {
                Header = new LtTextBlock()
                {
                    Text = product
                },
                Command = new RelayCommand(LaunchResource),
                CommandParameter = override_tag ?? ced_id
            };
        }
        private void LaunchResource(object parameter)
        {
            try
            {
                // A SymHelpLink parameter only sends a ping; a string parameter also opens the
                // link.
                var link = parameter as SymHelpLink;
                if (link != null)
                {
                    SupportResourcePing.Send(ResourceClicked.CreateError(link.WhichLink, ""));
                }
                else if(parameter != null)
                {
                    SupportResourcePing.Send(parameter.ToString());
                    var click = new CedLink { KbClick = parameter.ToString(), Type = Reporting.KbClickType.UrlClick };
                    click.Click();
                }
                return;
            }
            catch (Exception e )
            {
                // Launch errors are reported rather than thrown into the command system.
                e.ReportToAlvovio( "Error launching URL", "SupportResourceCed", ExceptionReportType.CaughtException );
            }
        }
    }

    /// <summary>
    /// A support resource which is an action taken by the UI.
    /// </summary>
    public class SupportResourceAction : SupportResource
    {
        private SdAction _Action;
        public override ICommand Clicked { get { return new RelayCommand(delegate(object o) { DoAction(); }); } }

        /// <summary>
        /// Constructor to create a support resource action.
        /// </summary>
        /// <param name="name">The name of the resource to be displayed in the notification popup.</param>
        public SupportResourceAction(SdAction action, object icon, string name, string tooltip, SymHelpLink.Key key, ProductBrand brand = ProductBrand.Unknown)
            : base(icon, name, tooltip, key, brand)
        {
            _Action = action;
        }

        /// <summary>
        /// Perform the action associated with this support resource.
        /// </summary>
        private void DoAction()
        {
            try
            {
                // A null action makes the click do nothing.
                if (_Action != null)
                {
                    _Action();
                }
            }
            catch (Exception e)
            {
                // Exceptions from the action are reported and swallowed, so a failing action never
                // crashes the UI.
                e.ReportToAlvovio("Error executing action", "SupportResourceAction", ExceptionReportType.CaughtException);
            }
        }
    }
}
