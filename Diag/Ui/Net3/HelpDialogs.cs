using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    public partial class FeedbackDlg : Window
    {
        public FeedbackDlg() { InitializeComponent(); }
    }

    public partial class AboutDlg : Window
    {
        public AboutDlg() { InitializeComponent(); }
    }

    public partial class ThirdPartyAttributionDlg : Window
    {
        public ThirdPartyAttributionDlg() { InitializeComponent(); }
    }

    /// <summary>
    /// Help > Feedback: a rating and a comment, sent with the feedback ping.
    /// </summary>
    public class FeedbackViewModel : WindowViewModel<FeedbackDlg>
    {
        public string Title { get { return UiNames.ThisApp; } }
        public int Rate { get; set; } = 3;
        public string Comment { get; set; }

        public ICommand SendCmd
        {
            get
            {
                return new RelayCommand(o =>
                {
                    new FeedbackPing().Send(Rate, Comment ?? string.Empty);
                    View.DialogResult = true;
                });
            }
        }
    }

    /// <summary>
    /// Help > About: the application's name and version.
    /// </summary>
    public class AboutViewModel : WindowViewModel<AboutDlg>
    {
        public string Title { get { return UiNames.ThisApp; } }
        public string AppNameWithVersion { get { return UiNames.AppNameWithVersion; } }
    }

    /// <summary>
    /// Help > Third-party attributions: the html page held as a resource of the named assembly
    /// (this program's assembly when that one is not loaded).
    /// </summary>
    public class ThirdPartyAttributionVm : WindowViewModel<ThirdPartyAttributionDlg>
    {
        public ThirdPartyAttributionVm(string assemblyName, string resourceName)
        {
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName)
                           ?? typeof(ThirdPartyAttributionVm).Assembly;
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream != null)
                {
                    using (var reader = new StreamReader(stream))
                        View.Browser.NavigateToString(reader.ReadToEnd());
                }
            }
        }

        public string Title { get { return UiNames.ThisApp; } }
    }
}
