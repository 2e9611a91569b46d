/*
 * Builds the load-point list that the SMR list page shows for a saved report. Each file read from
 * the report database adds to the filter counts, and only the files the current filters pass
 * become LpSmrItem rows. The built list is cached: a loaded event reuses it, and a filter change
 * rebuilds it.
 */
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using static Alvovio.Diag.Ui.ViewModel;

namespace Alvovio.Diag.Ui.Net3
{
    public class LpReportUiScanViewModel : SMRUiScanViewModelBase
    {
        private List<SmrItem> _SmrItemList = null;

		private bool _IsVisibleCopyButton;
		public override bool IsVisibleCopyButton { get { return _IsVisibleCopyButton; } }

        public LpReportUiScanViewModel(SMRUiScan sMRUiScan) : base(sMRUiScan)
        {
            // The copy button shows only when the open database's FileNameOriginal is null or
            // empty. The value is read once here.
            _IsVisibleCopyButton = string.IsNullOrEmpty(App.Current.Sdb.FileNameOriginal);
            SmrItemCheck();
        }

        protected override List<SmrItem> CreateDisplayList(bool isLoadedEvent)
        {
            // A loaded event reuses the list built before. A call with false, as after the filter
            // dialog, always reads the database again.
            if (isLoadedEvent && _SmrItemList != null)
            {
                return _SmrItemList;
            }

            _SmrItemList = new List<SmrItem>();
            SmrItemFilters.ResetFilterCounts();
            using (Db db = App.Current.Sdb.OpenDb())
            {
                foreach (SmrLpFile file in SmrLpFile.LookupListSorted(db))
                {
                    // Counts are added for every file, including files the filters then hide.
                    SmrItemFilters.AddFilterCounts(file.FileType, file.Status);
                    if (SmrItemFilters.IsSmrProgramDisplayed(file))
                    {
                        _SmrItemList.Add(new LpSmrItem(file));
                    }
                }
            }
            return _SmrItemList;
        }


    }
}
