/*
 * Code-behind for the tabbed threat report that forwards Update and ExecuteSubcommand to its
 * ThreatAnalysisTabViewVM data context, doing nothing when the data context is another type or
 * null.
 */
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
	/// <summary>
	/// Interaction logic for ThreatAnalysisTabView.xaml
	/// </summary>
	public partial class ThreatAnalysisTabView : UserControl
	{
		public ThreatAnalysisTabView() {
			InitializeComponent();
		}

        internal void Update() {
            var vm = this.DataContext as ThreatAnalysisTabViewVM;
            if (vm != null) {
                vm.Update();
            }
        }

        internal void ExecuteSubcommand(string command) {
            var vm = this.DataContext as Ui.Net3.ThreatAnalysisTabViewVM;
            if (vm != null) {
                vm.ExecuteSubcommand(command);
            }
        }
    }
}
