/*
 * Code-behind for the SelectReports save page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview
{
	public partial class SaveReports : UserControl
	{
		public SaveReports()
		{
			InitializeComponent();
		}
	}
}
