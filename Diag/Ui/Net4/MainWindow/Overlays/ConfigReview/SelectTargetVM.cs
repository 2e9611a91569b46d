/*
 * Backs the SelectTarget dialog that attaches an unmatched report file to one of the
 * MergeReportsFrom rows. The constructor builds the prompt from the file's name. It fills Targets
 * with one entry per row whose "Path" cell holds a MergeSdbFile, named by that row's value in the
 * given column. OkCmd copies the chosen entry's MergeSdbFile into Target, which the caller reads
 * after ShowDialog.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net3;
using Help = Alvovio.Help;

namespace Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview
{
	[Localize]
	class SelectTargetVM : WindowViewModel<SelectTarget>
	{
		private TargetModel _SelectedTarget;
		private Framework.ProactiveService _ProactiveService;
		private string _ReportPath;
		public SelectReportsVm.MergeSdbFile Target { get; private set; }
		private ObservableCollection<TargetModel> _Targets = new ObservableCollection<TargetModel>();
		private int _NameColumn;

		public Type ItemType
		{
			get { return typeof(TargetModel); }
		}
		
		public Framework.LtString Title { get; private set; }
		public string Prompt { get; private set; }
		
		public ObservableCollection<TargetModel> Targets
		{
			get { return _Targets; }
		}

		public TargetModel SelectedTarget
		{
			get
			{
				return _SelectedTarget;
			}
			set
			{
				_SelectedTarget = value;
				OnPropertyChanged("SelectedTarget");
			}
		}

		[DependsOn("SelectedTarget")]
		public bool IsTargetSelected
		{
			get
			{
				return _SelectedTarget != null;
			}
		}

		public SelectTargetVM(Framework.ProactiveService ps, string report_path, int name_column)
		{
			_ProactiveService = ps;
			_ReportPath = report_path;
			_NameColumn = name_column;
			this.Title = "SelectReports_LT";
			this.Prompt = Framework.LtString.Format("ReportNotMatchedSelectTarget_LT", Help.UiNames.ThisApp, System.IO.Path.GetFileName(report_path));
			PopulateTargets();
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public ICommand OkCmd
		{
			get
			{
				return new RelayCommand(o =>
				{
					// The result is true even when nothing is selected; Target then stays null,
					// and ManuallySelectTarget opens no replacement file.
					this.View.DialogResult = true;
					if (this.SelectedTarget != null)
						this.Target = this.SelectedTarget.MergeSdbFile;
					CloseWindow();
				});
			}
		}
		
		private void PopulateTargets()
		{
			// Without a service the Targets list stays empty, and the dialog offers nothing to
			// pick.
			if (_ProactiveService      != null)
				foreach (var dataRow in _ProactiveService.MergeReportsFrom.Rows)
				{
					string targetName = ((dataRow as System.Data.DataRow)[_NameColumn] ?? "(?)").ToString();
					var MergeSdbFile = (dataRow as System.Data.DataRow)["Path"] as SelectReportsVm.MergeSdbFile;
					if (MergeSdbFile != null)
						Targets.Add(new TargetModel { TargetName = targetName, MergeSdbFile = MergeSdbFile });
				}
		}

		public class TargetModel
		{
			public string TargetName { get; set; }
			public SelectReportsVm.MergeSdbFile MergeSdbFile { get; set; }
		}
	}
}
