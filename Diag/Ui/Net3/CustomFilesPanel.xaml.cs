/*
 * Code-behind for a user control that forwards its button clicks and list selection changes to the
 * CustomFilesPanelVM held in its DataContext, and keeps no state of its own.
 */
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;

using Alvovio.Diag;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework.Win.SMR;
using static Alvovio.Diag.Framework.Language;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for CustomFilesPanel.xaml
    /// </summary>
    public partial class CustomFilesPanel : UserControl
    {
        /// <summary>
        /// Null when DataContext is not a CustomFilesPanelVM, so each handler below needs the view
        /// model set before the control is used.
        /// </summary>
        internal CustomFilesPanelVM ViewModel
        {
            get { return DataContext as CustomFilesPanelVM; }
        }

        public CustomFilesPanel()
        {
            InitializeComponent();
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.OnBrowse();
        }

        private void EnterPath_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.OnEnterPath();
        }

        private void RemoveItems_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.OnRemoveItems();
        }

        /// <summary>
        /// Raising the change lets bindings on AreRemovableItemsSelected re-read that value once
        /// the list selection moves.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.OnPropertyChanged("AreRemovableItemsSelected");
        }
    }
}
