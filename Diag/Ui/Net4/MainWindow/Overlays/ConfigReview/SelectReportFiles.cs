/*
 * Lets the user pick report files and assigns them to rows of the service's MergeReportsFrom
 * table. Browse finds the hosting Window and shows a multi-select open dialog. Merge then disables
 * the window while MergeReportFile.Update fills a shared MergeOp list for each file inside the
 * background delegate. The second delegate disposes the wait cursor, runs every op and re-enables
 * the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;

namespace Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview
{
	class SelectReportFiles
	{
		private readonly DependencyObject _DependencyObject;
		private readonly Framework.ProactiveService _ProactiveService;

		internal SelectReportFiles (DependencyObject dependencyObject, Framework.ProactiveService proactiveService)
		{
			_DependencyObject = dependencyObject;
			_ProactiveService = proactiveService;
		}

		internal void Browse()
		{
			var window = FindWindow();
			if (window == null)
				return;

			var openFile = new OpenFileDialog()
				{
					CheckFileExists = true,
					CheckPathExists = true,
					Multiselect = true,
					Filter = SaveFormat.FilterString(SaveFormats.AllFiles)
				};
			if (openFile.ShowDialog(window) != true)
				return;
			
			Merge(openFile, window);
		}
		
		private void Merge(OpenFileDialog openFile, Window window)
		{
			var cursor = new SdWaitCursor();

			try
			{
				window.IsEnabled = false;

				var ops = new List<MergeOp>();
				var mergeReportFile = new MergeReportFile(_ProactiveService);

				Framework.SdBackgroundWorker.Do(
				    () =>
				        {
				            foreach (var fileName in openFile.FileNames)
				                mergeReportFile.Update(fileName, ops);
				        },
				    e =>
				        {
				            cursor.Dispose();
				            // Each op runs as a chain in which Do returns a follow-up op or null.
				            foreach (var op in ops)
				                for (var o = op; o != null; o = o.Do())
				                {}
				            
				            window.IsEnabled = true;
				        });
			}
			catch
			{
				// If starting the worker throws, the wait cursor is still disposed.
				cursor.Dispose();
				return;
			}
		}

		/// <summary>
		/// Walks up the visual tree from the stored object; reaching the root without a Window
		/// returns null, and Browse then does nothing.
		/// </summary>
		private Window FindWindow()
		{
			var obj = _DependencyObject;
			while (!(obj is Window))
			{
				obj = VisualTreeHelper.GetParent(obj);
				if (obj == null)
					return null;
			}
			return obj as Window;
		}

		internal class MergeOp
		{
			public SelectReportsVm.MergeSdbFile Target { get; set; }
			public SelectReportsVm.MergeSdbFile Replacement { get; set; }
			public Framework.ProactiveService ProactiveService { get; set; }

			public bool IsNoMatch
			{
				get { return Target == null; }
			}

			public string File { get; set; }

			/// <summary>
			/// Example: an op with no Target opens SelectTargetVM, and if a row is picked it
			/// returns an op with that row's MergeSdbFile as Target and the opened file as
			/// Replacement. That op's Do sees an empty Path when the row has no file yet, so
			/// PromptToReplace agrees without asking. The row then takes the replacement's SdbFile
			/// and IsCurrentSdb, and null ends the chain.
			/// </summary>
			public MergeOp Do()
			{
				if (IsNoMatch)
				{
					SelectReportsVm.MergeSdbFile replacement;
					var target = ManuallySelectTarget(File, out replacement);
					if (target != null && replacement != null)
						return new MergeOp()
						{
						    Target = target,
						    Replacement = replacement
						};
				}
				else if (PromptToReplace(Target.Path))
				{
					Target.SdbFile = Replacement.SdbFile;
					Target.IsCurrentSdb = Replacement.IsCurrentSdb;
				}
				return null;
			}

			private bool PromptToReplace(string name)
			{
				if (name.IsNullOrEmpty())
					return true;
				
				return LtMessageBox.Show(Framework.LtString.Format("PromptReplaceFile_LT", name), null, "Yes_LT", "No_LT") == "Yes_LT";
			}

			private SelectReportsVm.MergeSdbFile ManuallySelectTarget(string sdbpath, out SelectReportsVm.MergeSdbFile replacement)
			{
				replacement = null;
				// Targets are named from column 0 of each row, and the file is opened as a
				// replacement only when the dialog returns true with a target chosen.
				var vm = new SelectTargetVM(ProactiveService, sdbpath, 0);
				if (vm.ShowDialog() == true)
				{
					if (vm.Target != null)
						replacement = MergeReportFile.OpenMergeSdbFile(sdbpath);
					return vm.Target;
				}
				return null;
			}
		}
	}
}
