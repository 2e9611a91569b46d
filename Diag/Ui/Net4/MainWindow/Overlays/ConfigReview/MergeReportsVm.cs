/*
 * Merges the reports listed in the service's MergeReportsFrom table into the current user Sdb on a
 * background worker, one row at a time. Each row's "Path" cell holds the
 * SelectReportsVm.MergeSdbFile set on the select page. Its Status is Completed exactly when a file
 * is assigned. Rows with a file have their tables copied by MergeFrom, rows without one go to
 * MergeTasks, and rows marked IsCurrentSdb skip both. The wizard then moves on.
 */
using System;
using System.Data;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview
{
	class MergeReportsVm : WizardPageVM<MergeReports>
	{
		private readonly ProactiveService _ProactiveService;
		internal MergeReportsVm (WizardStep step, ProactiveService proactiveService) 
			: base(step) 
		{
			_ProactiveService = proactiveService;
		}

		public override bool IsVisible
		{
			get
			{
				return true;
			}
		}

		public override bool IsBackAllowed
		{
			get
			{
				return false;
			}
		}

		public Progress Progress
		{
			get
			{
				return _Progress;
			}
		}
		private readonly Progress _Progress = new Progress();

		protected override void OnLoaded()
		{
			// The maximum is the row count because the loop reports exactly one step per row, and
			// ProgressChanged adds one for each report.
			Progress.Reset(Help.ProgressModeType.Continuous, Framework.LtString.Format("Merging_LT"), _ProactiveService.MergeReportsFrom.Rows.Count);

			SdBackgroundWorker.Do(bw =>
				{
					// An exception escaping a row ends the whole loop and goes to a bug report,
					// while per-table failures inside MergeFrom are only logged.
					try
					{
						foreach (DataRow dataRow in _ProactiveService.MergeReportsFrom.Rows)
						{
							MergeFrom(dataRow);
							MergeTasks(dataRow);
							bw.ReportProgress(1);
						}
					}
					catch (Exception ex)
					{
						ex.ReportTo(ReportException.To.BugReportEmail);
					}
				}, () => Wizard.MoveNext(), ProgressChanged);
		}

		private void MergeFrom(DataRow dataRow)
		{
			var mergeFile = dataRow["Path"] as SelectReportsVm.MergeSdbFile;
			if (mergeFile == null || mergeFile.IsCurrentSdb || mergeFile.Status != Alvovio.Diag.Tables.SdRptTbl.StatusType.Completed)
				return;

			using (var host = Alvovio.Help.Globals.UserSdb.Current.OpenDb())
			using (var from = mergeFile.SdbFile.OpenDb())
			{
				foreach (var table in _ProactiveService.MergeDatabaseTables)
				{
					try
					{
						// Tables missing from the source or empty are skipped, and the DataTable
						// takes the source table's name before it is inserted into the host.
						if (!from.IsValidTable(table))
							continue;

						var dt = from.ExecuteRows(String.Format("Select * from {0}", table), DbException.Throw.BugReport);
						if (dt.Rows.Count == 0)
							continue;
						
						dt.TableName = table;
						dt.Insert(host);
					}
					catch (Exception ex)
					{
						ex.ReportTo(ReportException.To.Log);
					}
				}
			}
		}

		private void MergeTasks(DataRow dataRow)
		{
			var mergeFile = dataRow["Path"] as SelectReportsVm.MergeSdbFile;
			if (mergeFile == null || mergeFile.IsCurrentSdb || mergeFile.Status == Alvovio.Diag.Tables.SdRptTbl.StatusType.Completed)
				return;

			var psiSdb = dataRow.ItemArray.OfType<PsIdentifySdb>().FirstOrDefault();
			if (psiSdb == null || psiSdb.Tasks == null)
				return;
			
			using (var host = Alvovio.Help.Globals.UserSdb.Current.OpenDb())
			{
				host.TransactionBegin();

				psiSdb.Tasks.NotMatched(host, dataRow);

				host.TransactionEnd();
			}
		}

		public void ProgressChanged(System.ComponentModel.ProgressChangedEventArgs e)
		{
			Progress.Increment();
		}
	}
}
