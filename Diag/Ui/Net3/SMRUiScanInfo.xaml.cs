/*
 * Detail window for one SMR item. The button closes it, and a right-click on the text asks the
 * view model to locate the item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
	public partial class SMRUiScanInfo : Window
	{
        public SMRUiScanInfo()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void TextBlock_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            (DataContext as SMRUiScanInfoViewModel).Locate();
        }

        private void FlowDocumentScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The viewer would otherwise take the wheel itself. The event is marked handled, and a
            // copy is raised on the parent so the outer content scrolls.
            e.Handled = true;
            MouseWheelEventArgs e13 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e13.RoutedEvent = MouseWheelEvent;
            e13.Source = sender;
            ((sender as Control).Parent as UIElement).RaiseEvent(e13);
        }
    }
}
