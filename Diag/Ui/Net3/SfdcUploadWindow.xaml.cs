using System.Windows;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The support-case upload dialog as its own window (File menu "upload", Save page).
    /// </summary>
    public partial class SfdcUploadWindow : Window
    {
        public SfdcUploadWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Opens the upload dialog for a saved report; ShowDialog is true when the upload finished.
    /// </summary>
    public class SfdcUploadWindowVM : WindowViewModel<SfdcUploadWindow>
    {
        private bool? _Result;

        public SfdcUploadWindowVM(string filepath, CustomerInfo info, bool already_saved)
        {
            var upload = View.Upload.ViewModel;
            upload.Mode = SfdcUploadVM.UiType.Window;
            upload.Init(filepath, info, already_saved, () => View.Close());
            View.Closing += (s, e) => _Result = upload.OnWindowClosing(e);
            View.Closed += (s, e) => upload.OnWindowClosed();
        }

        public string Title
        {
            get { return UiNames.ThisApp; }
        }

        public new bool? ShowDialog()
        {
            base.ShowDialog();
            return _Result;
        }
    }
}
