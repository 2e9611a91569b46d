using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
	/// <summary>
	/// Interaction logic for Save.xaml
	/// </summary>
	public partial class Save : UserControl
	{
		/// <summary>
		/// Creates the view for the save page.
		/// </summary>
		public Save()
		{
			InitializeComponent();
		}
	}
}
