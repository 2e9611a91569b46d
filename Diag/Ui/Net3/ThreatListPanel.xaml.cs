using System.Windows.Controls;
using System.Windows.Input;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The list of detected risks of a threat scan (ThreatListPanelVM).
    /// </summary>
    public partial class ThreatListPanel : UserControl
    {
        internal ThreatListPanelVM ViewModel { get; private set; }

        public ThreatListPanel()
        {
            InitializeComponent();
            ViewModel = new ThreatListPanelVM(this);
        }

        /// <summary>A double-clicked row opens the details of its item (the row's Tag).</summary>
        void Item_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            ViewModel.OnItemClicked(sender);
        }
    }
}
