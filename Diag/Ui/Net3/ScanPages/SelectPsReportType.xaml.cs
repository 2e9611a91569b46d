/*
 * View for choosing the report type; when a text box is enabled or disabled it tells its view
 * model the report type changed.
 */
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
	public partial class SelectPsReportType : UserControl
	{
		public SelectPsReportType()
		{
			InitializeComponent();
		}

		private void TextBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			SelectPsReportTypeVM vm = DataContext as SelectPsReportTypeVM;
			if (vm != null)
			{
				vm.OnReportTypeChanged();	
			}
		}
	}
}
