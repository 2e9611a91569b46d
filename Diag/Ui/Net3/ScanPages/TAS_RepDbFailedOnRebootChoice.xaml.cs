/*
 * Code-behind for a WPF user control that only loads its XAML; it has no state or logic.
 */
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    /// <summary>
    /// Interaction logic for TAS_RepDbFailedOnRebootChoice.xaml
    /// </summary>
    public partial class TAS_RepDbFailedOnRebootChoice : UserControl
    {
        public TAS_RepDbFailedOnRebootChoice()
        {
            InitializeComponent();
        }
    }
}
