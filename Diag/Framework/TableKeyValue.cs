using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using Alvovio.Diag;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
	/// <summary>
    /// Shows a table containing the key/value pairs of a lookup
	/// </summary>
	public class TableKeyValue: Fd3Table
	{
		/// <summary>
		/// Product for the lookup
		/// </summary>
		public string Product { get; set; }
        /// <summary>
        /// Name from lookup
        /// </summary>
		public string LookupName { get; set; }
        /// <summary>
        /// Show status rows with color
        /// </summary>
		public bool ShowStatusWithColor { get; set; }
        /// <summary>
        /// Sorts on de key instead of the value
        /// </summary>
		public bool SortOnKey { get; set; }


		public TableKeyValue()
		{
		}

		/// <summary>
        /// Creates the table and initialize
		/// </summary>
		public TableKeyValue(string product, string lookupname, bool Status = false, bool SortonKey = false)
		{
			Product = product;
			LookupName = lookupname;
			ShowStatusWithColor = Status;
			SortOnKey = SortonKey;
		}

		/// <summary>
		/// build on the framework.
		/// </summary>
		protected override void TableLoaded()
		{
			TableColumn col;
			col = new TableColumn();
			// The key column is Auto so that ResizeColumns always sets it to the widest key; the
			// value column is last and takes the rest.
			col.Width = new GridLength(0, GridUnitType.Auto);
			
			Columns.Add(col);

			Columns.Add(new TableColumn());

			RowGroups.Add(new TableRowGroup());
			
			using (DbLang dblang = App.Current.Sdb.OpenDbLang())
			{
				try
				{
                    List<SdKeyValue> kvList = new List<SdKeyValue>(SdKeyValue.LookupList(dblang, Product, LookupName));
					if (SortOnKey)
					{
						// Without SortOnKey the rows keep the order the lookup returns.
						kvList.Sort((p1, p2) => p1.Key.CompareTo(p2.Key));
					}

					foreach (var kv in kvList)
                    {
						TableRow var_row = new TableRow();
						var_row.Cells.Add(new TableCell(new Paragraph(new Run(dblang.Text(kv.Key)))));
						TableCell value_cell = new TableCell(new Paragraph(new Run(dblang.Text(kv.Value))));

						if (ShowStatusWithColor == true)
						{
							// Statuses other than Error, Info and OK leave the cell without a
							// background.
							switch(kv.Status)
							{
								case SdKeyValueTbl.Status.Error:
									value_cell.Background = Brushes.Red;
									break;
								case SdKeyValueTbl.Status.Info:
									value_cell.Background = Brushes.Yellow;
									break;
								case SdKeyValueTbl.Status.OK:
									value_cell.Background = Brushes.Blue;
									break;
							}
						}
						var_row.Cells.Add(value_cell);
						RowGroups[0].Rows.Add(var_row);
                    }
				}
				catch (NullReferenceException)
				{}
				catch(Exception ex)
				{
					// Any other failure is reported in a message box; rows added before it stay.
					SdMessageBox.Show("TableVarClass exception: " + ex.ToString());
				}
			}

			// Needed here because Fd3Table builds its rows after FitTable may already have
			// measured an empty table.
			ResizeColumns();
		}

	}
}
