/*
 * Code-behind for the SPE view; its constructor only loads the XAML components.
 */
namespace Alvovio.Diag.Ui.Net3
{
    public partial class SPE
    {
        public SPE()
        {
            InitializeComponent();
        }
    }
}
