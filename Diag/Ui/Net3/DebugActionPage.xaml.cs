using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Lists the debug (repair) actions of a host window while they run, with Retry and Cancel.
    /// </summary>
    public partial class DebugActionPage : UserControl
    {
        public DebugActionPage()
        {
            InitializeComponent();
        }
    }
}
