using System;
using System.Data;
using System.Windows;
using System.Windows.Documents;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Shows a table containing the values of a datatable
	/// </summary>
	public class TableDataTable: FitTable
	{
		/// <summary>
		/// Specifies if the headers should be displayed
		/// </summary>
		public bool DisplayHeaders { get; set; }
		/// <summary>
		/// The datatable to be shown.
		/// </summary>
		protected DataTable DataTable { get; set; }

		public TableDataTable()
		{
			DisplayHeaders = false;
			// Rows are built on every Loaded, so a second load adds another column and another row
			// group.
			Loaded += TableDataTable_Loaded;

		}

		/// <summary>
		/// Handles the Loaded event.
		/// </summary>
		void TableDataTable_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			TableColumn tcol;
			Columns.Add(tcol = new TableColumn());
			
			RowGroups.Add(new TableRowGroup());

			using (DbLang dblang = App.Current.Sdb.OpenDbLang())
			{			
				try
				{
					// Translation runs first so that headers and cells show the translated text.
					dblang.SetLangText(DataTable, DbLang.TableIsoType.First);
					AddHeaders();

					foreach (DataRow dfrow in DataTable.Rows)
					{
						TableRow row = new TableRow();

						foreach (object item in dfrow.ItemArray)
							row.Cells.Add(new TableCell(new Paragraph(new Run(item.ToString()))));

						RowGroups[0].Rows.Add(row);
					}
				}
				catch (Exception)
				{}
			}

			// Called explicitly because the fit handler runs on the same Loaded event, possibly
			// before any rows exist.
			ResizeColumns();
		}

		/// <summary>
		/// Add the headers.
		/// </summary>
		private void AddHeaders()
		{
			if (DisplayHeaders == true)
			{
				TableRow row = new TableRow() { FontWeight = FontWeights.Bold};

				foreach (DataColumn dfcol in DataTable.Columns)
				{
					row.Cells.Add(new TableCell(new Paragraph(new Run(dfcol.ColumnName))));
				}

				RowGroups[0].Rows.Add(row);
			}
		}

	}
}
