/*
 * Code-behind for the data-selection view, which only loads its markup.
 */
using System.Windows.Controls;


namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    public partial class SelectData : UserControl
    {
        public SelectData()
        {
            this.InitializeComponent();
        }
    }
}
