/*
 * Backs a dialog that asks for a file or folder path and closes only once the path passes
 * Validate. The view model's Path drives the wildcard flag and is checked when Add is pressed. On
 * success it sets the window's DialogResult to true, which closes the window; on failure it shows
 * the reason's LT id in ErrorText. Validate is static and can be called without a dialog.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Asks for a file or folder path to collect or scan (wildcards allowed in the file name).
    /// </summary>
    public partial class CustomFilesPathDlg : Window
    {
        public CustomFilesPathDlg()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// The path dialog: Add closes it only when Validate accepts the path.
    /// </summary>
    public class CustomFilesPathDlgVM : WindowViewModel<CustomFilesPathDlg>
    {
        /// <summary>
        /// Chooses both the prompt text and whether Validate treats the whole path as a folder.
        /// </summary>
        private readonly bool _IsFolder;
        private string _Path;
        private string _ErrorText;

        public CustomFilesPathDlgVM(bool isFolder, bool isNativePath)
        {
            _IsFolder = isFolder;
            AddStr = "Add_LT";
        }

        public string Title { get { return UiNames.ThisApp; } }
        public string PromptStr { get { return _IsFolder ? "EnterFolderPath_LT" : "EnterFilePath_LT"; } }
        public string AddStr { get; set; }
        public bool IncludeSubfolders { get; set; }

        public string Path
        {
            get { return _Path; }
            // PathHasWildcards is derived from Path, so both are raised to keep bindings on it
            // current.
            set { _Path = value; OnPropertyChanged("Path"); OnPropertyChanged("PathHasWildcards"); }
        }

        public bool PathHasWildcards
        {
            // Only the last segment counts: "C:\logs\*.txt" gives true, while a wildcard in a
            // folder segment does not.
            get { return !string.IsNullOrEmpty(_Path) && System.IO.Path.GetFileName(_Path).IndexOfAny("*?".ToCharArray()) >= 0; }
        }

        public string ErrorText
        {
            get { return _ErrorText; }
            set { _ErrorText = value; OnPropertyChanged("ErrorText"); }
        }

        public ICommand AddCmd
        {
            get
            {
                return new RelayCommand(o =>
                {
                    string msg;
                    // On failure the dialog stays open and the LT id in msg is shown.
                    if (Validate(Path, _IsFolder, out msg))
                        View.DialogResult = true;
                    else
                        ErrorText = msg;
                });
            }
        }

        /// <summary>
        /// A full path whose folder part has no wildcard and no invalid character; a folder must
        /// exist. msg is the LT id of the reason when false.
        /// </summary>
        public static bool Validate(string path, bool isFolder, out string msg)
        {
            msg = null;
            if (string.IsNullOrWhiteSpace(path))
            {
                msg = "PathEmpty_LT";
                return false;
            }
            try
            {
                if (!System.IO.Path.IsPathRooted(path))
                {
                    msg = "PathNotFull_LT";
                    return false;
                }
                // In file mode only the directory part is checked, so wildcards stay allowed in
                // the file name. GetDirectoryName of a root such as "C:\" yields null, which fails
                // the next test.
                var folder = isFolder ? path : System.IO.Path.GetDirectoryName(path);
                if (string.IsNullOrEmpty(folder) || folder.IndexOfAny("*?".ToCharArray()) >= 0 || folder.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0)
                {
                    msg = "PathInvalid_LT";
                    return false;
                }
                // Only folders must exist; a file path is accepted without checking the disk.
                if (isFolder && !Directory.Exists(path))
                {
                    msg = "FolderNotFound_LT";
                    return false;
                }
            }
            catch (ArgumentException)
            {
                // Path methods throw ArgumentException on some malformed input, and it is reported
                // like any other invalid path.
                msg = "PathInvalid_LT";
                return false;
            }
            return true;
        }
    }
}
