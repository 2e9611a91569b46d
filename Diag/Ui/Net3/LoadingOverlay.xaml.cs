using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for LoadingOverlay.xaml
    /// </summary>
    public partial class LoadingOverlay : UserControl
    {
        /// <summary>
        /// Markup host for LoadingOverlayVM.
        /// </summary>
        public LoadingOverlay() {
            InitializeComponent();
        }
    }
}
