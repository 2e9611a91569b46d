/*
 * User control that shows one list of SmrItemFilter check boxes. The control creates its own list
 * view model, and the header check box sets or clears every entry.
 */
using System.Windows;
using System.Windows.Controls;
using static Alvovio.Diag.Ui.ViewModel;

namespace Alvovio.Diag.Ui.Net3
{
    public partial class SMRUiFilterList : UserControl
    {
        public SMRUiFilterList()
        {
            InitializeComponent();
            DataContext = new SMRUiFilterListViewModel(this);
        }

        /// <summary>
        /// IsChecked is a nullable bool, so reading Value throws if the box is ever left
        /// indeterminate.
        /// </summary>
        void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as SMRUiFilterListViewModel).SetCheck((sender as CheckBox).IsChecked.Value);
        }
    }
}
