using System.Windows.Controls;
using System.Windows.Navigation;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Single sign-on in a browser; the authentication service's answer signs the user in.
    /// </summary>
    public partial class SfdcSSOPage : UserControl
    {
        public SfdcSSOPage()
        {
            InitializeComponent();
            LayoutRoot.DataContext = new SfdcSSOPageVM(this);
        }

        internal SfdcSSOPageVM ViewModel
        {
            get { return LayoutRoot.DataContext as SfdcSSOPageVM; }
        }

        private void Browser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            if (e.Uri != null && ViewModel.OnNavigating(e.Uri))
                e.Cancel = true;
        }
    }
}
