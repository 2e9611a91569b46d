using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3.ThreatReport
{
    /// <summary>
    /// The threat report's processes tab: the risks list with the running processes and their
    /// modules (ThreatProcessesView).
    /// </summary>
    public partial class ProcessesTab : UserControl
    {
        public ProcessesTab()
        {
            InitializeComponent();
        }
    }
}
