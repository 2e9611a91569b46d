/*
 * Code-behind for the item details window: it builds a view model from the given item and binds
 * the window to it, and its two click handlers switch whether unused tests are shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Diag.Ui.Gui;
using Alvovio.Help;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for ThreatItemDetailsDlg.xaml
    /// </summary>
    public partial class ThreatItemDetailsDlg : Window
    {
        internal ThreatItemDetailsDlgVM ViewModel { get; private set; }

        public ThreatItemDetailsDlg(CombinedSmrItem item)
        {
            InitializeComponent();
            // One instance serves both as the binding source and as the target of the click
            // handlers below.
            this.DataContext = this.ViewModel = new ThreatItemDetailsDlgVM(this, item);
        }

        private void ShowUnusedTests_Click(object sender, MouseButtonEventArgs e)
        {
            ViewModel.ShowUnusedTests = true;
        }

        private void HideUnusedTests_Click(object sender, MouseButtonEventArgs e)
        {
            ViewModel.ShowUnusedTests = false;
        }
    }
}
