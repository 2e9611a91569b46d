/*
 * Code-behind that makes an SMRUiProxyViewModel its DataContext. Every time the password changes,
 * it hands the view model a new SdSecureString wrapping the PasswordBox.
 */
using System.Windows;
using System.Windows.Controls;

using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;
using Alvovio.Diag.Framework.Grid;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Global;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for SMRUiProxy.xaml
    /// </summary>
    public partial class SMRUiProxy
    {
        /// <summary>
        /// This returns null if DataContext holds anything other than an SMRUiProxyViewModel.
        /// </summary>
        private SMRUiProxyViewModel ViewModel
        {
            get { return DataContext as SMRUiProxyViewModel; }
        }

        public SMRUiProxy()
        {
            InitializeComponent();
            DataContext = new SMRUiProxyViewModel(this);
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ViewModel.Password = new SdSecureString(PasswordBox);
        }
    }
}
