using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Framework.Grid
{
    /// <summary>
    /// Grid of report test results: header cells and rows of cells, stored with the report and
    /// shown by the report pages.
    /// </summary>
    [XmlInclude(typeof(Tests))]
    public class ShGrid
    {
        public List<Header> Headers { get; set; }
        public List<Row> Rows { get; set; }
        public bool ShowGridLines { get; set; }
        public bool ShowHeaders { get; set; }

        public ShGrid()
        {
            Headers = new List<Header>();
            Rows = new List<Row>();
            ShowGridLines = true;
        }

        public virtual bool HasContent
        {
            get { return Rows != null && Rows.Count > 0; }
        }

        /// <summary>
        /// Index of the status column, found by its header; -1 when the grid has none.
        /// </summary>
        public int FindStatusColumn()
        {
            for (int i = 0; i < Headers.Count; i++)
            {
                if (Headers[i] is StatusHeader || (Headers[i].Text != null && Headers[i].Text.StartsWith("Status", StringComparison.Ordinal)))
                    return i;
            }
            return -1;
        }
    }

    public class Thickness
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public Thickness() { }
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    [XmlInclude(typeof(ExpanderHeader))]
    [XmlInclude(typeof(StatusHeader))]
    public class Header
    {
        public string Text { get; set; }

        public Header() { }
        public Header(string text) { Text = text; }
    }

    public class ExpanderHeader : Header
    {
    }

    public class StatusHeader : Header
    {
        public StatusHeader() : base("Status_LT") { }
    }

    [XmlInclude(typeof(StatusRow))]
    public class Row
    {
        public List<Cell> Cells { get; set; }

        public Row()
        {
            Cells = new List<Cell>();
        }
    }

    /// <summary>
    /// Row of one test result, carrying the result's status.
    /// </summary>
    public class StatusRow : Row
    {
        public SdRptTbl.StatusType Status { get; set; }

        public StatusRow() { }
        public StatusRow(SdRptTbl.StatusType status) { Status = status; }
    }

    [XmlInclude(typeof(StatusCell))]
    [XmlInclude(typeof(ExpanderCell))]
    [XmlInclude(typeof(TextCell))]
    [XmlInclude(typeof(TextUrl))]
    public abstract class Cell
    {
        public Thickness Margin { get; set; }

        /// <summary>
        /// The cell as text, for copying a report; null for a cell that shows no text.
        /// </summary>
        public virtual string GetCellText(DbLang local, DbLang sdb, LtStringEx ltStringEx)
        {
            return null;
        }
    }

    public class StatusCell : Cell
    {
        public enum SizeType
        {
            Normal = 0,
            Small,
            Large,
        }

        public SdRptTbl.StatusType Status { get; set; }
        public SizeType Size { get; set; }

        public StatusCell() { }
        public StatusCell(SdRptTbl.StatusType status) { Status = status; }

        public override string GetCellText(DbLang local, DbLang sdb, LtStringEx ltStringEx)
        {
            return Status.ToString();
        }
    }

    /// <summary>
    /// Cell that opens the row's nested grid; it shows only when the row has one.
    /// </summary>
    public class ExpanderCell : Cell
    {
        public bool IsDisplayed { get; set; }

        public ExpanderCell() { }
        public ExpanderCell(bool isDisplayed) { IsDisplayed = isDisplayed; }
    }

    /// <summary>
    /// Cell holding a grid shown when its row is expanded.
    /// </summary>
    public abstract class ShGridCell : Cell
    {
        public ShGrid ShGrid { get; set; }
    }

    public class TextCell : ShGridCell
    {
        public enum WrapType
        {
            Unknown = 0,
            None,
            WordWrap,
            WrapAnywhere,
            WrapWithOverflow,
        }

        /// <summary>
        /// Text or text id of the cell.
        /// </summary>
        public string Text { get; set; }
        public WrapType TextWrapping { get; set; }

        public TextCell() { }
        public TextCell(string text) { Text = text; }

        public override string GetCellText(DbLang local, DbLang sdb, LtStringEx ltStringEx)
        {
            if (Text == null || local == null) return Text;
            return local.Text(Text);
        }
    }

    /// <summary>
    /// Text cell followed by links (knowledge-base articles).
    /// </summary>
    public class TextUrl : TextCell
    {
        public List<Url> Urls { get; set; }

        public TextUrl() { Urls = new List<Url>(); }
        public TextUrl(string text) : base(text) { Urls = new List<Url>(); }
    }

    public class Url
    {
        public string Title { get; set; }
        public string DestUrl { get; set; }
        public string ProductShortName { get; set; }
        public bool IsCedUrl { get; set; }

        public Url() { }
        public Url(string title, string destUrl, string productShortName, bool isCedUrl)
        {
            Title = title;
            DestUrl = destUrl;
            ProductShortName = productShortName;
            IsCedUrl = isCedUrl;
        }
    }

    /// <summary>
    /// Orders rows by the status in the given column, most severe first.
    /// </summary>
    public class SortStatusCell : IComparer<Row>
    {
        private readonly int _Column;

        public SortStatusCell(int column)
        {
            _Column = column;
        }

        public int Compare(Row x, Row y)
        {
            return Status(y).CompareTo(Status(x));
        }

        private SdRptTbl.StatusType Status(Row row)
        {
            var cell = row.Cells.Count > _Column ? row.Cells[_Column] as StatusCell : null;
            return cell == null ? default(SdRptTbl.StatusType) : cell.Status;
        }
    }
}
