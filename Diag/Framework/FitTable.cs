/*
 * Sizes table columns to fit their text and removes conditional rows whose condition is false. On
 * Loaded, ResizeColumns measures the Run text in each column except the last, using FormattedText.
 * It then sets each measured column's width and raises the MinPageWidth of the enclosing
 * FlowDocument to fit the total. Subclasses that fill rows after Load call ResizeColumns again
 * themselves.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Calculate and resize the collumns width based on the content
	/// </summary>
	public class FitTable: System.Windows.Documents.Table
	{
		#region ctor

		public FitTable()
		{
			this.Loaded += FitTable_Loaded;
		}

		#endregion

		#region methods

		void FitTable_Loaded(object sender, RoutedEventArgs e)
		{			
			ResizeColumns();
		}

		public void ResizeColumns()
		{
			double total_col_width =0;
			// The test col+1 < Count leaves the last column unmeasured, so with three columns only
			// columns 0 and 1 get widths here.
			for (int col = 0; col+1 < Columns.Count; col++)
			{
				var tcol = Columns[col];

				double max_length = 0;
				foreach (TableRowGroup grp in this.RowGroups)
				{
					// The loop walks backwards so that RemoveAt does not shift rows that have not
					// been checked yet. A TableRowIf whose condition is false is removed before
					// any widths are measured.
					for (int i = grp.Rows.Count - 1; i >= 0; i--)
					{
						var row_if = grp.Rows[i] as TableRowIf;
						if (row_if != null)
						{
							if (row_if.Conditional.IsCondition() == false)
							{
								grp.Rows.RemoveAt(i);
							}
						}
					}

					foreach (TableRow row in grp.Rows)
					{
						int rcol = 0;
						// rcol is the starting column of the current cell and advances by each
						// cell's ColumnSpan. A cell counts only when it starts exactly at col and
						// spans one column; a spanning cell, a non-Paragraph first block, or a
						// cell past col ends the scan of that row.
						foreach(TableCell tc in row.Cells)
						{
							if (rcol == col)
							{
								if (tc.ColumnSpan != 1)
								{
									break;
								}
								var tc_parag = tc.Blocks.FirstBlock as Paragraph;
								if (tc_parag == null)
								{
									break;
								}
								double length = 0;
								foreach (var run in tc_parag.Inlines)
								{
									var text = run as Run;
									if (text != null)
									{
										if (string.IsNullOrEmpty(text.Text) == false)
										{
											var txt = new FormattedText(
												text.Text, 
												System.Globalization.CultureInfo.CurrentCulture, 
												System.Windows.FlowDirection.LeftToRight, 												new Typeface(text.FontFamily, text.FontStyle, text.FontWeight, text.FontStretch), 
												text.FontSize, 
												Brushes.Black);
											// Each non-empty Run adds its measured width plus 5,
											// so runs of 40 and 30 give 80.
											length += txt.Width + 5;
										}
									}
								}
								max_length = Math.Max(max_length, length);
								break;
							}
							if (rcol > col)
							{
								break;
							}
							rcol += tc.ColumnSpan;
						}
					}
				}

				// For example, a widest cell of 80 sets the width to 85 and adds 85 to the total.
				// An Auto column with no text gets width 5. Any other column with no measured text
				// keeps its width but counts 50.
				if ((tcol.Width.IsAuto == true) || (max_length > 0))
				{
					tcol.Width = new GridLength(max_length + 5);
					total_col_width += max_length + 5;
				}
				else
				{					
					total_col_width += 50;
				}	
			}

			//// update the MinPageWith if it is assigned and walk up the parent tree
			for (FrameworkContentElement fe = this.Parent as FrameworkContentElement; fe != null; fe = fe.Parent as FrameworkContentElement)
			{
				// The loop walks up the content parents. Wherever a parent sits directly in a
				// FlowDocument, MinPageWidth is raised, never lowered, to the column total plus
				// 50; a total of 140 gives 190.
				if (fe.Parent is FlowDocument)
				{
					var doc = fe.Parent as FlowDocument;
					doc.MinPageWidth = Math.Max(doc.MinPageWidth, total_col_width + 50);
				}
			}
		}
		#endregion
	}
}
