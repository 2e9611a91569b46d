/*
 * Shows the service's MergeReportsFrom table in a grid and gives each row a "Path" cell holding a
 * MergeSdbFile, the slot a report file is later assigned to. On first load the column is added and
 * rows matching the currently open user Sdb are marked as current. On later loads the column
 * already exists, so earlier assignments are kept. Browse hands this page's view to
 * SelectReportFiles.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net3;
using Help = Alvovio.Help;

namespace Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview
{
	public class SelectReportsVm : WizardPageVM<SelectReports>
	{
		private readonly ProactiveService _ProactiveService;

		public override bool IsVisible
		{
			get
			{
				return true;
			}
		}

		public string Header
		{
			get
			{
				// Falls back to the SelectSdbzFiles_LT key when the service supplies no
				// CrSelectTypeOfReports text.
				if (!_ProactiveService.UiStrings.CrSelectTypeOfReports.IsNullOrEmpty())
					return _ProactiveService.UiStrings.CrSelectTypeOfReports;
				return "SelectSdbzFiles_LT";
			}
		}

		public SelectReportsVm(ProactiveService proactiveService)
		{
			_ProactiveService = proactiveService;
			View.Grid.AutoGeneratingColumn += Grid_AutoGeneratingColumn;
		}

		private void Grid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
		{
			// The MergeSdbFile column is replaced by a template column using
			// MergeReportCellTemplate, while other columns with string headers have them
			// translated.
			if (e.PropertyType == typeof(MergeSdbFile))
			{
				e.Column = new DataGridTemplateColumn()
					{
						Header = MergeSdbFileColumn,
						CellTemplate = View.Resources["MergeReportCellTemplate"] as DataTemplate,
						SortMemberPath = MergeSdbFileColumn
					};
				return;
			}

			var header = e.Column.Header as string;
			if (header == null)
				return;
			
			e.Column.Header = Help.LtStringEx.Translate(header);
		}

		protected override void OnLoaded()
		{
			if (_ProactiveService.MergeReportsFrom.Columns.Contains(MergeSdbFileColumn))
			{
				View.Grid.ItemsSource = _ProactiveService.MergeReportsFrom.DefaultView;
				return;
			}

			_ProactiveService.MergeReportsFrom.Columns.Add(MergeSdbFileColumn, typeof(MergeSdbFile));
			foreach (System.Data.DataRow r in _ProactiveService.MergeReportsFrom.Rows)
			{
				var mergeSdbFile = new MergeSdbFile();
				r[MergeSdbFileColumn] = mergeSdbFile;
			}

			UpdateLocalFile();

			View.Grid.ItemsSource = _ProactiveService.MergeReportsFrom.DefaultView;
		}

		internal const string MergeSdbFileColumn = "Path";
		
		private void UpdateLocalFile()
		{
			var sdbf = Help.Globals.UserSdb.Current.Sdb;
			if (sdbf == null)
				return;

			foreach (System.Data.DataRow r in _ProactiveService.MergeReportsFrom.Rows)
			{
				var psiSdb = r.ItemArray.OfType<PsIdentifySdb>().FirstOrDefault();
				// A row matches when its PsIdentifySdb matches the open Sdb; setting SdbFile makes
				// its Status Completed, and IsCurrentSdb makes MergeReportsVm skip the row.
				if (psiSdb == null || !psiSdb.IsMatch(sdbf, true, r))
					continue;

				var mergeFile = r[MergeSdbFileColumn] as MergeSdbFile;
				if (mergeFile == null)
					return;

				mergeFile.IsCurrentSdb = true;
				mergeFile.SdbFile = sdbf;
			}
		}

		public ICommand BrowseCmd
		{
			get
			{
				return new RelayCommand(o => Browse());
			}
		}

		private void Browse()
		{
			new SelectReportFiles(View, _ProactiveService).Browse();
		}

		public class MergeSdbFile : NotifyPropertyChanged
		{
			private Help.DC.SdbFile _SdbFile;
			/// <summary>
			/// Setting the file raises change notifications for Status and Path, both computed from
			/// it, so a bound cell refreshes when SelectReportFiles assigns a file.
			/// </summary>
			public Help.DC.SdbFile SdbFile
			{
				get
				{
					return _SdbFile;
				}
				set
				{
					_SdbFile = value;
					OnPropertyChanged("Status");
					OnPropertyChanged(SelectReportsVm.MergeSdbFileColumn);
				}
			}

			public Alvovio.Diag.Tables.SdRptTbl.StatusType Status
			{
				get
				{
					// Completed means a file is assigned; TaskIssue means none is, which sends the
					// row to MergeTasks during the merge.
					return SdbFile != null ? Alvovio.Diag.Tables.SdRptTbl.StatusType.Completed : Alvovio.Diag.Tables.SdRptTbl.StatusType.TaskIssue;
				}
			}

			public string Path
			{
				get
				{
					return SdbFile != null ? SdbFile.FileNameOriginal : string.Empty;
				}
			}

			public bool IsCurrentSdb { get; set; }
		}
	}
}
