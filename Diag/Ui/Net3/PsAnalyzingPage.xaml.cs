using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for PsAnalyzingPage.xaml
    /// </summary>
    public partial class PsAnalyzingPage : UserControl
    {
        /// <summary>
        /// Markup host for MergeReportsVM.
        /// </summary>
        public PsAnalyzingPage() {
            InitializeComponent();
        }
    }
}
