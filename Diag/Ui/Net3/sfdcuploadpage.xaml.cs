/*
 * Page code-behind that binds a new page view model to LayoutRoot rather than to the control
 * itself.
 */
namespace Alvovio.Diag.Ui.Net3
{
	using System.Windows;
    using System.Windows.Controls;

    using Smr;

    public partial class SfdcUploadPage : UserControl
    {
        public SfdcUploadPage()
        {
            InitializeComponent();
            LayoutRoot.DataContext = new SfdcUploadPageVM(this);
        }

        internal SfdcUploadPageVM ViewModel
        {
            // Yields null when LayoutRoot's data context is not a page view model.
            get { return LayoutRoot.DataContext as SfdcUploadPageVM; }
        }
    }
}
