using System.Windows.Controls;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// Advanced scan options page of the OS product: the view of MsftOsScanOptionsVm.
    /// </summary>
    public partial class MsftOsScanOptions : UserControl
    {
        public MsftOsScanOptions()
        {
            InitializeComponent();
        }
    }
}
