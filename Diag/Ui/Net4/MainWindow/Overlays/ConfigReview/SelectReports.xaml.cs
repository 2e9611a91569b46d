/*
 * Code-behind for the SelectReports grid page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview
{
	public partial class SelectReports : UserControl
	{
		public SelectReports()
		{
			InitializeComponent();
		}
	}
}
