using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for SaveOverlay.xaml
    /// </summary>
    public partial class SaveOverlay : UserControl
    {
        /// <summary>
        /// View only; the behaviour lives in SaveOverlayVM.
        /// </summary>
        public SaveOverlay()
        {
            InitializeComponent();
        }
    } 
}
