/*
 * Builds and edits the list of extra files a scan should collect. On construction it reads the
 * current user database for files already collected (ItemUID rows with TypeI 1 in group
 * "CustomFiles"), stored collection errors and the saved pending list, and shows collected and
 * error items ahead of pending ones. The Browse and Enter Path commands add pending items on a
 * background worker and append them to Files only when the work completes. Remove Selected drops
 * only pending items. Apply writes the pending specs as one newline-separated string and enables
 * the collector when any exist. Files is often replaced as a whole, and its setter raises the
 * change for the bound view.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows.Input;
using Microsoft.Win32;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Os;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


using Globals = Alvovio.Help.Globals;
namespace Alvovio.Diag
{
  namespace Ui.Net3.ScanPages
  {  
    [Localize]
    public class AdditionalFilesVM : AdditionalOptionsVM<AdditionalFiles>
    {
      /// <summary>
      /// Backing field for HideCollectedFiles; a change rebuilds Files.
      /// </summary>
      private bool _HideCollectedFiles;
      /// <summary>
      /// The bound collection. RebuildFileList, ResizeColumns and RemoveSelectedCmd replace it
      /// rather than edit it, so code must not hold on to an old instance.
      /// </summary>
      private ObservableCollection<CustomFileItem> _Files = new ObservableCollection<CustomFileItem>();
      /// <summary>
      /// Collected and error items, loaded once at construction and kept apart from Files so that
      /// RebuildFileList can put them back after they were hidden.
      /// </summary>
      private List<CustomFileItem> _collected_files = new List<CustomFileItem>();

      /// <summary>
      /// Page already exists here because the base constructor creates it. The list is filled last,
      /// after both handlers are attached.
      /// </summary>
      public AdditionalFilesVM(ScanStep step)
      {
        
        // set the UserControl data context
        Page.DataContext = this;

        PageTitle = "ChooseAdditionalFilesToCollect_LT";

        Step = step;

        ScanDialog.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ScanDialog_PropertyChanged);
        Page.ListView.SelectionChanged += new SelectionChangedEventHandler(ListView_SelectionChanged);

        FillCollectedFiles();
      }

      /// <summary>
      /// Lets the Remove button's binding re-read AreRemovableItemsSelected whenever the selection
      /// changes.
      /// </summary>
      private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
        OnPropertyChanged("AreRemovableItemsSelected");
      }

      protected override void OnLoaded()
      {
        // Columns are resized before the base class announces the page count properties.
        ResizeColumns();
        base.OnLoaded();
      }

      protected override void OnClosed()
      {
        // Detaches from the scan dialog, which holds a reference to this handler until this point.
        ScanDialog.PropertyChanged -= ScanDialog_PropertyChanged;
        
        base.OnClosed();
      }

      private void ScanDialog_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
        // Only the ChooseAdditionalFiles flag affects this page's visibility.
        if ("ChooseAdditionalFiles" == e.PropertyName)
        {
          OnPropertyChanged("IsVisible");
        }
      }

      public override bool IsVisible
      {
        get
        {
          return ScanDialog.ChooseAdditionalFiles;
        }
      }

      /// <summary>
      /// Joins the FileSpec of every pending item with '\n'; for example, two pending items give
      /// "a\nb". The string is written even when it is empty, which replaces any earlier stored
      /// list. FillCollectedFiles reads a leading '+' on a line as recursive.
      /// </summary>
      public override void Apply()
      {
        StringBuilder pendingBuilder = new StringBuilder();

        foreach (CustomFileItem fileItem in Files)
        {
          if (fileItem.IsPending)
          {              
            pendingBuilder.AppendDelimited(fileItem.FileSpec, "\n");               
          }
        }

        // This writes to App.Current.Sdb, while FillCollectedFiles reads from
        // Globals.UserSdb.Current.Sdb.
        using (Db db = App.Current.Sdb.OpenDb())
        {
          DbVar.Set<string>(db, "CustomFiles.Pending", pendingBuilder.ToString());
        }
        
        if (pendingBuilder.Length > 0)
        {
          // Runs only when at least one pending item exists.
          CustomFileItem.EnableCollector();          
        }
      }

      /// <summary>
      /// Does nothing if there is no current user database, so Files stays empty.
      /// </summary>
      private void FillCollectedFiles()
      {
        if (Globals.UserSdb.Current.IsPresent)
        {
          List<CustomFileItem> pendingFiles = new List<CustomFileItem>();

          using (Db db = Globals.UserSdb.Current.Sdb.OpenDb())
          {
            // Only the ItemUID field is selected, so row[0] below is the uid.
            Sql sql = new Sql(db, SdGroupsTbl.ToString());
            sql.AddField(SdGroupsTbl.ItemUID_LTH);
            sql.Where.And(SdGroupsTbl.TypeI_LTHD, SqlWhere.Operator.EqualTo, 1);
            sql.Where.And(SdGroupsTbl.Group_LTH, SqlWhere.Operator.EqualTo, "CustomFiles");
            DataTable table = sql.ExecuteRows();

            if (table != null && table.Rows.Count > 0)
            {
              foreach (DataRow row in table.Rows)
              {
                // The uid is parsed through its string form; a value that is not numeric throws
                // here.
                long uid = long.Parse(row[0].ToString());
                IFileInfo fileinfo = FileInfo.Lookup(db, uid);

                // Collected items are not pending, so Apply skips them and FastRemove keeps them.
                _collected_files.Add(new CustomFileItem(fileinfo.NativePath, fileinfo.UID) { IsPending = false });
              }
            }

            // Add pending files            
            string pendingStr = DbVar.Get<string>(db, "CustomFiles.Pending", "");

            // For example, "+C:\logs\*.log\nC:\a.txt" gives a recursive entry for the first path
            // and a plain one for the second. Empty lines from doubled or trailing separators are
            // skipped.
            foreach (string line in pendingStr.Split('\n'))
            {
              if (!string.IsNullOrEmpty(line))
              {
                CustomFileItem item;
                if (line.StartsWith("+"))
                {
                  item = CreatePendingFile(db, line.Substring(1), true);
                }
                else
                {
                  item = CreatePendingFile(db, line, false);
                }

                // Null when the path fails validation or AddFileFromPath produces no item. Files
                // is not filled until after this loop, so the list check in AddFileFromPath has
                // nothing to match yet.
                if (item != null)
                {
                  pendingFiles.Add(item);
                }
              }
            }

            // Error lines become uid-0 items marked IsError. They sit in _collected_files, so they
            // hide, show and resist removal together with the collected files.
            foreach (string line in DbVar.Get<string>(db, "CustomFiles.Errors", "").Split('\n'))
            {
              if (!string.IsNullOrEmpty(line))
                _collected_files.Add(new CustomFileItem(line, 0) { IsPending = false, IsError = true });
            }
          }

          // Collected and error items go first, then pending items in stored order.
          _collected_files.ForEach(file => Files.Add(file));
          pendingFiles.ForEach(file => Files.Add(file));
        }
      }

      /// <summary>
      /// The validation message is discarded. The result of AddFileFromPath is ignored, so a valid
      /// path yields an item even when it is not collectable.
      /// </summary>
      private CustomFileItem CreatePendingFile(Db db, string path, bool recursive)
      {
        string msg;
        if (CustomFilesPathDlgVM.Validate(path, false, out msg))
        {
          CustomFileItem pending_file;
          AddFileFromPath(path, recursive, out pending_file);
          return pending_file;
        }
        return null;
      }

      public ObservableCollection<CustomFileItem> Files
      {
        get { return _Files; }
        set { _Files = value; OnPropertyChanged("Files"); }
      }

      /// <summary>
      /// True as soon as one selected item is pending. View is checked first so the list view is
      /// not touched before it is attached.
      /// </summary>
      public bool AreRemovableItemsSelected
      {
        get
        {
          if (View != null && Page.ListView != null)
          {
            foreach (object item in Page.ListView.SelectedItems)
            {
              CustomFileItem cItem = item as CustomFileItem;
              if (cItem != null && cItem.IsPending)
                return true;
            }
          }
          return false;
        }
      }

      /// <summary>
      /// Counts error items too. It raises no change notification; the list is filled only during
      /// construction.
      /// </summary>
      public bool HasCollectedFiles
      {
        get
        {
          return (_collected_files.Count() != 0);
        }
      }

      public bool HideCollectedFiles
      {
        get { return _HideCollectedFiles; }
        set
        {
          // Only a real change rebuilds the list.
          if (value != _HideCollectedFiles)
          {
            _HideCollectedFiles = value;
            RebuildFileList();
          }
        }
      }

      /// <summary>
      /// Pending items are taken from the current Files in their order. For example, after hiding,
      /// Files holds only the pending items; after showing again, all collected items come back in
      /// front of them.
      /// </summary>
      private void RebuildFileList()
      {
        ObservableCollection<CustomFileItem> files;

        if (HideCollectedFiles)
        {
          files = new ObservableCollection<CustomFileItem>();
        }
        else
        {
            // A copy, so later edits to Files never touch _collected_files.
            files = new ObservableCollection<CustomFileItem>(new List<CustomFileItem>(_collected_files));          
        }

        foreach (CustomFileItem item in Files)
        {
          if (item.IsPending)
          {
            files.Add(item);
          }
        }
        Files = files;
        // Replaces Files a second time, right after the assignment above.
        ResizeColumns();
      }

      public ICommand BrowseCmd
      {        
        get
        {
          // Each get returns a new RelayCommand.
          return new RelayCommand(o =>
            {
              OpenFileDialog openFile = new OpenFileDialog();
              openFile.CheckFileExists = true;
              openFile.CheckPathExists = true;
              openFile.Multiselect = true;

              openFile.Filter = SaveFormat.FilterString(SaveFormats.AllFiles);
              // The dialog is owned by the window that contains the view.
              if (openFile.ShowDialog(FindWindow(View)) == true)
              {
                int cIgnoredFiles = 0;
                Cursor prevCursor = Mouse.OverrideCursor;
                // A wait cursor is shown and the window disabled until the completion delegate
                // restores both.
                Mouse.OverrideCursor = Cursors.Wait;
                FindWindow(View).IsEnabled = false;
                List<CustomFileItem> addedItems = new List<CustomFileItem>();
                // The first delegate does the file lookups. Results go into the local addedItems
                // list and reach Files only in the second delegate, after the work is done.
                SdBackgroundWorker.Do(() =>
                {
                  foreach (string s in openFile.FileNames)
                  {
                    // AddFileFromBrowse checks duplicates against Files only, not against items
                    // added earlier in this same loop.
                    if (!AddFileFromBrowse(s, addedItems))
                      cIgnoredFiles++;
                  }
                }, () =>
                  {
                    Mouse.OverrideCursor = prevCursor;
                    FindWindow(View).IsEnabled = true;
                    ResizeColumns();
                    // Items are appended after ResizeColumns has replaced Files.
                    addedItems.ForEach(i => Files.Add(i));
                  }
                );
              }
            }
         
          );
        }
      }

      public ICommand EnterPathCmd
      {
        get
        {
          return new RelayCommand(o =>
            {
              CustomFilesPathDlgVM dlg = new CustomFilesPathDlgVM(false, false) { View = { Owner = FindWindow(View) } };
              if (dlg.ShowDialog() == true)
              {
                // Subfolders are included only when requested and the path has wildcards.
                bool fSubfolders = dlg.IncludeSubfolders && dlg.PathHasWildcards;
                int iIgnoredFiles = 0;
                try
                {
                  string file = System.IO.Path.GetFileName(dlg.Path);
                  // Warns when the file-name part reduces to "*" or "*.*". For example, "?*.?"
                  // becomes "**.*" and then "*.*", so it warns; "*.txt" does not.
                  if (file.IndexOfAny("*?".ToCharArray()) >= 0 &&
                    (file.Replace('?', '*').ReplaceRecursive("**", "*") == "*" || file.Replace('?', '*').ReplaceRecursive("**", "*") == "*.*"))
                  {
                    // Answering No cancels the whole add.
                    if (LtMessageBox.Show(LtString.Format("CustomFilesManyFilesWarning_LT", dlg.Path), System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                      return;
                  }
                }
                catch { }
                Cursor prevCursor = Mouse.OverrideCursor;
                Mouse.OverrideCursor = Cursors.Wait;
                FindWindow(View).IsEnabled = false;
                CustomFileItem tempItem = null;
                // tempItem is set by the worker delegate and read by the completion delegate.
                SdBackgroundWorker.Do(() => {
                    if (!AddFileFromPath(dlg.Path, fSubfolders, out tempItem))
                      iIgnoredFiles++;
                  },
                  () => 
                {
                  Mouse.OverrideCursor = prevCursor;
                  FindWindow(View).IsEnabled = true;
                  ResizeColumns();
                  // tempItem stays null when the path is already in the list.
                  if (tempItem != null) Files.Add(tempItem);
                  }
                  );
                
              }
            }
         );
        }
      }

      public ICommand RemoveSelectedCmd
      {
        get
        {
          return new RelayCommand(o =>
          {
            if (Page.ListView.SelectedItems.Count != 0)
            {
              int filesBefore = Files.Count;
              int count = Page.ListView.SelectedItems.Count;
              Files = FastRemove(Files, Page.ListView.SelectedItems);
              // FastRemove keeps collected items, so fewer items than selected may go. For
              // example, with 10 files and 3 selected, one of them collected, 8 remain, which is
              // more than 7, so the message is shown.
              if (Files.Count > filesBefore - count)
              {
                LtMessageBox.Show("CustomFilesCannotRemoveCollected_LT", null);
              }
              ResizeColumns();
            }
          }
          );
        }
      }

      /// <summary>
      /// A helper method to resize the columns this
      /// avoids automatic resizing that causes displacment of text
      /// </summary>
      private void ResizeColumns()
      {
        // This is a hack to cause the ListView to update "NaN" column width values to the correct
        // values computed from the actual column data.
        Files = new ObservableCollection<CustomFileItem>(new List<CustomFileItem>(Files));

        // Each column first gets an explicit width and then goes back to NaN, so it is measured
        // again against the new content. A column with a fixed width also ends up auto-sized.
        foreach (GridViewColumn column in Page.GridView.Columns)
        {
          if (double.IsNaN(column.Width))
          {
            column.Width = column.ActualWidth;
          }
          column.Width = double.NaN;
        }
      }

      /// <summary>
      /// An helper method to find the parent window of a dependancyObject.
      /// Starts by finding the visualTreeParrent of the object and then repeats 
      /// recursively finding only the visual objectsr untill it finds a Window object
      /// returns the found window object or null
      /// </summary>
      /// <param name="obj">Dependancy object to find window for</param>
      /// <returns>Parrent Window object of the dependancy object</returns>
      private Window FindWindow(DependencyObject obj)
      {
        int counter = 0;
        while (!(obj is Window))
        {
          counter++;
          obj = VisualTreeHelper.GetParent(obj);
          // Reaching the top of the visual tree without finding a Window returns null.
          if (obj == null) return null;
        }
        return obj as Window;
      }

      /// <summary>
      /// Fast remove an items from a collection. The fast removal assumes all collection items have unique Sequence
      /// identifiers and, therefore, can be ordered in the same way as the items in the backing collection.
      /// </summary>
      /// <param name="list">The original collection of items.</param>
      /// <param name="items_to_remove">Items to remove from the original collection.</param>
      private ObservableCollection<CustomFileItem> FastRemove(ObservableCollection<CustomFileItem> list, System.Collections.IList items_to_remove)
      {
        List<CustomFileItem> remove = new List<CustomFileItem>();
        foreach (object selected in items_to_remove)
        {
          CustomFileItem item = selected as CustomFileItem;
          if (item != null)
            remove.Add(item);
        }

        // The removal list is sorted by Sequence for the merge walk below.
        remove.Sort((a, b) => a.Sequence.CompareTo(b.Sequence));

        var list2 = new ObservableCollection<CustomFileItem>();

        int r = 0;
        foreach (CustomFileItem item in list)
        {
          // r moves past removal entries whose Sequence is lower than the item's. This finds
          // matches only if list is also in ascending Sequence order.
          while (r < remove.Count && item.Sequence > remove[r].Sequence)
            r++;

          // An item is dropped only when its Sequence equals remove[r] and it is pending. For
          // example, sequences 1, 2, 3, 4 with {2, 4} selected keep 1 and 3.
          if (r >= remove.Count || item.Sequence < remove[r].Sequence || !item.IsPending)
            list2.Add(item);
        }

        return list2;
      }

      /// <summary>
      /// A helper method to add file items to the list view.
      /// Checks the item is a file and if it has a wildcard
      /// </summary>
      /// <param name="filename">full file name to get info for, extracted from a RegistryItem Registry key for example</param>
      /// <param name="items">Bulk (unserialized) list of items to add to (App.Dialog.CustomFiles)</param>
      /// <returns>true if the file is collectable, otherwise, false.</returns>
      private bool AddFileFromBrowse(string filename, List<CustomFileItem> items)
      {
        string path = filename;
        long uid = 0;
        bool fCollectable = false;
        try
        {
          // The uid returned by CollectFileInfo is discarded, so uid stays 0 and the duplicate
          // check compares paths. Path is the canonical path, or the raw name if the lookup
          // throws.
          CollectFileInfo(filename, SystemView.Host, out path, out fCollectable);
        }
        catch
        {
          path = filename;
        }

        if (!IsFileInList(path, uid))
        {
          items.Add(new CustomFileItem(path, uid));
        }

        return fCollectable;
      }

      /// <summary>
      /// A helper method to add file items to the list view.
      /// Checks the item is a file and if it has a wildcard
      /// </summary>
      /// <param name="filename">full file name to get info for, extracted from a RegistryItem Registry key for example</param>
      /// <param name="subfolders">indicate subfolder branches to be included or not</param>
      /// <returns>true if the file is not collectable, otherwise, false.</returns>
      private bool AddFileFromPath(string filename, bool subfolders, out CustomFileItem item)
      {
        long uid = 0;
        string path = filename;
        bool fCollectable = false;
        // not on wildcards
        item = null;
        // Paths with '*', '?' or '%' skip the lookup. They keep uid 0, the raw path and
        // fCollectable false, so the method returns true. For example, "C:\logs\*.log" gives an
        // item with uid 0.
        if (!filename.Contains("*") && !filename.Contains("?") && !filename.Contains("%"))
        {
          try
          {
            uid = CollectFileInfo(filename, SystemView.Actual, out path, out fCollectable);
          }
          catch
          {
            // Just skip bad file names
            path = filename;
          }
        }

        // The same path with and without subfolders counts as two separate items.
        if (!IsFileInList(path, uid, subfolders))
        {
          item = new CustomFileItem(path, uid) { IncludeSubfolders = subfolders };
        }

        return !fCollectable;
      }

      /// <summary>
      /// CollectableFileContent may throw; both callers catch and fall back to the raw name.
      /// </summary>
      private long CollectFileInfo(string filename, SystemView view, out string canonical_path, out bool isCollectable)
      {
        CollectableFileContent fileContent = new CollectableFileContent(filename, view);
        canonical_path = fileContent.CanonicalPath;
        isCollectable = fileContent.IsCollectable;
        return fileContent.FileUid;
      }

      private bool IsFileInList(string path, long uid, bool subfolders = false)
      {
        IEnumerable<CustomFileItem> all = Files; // check everything, so we don't enter the same file twice
        foreach (CustomFileItem item in all)
        {
          // With no uid, the match is on the path, case-insensitive. With a uid, only FileUid is
          // compared, so an existing uid-0 item with the same path does not match.
          if (uid == 0)
          {
            if (path.Equals(item.FilePath, StringComparison.InvariantCultureIgnoreCase) &&
                item.IncludeSubfolders == subfolders)
              return true;
          }
          else if (item.FileUid == uid &&
                   item.IncludeSubfolders == subfolders)
            return true;
        }
        return false;
      }

    }
  }
}
