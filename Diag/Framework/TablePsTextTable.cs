/*
 * Turns a PsTextTable into a FlowDocument table when the element loads. It adds an optional bold
 * header row, then one row for each PsTextRow with one cell per PsText. When LocalizeFrom is not
 * Off, each cell uses a RunLt carrying the converted localize type; otherwise it uses a plain Run.
 * FitTable's Loaded handler was attached in the base constructor, so it runs before ElementLoaded,
 * while the table has no rows yet.
 */
using System.Windows;
using System.Windows.Documents;

using Alvovio.Diag;
using Alvovio.Diag.Framework.Xml;
using Alvovio.Help;
using Alvovio.Diag.Systeminformation;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// a TableSiPsText element for the FlowDocument
	/// </summary>
	public class TablePsTextTable: FitTable
	{
		/// <summary>
		/// This must be set before Loaded, because both AddHeaders and AddRows dereference it.
		/// </summary>
		public PsTextTable PsTextTable { get; set; }

		#region ctor

		public TablePsTextTable()
		{
			this.Loaded += new RoutedEventHandler(ElementLoaded);
		}

		public TablePsTextTable(PsTextTable table)
		{
			this.PsTextTable = table;
			this.Loaded += new RoutedEventHandler(ElementLoaded);
		}

		#endregion

		private void ElementLoaded(object sender, RoutedEventArgs e)
		{
			// Only one TableColumn is added, however many cells a row holds.
			this.Columns.Add(new TableColumn());
			this.RowGroups.Add(new TableRowGroup());

			AddHeaders();
			AddRows();
		}

		private void AddHeaders()
		{
			// A null or empty header list means no header row, so the first row holds data.
			if ((this.PsTextTable.Headers == null) || (this.PsTextTable.Headers.Items.Count == 0))
				return;

			TableRow header_table_row = new TableRow() { FontWeight = FontWeights.Bold };
			foreach (PsText tc in this.PsTextTable.Headers.Items)
			{
				Run run;

                // Header cells follow the table-wide LocalizeFrom setting in the same way as body
                // cells.
                if (this.PsTextTable.LocalizeFrom != PsElement.LocalizeType.Off)
                {
                    run = new RunLt(tc.Text);
                    ((RunLt) run).LocalizeFrom = FlowDoc3.ConvertLocalizeType(this.PsTextTable.LocalizeFrom);
                }
                else
                {
                    run =new Run(tc.Text);
                }
				TableCell header_text_cell = new TableCell(new Paragraph(run));
				header_table_row.Cells.Add(header_text_cell);
			}
			this.RowGroups[0].Rows.Add(header_table_row);
		}

		private void AddRows()
		{
			// Rows is dereferenced without a null check, unlike Headers, so the table needs a row
			// collection even when it is empty.
			foreach (PsTextRow str_item in this.PsTextTable.Rows.Items)
			{
				TableRow body_table_row = new TableRow();

				foreach (PsText st in str_item.Columns)
				{
					Run run;
                    if (this.PsTextTable.LocalizeFrom != PsElement.LocalizeType.Off)
                    {
                        run = new RunLt(st.Text);
                        ((RunLt) run).LocalizeFrom = FlowDoc3.ConvertLocalizeType(this.PsTextTable.LocalizeFrom);
                    }
                    else
                    {
                        run = new Run(st.Text);
                    }
					TableCell body_text_cell = new TableCell(new Paragraph(run));
					body_table_row.Cells.Add(body_text_cell);
				}

				this.RowGroups[0].Rows.Add(body_table_row);
			}
		}
	}
}
