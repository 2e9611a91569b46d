using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
	/// <summary>
	/// Interaction logic for WizProdFinishedPage.xaml
	/// </summary>
	public partial class WizProdFinishedPage : UserControl
	{
		/// <summary>
		/// Creates the view for the final page.
		/// </summary>
		public WizProdFinishedPage()
		{
			InitializeComponent();
		}
	}
}
