/*
 * Handles clicks on the license panel that open the calendar menu, save reminders through the view
 * model, or print the panel. Printing hides the links and buttons listed in InvisibleForPrint,
 * prints LayoutRoot, and then makes them visible again.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Help;
using DbLang = Alvovio.Diag.Framework.DbLang;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for LicenseDetailsPanel.xaml
    /// </summary>
    public partial class LicenseDetailsPanel : UserControl
    {
        Dictionary<FrameworkElement, Visibility> _InvisibleForPrint;

        public LicenseDetailsPanel()
        {
            InitializeComponent();
        }

        internal LicenseDetailsPanelVM ViewModel { get { return this.DataContext as LicenseDetailsPanelVM; } }

        /// <summary>
        /// Built on first use, after InitializeComponent has created the named elements. Links are
        /// Hidden so they keep their space, and buttons are Collapsed so the layout closes up.
        /// </summary>
        Dictionary<FrameworkElement, Visibility> InvisibleForPrint
        {
            get
            {
                if (_InvisibleForPrint == null)
                {
                    _InvisibleForPrint = new Dictionary<FrameworkElement, Visibility>()
                        {
                            { PrintLink, Visibility.Hidden },
                            { CalendarLink, Visibility.Hidden },
                            { BuyNowButton, Visibility.Collapsed },
                            { BannerButton, Visibility.Collapsed }
                        };
                }
                return _InvisibleForPrint;
            }
        }

        #region Event handler

        void Calendar_Click(object sender, MouseButtonEventArgs e)
        {
            ViewModel.SaveCalendarRemindersAs();
        }

        /// <summary>
        /// Gives the context menu the panel's view model as its DataContext before opening it, and
        /// marks the event handled so it goes no further up.
        /// </summary>
        void CalendarMenu_Click(object sender, MouseButtonEventArgs e)
        {
            (sender as StackPanel).ContextMenu.DataContext = ViewModel;
            (sender as StackPanel).ContextMenu.IsOpen = true;
            e.Handled = true;
        }

        void Print_Click(object sender, MouseButtonEventArgs e)
        {
            PrintDialog dlg = new PrintDialog();
            if (dlg.ShowDialog() == true)
            {
                // Logged only after the user confirms the print dialog; cancelling prints and logs
                // nothing.
                Singleton<LicensingPing>.Current.LogAction(ViewModel.ProductShortName, LicensingPing.ActionType.Printed);
                HideForPrint();
                dlg.PrintVisual(LayoutRoot, LtStringEx.Translate("Licensing_LT") + ": " + ((LtString)ViewModel.ProductDisplayName).Text);
                RestoreAfterPrint();
            }
        }

        #endregion

        #region Utility

        private void HideForPrint()
        {
            foreach (var e in InvisibleForPrint)
            {
                e.Key.Visibility = e.Value;
            }
        }

        /// <summary>
        /// Sets every listed element to Visible, not to whatever value it had before printing.
        /// </summary>
        private void RestoreAfterPrint()
        {
            foreach (var e in InvisibleForPrint)
            {
                e.Key.Visibility = Visibility.Visible;
            }
        }

        #endregion
    }
}
