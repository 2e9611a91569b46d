using System.Windows.Controls;
using System.Windows.Input;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The open cases of the signed-in user; one is picked to attach the report to.
    /// </summary>
    public partial class SfdcCasesPage : UserControl
    {
        public SfdcCasesPage()
        {
            InitializeComponent();
            LayoutRoot.DataContext = new SfdcCasesPageVM(this);
        }

        internal SfdcCasesPageVM ViewModel
        {
            get { return LayoutRoot.DataContext as SfdcCasesPageVM; }
        }

        private void CaseList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ViewModel.ChooseCase();
        }
    }
}
