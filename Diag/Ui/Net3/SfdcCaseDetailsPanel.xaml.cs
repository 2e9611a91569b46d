using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Shows a case (SfdcCasesPageVM.CaseInfo, its DataContext).
    /// </summary>
    public partial class SfdcCaseDetailsPanel : UserControl
    {
        public SfdcCaseDetailsPanel()
        {
            InitializeComponent();
        }
    }
}
