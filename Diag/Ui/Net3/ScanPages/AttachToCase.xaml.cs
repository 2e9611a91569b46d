using System.Windows;
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
	/// <summary>
	/// Interaction logic for AttachToCase.xaml
	/// </summary>
	public partial class AttachToCase : UserControl
	{
		/// <summary>
		/// No logic here; the view model drives this view.
		/// </summary>
		public AttachToCase()
		{
			InitializeComponent();

		}
	}
}
