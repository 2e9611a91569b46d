/*
 * Load-point variant of the extended SMR list. It lists the sorted load-point files that pass the
 * filters, and caches them for loaded events. DisplayFilesToSubmit replaces that list with the
 * files of status value 5, highest score first, all checked, and shows them. It then starts a
 * background worker that only sleeps briefly. When the worker completes, every item is checked
 * again and the copy dialog opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Controls;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.Win;
using static Alvovio.Diag.Reporting.UiActionCopy;
using Alvovio.Diag.Tables;
using static Alvovio.Diag.Ui.ViewModel;
using Alvovio.Diag.Framework.Errors;

namespace Alvovio.Diag.Ui.Net3
{
	[Localize]
	internal class SMRUiScanExVMLpa : SMRUiScanExVM
	{
		private BackgroundWorker _Bw = null;
        private List<SmrItem> _SmrItemList = null;

		private bool _IsVisibleCopyButton;
		public override bool IsVisibleCopyButton { get { return _IsVisibleCopyButton; } }

		public SMRUiScanExVMLpa(SMRUiScanEx SMRUiScanEx) : base(SMRUiScanEx)
        {
	        // With no running application the copy button is always shown. Otherwise it shows only
	        // when FileNameOriginal is null or empty.
	        _IsVisibleCopyButton = (App.Current == null || string.IsNullOrEmpty(App.Current.Sdb.FileNameOriginal));
			SMRUiScanEx.CreateGridViewHeaders(SMRUiScanEx.HeaderType.LpaCopy);
			SmrItemFilters.SetMinMax();

			// One worker serves every call. RunWorkerAsync throws if the worker is still busy, so
			// DisplayFilesToSubmit must not run again before CopyTimerDone.
			_Bw = new BackgroundWorker();
			_Bw.RunWorkerCompleted += CopyTimerDone;
			_Bw.DoWork += CopyTimerWait;
		}

		protected override List<SmrItem> CreateDisplayList(bool isLoadedEvent)
		{

			if (isLoadedEvent && _SmrItemList != null)
			{
				return _SmrItemList;
			}

			_SmrItemList = new List<SmrItem>();
			SmrItemFilters.ResetFilterCounts();
			// Without an application the result is an empty list, although the counts have been
			// reset.
			if (App.Current != null)
			{
				using (Db db = App.Current.Sdb.OpenDb())
				{
					foreach (SmrLpFile file in SmrLpFile.LookupListSorted(db))
					{
						SmrItemFilters.AddFilterCounts(file.FileType, file.Status);
						if (SmrItemFilters.IsSmrProgramDisplayed(file))
						{
							_SmrItemList.Add(new LpSmrItem(file));
						}
					}
				}
			}
			return _SmrItemList;
		}

        public override void FilterClick(object sender, EventArgs e)
        {
            SMRUiFilterViewModel smrUiFilterViewModel = new SMRUiFilterViewModel(SmrItemFilters, true);
            if (smrUiFilterViewModel.ShowDialog() == true)
            {
                // The call passes false, so the list is rebuilt under the changed filters.
                DisplaySmrItemList(false);
            }
        }
        
        public void DisplayFilesToSubmit(TabControl parent)
        {
            // The cached list is cleared in place. It must already exist, so CreateDisplayList has
            // to have run before this.
            _SmrItemList.Clear();
            using (Db db = App.Current.Sdb.OpenDb())
            {
                Sql sql = new Sql(db, SmrLpFileTbl.ToString());
                sql.AddOrderBy(SmrLpFileTbl.Score_LTH, SqlInst.OrderBy.Descending);
                sql.Where.And(SmrLpFileTbl.StatusI, SqlWhere.Operator.Equal, 5);

                // Lookup errors are swallowed. The list then holds whatever rows were added before
                // the failure, possibly none.
                try
                {
                    foreach (SmrLpFile SmrLpFile in SmrLpFile.LookupList(sql))
                    {
                        _SmrItemList.Add(new LpSmrItem(SmrLpFile, true) { IsSelected = true });
                    }
                }
                catch (Exception)
                {
                }
            }


            // Passing true makes CreateDisplayList return the list just filled instead of reading
            // the database again.
            DisplaySmrItemList(true);
            SmrItemCheck();

            // The completed handler runs after the short sleep. When the worker is started from
            // the UI thread, that handler runs on the UI thread, where the copy dialog can open.
            _Bw.RunWorkerAsync();
        }

        void CopyTimerDone(object sender, RunWorkerCompletedEventArgs e)
        {
            // Every displayed item is checked again before ButtonCopy runs.
            foreach (SmrItem item in SmrItemList)
            {
                item.IsSelected = true;
            }
            ButtonCopy(null, null);
        }

        void CopyTimerWait(object sender, DoWorkEventArgs e)
        {
            Thread.Sleep(5);
        }
	}
}
