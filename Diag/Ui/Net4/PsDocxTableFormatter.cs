/*
 * Renders a Table element into a DocX document, with an optional title, an optional merged header
 * row, a column-header row, and one row per data item. When the source has no rows, a merged
 * italic "no data" row is added instead. Row and column counts are worked out first, because the
 * table is allocated at that fixed size before a running row index fills it top to bottom. A
 * second pass then styles the leading rows as header cells and the rest as data cells. Any
 * exception is reported to the document instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.PsDoc;
using Alvovio.Help;
using Novacode;
using Table = Alvovio.Diag.Framework.PsDoc.Table;
using Paragraph = Alvovio.Diag.Framework.PsDoc.Paragraph;
namespace Alvovio.Diag.Ui.Net4
{
	class PsDocxTableFormatter : PsDocxFormatter<Table>
	{
		/// <summary>
		/// Counts by full enumeration, because Columns and Rows are only used as enumerables here.
		/// </summary>
		private static int Count<T>(IEnumerable<T> set)
		{
			int c = 0;
			foreach (T item in set)
				++c;
			return c;
		}
		protected override void DoFormat(DocX doc, Table table, Display context, FontStyle parent_style)
		{
			try
			{
				using (var lt_db = App.Current.Sdb.OpenDbLang())
				{
					// Titles over table will have "keep with next" on the paragraph.

					bool has_title = !SpanBase.IsNullOrEmpty(table.Title);
					if (has_title)
					{
						// Table captions are printed with the same font style as
						// paragraphs because of the relationship of the uses of the
						// two.
						if (table.Title.Style != null)
							table.Title.Style.Underline = table.Title.Style.Underline ?? false;
						var paragraph =
							table.Title.Style != null
							? doc.InsertParagraph(table.Title.TranslatedText, false,
								new Formatting() { Bold = table.Title.Style.Bold ?? false, Italic = table.Title.Style.Italic ?? false, Size = table.Title.Style.Size }
							)
							: doc.InsertParagraph(table.Title.TranslatedText, false,
								new Formatting() { Size = 12 }
							);
						paragraph.LineSpacingBefore = 12;
						paragraph.KeepWithNext(true);
					}

					bool has_table_header = false;
					int num_rows = 0;
					int num_cols = 0;
					int num_data_rows = 0;
					if (table.DataSource != null)
					{
						num_cols = Count(table.DataSource.Columns);
						num_data_rows = Count(table.DataSource.Rows);
						// Adds one row for column captions and keeps at least one body row, so an
						// empty source still has a row for the no-data text; 3 data rows give 4,
						// and 0 give 2.
						num_rows = Math.Max(num_data_rows, 1) + 1;
					}
					if (!SpanBase.IsNullOrEmpty(table.Header))
					{
						has_table_header = true;
						++num_rows;
						// If there are columns, then there will be additional number of columns
						// because of the header, if only one column was specified.
						if (num_cols < 1)
							num_cols = 1;
					}
					// A data source with no columns and no header leaves num_cols at 0, so no
					// table is emitted.
					if (num_rows > 0 && num_cols > 0)
					{
						var t = doc.AddTable(num_rows, num_cols);
						int row = 0;
						#region Insert Header
						if (has_table_header)
						{
							t.Rows[row].MergeCells(0, num_cols - 1);
							while (t.Rows[row].Cells[0].RemoveParagraphAt(1)) ;
							t.Rows[row].Cells[0].Paragraphs[0].Append(table.Header.TranslatedText);
							++row;
						}
						#endregion // Header

						#region Insert Data and Column Header

						if (table.DataSource != null)
						{
							var cols_no_translate = new Set<int>();

							t.Rows[row].TableHeader = true;
							int col = 0;
							foreach (var column in table.DataSource.Columns)
							{
								t.Rows[row].Cells[col].Paragraphs[0].Append(SpanBase.TranslateSpan(column));
								// Columns with Translate.None, or with other modes whose Text ends
								// in "_LTHD", go into this set, and below only plain-value cells
								// in these columns go through LtStringEx.Translate.
								switch (column.TranslateCellsInColumn)
								{
									case Translate.None:
										cols_no_translate.Add(col);
										break;
									case Translate.Dynamically:
									case Translate.Strictly:
									case Translate.Transparent:
									default:
										if ((column.Text ?? "").EndsWith("_LTHD"))
											cols_no_translate.Add(col);
										break;
								}
								++col;
							}
							++row;

							foreach (var r in table.DataSource.Rows)
							{
								Row table_r = t.Rows[row];
								col = 0;
								foreach (object o in r)
								{
									// Paragraph values have each span formatted with the paragraph
									// style merged with the span style, while a lone span uses its
									// own style or a default one. Any other value is appended as
									// its ToString text, with null treated as an empty string.
									Paragraph p = o as Paragraph;
									SpanBase s = o as SpanBase;
									if (p != null)
									{
										var style = p.Style ?? new FontStyle();
										foreach (var span in p.Spans)
											PsDocxFormatter.Format(doc, table_r.Cells[col].Paragraphs[0], span, context, FontStyle.Merge(style, span.Style));
									}
									else if (s != null)
										PsDocxFormatter.Format(doc, table_r.Cells[col].Paragraphs[0], s, context, s.Style ?? new FontStyle());
									else
									{
										var text = (o ?? "").ToString();
										if (cols_no_translate.Contains(col))
											text = LtStringEx.Translate(text, lt_db);
										table_r.Cells[col].Paragraphs[0].Append(text);
									}
									++col;
								}
								++row;
							}
							// When there are no data rows, the spare body row reserved above is
							// still empty at the current row index.
							if (num_data_rows == 0)
							{
								// In the case of a no data scenario, the last row in the table
								// will contain the no data text, which should be centered, italic,
								// merge all cells in row.
								var table_r = t.Rows[row];
								if (table_r.Cells.Count > 1)
									table_r.MergeCells(0, table_r.Cells.Count - 1);
								var p = table_r.Cells[0].Paragraphs[0];
								p.Alignment = Alignment.center;
								p.Append(LtStringEx.Translate("NoDataFound_LT", lt_db));
								p.Italic();
								// Keeps only the first paragraph so that the no-data text stands
								// alone in the merged cell.
								while (table_r.Cells[0].Paragraphs.Count > 1)
									table_r.Cells[0].Paragraphs[1].Remove(false);
								++row;
							}
						}
						#endregion

						// Headers
						int headers = has_table_header ? 2 : 1;
						row = 0;
						foreach (var r in t.Rows)
						{
							r.BreakAcrossPages = false;
							int col = 0;
							foreach (Cell cell in r.Cells)
							{
								if (row < headers)
									FormatHeaderCell(cell, col, table.AlternateStyle);
								else
									FormatDataCell(cell, col, table.AlternateStyle, row == num_rows - 1);
								++col;
							}
							++row;
						}
						// Without a title, an empty paragraph kept with the next is placed before
						// the table instead.
						if (!has_title)
							doc.InsertParagraph().KeepWithNext(true);
						t.SetAutofit();
						doc.InsertTable(t);
					}
				}
			}
			catch (Exception exception)
			{
				exception.ReportTo(ReportException.To.Document,
					"PsDocxTableFormatter.DoFormat");
			}
		}
		/// <summary>
		/// The alternate style only centres the text and sets a fixed fill. The default style bolds
		/// the text and removes the right border, plus the left border on the first column.
		/// </summary>
		void FormatHeaderCell(Cell cell, int column, bool is_alternate_style)
		{
			cell.Paragraphs[0].Alignment = Alignment.center;
			if (is_alternate_style)
			{
				cell.FillColor = System.Drawing.Color.FromArgb(214, 227, 188);
			}
			else
			{
				cell.Paragraphs[0].Bold();
				var b = new Border()
				{
					Tcbs = BorderStyle.Tcbs_nil,
				};
				cell.SetBorder(TableCellBorderType.Right, b);
				if (column == 0)
					cell.SetBorder(TableCellBorderType.Left, b);
			}
		}
		/// <summary>
		/// Sets font size 10 and ignores any failure doing so. The default style removes the top
		/// and right borders, removes the bottom border except on the last row, and keeps a
		/// size-one left border only between columns.
		/// </summary>
		void FormatDataCell(Cell cell, int column, bool is_alternate_style, bool is_last_row)
		{
			try
			{
				cell.Paragraphs[0].FontSize(10);
			}
			catch { }
			if(!is_alternate_style)
			{
				var b = new Border()
				{
					Tcbs = BorderStyle.Tcbs_nil,
				};
				cell.SetBorder(TableCellBorderType.Right, b);
				cell.SetBorder(TableCellBorderType.Top, b);
				if (!is_last_row)
					cell.SetBorder(TableCellBorderType.Bottom, b);
				if (column == 0)
					cell.SetBorder(TableCellBorderType.Left, b);
				else
					cell.SetBorder(TableCellBorderType.Left, new Border()
					{
						Size = BorderSize.one,
					});
			}
		}
	}
}
