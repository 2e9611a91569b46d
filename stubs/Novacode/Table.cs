// Stand-in for the DocX library (namespace Novacode): tables, rows and cells with their merging,
// borders and shading, written from Alvovio's callers over DocumentFormat.OpenXml.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    /// <summary>
    /// Models Word tables over OpenXml elements. Table, Row and Cell each wrap one element of the
    /// table tree and keep no data apart from that element and its owners, so the Rows, Cells and
    /// Paragraphs lists build fresh wrappers on each read. Create gives the table single borders
    /// and splits a fixed text width evenly over the grid columns. It then fills the table with
    /// rows through InsertRow, which gives each row one cell per grid column. Merging, widths,
    /// shading, alignment and borders edit the row and cell property elements, creating them when
    /// they are absent.
    /// </summary>
    public enum TableCellBorderType { Top, Bottom, Left, Right }

    public enum BorderStyle { Tcbs_single, Tcbs_nil }

    /// <summary>Border widths in eighths of a point.</summary>
    public enum BorderSize { one = 2, two = 4, three = 6, four = 8 }

    public enum VerticalAlignment { Top, Center, Bottom }

    public class Border
    {
        public Border()
        {
            Tcbs = BorderStyle.Tcbs_single;
            Size = BorderSize.one;
        }

        public BorderStyle Tcbs { get; set; }
        public BorderSize Size { get; set; }
    }

    public class Table
    {
        /// <summary>The text width of a Letter page with one-inch margins, in twips.</summary>
        private const int TextWidth = 9360;
        internal readonly DocX Doc;
        internal readonly OpenXmlPart Part;
        internal readonly W.Table Xml;

        internal Table(DocX doc, OpenXmlPart part, W.Table xml)
        {
            Doc = doc; Part = part; Xml = xml;
        }

        internal static Table Create(DocX doc, OpenXmlPart part, int rowCount, int columnCount)
        {
            var border = new W.BorderType[]
            {
                new W.TopBorder(), new W.LeftBorder(), new W.BottomBorder(), new W.RightBorder(),
                new W.InsideHorizontalBorder(), new W.InsideVerticalBorder()
            };
            foreach (var b in border) { b.Val = W.BorderValues.Single; b.Size = 4; b.Color = "auto"; }
            var xml = new W.Table(new W.TableProperties
            {
                TableWidth = new W.TableWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" },
                TableBorders = new W.TableBorders(border)
            });
            var grid = new W.TableGrid();
            for (int c = 0; c < columnCount; c++)
                grid.Append(new W.GridColumn { Width = (TextWidth / columnCount).ToString() });
            xml.Append(grid);
            var table = new Table(doc, part, xml);
            for (int r = 0; r < rowCount; r++)
                table.InsertRow();
            return table;
        }

        public int ColumnCount
        {
            get { return Xml.GetFirstChild<W.TableGrid>().Elements<W.GridColumn>().Count(); }
        }

        public List<Row> Rows
        {
            get { return Xml.Elements<W.TableRow>().Select(r => new Row(this, r)).ToList(); }
        }

        public string TableDescription
        {
            get
            {
                var d = Xml.GetFirstChild<W.TableProperties>().GetFirstChild<W.TableDescription>();
                return d == null || d.Val == null ? null : d.Val.Value;
            }
        }

        /// <summary>Adds an empty row of ColumnCount cells at the end of the table.</summary>
        public Row InsertRow()
        {
            var row = new W.TableRow();
            foreach (var col in Xml.GetFirstChild<W.TableGrid>().Elements<W.GridColumn>())
                row.Append(new W.TableCell(
                    new W.TableCellProperties { TableCellWidth = new W.TableCellWidth { Type = W.TableWidthUnitValues.Dxa, Width = col.Width } },
                    new W.Paragraph()));
            Xml.Append(row);
            return new Row(this, row);
        }

        /// <summary>Lets Word size the columns to their content.</summary>
        public void SetAutofit()
        {
            var props = Xml.GetFirstChild<W.TableProperties>();
            props.TableWidth = new W.TableWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" };
            props.TableLayout = new W.TableLayout { Type = W.TableLayoutValues.Autofit };
            foreach (var w in Xml.Descendants<W.TableCellWidth>())
            {
                w.Type = W.TableWidthUnitValues.Auto;
                w.Width = "0";
            }
        }

        /// <summary>Merges the cells of one column from startRow to endRow; the first one shows.</summary>
        public void MergeCellsInColumn(int columnIndex, int startRow, int endRow)
        {
            var rows = Rows;
            for (int r = startRow; r <= endRow; r++)
            {
                var props = rows[r].Cells[columnIndex].Props;
                props.VerticalMerge = new W.VerticalMerge { Val = r == startRow ? W.MergedCellValues.Restart : W.MergedCellValues.Continue };
            }
        }
    }

    public class Row
    {
        internal readonly Table Table;
        internal readonly W.TableRow Xml;

        internal Row(Table table, W.TableRow xml)
        {
            Table = table; Xml = xml;
        }

        public List<Cell> Cells
        {
            get { return Xml.Elements<W.TableCell>().Select(c => new Cell(Table, c)).ToList(); }
        }

        private W.TableRowProperties Props
        {
            get { return Xml.TableRowProperties ?? (Xml.TableRowProperties = new W.TableRowProperties()); }
        }

        public bool BreakAcrossPages
        {
            get { return Xml.TableRowProperties == null || Xml.TableRowProperties.GetFirstChild<W.CantSplit>() == null; }
            set
            {
                Props.RemoveAllChildren<W.CantSplit>();
                if (!value)
                    Props.PrependChild(new W.CantSplit());
            }
        }

        /// <summary>Repeats the row at the top of each page the table runs onto.</summary>
        public bool TableHeader
        {
            get { return Xml.TableRowProperties != null && Xml.TableRowProperties.GetFirstChild<W.TableHeader>() != null; }
            set
            {
                Props.RemoveAllChildren<W.TableHeader>();
                if (value)
                    Props.AppendChild(new W.TableHeader());
            }
        }

        /// <summary>
        /// Merges the cells startIndex to endIndex into the first of them, which takes their
        /// paragraphs; later cells move down to fill the gap.
        /// </summary>
        public void MergeCells(int startIndex, int endIndex)
        {
            var cells = Xml.Elements<W.TableCell>().ToList();
            var first = new Cell(Table, cells[startIndex]);
            int span = 0;
            for (int i = startIndex; i <= endIndex && i < cells.Count; i++)
            {
                var gs = cells[i].TableCellProperties == null ? null : cells[i].TableCellProperties.GridSpan;
                span += gs == null ? 1 : gs.Val.Value;
                if (i == startIndex)
                    continue;
                foreach (var p in cells[i].Elements<W.Paragraph>().ToList())
                {
                    p.Remove();
                    cells[startIndex].Append(p);
                }
                cells[i].Remove();
            }
            first.Props.GridSpan = new W.GridSpan { Val = span };
        }
    }

    public class Cell
    {
        internal readonly Table Table;
        internal readonly W.TableCell Xml;

        internal Cell(Table table, W.TableCell xml)
        {
            Table = table; Xml = xml;
        }

        internal W.TableCellProperties Props
        {
            get { return Xml.TableCellProperties ?? (Xml.TableCellProperties = new W.TableCellProperties()); }
        }

        public List<Paragraph> Paragraphs
        {
            get { return Xml.Elements<W.Paragraph>().Select(p => new Paragraph(Table.Doc, Table.Part, p)).ToList(); }
        }

        /// <summary>Removes the paragraph at index; false when there is none.</summary>
        public bool RemoveParagraphAt(int index)
        {
            var paragraphs = Xml.Elements<W.Paragraph>().ToList();
            if (index < 0 || index >= paragraphs.Count)
                return false;
            paragraphs[index].Remove();
            return true;
        }

        /// <summary>Cell width in pixels (96 an inch).</summary>
        public double Width
        {
            get
            {
                var w = Props.TableCellWidth;
                return w == null || w.Width == null ? 0 : double.Parse(w.Width.Value) / DocX.TwipsPerPixel;
            }
            set
            {
                Props.TableCellWidth = new W.TableCellWidth { Type = W.TableWidthUnitValues.Dxa, Width = ((int)(value * DocX.TwipsPerPixel)).ToString() };
            }
        }

        public Color FillColor
        {
            get
            {
                var s = Props.Shading;
                return s == null || s.Fill == null || s.Fill.Value == "auto" ? Color.White : ColorTranslator.FromHtml("#" + s.Fill.Value);
            }
            set
            {
                Props.Shading = new W.Shading { Val = W.ShadingPatternValues.Clear, Color = "auto", Fill = string.Format("{0:X2}{1:X2}{2:X2}", value.R, value.G, value.B) };
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            get
            {
                var v = Props.TableCellVerticalAlignment;
                if (v == null || v.Val == null) return VerticalAlignment.Top;
                return v.Val.Value == W.TableVerticalAlignmentValues.Center ? VerticalAlignment.Center
                     : v.Val.Value == W.TableVerticalAlignmentValues.Bottom ? VerticalAlignment.Bottom : VerticalAlignment.Top;
            }
            set
            {
                Props.TableCellVerticalAlignment = new W.TableCellVerticalAlignment
                {
                    Val = value == VerticalAlignment.Center ? W.TableVerticalAlignmentValues.Center
                        : value == VerticalAlignment.Bottom ? W.TableVerticalAlignmentValues.Bottom : W.TableVerticalAlignmentValues.Top
                };
            }
        }

        public void SetBorder(TableCellBorderType borderType, Border border)
        {
            var borders = Props.TableCellBorders ?? (Props.TableCellBorders = new W.TableCellBorders());
            var val = border.Tcbs == BorderStyle.Tcbs_nil ? W.BorderValues.Nil : W.BorderValues.Single;
            var size = (UInt32Value)(uint)border.Size;
            switch (borderType)
            {
                case TableCellBorderType.Top: borders.TopBorder = new W.TopBorder { Val = val, Size = size, Color = "auto" }; break;
                case TableCellBorderType.Bottom: borders.BottomBorder = new W.BottomBorder { Val = val, Size = size, Color = "auto" }; break;
                case TableCellBorderType.Left: borders.LeftBorder = new W.LeftBorder { Val = val, Size = size, Color = "auto" }; break;
                case TableCellBorderType.Right: borders.RightBorder = new W.RightBorder { Val = val, Size = size, Color = "auto" }; break;
            }
        }
    }
}
