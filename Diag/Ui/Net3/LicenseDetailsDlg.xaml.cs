using System.Windows;
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for LicenseDetailsDlg.xaml
    /// </summary>
    public partial class LicenseDetailsDlg : Window
    {
        /// <summary>
        /// All content is supplied by the view model through View.Content.
        /// </summary>
        public LicenseDetailsDlg()
        {
            InitializeComponent();
        }
    }
}
