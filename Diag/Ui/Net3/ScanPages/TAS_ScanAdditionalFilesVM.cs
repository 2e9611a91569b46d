/*
 * Loads the installed-programs and custom-files options from ThreatScanSettings.Current into
 * bindable properties, lets the user edit them, and writes them back in SaveConfig. Custom entries
 * live in an observable copy of the settings list. Entries are added or edited through
 * CustomFilesPathDlgVM and removed by selection. An entry already marked Scanned is locked: it
 * cannot be edited or removed, and it also disables the custom-files checkbox. The view's
 * CustomFiles list is read directly to work out the selection and to force a redraw after an
 * in-place edit.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.IO;

using Alvovio.Help;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Ui;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    internal class TAS_ScanAdditionalFilesVM
        : UserControlViewModel<TAS_ScanAdditionalFiles>
    {
        internal TAS_ScanAdditionalFilesVM(TAS_ScanAdditionalFiles control)
            : base(control)
        {
            Init();
        }

        #region Bindable properties

        /// <summary>
        /// Plain auto-properties that raise no change notification of their own; Init gives them
        /// their starting values.
        /// </summary>
        public bool ScanInstalledPrograms { get; set; }

        /// <summary>
        /// False once the installed-programs scan is Completed; SaveConfig then leaves
        /// ScanProgramFiles unchanged.
        /// </summary>
        public bool EnableScanInstalledPrograms { get; set; }

        public bool ScanCustomFiles { get; set; }

        public bool EnableScanCustomFiles { get; set; }

        /// <summary>
        /// A copy of the list, so adds and removes reach settings only in SaveConfig. The
        /// CustomItem objects are shared with settings, though, so double-click edits change them
        /// directly.
        /// </summary>
        public ObservableCollection<ThreatScanSettings.CustomItem> CustomItems { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// Every read builds a new RelayCommand that wraps AddFile.
        /// </summary>
        public ICommand AddFileCmd
        {
            get
            {
                return new RelayCommand( 
                    this.AddFile 
                );
            }
        }

        /// <summary>
        /// The parameter picks the mode: only the string "Folder" adds a directory entry, and any
        /// other value, null included, adds a file entry. If the dialog returns false or null,
        /// nothing is added.
        /// </summary>
        private void AddFile(object o)
        {
            bool searchFolder = "Folder".Equals(o);
            CustomFilesPathDlgVM wnd = new CustomFilesPathDlgVM(searchFolder, true);
            bool? result = wnd.ShowDialog();

            if (result == true)
            {
                ThreatScanSettings.CustomItem item = new ThreatScanSettings.CustomItem()
                {
                    NativePath = wnd.Path,
                    IncludeSubfolders = wnd.IncludeSubfolders,
                    Type = searchFolder ? ThreatScanSettings.CustomItem.ItemType.Directory : ThreatScanSettings.CustomItem.ItemType.File
                };

                // The icon shows whether the entry can match many paths. For example, a folder
                // with IncludeSubfolders gets MultiDirectory.png, and a file path with no
                // wildcards and no subfolders gets TextFile.png.
                if (searchFolder)
                {
                    if (wnd.PathHasWildcards || wnd.IncludeSubfolders)
                    {
                        item.IconPath = "/Alvovio;component/Images/MultiDirectory.png";
                    }
                    else
                    {
                        item.IconPath = "/Alvovio;component/Images/Directory.png";
                    }
                }
                else
                {
                    if (wnd.PathHasWildcards || wnd.IncludeSubfolders)
                    {
                        item.IconPath = "/Alvovio;component/Images/MultiTextFile.png";
                    }
                    else
                    {
                        item.IconPath = "/Alvovio;component/Images/TextFile.png";
                    }
                }

                // ObservableCollection.Add notifies the bound list itself, so no manual refresh is
                // needed here, unlike the edit path.
                CustomItems.Add(item);
            }
        }

        /// <summary>
        /// The view calls this with the double-clicked item, and anything that is not a CustomItem
        /// is ignored. A scanned item shows a message instead of the editor. Otherwise the dialog
        /// is prefilled with the item's path and subfolder flag, AddStr is set to "Ok_LT", and on
        /// confirm the same object is updated.
        /// </summary>
        internal void OnCustomItemDoubleClicked(object item)
        {
            ThreatScanSettings.CustomItem selected = item as ThreatScanSettings.CustomItem;

            if (selected != null)
            {
                if (selected.Scanned)
                {
                    LtMessageBox.Show("ScannedItemDoubleClicked_LT", null);
                }
                else
                {
                    bool isFolder = (selected.Type == ThreatScanSettings.CustomItem.ItemType.Directory);

                    CustomFilesPathDlgVM wnd = new CustomFilesPathDlgVM(isFolder, true);

                    wnd.Path = selected.NativePath;
                    wnd.IncludeSubfolders = selected.IncludeSubfolders;

                    wnd.AddStr = "Ok_LT";

                    bool? result = wnd.ShowDialog();

                    if (result == true)
                    {

                        // An in-place change raises no collection change, which is why the
                        // explicit notification and Items.Refresh below are needed to redraw the
                        // path and icon.
                        selected.NativePath = wnd.Path;
                        selected.IncludeSubfolders = wnd.IncludeSubfolders;

                        if (isFolder)
                        {
                            if (wnd.PathHasWildcards || wnd.IncludeSubfolders)
                            {
                                selected.IconPath = "/Alvovio;component/Images/MultiDirectory.png";
                            }
                            else
                            {
                                selected.IconPath = "/Alvovio;component/Images/Directory.png";
                            }
                        }
                        else
                        {
                            if (wnd.PathHasWildcards || wnd.IncludeSubfolders)
                            {
                                selected.IconPath = "/Alvovio;component/Images/MultiTextFile.png";
                            }
                            else
                            {
                                selected.IconPath = "/Alvovio;component/Images/TextFile.png";
                            }
                        }

                        OnPropertyChanged("CustomItems");
                        View.CustomFiles.Items.Refresh();
                    }
                }
            }
        }

        public ICommand RemoveItemsCmd
        {
            get
            {
                return new RelayCommand( this.RemoveItems);
            }
        }

        /// <summary>
        /// The parameter must be the selected items as an IEnumerable&lt;object&gt;. They are
        /// copied first because removing items from CustomItems can change the selection being
        /// walked. Scanned items are skipped. A null or wrongly typed parameter throws, and the
        /// exception is reported, not rethrown.
        /// </summary>
        private void RemoveItems(object selected)
        {
            try
            {
                foreach (object o in new List<object>( (IEnumerable<object>)selected ))
                {
                    ThreatScanSettings.CustomItem item = (o as ThreatScanSettings.CustomItem);

                    if((item != null) && (!item.Scanned))
                    {
                        CustomItems.Remove(item);
                    }
                }

            }
            catch (Exception ex)
            {
                ex.ReportToAlvovio();
            }
        }
        
        /// <summary>
        /// Only asks the view to re-read EnableRemoveCustomItems; the event args are not used.
        /// </summary>
        internal void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            OnPropertyChanged("EnableRemoveCustomItems");
        }

        /// <summary>
        /// True if at least one selected item is not yet scanned. For example, one scanned and one
        /// unscanned selected item enable Remove, while an empty selection gives false. Each
        /// selected item is cast to CustomItem.
        /// </summary>
        public bool EnableRemoveCustomItems
        {
            get
            {
                foreach (ThreatScanSettings.CustomItem item in View.CustomFiles.SelectedItems)
                {
                    if (!item.Scanned)
                    {
                        return true; ;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// True when either option on this page is checked.
        /// </summary>
        internal bool IsOptionSelected
        {
            get
            {
                return ScanInstalledPrograms || ScanCustomFiles;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Reads the settings once. When Current is null every property keeps its default, and
        /// CustomItems stays null.
        /// </summary>
        private void Init()
        {
            ThreatScanSettings settings = ThreatScanSettings.Current;

            if (settings != null)
            {
                // Any state other than NotSelected, including Completed, counts as checked.
                ScanInstalledPrograms = (settings.ScanProgramFiles != ThreatScanSettings.State.NotSelected);
                // A Completed scan locks the checkbox in its checked state, because Completed
                // differs from NotSelected.
                EnableScanInstalledPrograms = (settings.ScanProgramFiles != ThreatScanSettings.State.Completed);

                ScanCustomFiles = settings.ScanCustomFiles;
                // The checkbox is locked as soon as TrueForAny finds a scanned entry in the stored
                // list.
                EnableScanCustomFiles = !settings.CustomFiles.TrueForAny(item => item.Scanned);

                CustomItems = new ObservableCollection<ThreatScanSettings.CustomItem>(settings.CustomFiles);
            }
        }

        /// <summary>
        /// Copies the page state into ThreatScanSettings.Current.
        /// </summary>
        internal void SaveConfig()
        {
            ThreatScanSettings settings = ThreatScanSettings.Current;

            // While the checkbox is disabled, a Completed state is left as it is, not overwritten
            // with Selected.
            if (EnableScanInstalledPrograms)
            {
                settings.ScanProgramFiles = ScanInstalledPrograms ? ThreatScanSettings.State.Selected : ThreatScanSettings.State.NotSelected;
            }

            // The custom-files scan is only enabled when the option is on and the list is non-empty;
            // otherwise it is turned off and the current list is stored as it is.
            if (ScanCustomFiles && CustomItems.Count > 0)
            {
                settings.ScanCustomFiles = true;
                settings.CustomFiles = new List<ThreatScanSettings.CustomItem>(CustomItems);
            }
            else
            {
                settings.ScanCustomFiles = false;
                settings.CustomFiles = new List<ThreatScanSettings.CustomItem>(CustomItems);
            }
        }
        #endregion
    }
}
