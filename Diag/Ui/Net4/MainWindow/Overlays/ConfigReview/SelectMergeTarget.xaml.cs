/*
 * Code-behind for the SelectTarget window; the view-model constructor sets DataContext before
 * InitializeComponent, so the XAML loads with the SelectTargetVM already in place.
 */
using System.Windows;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview
{
	partial class SelectTarget : Window
	{
		private SelectTargetVM ViewModel { get; set; }

		public SelectTarget()
		{
			InitializeComponent();
		}
		public SelectTarget(SelectTargetVM vm)
		{
			this.DataContext = this.ViewModel = vm;
			InitializeComponent();
		}
	}

	
}
