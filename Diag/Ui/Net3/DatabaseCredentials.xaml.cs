/*
 * Code-behind for the credentials control that passes every text, password and selection event to
 * the UiModel of its DataContext, so all field logic lives there.
 */
using System;
using System.Windows.Controls;
using Alvovio.Diag.Ui.Net3;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for DatabaseCredentials.xaml
    /// </summary>
    public partial class DatabaseCredentials : UserControl
    {
        private IUserOfDatabaseCredentials View
        {
            // Returns null when the DataContext does not implement IUserOfDatabaseCredentials, and
            // the handlers below use it without a check, so the DataContext must be set before any
            // event fires.
            get { return DataContext as IUserOfDatabaseCredentials; }
        }
        
        public DatabaseCredentials()
        {
            InitializeComponent();
        }

        private void TextBox_Changed(object sender, TextChangedEventArgs e)
        {
            View.UiModel.TextUpdated();
        }

        private void PasswordBox_Initialized(object sender, EventArgs e)
        {
            // Password boxes get both calls: the first loads the stored secret into the box, and
            // the second gives it the same pending-focus check as text boxes.
            View.UiModel.PasswordBoxInitialized(sender as PasswordBox);
            View.UiModel.TextBoxInitialized(sender as Control);
        }

        private void PasswordBox_Changed(object sender, System.Windows.RoutedEventArgs e)
        {
            View.UiModel.PasswordBoxChanged(sender as PasswordBox);
        }

        private void TextBox_Initialized(object sender, EventArgs e)
        {
            View.UiModel.TextBoxInitialized(sender as Control);
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            View.UiModel.TextUpdated();
        }
        
    }
}
