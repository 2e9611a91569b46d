/*
 * Dialog for entering notes that opens centred on its owner and puts focus in the notes box once
 * loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace Alvovio.Diag.QuavoTiaTools
{
    public partial class CtuNotes : Window
    {
        public CtuNotes()
        {
            this.InitializeComponent();

            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }

        private CtuNotesVM ViewModel
        {
            get { return this.DataContext as CtuNotesVM; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            notesTextBox.Focus();
        }
    }
}
