/*
 * Builds a read-only details view for one SMR item: a title, a Locate action and a FlowDocument
 * made of up to three tables. The constructor fills the item's info lists, then CreateFlowDocument
 * reads them through one open language database. A file-information table is always added. A
 * reputation table follows only when the item has scores, and a side-effects table only when it
 * has side effects.
 */
using System;
using System.Windows.Documents;

using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Smr;
using Alvovio.Diag.UiShared;
using System.Windows;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Tables;
using System.Collections.Generic;
using System.Windows.Media;
using Table = System.Windows.Documents.Table;
using Paragraph = System.Windows.Documents.Paragraph;
using SmrSideEffect = Alvovio.Diag.Tables.SmrSideEffect;

namespace Alvovio.Diag.Ui.Net3
{
	[Localize]
	public class SMRUiScanInfoViewModel : WindowViewModel<SMRUiScanInfo>
	{

		/// <summary>
		/// The item is set once in the constructor, and FileName, CanLocate and all table builders
		/// read it.
		/// </summary>
		private SmrItem _SmrItem = null;
		public LtString Title { get; set; }

		public string FileName
		{
			get
			{
				return _SmrItem.Name;
			}

		}

		public bool CanLocate

		{
			get
			{
				return _SmrItem.CanLocate;
			}

		}

		/// <summary>
		/// Replaced by a new document on each CreateFlowDocument call, so a bound view sees whole
		/// documents only.
		/// </summary>
		public FlowDocument Info { get; private set; }

		public LtString LocateStr { get; set; }

		public LtString CloseStr { get; set; }

		/// <summary>
		/// SMR scan info for each file
		/// </summary>
		public SMRUiScanInfoViewModel(SmrItem smrItem, bool isSPE)
		{
			this.Title = isSPE ? (LtString)"AlvovioPowerEraser_LT" : (LtString)"LoadPointAnalysis_LT";
			this.LocateStr = (LtString)"Locate_LT";
			this.CloseStr = (LtString)"Close_LT";
			this._SmrItem = smrItem;
			// Must run before CreateFlowDocument, which reads the item's FileInfoList,
			// FileScoreList and SideEffects.
			smrItem.FillInfoList();
			CreateFlowDocument();
		}

		internal void Locate()
		{
			// Any exception from opening Explorer is swallowed, so a failed Locate does nothing
			// visible.
			try
			{
				FileSystem.ShowInExplorer(this._SmrItem.FilePath, SystemView.Details);
			}
			catch (Exception)
			{
			}
		}

		void CreateFlowDocument()
		{
			this.Info = new FlowDocument();
			var iso = App.Current.Iso;
			// The language database stays open only while the tables are built; the header rows
			// translate their labels through it.
			using( var dbLang = App.Current.OpenDbLang() )
			{
				Table table = CreateTable();
				Info.Blocks.Add(table);
				AddFileInfoTable(table, dbLang, iso);

				if (_SmrItem.FileScoreList.Count > 0)
				{
					table = CreateTable();
					Info.Blocks.Add(table);
					AddRepInfoTable(table, dbLang, iso);
				}

				
				// Sorting this new list orders the displayed rows without reordering the item's
				// own SideEffects collection.
				List<SmrSideEffect> sideEffects =  new List<SmrSideEffect>(_SmrItem.SideEffects);
				if (sideEffects != null && sideEffects.Count > 0)
				{
					table = CreateTable();
					Info.Blocks.Add(table);
					AddSideEffectsTable(table, dbLang, iso, sideEffects);
				}

			}
		}

		 /// <summary>
		 /// Each call makes a new table with its own font settings, so no table shares column or
		 /// row state with another.
		 /// </summary>
		 Table CreateTable()
		{
			Table table = new Table
			{
			 	FontFamily = new FontFamily("Verdana"),
			 	FontSize = 10,
			};
			return table;
		}

		void AddFileInfoTable(Table table,DbLang dbLang, string iso)
		{
			// A fixed 90-unit label column; the value column gets the remaining width.
			table.Columns.Add(new TableColumn { Width = new GridLength(90) });
			table.Columns.Add(new TableColumn());

			table.RowGroups.Add(new TableRowGroup());
			foreach (var tmp in this._SmrItem.FileInfoList)
			{
				TableRow row = new TableRow();
				// Field names are bold and the values beside them are plain.
				TableCell cell = new TableCell(new Paragraph(new Run(tmp.Field.Text)))
				{
					FontWeight = FontWeights.Bold,
				};
				row.Cells.Add(cell);
				row.Cells.Add(new TableCell(new Paragraph(new Run(tmp.Value.Text))));
				table.RowGroups[0].Rows.Add(row);
			}
		}

		void AddRepInfoTable(Table table, DbLang dbLang, string iso)
		{
			table.Columns.Add(new TableColumn { Width = new GridLength(50) });
			table.Columns.Add(new TableColumn { Width = new GridLength(250) });
			table.Columns.Add(new TableColumn { Width = new GridLength(150) });
			table.Columns.Add(new TableColumn { Width = GridLength.Auto });
			table.RowGroups.Add(new TableRowGroup());	
			table.RowGroups[0].Rows.Add(RepHeader(dbLang,iso));
			// Sorts the item's own score list in place, ascending: scores -150, 30 and -20 show as
			// -150, -20, 30, so the most negative results come first.
			this._SmrItem.FileScoreList.Sort((s1, s2) =>
							  {
							   return s1.Score.CompareTo(s2.Score);
							  });
			foreach (var fileScore in this._SmrItem.FileScoreList)
			{
				// Rows are added after the header row placed first in the single row group.
				table.RowGroups[0].Rows.Add(RepTest(dbLang, fileScore));

			}

		}

		void AddSideEffectsTable(Table table, DbLang dbLang, string iso, List<SmrSideEffect> sideEffects)
		{
			table.Columns.Add(new TableColumn { Width = new GridLength(100) });
			table.Columns.Add(new TableColumn { Width = new GridLength(350) });
			table.RowGroups.Add(new TableRowGroup());
			table.RowGroups[0].Rows.Add(SideEffectHeader(dbLang, iso));
			// Orders rows by Target with string CompareTo, which compares by the current culture,
			// not ordinally.
			sideEffects.Sort((se1, se2) =>
			{
				return se1.Target.CompareTo(se2.Target);
			});
			foreach (var effect in sideEffects)
			{
				table.RowGroups[0].Rows.Add(SideEffect(dbLang, effect, iso));
			}
		}

		/// <summary>
		/// create a row for the side effects table header
		/// </summary>
		TableRow SideEffectHeader(DbLang dbLang, string iso)
		{
			TableRow returTableRow = new TableRow
			{
				Cells = 
						  {
							  new TableCell(new Paragraph(new Run(dbLang.Text("SideEffectItem_LT",iso))))
								{
									FontWeight = FontWeights.Bold,
								},
							new TableCell(new Paragraph(new Run(dbLang.Text("Location_LT",iso))))
								{
									FontWeight = FontWeights.Bold,
								}
						  }
			};
			return returTableRow;
		}
		/// <summary>
		/// create a row for the Side Effects
		/// </summary>
		TableRow SideEffect(DbLang dbLang, SmrSideEffect effect, string iso)
		{
			TableRow returTableRow = new TableRow
			{
				Cells = 
						  {
							  new TableCell(new Paragraph(new Run(effect.SideEffect))),
							new TableCell(new Paragraph(new Run(effect.Target)))
						  }
			};
			return returTableRow;
		}

		/// <summary>
		/// create a title row spanning the four reputation columns
		/// </summary>
		TableRow RepTitle(DbLang dbLang, string iso)
		{
			TableRow row = new TableRow
			{
				Cells = 
						  {
							  new TableCell(new Paragraph(new Run(dbLang.Text("Tests_LT",iso))))
						  }
			};
			// Span 4 matches the four columns that AddRepInfoTable sets up.
			row.Cells[0].ColumnSpan = 4;
			return row;
		}

		/// <summary>
		/// create the Header row
		/// </summary>
		TableRow RepHeader(DbLang dbLang, string iso)
		{
			TableRow returTableRow = new TableRow
			{
				FontWeight = FontWeights.Bold,
				Cells = 
						  {
							  new TableCell(new Paragraph(new Run(dbLang.Text("Score_LT",iso)))),
							  new TableCell(new Paragraph(new Run(dbLang.Text("Test_LT",iso)))),
							  new TableCell(new Paragraph(new Run(dbLang.Text("Result_LT",iso)))),
							  new TableCell(new Paragraph(new Run(dbLang.Text("Information_LT",iso))))
						  }
			};
			return returTableRow;
		}
		/// <summary>
		/// Create the row for the reputation test
		/// </summary>
		TableRow RepTest(DbLang dbLang, SmrItemScoreInfo smrItemFileScore)
		{
			TableRow returTableRow = new TableRow
			{
				Cells = 
						  {
							  new TableCell(GetScore(smrItemFileScore.Score)),
							  new TableCell(new Paragraph(new Run(smrItemFileScore.Test))),
							  new TableCell(new Paragraph(new Run(smrItemFileScore.Result))),
							  new TableCell(new Paragraph(new Run(dbLang.Text(smrItemFileScore.Info)))),

						  }
			};
			return returTableRow;
		}
        /// <summary>
        /// Creates the score paragraph with a foreground color depending on the score
        /// </summary>
		Paragraph GetScore(int score)
		{
			Paragraph returParagraph = new Paragraph(new Run(score.ToString()));
			// Bands use strict less-than: -150 is red, -100 and -1 goldenrod, 0 and 99 black, 100
			// and above green.
			if (score < -100)
			{
				returParagraph.Foreground = System.Windows.Media.Brushes.Red;
			}
			else if (score < 0)
			{
				returParagraph.Foreground = System.Windows.Media.Brushes.Goldenrod;
			}
			else if (score < 100)
			{
				returParagraph.Foreground = System.Windows.Media.Brushes.Black;
			}
			else
			{
				returParagraph.Foreground = System.Windows.Media.Brushes.Green;
			}
			return returParagraph;
		}
	}
}
