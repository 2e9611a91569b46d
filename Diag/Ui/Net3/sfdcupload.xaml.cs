/*
 * Upload control code-behind that creates a view model bound as its data context and passes Mode
 * reads and writes straight through to it.
 */
using System.Windows.Controls;
namespace Alvovio.Diag.Ui.Net3
{
    using System.Windows.Threading;

    using System.Windows;

	using Smr;

    public partial class SfdcUpload : UserControl
    {
        public SfdcUpload()
        {
            InitializeComponent();
            // The view model is handed this control when it is constructed.
            DataContext = ViewModel = new SfdcUploadVM(this);
        }

        public SfdcUploadVM ViewModel { get; private set; }
        
        public SfdcUploadVM.UiType Mode
        {
            get { return ViewModel.Mode; }
            set { ViewModel.Mode = value; }
        }
    }
}
