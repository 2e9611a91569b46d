/*
 * Code-behind that loads the reputation database test view and binds it to a new view model
 * created for it.
 */
using System.Windows.Controls;
namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    public partial class TAS_RepDbTest : UserControl
    {
        public TAS_RepDbTest()
        {
            InitializeComponent();
            DataContext = ViewModel = new TAS_RepDbTestVM(this);
        }

        internal TAS_RepDbTestVM ViewModel { get; private set; }
    }
}
