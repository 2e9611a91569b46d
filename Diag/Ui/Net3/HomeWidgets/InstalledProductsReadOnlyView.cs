using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3.HomeWidgets
{
    /// <summary>
    /// The products of an opened report (InstalledProductsReadOnlyVM).
    /// </summary>
    public partial class InstalledProductsReadOnly : UserControl
    {
        public InstalledProductsReadOnly()
        {
            InitializeComponent();
            new InstalledProductsReadOnlyVM(this);
        }
    }
}
