/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content; there is
 * no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3
{
    public partial class FileViewer : UserControl
    {
        #region Construction
        /// <summary>
        /// standard .ctor
        /// </summary>
        public FileViewer()
        {
            InitializeComponent();
        }
        #endregion
    }
}
