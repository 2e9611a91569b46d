/*
 * Builds a two-column grid of autorun entries from the database, where each row can be expanded to
 * show the text of that entry's file. The hosting tab is shown only when at least one entry needs
 * attention.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Grid;
using System.Windows;
using System.Windows.Controls;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Os;
using Alvovio.Diag.Smr;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    class LpaAutoRunViewModel : UserControlViewModel<LpaAutoRun>
    {
        #region Properties
        public ShGrid DisplayGrid   { get; set; }
        private ShGrid _Grid = new ShGrid();
        public LtString AutorunFoundStr { get; set; }
        private Visibility _TabVisibility = Visibility.Collapsed;

        private Db _Db;
        #endregion

        #region Construction
        internal LpaAutoRunViewModel(LpaAutoRun lpaAutoRun) : base(lpaAutoRun)
        {
            AutorunFoundStr     = "AutorunFound_LT";
            // When there is no current application, nothing is loaded and DisplayGrid stays null.
            if (App.Current != null)
            {
                Loaded          += LpaAutoRunViewModel_Loaded;
                Init();
            }
        }
        #endregion
        #region Events
        /// <summary>
        /// Applies to the parent tab the visibility that Init decided, which stays collapsed when
        /// no entry was added.
        /// </summary>
        private void LpaAutoRunViewModel_Loaded(object sender, object eventArgs)
        {
            ((this.Control as LpaAutoRun).Parent as TabItem).Visibility = _TabVisibility;
            ((this.Control as LpaAutoRun).Parent as TabItem).InvalidateVisual();
        }
        #endregion

        #region Initialize
        private void Init()
        {
            // _Db is valid only inside this using block; AddAutoRuns and GetFileText read it, so
            // they work only when called from here.
            using (Db db = _Db = App.Current.Sdb.OpenDb())
            {
                DisplayGrid = CreateGrid();
                OnPropertyChanged("DisplayGrid");
            }
            _Db         = null;
        }

        private ShGrid CreateGrid()
        {
            CreateHeader();
            AddAutoRuns();

            return _Grid;
        }

        /// <summary>
        /// Adds Header for expander
        /// </summary>
        private void CreateHeader()
        {
            _Grid.Headers.Add(new ExpanderHeader());
            _Grid.Headers.Add(new Alvovio.Diag.Framework.Grid.Header());
            _Grid.ShowGridLines = false;
        }

        /// <summary>
        /// Add autoruns that need to be shown
        /// </summary>
        private void AddAutoRuns()
        {
            try
            {
                // Entries with status NotNeeded are skipped. An exception stops the loop but keeps
                // the rows added so far, and the tab becomes visible after the first row is added.
                foreach (AutoRun autoRun in DbVarClass<AutoRuns>.Lookup(_Db, App.Current.ExecutionDir).AutoRunList)
                {
                    if (autoRun.Status != SdRptTbl.StatusType.NotNeeded)
                    {
                        AddAutoRun(autoRun);
                        _TabVisibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Adds the Autorun to the grid, including the expander grid
        /// </summary>
        private void AddAutoRun(AutoRun autoRun)
        {
            Row row = new Row();
            // Each row holds an expander cell, then a text cell with the drive, and that cell
            // carries a nested single-column grid with the file text.
            row.Cells.Add(new ExpanderCell(true));
            TextCell textCell = new TextCell(autoRun.Drive);
            textCell.ShGrid =  new TestsSingleCol(new string[] { GetFileText(autoRun.FileId) });
            row.Cells.Add(textCell);
            _Grid.Rows.Add(row);
        }

        private string GetFileText(long fileId)
        {
            try
            {
                return TextFileCollector.GetFile(_Db, fileId, FormatType.NiceDisplayNoWrap);
            }
            catch (Exception)
            { }
            // On failure the localization key is returned in place of the file text.
            return "ErrorAccessingFiles_LT";
        }
        #endregion

    }
}
