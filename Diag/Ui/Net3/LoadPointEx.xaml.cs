/*
 * Code-behind for the load-point panel; its close button forwards to the view model that is set as
 * the DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for LoadPointEx.xaml
    /// </summary>
    public partial class LoadPointEx : UserControl
    {
        private LoadPointExViewModel ViewModel { get { return DataContext as LoadPointExViewModel; } }

        public LoadPointEx()
        {
	        InitializeComponent();
        }

        private void Button_Close(object sender, System.Windows.RoutedEventArgs e)
        {
            // Requires the DataContext to be a LoadPointExViewModel, since a different value would
            // make ViewModel null.
            ViewModel.Close();
        }
    }
}
