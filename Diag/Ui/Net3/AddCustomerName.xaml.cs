using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for AddCustomerName.xaml
    /// </summary>
    public partial class AddCustomerName : UserControl
    {
        /// <summary>
        /// Markup host for AddCustomerNameVM.
        /// </summary>
        public AddCustomerName() {
            InitializeComponent();
        }
    }
}
