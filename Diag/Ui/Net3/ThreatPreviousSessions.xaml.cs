/*
 * Window that lists previous sessions; double-clicking one opens it through the
 * ThreatPreviousSessionsVM in its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Alvovio.Diag.Ui.Net3
{
	/// <summary>
	/// Interaction logic for ThreatPreviousSessions.xaml
	/// </summary>
	public partial class ThreatPreviousSessions : Window
	{
		public ThreatPreviousSessions()
		{
			InitializeComponent();
		}
		
		private void Sessions_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			try 
			{
				// OriginalSource is the element actually clicked, and its DataContext is the row's
				// session; clicks outside a row are ignored and exceptions are swallowed.
				var item = (e.OriginalSource as FrameworkElement).DataContext as ThreatPreviousSession;
				if (item != null)
				{
					(DataContext as ThreatPreviousSessionsVM).OpenSession(item);
				}
			}
			catch{}
		}
	}
}
