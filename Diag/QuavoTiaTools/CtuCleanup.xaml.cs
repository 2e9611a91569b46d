/*
 * Panel that creates its own cleanup view model and, when a summary row is double-clicked before
 * the cleanup has run, opens a modal window listing that row's items.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Diag.Products;
using Alvovio.Help;
using Alvovio.Help.Globals;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using Alvovio.Diag.QuavoTiaTools.Ctu;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools
{
    public partial class CtuCleanup : UserControl
    {
        public CtuCleanup()
        {
            this.InitializeComponent();
            this.DataContext = new CtuCleanupVM();
        }

        private void FilesFoundItemsControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CtuCleanupVM vm = this.DataContext as CtuCleanupVM;
            // Once the cleanup has run, double-clicks no longer open details.
            if ((vm == null) || vm.IsCleanPerformed)
            {
                return;
            }
            // The element under the mouse carries the row's data context, so clicks outside a
            // summary row give null and are ignored.
            CtuCleanupSummaryItem item = ((FrameworkElement)e.OriginalSource).DataContext as CtuCleanupSummaryItem;
            if (item != null)
            {
                CtuCleanupDetails details = new CtuCleanupDetails(item.ScanLocation, item.Selection, item.Items);
                // Modal; this handler waits until the details window is closed.
                details.ShowDialog();
            }
        }
    }
}
