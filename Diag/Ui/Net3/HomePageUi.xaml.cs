using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Globals;
using Alvovio.Help.UI;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The home page's view: the scan buttons, the system gauges, the support resources and the
    /// licence status of the displayed products.
    /// </summary>
    public partial class HomePageUi : UserControl
    {
        public HomePageUi()
        {
            InitializeComponent();
        }

        /// <summary>
        /// After the initial data collection: the gauges read the drives and each displayed
        /// product shows its licence as the report holds it; the licences are sent with the
        /// licensing ping.
        /// </summary>
        public void Refresh()
        {
            Gauges.Refresh();

            List<License> licenses = null;
            try
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    licenses = License.LookupList(db);
                }
            }
            catch { }

            var products = new List<HomePageLicense>();
            var ping = Singleton<LicensingPing>.Current;
            if (PelnoFenucts.Current != null && PelnoFenucts.Current.Plugins != null)
            {
                foreach (IProductPlugin plugin in PelnoFenucts.Current.Plugins.Values)
                {
                    if (!plugin.IsDisplayed || !plugin.IsInstalled || !UiProperties.Current.IsUiProductDisplayed(plugin.Brand))
                        continue;
                    products.Add(HomePageLicense.CreateFrom(plugin, licenses));
                    var licensed = plugin as ILicensedProduct;
                    if (licensed != null && licenses != null)
                        ping.AddProduct(licensed, licenses);
                }
            }
            Products.ItemsSource = products;
        }

        private void LicenseDetails_Click(object sender, RoutedEventArgs e)
        {
            var license = (sender as FrameworkElement).DataContext as HomePageLicense;
            if (license != null && license.ProductShortName != null)
                new LicenseDetailsDlgVM(license.ProductShortName).ShowDialog();
        }
    }
}
