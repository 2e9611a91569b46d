/*
 * Shows the programs stored in one saved session file and restores the ones the user ticks. The
 * view model reads the file on a BackgroundWorker; when it completes, each SmrProgram is wrapped
 * in a CombinedSmrItem for display, or the failure is reported and the window closes. A tri-state
 * select-all box is kept in step with the items: setting it pushes its value into every item,
 * while item checkbox changes recompute it without going through the setter. Restoring sets each
 * program's Action from its item's selection and passes the whole list to Smr.RestorePrograms.
 * Errors from loading and restoring are read from ThreatScan.Current.OperationErrors, which is
 * cleared before each operation.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

using Alvovio.Diag;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework.Win.SMR;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;

using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Interaction logic for ThreatRestoreFiles.xaml
    /// </summary>
    public partial class ThreatRestoreFiles : Window
    {
        public ThreatRestoreFiles()
        {
            InitializeComponent();
        }

        private ThreatRestoreFilesVM ViewModel
        {
            get { return DataContext as ThreatRestoreFilesVM; }
        }

        private void ItemCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            // The changed box's state seeds the recount, and a null IsChecked counts as unchecked.
            var checkbox = sender as System.Windows.Controls.CheckBox;
            ViewModel.UpdateSelectAll(checkbox.IsChecked ?? false);
        }

    }

    // ViewModel for 'Restore Deleted Items'
    [Localize]
    class ThreatRestoreFilesVM : WindowViewModel<ThreatRestoreFiles>
    {
        /// <summary>
        /// Set only when loading succeeds, and restore reads it, so it stays null until the worker
        /// completes with a program list.
        /// </summary>
        private SmrProgramList _Programs;
        private ThreatPreviousSession _Session;

        public void InitStrings()
        {
            View.Title = UiNames.ThisApp;
        }

        public ICommand RestoreCmd
        {
            get { return new RelayCommand(o => PromptRestoreItems()); }
        }

        private ObservableCollection<CombinedSmrItem> _DisplayItems = new ObservableCollection<CombinedSmrItem>();
        [Localize]
        public ObservableCollection<CombinedSmrItem> DisplayItems {
            get { return _DisplayItems; }
            // Replacing the collection as a whole raises a single DisplayItems change, which the
            // view needs to pick up the new instance.
            set
            {
                _DisplayItems = value;
                OnPropertyChanged("DisplayItems");
            }
        }

        private bool? _IsSelectAllChecked;
        public bool? IsSelectAllChecked
        {
            get
            {
                return _IsSelectAllChecked;
            }
            // Writing the property pushes the value into every displayed item, with null treated
            // as false; UpdateSelectAll writes the field directly to avoid this.
            set
            {
                _IsSelectAllChecked = value;
                OnPropertyChanged("IsSelectAllChecked");
                foreach (var item in _DisplayItems) item.IsSelected = value ?? false;
            }
        }

        private bool _IsLoaded = false;
        public bool IsLoaded
        {
            get { return _IsLoaded; }
            set
            {
                _IsLoaded = value;
                OnPropertyChanged("IsLoaded");
            }
        }

        public ThreatRestoreFilesVM(ThreatPreviousSession session)
        {
            _Session = session;
            InitStrings();
            // Runs before any items exist, so it only sets the field and raises the notification.
            IsSelectAllChecked = false;
            LoadItems(session.SessionFilePath);
        }

        private void PromptRestoreItems()
        {
            if (LtMessageBox.Show("ThreatRestoreWarning_LT", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Begin and End are paired through the finally block, so EndSmrWpp runs even when
                // restoring throws.
                ThreatScan.BeginSmrWpp("RestorePrograms");
                try
                {
                    // Preserve selections
                    foreach (var item in DisplayItems)
                        item.SmrProgram.Action = item.IsSelected ? SmrAction.Quarantine : SmrAction.NoChange;

                    // By this point every program's Action mirrors its item: selected ones carry
                    // SmrAction.Quarantine, the rest NoChange, and RestorePrograms receives the
                    // full list.
                    try
                    {
                        // Cleared first so ShowRestoreErrors reports only the errors from this
                        // restore.
                        ThreatScan.Current.OperationErrors.Clear();
                        ThreatScan.Current.Smr.RestorePrograms(_Programs);
                        ShowRestoreErrors();
                        // The window closes only when the restore call does not throw; on an
                        // exception the prompt is shown and the window stays open.
                        CloseWindow();
                    }
                    catch (Exception e)
                    {
                        ShowExceptionPrompt("ThreatRestoreCannotRestore_LT", e);
                    }    
                }
                finally
                {
                    ThreatScan.EndSmrWpp();
                } 
            }
        }

        private void LoadItems(String path)
        {
            var worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(DeserializeItems);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(LoadDeserializedItems);
            worker.RunWorkerAsync(path);
        }

        private void LoadDeserializedItems(object sender, RunWorkerCompletedEventArgs e)
        {
            // Set in both branches, so the loaded state is reached whether or not the file could
            // be read.
            IsLoaded = true;
            // DeserializeItems stores either the program list or the caught exception in Result,
            // and the type picks the branch; a null result falls to the else branch with ex null.
            if (e.Result is SmrProgramList)
            {
                _Programs = e.Result as SmrProgramList;
                var new_items = new ObservableCollection<CombinedSmrItem>();
                foreach (var program in _Programs)
                    new_items.Add(new CombinedSmrItem(program));
                // The new collection is filled before being assigned, so the view gets one
                // property change rather than one per item.
                DisplayItems = new_items;
                UpdateIsoText();
                // Shows any errors recorded in OperationErrors since DeserializeItems cleared it,
                // even though the load as a whole succeeded.
                ShowDeserializeErrors();
            }
            else
            {
                var ex = e.Result as Exception;
                ShowExceptionPrompt("ThreatRestoreCannotLoadUndoInfo_LT", ex);
                CloseWindow();
            }
        }

        private void ShowExceptionPrompt(string ltid, Exception ex)
        {
            // With no exception the prompt shows the localization id alone; otherwise the format
            // places it and the exception message on separate lines.
            var message = ltid;
            if (ex != null)
                 message = LtString.Format("{1}" + Environment.NewLine + "{2}", message, ex.Message);
            LtMessageBox.Show(message);
        }

        private void ShowDeserializeErrors()
        {
            ShowErrors("ThreatRestoreCantLoadUndoItems_LT");
        }

        private bool ShowErrors(string ltid)
        {
            // Returns true when a FileListDialog listing the errors was shown, and false when the
            // list is empty.
            var errors = ThreatScan.Current.OperationErrors;
            if (errors.Count > 0)
            {
                var fileListVM = new FileListDialogVM(errors);
                fileListVM.TopStr = ltid;
                fileListVM.SetButtons("Ok_LT");
                fileListVM.ShowDialog();
                return true;
            }
            return false;
        }

        private void ShowRestoreErrors()
        {
            if (!ShowErrors("ThreatRestoreCannotRestoreItems_LT"))
                LtMessageBox.Show("ThreatRestoreItemsRestoredSuccessfully_LT");
        }

        /// <summary>
        /// Runs on the worker thread, and e.Argument is the session path given to RunWorkerAsync.
        /// Exceptions are stored in Result rather than rethrown, so LoadDeserializedItems can tell
        /// them apart by type.
        /// </summary>
        private void DeserializeItems(object sender, DoWorkEventArgs e)
        {
            ThreatScan.BeginSmrWpp("DeserializePrograms");
            try
            {
                var scan = ThreatScan.Current;
                // Called before scan.Smr is read below.
                scan.CreateRestoreSmr();
                scan.OperationErrors.Clear();
                e.Result = scan.Smr.DeserializePrograms(e.Argument.ToString());
            }
            catch (Exception ex)
            {
                e.Result = ex;
            }
            finally
            {
                ThreatScan.EndSmrWpp();
            }
        }

        /// <summary>
        /// Seeds the recount with the changed box: checked counts as a selected item, unchecked as
        /// a deselected one.
        /// </summary>
        internal void UpdateSelectAll(bool item_checked)
        {
            UpdateSelectAll(item_checked, !item_checked);
        }

        /// <summary>
        /// Scans items until both a selected and a deselected one have been seen, then stops. Both
        /// give null (indeterminate), only selected gives true, only deselected gives false.
        /// Example: items [true, false, true] after a check: the seed is selected, the first item
        /// continues, the second sets deselected and breaks, so the result is null. With no seeds
        /// and no items the result is true.
        /// </summary>
        private void UpdateSelectAll(bool has_selected_item = false, bool has_deselected_item = false)
        {
            foreach (var item in _DisplayItems)
            {
                if (item.IsSelected)
                {
                    has_selected_item = true;
                    if (!has_deselected_item)
                        continue;
                    break;
                }

                has_deselected_item = true;
                if (has_selected_item)
                    break;
            }

            // Writes the field, not the property, so the items' selections are not overwritten;
            // the notification still updates the select-all box.
            _IsSelectAllChecked = (has_selected_item && has_deselected_item) ? (bool?)null 
                : (!has_deselected_item);
            OnPropertyChanged("IsSelectAllChecked");
        }
    }
}
