using System;
using System.Data;
using System.Windows;
using System.Windows.Documents;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Shows the rows a query of the report database returns, optionally under its column names
	/// as headers (translated from the language database or the report's).
	/// </summary>
	public class TableSql: FitTable
	{
		public string SqlStr { get; set; }
		public bool DisplayHeaders { get; set; }
		/// <summary>The headers are text ids without their _LT ending, which is added before translating.</summary>
		public bool IsLtAddedToHeader { get; set; }
		public FlowDoc3.LocalizeType LocalizeHeadersFrom { get; set; }

		public TableSql()
		{
			Loaded += TableSql_Loaded;
		}

		void TableSql_Loaded(object sender, RoutedEventArgs e)
		{
			Loaded -= TableSql_Loaded;
			RowGroups.Add(new TableRowGroup());
			try
			{
				DataTable dt;
				using (Db db = App.Current.Sdb.OpenDb())
					dt = Sql.ExecuteRows(db, SqlStr, DbException.Throw.Yes);

				for (int i = 0; i < dt.Columns.Count; i++)
					Columns.Add(new TableColumn());
				if (DisplayHeaders)
				{
					var row = new TableRow() { FontWeight = FontWeights.Bold };
					foreach (DataColumn col in dt.Columns)
						row.Cells.Add(new TableCell(new Paragraph(new Run(Header(col.ColumnName)))));
					RowGroups[0].Rows.Add(row);
				}
				foreach (DataRow dr in dt.Rows)
				{
					var row = new TableRow();
					foreach (object item in dr.ItemArray)
						row.Cells.Add(new TableCell(new Paragraph(new Run(Convert.ToString(item)))));
					RowGroups[0].Rows.Add(row);
				}
			}
			catch (Exception)
			{}
			ResizeColumns();
		}

		string Header(string name)
		{
			string id = IsLtAddedToHeader ? Alvovio.Diag.Framework.Language.Append(name) : name;
			if (LocalizeHeadersFrom == FlowDoc3.LocalizeType.DoNotLocalize)
				return id;
			using (DbLang dblang = LocalizeHeadersFrom == FlowDoc3.LocalizeType.Local ? App.Current.OpenDbLang() : App.Current.Sdb.OpenDbLang())
				return dblang.Text(id);
		}
	}
}
