/*
 * Modal dialog for entering filter criteria. The Filter button sets DialogResult to true and
 * closes the window, so the ShowDialog caller can tell a confirmed filter from a cancel. Each
 * criterion's checkbox moves keyboard focus to its matching text box, so the value can be typed
 * right after it is ticked.
 */
using System.Windows;

using Alvovio.Help.DC;
using Alvovio.Diag.ComponentRegistry;
using static Alvovio.Diag.Framework.Language;
using Alvovio.Diag.Framework.Logging;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for ThreatItemFilterDlg.xaml
    /// </summary>
    public partial class ThreatItemFilterDlg : Window
    {
        public ThreatItemFilterDlg()
        {
            InitializeComponent();
        }

        private void FilterClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Focus moves on every click, whether the box is being checked or unchecked.
        /// </summary>
        private void chkScore_Click(object sender, RoutedEventArgs e)
        {
            txtMinScore.Focus();
        }

        private void chkSize_Click(object sender, RoutedEventArgs e)
        {
            txtMinSize.Focus();
        }

        private void chkDays_Click(object sender, RoutedEventArgs e)
        {
            txtDays.Focus();
        }

        private void chkItemNameClick(object sender, RoutedEventArgs e)
        {
            txtItemName.Focus();
        }

        private void chkItemPath_Click(object sender, RoutedEventArgs e)
        {
            txtItemPath.Focus();
        }
    }
}
