using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Lists files with a text each (for example the files a threat operation failed on).
    /// </summary>
    public partial class FileListDialog : Window
    {
        public FileListDialog()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// The file list dialog; each button closes it, the first with a true result.
    /// </summary>
    public class FileListDialogVM : WindowViewModel<FileListDialog>
    {
        public FileListDialogVM(IEnumerable<KeyValuePair<string, string>> files)
        {
            Files = files.ToList();
        }

        public string Title { get { return UiNames.ThisApp; } }
        public string TopStr { get; set; }
        public List<KeyValuePair<string, string>> Files { get; private set; }
        public List<ButtonItem> Buttons { get; private set; }

        public void SetButtons(params string[] labels)
        {
            Buttons = labels.Select((label, i) => new ButtonItem
            {
                Label = label,
                Command = new RelayCommand(o => View.DialogResult = i == 0),
            }).ToList();
            OnPropertyChanged("Buttons");
        }
    }
}
