/*
 * Code-behind that loads the basic options view and binds it to a new view model that keeps a
 * reference back to this control.
 */
using System.Windows.Controls;


namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    public partial class TAS_BasicOptions : UserControl
    {
        public TAS_BasicOptions()
        {
            InitializeComponent();
            DataContext = ViewModel = new TAS_BasicOptionsVM(this);
        }

        internal TAS_BasicOptionsVM ViewModel { get; private set; }
    }
}
