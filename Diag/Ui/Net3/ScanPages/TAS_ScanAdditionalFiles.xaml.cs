/*
 * Code-behind for the additional files page that creates its view model and forwards list
 * selection changes and double clicks on custom file items to it, doing nothing if the view model
 * is not yet set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    public partial class TAS_ScanAdditionalFiles : UserControl
    {
        public TAS_ScanAdditionalFiles()
        {
            InitializeComponent();
            DataContext = ViewModel = new TAS_ScanAdditionalFilesVM(this);
        }

        internal TAS_ScanAdditionalFilesVM ViewModel { get; private set; }

        private void CustomFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.OnSelectionChanged(e);
            }
        }

        // Handle double click event on Custom Files List Items.
        private void CustomFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel != null)
            {
                // OriginalSource is the element actually clicked, such as text inside a list item,
                // and its DataContext is the bound item; the cast assumes that element is a
                // FrameworkElement.
                object dataContext = ((FrameworkElement)e.OriginalSource).DataContext;

                // Clicks whose element has no data context are ignored.
                if (dataContext != null)
                {
                    ViewModel.OnCustomItemDoubleClicked(dataContext);
                }
            }
        }
    }
}
