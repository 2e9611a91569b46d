using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
	/// <summary>
	/// Interaction logic for ThreatAnalysisPageUi.xaml
	/// </summary>
	public partial class ThreatAnalysisPageUi : UserControl
	{
		/// <summary>
		/// Pure markup host; the page sets its DataContext.
		/// </summary>
		public ThreatAnalysisPageUi() {
			InitializeComponent();
		}
	}
}
