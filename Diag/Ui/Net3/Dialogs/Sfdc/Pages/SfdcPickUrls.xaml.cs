/*
 * Code-behind for the URL picker window; it only loads the window's XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3.Dialogs.Sfdc.Pages
{
    /// <summary>
    /// Interaction logic for SfdcPickUrls.xaml
    /// </summary>
    public partial class SfdcPickUrls : Window
    {
        public SfdcPickUrls()
        {
            InitializeComponent();
        }
    }
}
