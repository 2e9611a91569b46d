/*
 * Code-behind for the scanning page view; it only loads its XAML, and ScanningVM supplies all
 * behaviour.
 */
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    /// <summary>
    /// Interaction logic for Scanning.xaml
    /// </summary>
    public partial class Scanning : UserControl
    {
        public Scanning()
        {
            InitializeComponent();
        }
    }
}
