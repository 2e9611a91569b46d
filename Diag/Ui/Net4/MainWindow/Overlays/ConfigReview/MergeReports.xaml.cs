/*
 * Code-behind for the merge reports user control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview
{
	public partial class MergeReports : UserControl
	{
		public MergeReports()
		{
			this.InitializeComponent();
		}
	}
}
