using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Shows the chosen case with a comment box before the upload starts. (SfdcConfirmCasePage.xaml.cs
    /// holds the confirm-upload page's code.)
    /// </summary>
    public partial class SfdcConfirmCasePage : UserControl
    {
        public SfdcConfirmCasePage()
        {
            InitializeComponent();
            LayoutRoot.DataContext = new SfdcConfirmCasePageVM(this);
        }

        internal SfdcConfirmCasePageVM ViewModel
        {
            get { return LayoutRoot.DataContext as SfdcConfirmCasePageVM; }
        }
    }
}
