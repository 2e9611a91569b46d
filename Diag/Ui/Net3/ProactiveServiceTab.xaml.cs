/*
 * Code-behind for a tab whose flow document viewer is scrolled by mouse-wheel delta: the handler
 * finds the first ScrollViewer inside the sender's visual tree and moves its vertical offset
 * itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for ProactiveServiceTab.xaml
    /// </summary>
    public partial class ProactiveServiceTab : UserControl
    {
        ProactiveServiceTabVm ViewModel
        {
            // Null when the DataContext is unset or of another type.
            get { return DataContext as ProactiveServiceTabVm; }
        }

        public ProactiveServiceTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Scrolls by the raw wheel delta, clamped to 0..ExtentHeight; for example, offset 300 and
        /// Delta 120 (wheel up) gives 180. Marking the event handled stops the viewer's own
        /// scrolling. If no ScrollViewer is found, the event passes on untouched.
        /// </summary>
        void FlowDocumentScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = GetScrollViewer(sender as DependencyObject);
            if (scrollViewer != null)
            {
                double newOffset = System.Math.Max(0.0, System.Math.Min(scrollViewer.ExtentHeight, scrollViewer.VerticalOffset + -e.Delta));
                scrollViewer.ScrollToVerticalOffset(newOffset);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Searches depth-first. It returns the object itself if it is a ScrollViewer, otherwise
        /// the first match among its children in order, or null.
        /// </summary>
        static ScrollViewer GetScrollViewer(DependencyObject o)
        {
            if (o is ScrollViewer)
            {
                return o as ScrollViewer;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(o); i++)
            {
                var child = GetScrollViewer(VisualTreeHelper.GetChild(o, i));

                if (child != null)
                {
                    return child;
                }
            }

            return null;
        }
    }
}
