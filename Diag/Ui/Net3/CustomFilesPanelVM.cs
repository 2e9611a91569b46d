using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Win32;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The list behind CustomFilesPanel: files and folders picked for collection, which the user
    /// adds by browsing or by entering a folder, and removes by selection.
    /// </summary>
    public class CustomFilesPanelVM : UserControlViewModel<CustomFilesPanel>
    {
        /// <summary>
        /// One picked path and its collection status (an LTID).
        /// </summary>
        public class Item : NotifyPropertyChanged
        {
            private bool _IsSelected;

            public string LocalPath { get; set; }
            public string Status { get; set; }

            public bool IsSelected
            {
                get { return _IsSelected; }
                set { _IsSelected = value; OnPropertyChanged("IsSelected"); }
            }
        }

        public ObservableCollection<Item> DisplayItems { get; } = new ObservableCollection<Item>();

        public string BrowseStr { get { return "Browse_LT"; } }
        public string EnterPathStr { get { return "EnterPath_LT"; } }
        public string RemoveItemsStr { get { return "RemoveItems_LT"; } }
        public string TableColumnFolderStr { get { return "TableColumnFolder_LT"; } }
        public string TableColumnFileStatusStr { get { return "TableColumnFileStatus_LT"; } }

        /// <summary>
        /// Null (not false) when nothing is selected, which the Remove button's trigger reads.
        /// </summary>
        public bool? AreRemovableItemsSelected
        {
            get { return DisplayItems.Any(i => i.IsSelected) ? (bool?)true : null; }
        }

        internal void OnBrowse()
        {
            var dlg = new OpenFileDialog { CheckFileExists = true, CheckPathExists = true, Multiselect = true };
            if (dlg.ShowDialog() == true)
            {
                foreach (var file in dlg.FileNames)
                    Add(file);
            }
        }

        internal void OnEnterPath()
        {
            var path = SdFolderBrowserDialog.ShowDialog();
            if (!string.IsNullOrEmpty(path))
                Add(path);
        }

        internal void OnRemoveItems()
        {
            foreach (var item in DisplayItems.Where(i => i.IsSelected).ToList())
                DisplayItems.Remove(item);
            OnPropertyChanged("AreRemovableItemsSelected");
        }

        private void Add(string path)
        {
            if (DisplayItems.Any(i => string.Equals(i.LocalPath, path, System.StringComparison.OrdinalIgnoreCase)))
                return;
            DisplayItems.Add(new Item { LocalPath = path, Status = "Pending_LT" });
        }
    }
}
