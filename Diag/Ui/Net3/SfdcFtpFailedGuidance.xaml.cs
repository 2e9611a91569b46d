/*
 * Shows guidance after an upload over a file transfer protocol fails. The control creates its view
 * model with itself as the view and stores it as LayoutRoot's DataContext, from which the
 * ViewModel property reads it back. The view model offers a single Back button to the
 * confirm-upload page and a command that opens Explorer at Location. It also builds a title and
 * description from Protocol, which defaults to "FTP".
 */
using Alvovio.Diag.Framework.WinApi;
using static Alvovio.Diag.Ui.ViewModel;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Help;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for SfdcFtpFailedGuidance.xaml
    /// </summary>
    public partial class SfdcFtpFailedGuidance : UserControl
    {
        /// <summary>
        /// Returns null if LayoutRoot's DataContext is replaced by anything other than this view
        /// model.
        /// </summary>
        internal SfdcFtpFailedGuidanceVM ViewModel
        {
            get { return LayoutRoot.DataContext as SfdcFtpFailedGuidanceVM; }
        }
        public SfdcFtpFailedGuidance()
        {
            InitializeComponent();
            LayoutRoot.DataContext = new SfdcFtpFailedGuidanceVM(this);
        }


    }

    [Localize]
    public class SfdcFtpFailedGuidanceVM : SfdcSessionViewModel<SfdcFtpFailedGuidance>
    {
        public override SfdcUploadVM.Page PageId { get { return SfdcUploadVM.Page.FtpFailedGuidance; } }

        private string _Location;
        private string _Protocol = "FTP";

        public SfdcFtpFailedGuidanceVM(SfdcFtpFailedGuidance view) 
            : base(view) 
        { 
            _Buttons = new[]
            {
                new SecondaryButtonItem { Label = "Back_LT", Command = BackCmd },
            };
        }

        public ICommand BackCmd
        {
            get
            {
                return new RelayCommand(o =>
                {
                    Parent.CurrentPage = SfdcUploadVM.Page.ConfirmUpload;
                });
            }
        }

        public ICommand LocateCmd
        {
            get
            {
                return new RelayCommand(o =>
                {
                    // Uses whatever Location was last set; it starts out null.
                    FileSystem.ShowInExplorer(Location);
                });
            }
        }

        public string Location
        {
            get
            {
                return _Location;
            }
            set
            {
                _Location = value;
                OnPropertyChanged("Location");
            }
        }

        public string Protocol
        {
            get
            {
                return _Protocol;
            }
            set
            {
                _Protocol = value;
                OnPropertyChanged("Protocol");
            }
        }

        /// <summary>
        /// Recomputed when Protocol changes through DependsOn; the localized format gets the
        /// application name and the protocol as its arguments.
        /// </summary>
        [DependsOn("Protocol")]
        public string Label
        {
            get
            {
                return LtString.Format("SfdcFtpUploadFailedDescription_LT", UiNames.ThisApp, Protocol);
            }
        }

        [DependsOn("Protocol")]
        public string Title
        {
            get
            {
                return LtString.Format("SfdcFtpUploadFailed_LT", Protocol);
            }
        }
    }
}
