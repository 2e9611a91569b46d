/*
 * Turns a DataTable into the worksheet XML of an xlsx package, streaming rows instead of holding
 * the whole sheet. WorksheetNode yields its children lazily in schema order: a frozen header view,
 * column widths measured by one pass over the rows, sheetData written by a second pass, and an
 * autoFilter sized from counts taken during that second pass. GetTableRows supplies the header row
 * from the column names, then data rows capped at Excel's row limit. Non-numeric cells are
 * registered in the workbook's shared strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net4.Xlsx
{
	public class Worksheet
	{
		private const string SpreadsheetMl = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

		private readonly Workbook _Book;
		private readonly SharedStrings _Strings;
		private DataTable _DataTable;
		private bool _IsSaved;
		private string _Name;
		private WorksheetNode _Worksheet;

		/// <summary>
		/// Setting true drops the table and the XML so that a saved sheet's memory can be released;
		/// setting false is ignored.
		/// </summary>
		public bool IsSaved
		{
			get { return _IsSaved; }
			set
			{
				if (value)
				{
					_DataTable = null;
					_Worksheet = null;
					_IsSaved = true;
				}
			}
		}

		public string Name
		{
			get { return _Name; }
			set { _Name = Sanitize(value); }
		}

		/// <summary>
		/// Applies Excel's sheet name rules: at most 31 characters, and each of : / ? \ [ ] *
		/// becomes a space.
		/// </summary>
		private string Sanitize(string str)
		{
			if (str.Length > 31) str = str.Substring(0, 31);
			return str
				.Replace(':', ' ')
				.Replace('/', ' ')
				.Replace('?', ' ')
				.Replace('\\', ' ')
				.Replace('[', ' ')
				.Replace(']', ' ')
				.Replace('*', ' ');
		}

		public XStreamingElement Xml { get { return _Worksheet; } }

		public Worksheet(Workbook book, string name = "Sheet", DataTable dt = null)
		{
			_Book = book;
			_Strings = book.Strings;
			_DataTable = dt;
			Name = name;

			// Only a row factory is stored here; no rows are read until the XML is serialized.
			_Worksheet = new WorksheetNode(GetTableRows);

		}

		/// <summary>
		/// count starts at 2 because sheet row 1 is the header. Data row k has count k+1, so the
		/// loop stops after 1048575 data rows, and with the header the sheet fills exactly 1048576
		/// rows before the alert is shown.
		/// </summary>
		private IEnumerable<DataRow> GetDataRows()
		{
			var db = _DataTable as DataTableStreamingBase;
			if (db != null)
			{
				var count = 2;
				var limit = 1048576;
				foreach (var row in db.Rows)
				{
					if (count > limit)
					{
						Alert();
						yield break;
					}
					yield return row;
					count++;
				}
			}
			else
			{
				var count = 2;
				var limit = 1048576;
				foreach (var row in _DataTable.Rows)
				{
					if (count > limit)
					{
						Alert();
						yield break;
					}
					yield return (DataRow)row;
					count++;
				}
			}
		}

		/// <summary>
		/// Yields nothing when there is no table, which includes any time after IsSaved was set.
		/// </summary>
		private IEnumerable<Row> GetTableRows()
		{
			if (_DataTable != null)
			{
				yield return GetHeaderRow();
				var n = 2;
				foreach (var row in GetDataRows())
				{
					yield return new Row(n, row, _Strings);
					n++;
				}
			}
		}

		private void Alert()
		{
            SdMessageBox.Show
                (string.Format("The '{0}' worksheet exceeds Microsoft Excel's limit of 1M rows.  Only the first 1M rows have been exported.", Name),
                 UiNames.ThisApp, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		private Row GetHeaderRow()
		{
			return new Row(1, _DataTable.Columns, _Strings);
		}

		private class WorksheetNode : XStreamingElement
		{
			public WorksheetNode(Func<IEnumerable<Row>> rowfn)
				: base(XName.Get("worksheet", SpreadsheetMl), createChildren(rowfn))
			{
			}
			/// <summary>
			/// This iterator runs during serialization, so AutoFilter is constructed only after
			/// sheetData has been written, when the counter's Width and Height are final.
			/// </summary>
			private static IEnumerable<object> createChildren(Func<IEnumerable<Row>> rowfn)
			{
				var v = new SheetViews();
				var view = new SheetView
				{
					TabSelected = 1,
					WorkbookViewId = 0
				};
				view.Add(new Pane());
				v.Add(view);
				yield return v;

				var widths = DetectColumnWidths(rowfn);
				if (widths.Length > 0) yield return new Cols(widths);

				var count = new RowFnDimensionsCounter(rowfn);
				yield return new SheetData(count.CountDimensions);
				yield return new AutoFilter(count.Width, count.Height);
			}

			/// <summary>
			/// Each cell width is pixels times 0.142857 plus 0.5, so 70 pixels gives 10.5. The
			/// first (header) row adds 2 more, giving 12.5, and later rows replace a width only if
			/// they are wider.
			/// </summary>
			private static double[] DetectColumnWidths(Func<IEnumerable<Row>> rowfn)
			{
				var widths = new double[0];
				if (rowfn != null)
				{
					var first = true; //Always make auto filter dropdown fit
					foreach (var row in rowfn())
					{
						// Grows the array while keeping the earlier maxima when a row reports more
						// columns.
						if (widths.Length < row.GetCount())
						{
							var temp = new double[row.GetCount()];
							Array.Copy(widths, temp, widths.Length);
							widths = temp;
						}
						var col = 0;
						foreach (var cell0 in row.Elements())
						{
							var cell = cell0 as Cell;
							if (cell != null)
							{
								widths[col] = Math.Max(widths[col], 0.14285714285714285 * cell.PixelWidth + 0.5);
								if (first) widths[col] += 2.0; //Extra for auto filter dds
							}
							col++;
						}
						first = false;
					}
				}
				return widths;
			}
		}

		private class AutoFilter : XElement
		{
			public AutoFilter(int width, int height)
				: base(XName.Get("autoFilter", SpreadsheetMl))
			{
				// Width 3 and height 10 give "A1:C10"; zero counts still give at least "A1:A1".
				var front = "A1:" + GetColumnLetter(Math.Max(width, 1));
				SetAttributeValue("ref", front + Math.Max(height, 1));
			}

			/// <summary>
			/// One-based bijective base 26: 28 gives GetColumnLetter(1) + GetColumnLetter(2) =
			/// "AB", and 0 gives "".
			/// </summary>
			private string GetColumnLetter(int column)
			{
				column = column.Constrain(0, 17086);
				if (column == 0) return "";
				if (column <= 26)
				{
					return ((char)(64 + column)).ToString();
				}
				else
				{
					return GetColumnLetter((column - 1) / 26) + GetColumnLetter((column - 1) % 26 + 1);
				}
			}
		}

		private class Cols : XElement
		{
			public Cols(double[] column_widths)
				: base(XName.Get("cols", SpreadsheetMl))
			{
				var col = 1;
				foreach (var width in column_widths) Add(new Col(col++, width));
			}
		}

		private class Col : XElement
		{
			/// <summary>
			/// Sets one column's custom width; min and max are equal, so the range covers that
			/// column only.
			/// </summary>
			public Col(int column, double column_width)
				: base(XName.Get("col", SpreadsheetMl))
			{
				SetAttributeValue("min", column);
				SetAttributeValue("max", column);
				SetAttributeValue("width", column_width);
				SetAttributeValue("customWidth", 1);
			}
		}

		private class SheetViews : XElement
		{
			public SheetViews()
				: base(XName.Get("sheetViews", SpreadsheetMl))
			{
			}
		}

		private class SheetView : XElement
		{
			private int _TabSelected;
			private int _WorkbookViewId;

			public SheetView()
				: base(XName.Get("sheetView", SpreadsheetMl))
			{
			}

			public int TabSelected
			{
				get { return _TabSelected; }
				set
				{
					_TabSelected = value;
					SetAttributeValue("tabSelected", value);
				}
			}
			public int WorkbookViewId
			{
				get { return _WorkbookViewId; }
				set
				{
					_WorkbookViewId = value;
					SetAttributeValue("workbookViewId", value);
				}
			}
		}

		private class Pane : XElement
		{
			/// <summary>
			/// Freezes the first row so that the header stays visible, with scrolling starting at
			/// A2.
			/// </summary>
			public Pane()
				: base(XName.Get("pane", SpreadsheetMl))
			{
				SetAttributeValue("ySplit", 1);
				SetAttributeValue("topLeftCell", "A2");
				SetAttributeValue("activePane", "bottomLeft");
				SetAttributeValue("state", "frozen");
			}
		}

		private class SheetData : XStreamingElement
		{
			/// <summary>
			/// rowfn is called here, but an iterator produces its rows only when this element is
			/// written.
			/// </summary>
			public SheetData(Func<IEnumerable<Row>> rowfn)
				: base(XName.Get("sheetData", SpreadsheetMl), rowfn())
			{
			}
		}

		private class Row : XElement
		{
			private int _Count;
			public Row(int n)
				: base(XName.Get("row", SpreadsheetMl))
			{
				SetAttributeValue("r", n.ToString());
			}

			public int GetCount()
			{
				return _Count;
			}

			/// <summary>
			/// A null item adds no cell but still advances the column index, so _Count is the full
			/// item count.
			/// </summary>
			public Row(int n, DataRow datarow, SharedStrings strings)
				: this(n)
			{
				var col = 0;
				foreach (var obj in datarow.ItemArray)
				{
					if (obj != null) Add(new Cell(n, col, obj, strings));
					col++;
				}
				_Count = col;
			}

			public Row(int n, DataColumnCollection columns, SharedStrings strings)
				: this(n)
			{
				var col = 0;
				foreach (DataColumn column in columns)
				{
					Add(new Cell(n, col, column.ColumnName, strings));
					col++;
				}
				_Count = col;
			}
		}

		private class Cell : XElement
		{
			private int? _PixelWidth;
			/// <summary>
			/// Numeric types are written inline as invariant-culture text. Any other value,
			/// including decimal, becomes a shared string index with t="s".
			/// </summary>
			public Cell(int row, int col, object value, SharedStrings strings)
				: base(XName.Get("c", SpreadsheetMl))
			{
				SetAttributeValue("r", FormatCoord(row, col));
				if (value is int || value is uint || value is long || value is ulong || value is float || value is double)
				{
					Text = Convert.ToString(value, CultureInfo.InvariantCulture);
					Add(new Value(Text));
				}
				else
				{
					Text = value.ToString();
					var ss = strings.Register(Text);
					_PixelWidth = ss.PixelWidth;
					SetAttributeValue("t", "s");
					Add(new Value(ss.Id.ToString()));
				}
			}

			public string Text { get; private set; }

			/// <summary>
			/// Numeric cells measure their width on first use; string cells take it from the shared
			/// string entry.
			/// </summary>
			public int PixelWidth
			{
				get
				{
					if (!_PixelWidth.HasValue) _PixelWidth = SharedStrings.DetectWidth(Text);
					return _PixelWidth.Value;
				}
			}

			/// <summary>
			/// col is zero-based: col 27 gives prefix 'A' (64+1), then 27 % 26 = 1 gives 'B', so
			/// row 5 becomes "AB5".
			/// </summary>
			private static string FormatCoord(int row, int col)
			{
				var prefix = "";
				if (col > 25)
				{
					prefix = ((char)(64 + col / 26)).ToString();
					col %= 26;
				}
				return prefix + ((char)(65 + col)).ToString() + row;
			}
		}

		private class Value : XElement
		{
			public Value(string value)
				: base(XName.Get("v", SpreadsheetMl), value)
			{
			}
		}

		/// <summary>
		/// Counts rows as they pass through, so Width and Height are valid only after the sequence
		/// has been fully enumerated.
		/// </summary>
		private class RowFnDimensionsCounter
		{
			public int Width { get; private set; }

			public int Height { get; private set; }

			private readonly Func<IEnumerable<Row>> rowfn;

			public RowFnDimensionsCounter(Func<IEnumerable<Row>> rowfn)
			{
				this.rowfn = rowfn;
			}

			public IEnumerable<Row> CountDimensions()
			{
				if (rowfn != null)
				{
					foreach (var row in rowfn())
					{
						Height++;
						Width = Math.Max(Width, row.GetCount());
						yield return row;
					}
				}
			}
		}
	}
}
