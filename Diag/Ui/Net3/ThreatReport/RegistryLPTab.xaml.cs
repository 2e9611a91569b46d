using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3.ThreatReport
{
    /// <summary>
    /// The registry load-point checks of a threat scan (RegistryLPTabVM).
    /// </summary>
    public partial class RegistryLPTab : UserControl
    {
        public RegistryLPTab()
        {
            InitializeComponent();
            new RegistryLPTabVM(this);
        }
    }
}
