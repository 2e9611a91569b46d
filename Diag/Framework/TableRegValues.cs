/*
 * Lists the values of a registry key as Name, Type and Value rows, optionally walking all of its
 * subkeys. The key either comes through a constructor or is looked up from Key and View when the
 * table loads. The header row and the columns are created lazily while the first value row is
 * built, so a key with no matching values gives a table with no columns or header. Subclasses add
 * cells through the Before and After hooks, and each hook must add the same number of cells to the
 * header row and to every value row.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

using Alvovio.Diag;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework.Win;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Shows a table containing registry values, optionally also showing subkeys.
	/// </summary>
	public class TableRegValues: FitTable
	{
		/// <summary>
		/// This flag makes the lazily built header appear once, ahead of the first value row.
		/// </summary>
		private bool headers_added = false;

		public string Key { get; set; }				// optional: used when no registry key is passed in
		public SystemView View { get; set; }			// 32/64-bit view
		/// <summary>
		/// An empty list means every value is shown; the constructors turn null into an empty list.
		/// </summary>
		public List<string> Values { get; set; }		// value names to show -- if null then all
		public bool FromSubkeys { get; set; }		// also enumerate subkeys

		public TableRegValues()
		{
			Values = new List<string>();
			Loaded += TableRegValues_LoadedNoRegKey;
		}

		public TableRegValues(StRegKey regKey, List<string> values)
		{
			// A null key is accepted here; AddValues then adds no rows.
			_RegKey = regKey;
			Values = (values == null ? new List<string>() : values);
			Loaded += TableRegValues_LoadedRegKey;
		}

		public TableRegValues(StRegKey regKey, bool from_subkeys, List<string> values)
		{
			_RegKey = regKey;
			Values = (values == null ? new List<string>() : values);
			FromSubkeys = from_subkeys;
			Loaded += TableRegValues_LoadedRegKey;
		}

		void TableRegValues_LoadedNoRegKey(object sender, RoutedEventArgs e)
		{
			Loaded -= TableRegValues_LoadedNoRegKey;

			using (Db db = App.Current.Sdb.OpenDb())
			{
				// This path looks up Key in the view given by View.
				_RegKey = StRegKey.LookupByPath(db, new RegPath(Key), View);
				AddTable();
			}

			// This path uses a bottom padding of 20, while a table given its key uses 10.
			Padding = new Thickness(25, 0, 0, 20);
		}

		void TableRegValues_LoadedRegKey(object sender, RoutedEventArgs e)
		{
			Loaded -= TableRegValues_LoadedRegKey;
			AddTable();
			Padding = new Thickness(25, 0, 0, 10);
		}

		private StRegKey _RegKey;

		void AddTable()
		{
			RowGroups.Add(new TableRowGroup());

			AddValues();

			// This runs after the rows exist; FitTable's own Loaded handler ran earlier on an
			// empty table.
			ResizeColumns();
		}
		
		private void AddHeaders()
		{
			TableRow row = new TableRow();
			row.FontWeight = FontWeights.Bold;

			AddBeforeHeaders(row);
			
			// Columns are created alongside the header cells, so the column count matches the
			// cells in the header.
			Columns.Add(CreateColumn());
			{
				row.Cells.Add(new TableCell(new Paragraph(new RunLt("Name_LTH"))));
			}

			Columns.Add(CreateColumn());
			{
				row.Cells.Add(new TableCell(new Paragraph(new RunLt("Type_LTHD"))));
			}

			Columns.Add(CreateColumn());
			{
				row.Cells.Add(new TableCell(new Paragraph(new RunLt("Value_LTH"))));
			}
			
			AddAfterHeaders(row);

			RowGroups[0].Rows.Add(row);
			
			headers_added = true;
		}

		protected virtual void AddBeforeHeaders(TableRow row)
		{}

		protected virtual void AddAfterHeaders(TableRow row)
		{}

		protected TableColumn CreateColumn()
		{
			TableColumn col = new TableColumn();

			return col;
		}

		private void AddValues()
		{
			if (_RegKey != null)
			{
				// With FromSubkeys, the values of the key itself come first, then those of each
				// subkey in depth-first order.
				if (FromSubkeys)
					AddValuesRecursive(_RegKey, "");
				else
					AddValues(_RegKey, "");
			}
		}

		private void AddValuesRecursive(StRegKey regkey, string relative_path)
		{
			AddValues(regkey, relative_path);

			// Subkeys are always enumerated in the Native view, whatever View holds.
			foreach (var subregkey in regkey.GetSubkeys(SystemView.Native))
			{
				// The prefix builds up one level at a time: the value X in subkey C of subkey B is
				// listed as B\C\X.
				AddValuesRecursive(subregkey, relative_path + subregkey.Name + @"\");
			}
		}

		private void AddValues(StRegKey regkey, string relative_path)
		{
			if (Values.Count > 0)
			{
				foreach (string value_name in Values)
				{
					// A requested name that the key does not have is skipped rather than shown as
					// a placeholder row.
					StRegValue regvalue = regkey.GetValue(value_name);
					if (regvalue != null)
						AddValue(regvalue, relative_path);
				}
			}
			else
			{
				foreach (StRegValue regvalue in regkey.GetValues())
				{
					AddValue(regvalue, relative_path);
				}
			}
		}

		private void AddValue(StRegValue value, string relative_path)
		{
			TableRow row = new TableRow();

			AddBeforeValue(row, value);

			string data = value.Value;
			string type = value.TypeName;
			// A value that is not present shows "--" as its type, and empty data shows "--".
			if (value.IsPresent() == false)
				type = "--";
			if (string.IsNullOrEmpty(data))
				data = "--";

			row.Cells.Add(new TableCell(new Paragraph(new Run(relative_path + value.Name))));
			row.Cells.Add(new TableCell(new Paragraph(new RunLt(type))));
			row.Cells.Add(new TableCell(new Paragraph(new Run(data))));

			AddAfterValue(row, value);

			// The header is built after this row's cells but added to the row group before the
			// row, so it stays first.
			if (headers_added == false)
				AddHeaders();

			RowGroups[0].Rows.Add(row);
		}

		protected virtual void AddBeforeValue(TableRow row, StRegValue value)
		{}
		protected virtual void AddAfterValue(TableRow row, StRegValue value)
		{}
	}
}
