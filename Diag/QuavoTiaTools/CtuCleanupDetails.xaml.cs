/*
 * Modal details window for one cleanup summary row, owned by the application's main window, with a
 * view model built from the row's location, selection and items. Once its native window handle
 * exists, it clears the minimize-box bit from the window style so the window offers no minimize
 * button.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using Alvovio.Diag.Products;
using Alvovio.Help;
using Alvovio.Help.Globals;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools
{
    public partial class CtuCleanupDetails : Window
    {
        const int GWL_STYLE = -16;     // window style index
        /// <summary>
        /// The complement of the minimize-box flag; ANDing with it clears only that bit and keeps
        /// every other style bit.
        /// </summary>
        const int WS_MINIMIZE = ~0x00020000; //WS_MINIMIZEBOX;

        public CtuCleanupDetails(string location, string selection, IEnumerable<CtuCleanupItem> ctuCleanupItem)
        {
            this.InitializeComponent();
            this.Title = "Alvovio Diagnostic Tool";
            this.Owner = System.Windows.Application.Current.MainWindow;
            this.DataContext = new CtuCleanupDetailsVM(location, selection, ctuCleanupItem);

            // SourceInitialized is raised once the native handle has been created, so the handle
            // read here is valid.
            this.SourceInitialized += new EventHandler((s, e) =>
            {
                IntPtr handle = new WindowInteropHelper(this).Handle;
                int currentStyle = GetWindowLong(handle, GWL_STYLE);
                SetWindowLong(handle, GWL_STYLE, currentStyle & WS_MINIMIZE);
            });
        }

        /// <summary>
        /// Win32 calls used to read and rewrite the window style.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
