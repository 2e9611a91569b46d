/*
 * Code-behind for the information page view. It scrolls flow document viewers by the mouse wheel
 * itself, using the first ScrollViewer found in the viewer's visual tree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Alvovio.Diag.Ui.Net3 {
	public partial class InformationPageUi : UserControl {
		public InformationPageUi() {
			InitializeComponent();
		}

		private void FlowDocumentScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e) {
			ScrollViewer sv = GetScrollViewer(sender as DependencyObject);
			if(sv != null) {
				// The offset is clamped to 0..ExtentHeight. For example, offset 300 with delta 120
				// gives 180.
				var offset = Math.Max(0, Math.Min(sv.ExtentHeight, sv.VerticalOffset - e.Delta));
				sv.ScrollToVerticalOffset(offset);
				e.Handled = true;
			}
		}

		private static ScrollViewer GetScrollViewer(DependencyObject o) {
			// Return the DependencyObject if it is a ScrollViewer
			if(o is ScrollViewer) {
				return o as ScrollViewer;
			}

			for(var i = 0; i < VisualTreeHelper.GetChildrenCount(o); i++) {
				var child = VisualTreeHelper.GetChild(o, i);

				var result = GetScrollViewer(child);
				if(result != null) return result;
			}
			return null;
		}
	}
}
