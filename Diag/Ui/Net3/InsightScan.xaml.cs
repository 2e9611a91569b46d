/*
 * Shows reputation results for the selected scan items. The constructor copies the items and shows
 * the submitting panel. On Loaded, a BackgroundWorker resubmits the selected files off the UI
 * thread and stores the replies in _List. Its completion handler then switches to the results
 * panel and builds Info as a FlowDocument with one two-column table per file. The window class
 * passes mouse-wheel input from the document viewer on to its parent.
 */
namespace Alvovio.Diag.Ui.Net3
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Markup;
	using System.Windows.Media;

	using Alvovio.Diag.Framework;
	using static Alvovio.Diag.Framework.Language;
	using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
	using Alvovio.Diag.Smr;
	using Alvovio.Diag.Tables;
	using Table = System.Windows.Documents.Table;
	using Paragraph = System.Windows.Documents.Paragraph;
	using SmrLpTest = Alvovio.Diag.Smr.SmrLpTest;

	[Localize]
	public class InsightScanVM : WindowViewModel<InsightScan>
	{
		private BackgroundWorker _Bw;
		private List<SmrItem> SmrItemList;
		/// <summary>
		/// RepSubmit replaces this with the reply list. It starts as an empty list, not null.
		/// </summary>
		private List<SmrFileRepEx> _List = new List<SmrFileRepEx>();

		public bool IsSubmitting { get; set; }
		public FlowDocument Info { get; private set; }
		public LtString TitleStr { get; set; }
		public LtString SubmittingStr { get; set; }

		public InsightScanVM(IEnumerable<SmrItem> smrItemList)
		{
			TitleStr = (LtString)"InsightScanResults_LT";
			SubmittingStr = (LtString)"InsightSubmitting_LT";
			View.Submitting.Visibility = Visibility.Visible;
			View.DisplayResults.Visibility = Visibility.Collapsed;
			// Copied, so later changes to the caller's sequence do not change which items are
			// submitted.
			SmrItemList = new List<SmrItem>(smrItemList);
			Loaded += InsightScanVM_Loaded;
		}

		private void InsightScanVM_Loaded(object sender, object eventArgs)
		{
			_Bw = new BackgroundWorker();
			_Bw.RunWorkerCompleted += RepSubmitDone;
			_Bw.DoWork += RepSubmit;
			_Bw.RunWorkerAsync();
		}

		private void RepSubmitDone(object sender, RunWorkerCompletedEventArgs e)
		{
			// The worker is used for one run only, so its handlers are detached before anything
			// else.
			_Bw.RunWorkerCompleted -= RepSubmitDone;
			_Bw.DoWork -= RepSubmit;
			View.Submitting.Visibility = Visibility.Collapsed;
			View.DisplayResults.Visibility = Visibility.Visible;
			// An exception thrown in RepSubmit arrives here as e.Error. Its message is shown and
			// Info stays unset, which leaves the results panel empty.
			if (e.Error != null)
			{
				MessageBox.Show(View, e.Error.Message);
				return;
			}

			Info = new FlowDocument();
			var iso = App.Current.Iso;
			using (var dbLang = App.Current.OpenDbLang(default(TranslationContext)))
			{
				foreach (var fileRep in _List)
				{
					var table = CreateTable();
					Info.Blocks.Add(table);
					AddFileInfo(table, fileRep, dbLang, iso);
					AddRepInfo(table, fileRep, dbLang, iso);
				}
			}
			// Info has a private auto-property setter that raises no notification, so the binding
			// is told after the whole document is built.
			OnPropertyChanged("Info");
		}

		private void RepSubmit(object sender, DoWorkEventArgs e)
		{
			var fileReps = new List<SmrFileRep>();
			// Only items with IsSelected set are sent. Each becomes a SmrFileRep built from its
			// id, path and two hashes.
			foreach (var item in SmrItemList.FindAll(p => p.IsSelected))
			{
				fileReps.Add(new SmrFileRep(item.FileId, item.FilePath, item.MD5, item.SHA256));
			}
			_List = SmrFileRepEx.Resubmit(fileReps, null);
		}

		private Table CreateTable()
		{
			return new Table() { FontFamily = new FontFamily("Verdana"), FontSize = 10 };
		}

		/// <summary>
		/// Must run before AddRepInfo for each table, because it creates the two columns (90 and
		/// 600 wide) and the single row group that AddInfo appends to. The first row puts the
		/// underlined path in a cell spanning both columns.
		/// </summary>
		private void AddFileInfo(Table table, SmrFileRepEx smrFileRepEx, DbLang dbLang, string iso)
		{
			table.Columns.Add(new TableColumn() { Width = new GridLength(90) });
			table.Columns.Add(new TableColumn() { Width = new GridLength(600) });
			table.RowGroups.Add(new TableRowGroup());

			var pathCell = new TableCell(new Paragraph(new Run(smrFileRepEx.FullPath) { TextDecorations = TextDecorations.Underline }));
			pathCell.FontWeight = FontWeights.Bold;
			pathCell.ColumnSpan = 2;
			var emptyCell = new TableCell(new Paragraph(new Run()));

			var row = new TableRow();
			row.Cells.Add(pathCell);
			row.Cells.Add(emptyCell);
			table.RowGroups[0].Rows.Add(row);

			AddInfo(table, dbLang.Text("MD5_LT", iso, DbLang.Ignore.None), smrFileRepEx.MD5Hash);
			AddInfo(table, dbLang.Text("SHA256_LT", iso, DbLang.Ignore.None), smrFileRepEx.SHA256Hash);
		}

		private void AddRepInfo(Table table, SmrFileRepEx smrFileRepEx, DbLang dbLang, string iso)
		{
			AddInfo(
				table,
				dbLang.Text("Reputation_LT", iso, DbLang.Ignore.None),
				dbLang.Text(SmrLpTest.ConvertRepType(smrFileRepEx.SmrRep.Rep), App.Current.Iso, DbLang.Ignore.None));

			// An Unknown reputation gets only the Reputation row. Otherwise prevalence and
			// first-seen date are added, so each table has four or six rows counting the path and
			// hash rows.
			if (smrFileRepEx.SmrRep.Rep != SmrRepTbl.RepType.Unknown)
			{
				AddInfo(
					table,
					dbLang.Text("Prevalence_LT", iso, DbLang.Ignore.None),
					dbLang.Text(SmrLpTest.ConvertPrevalenceType(smrFileRepEx.SmrRep.Prevalence), App.Current.Iso, DbLang.Ignore.None));
				AddInfo(
					table,
					dbLang.Text("FirstSeen_LT", iso, DbLang.Ignore.None),
					smrFileRepEx.SmrRep.FirstSeen.ToShortDateString());
			}
		}

		/// <summary>
		/// Appends a bold label cell and a value cell as one row in the table's first row group.
		/// </summary>
		private void AddInfo(Table table, string field, string value)
		{
			var fieldCell = new TableCell(new Paragraph(new Run(field)));
			fieldCell.FontWeight = FontWeights.Bold;
			var valueCell = new TableCell(new Paragraph(new Run(value)));

			var row = new TableRow();
			row.Cells.Add(fieldCell);
			row.Cells.Add(valueCell);
			table.RowGroups[0].Rows.Add(row);
		}
	}

	public partial class InsightScan : System.Windows.Window
	{
		public InsightScan()
		{
			InitializeComponent();
			if (this.HasProperty("ShowActivated"))
			{
				Net35PlusFunctions.SetShowActivated(this, false);
			}
		}

		private void FlowDocumentScrollViewer_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
		{
			// The wheel event is swallowed here and raised again as a MouseWheel event on the
			// viewer's parent, so scrolling over the document moves the enclosing container.
			e.Handled = true;
			var newEvent = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
			newEvent.RoutedEvent = UIElement.MouseWheelEvent;
			newEvent.Source = sender;
			((sender as Control).Parent as UIElement).RaiseEvent(newEvent);
		}
	}
}
