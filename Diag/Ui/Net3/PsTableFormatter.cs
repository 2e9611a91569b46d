/*
 * Formats a PsDoc table into a WPF flow document: an optional bold title paragraph, then a
 * FitTable whose rows come from the data source, plus an optional spanning header. Rows are
 * gathered in a list first so the header can be inserted ahead of them. They are then moved into
 * one row group, where FormatCells sets borders and the look of header rows. Header rows are told
 * apart only by position, because the table header (when present) and the column header row come
 * first.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.PsDoc;
using FontStyle = Alvovio.Diag.Framework.PsDoc.FontStyle;
using Paragraph = Alvovio.Diag.Framework.PsDoc.Paragraph;
using Span = Alvovio.Diag.Framework.PsDoc.Span;
using Table = Alvovio.Diag.Framework.PsDoc.Table;

namespace Alvovio.Diag.Ui.Net3
{
    internal class PsTableFormatter : PsFormatter<Table>
    {
        protected override void DoFormat(FlowDocument doc, Table table, FontStyle parent_style)
        {
            if (!SpanBase.IsNullOrEmpty(table.Title))
            {
                var paragraph = new System.Windows.Documents.Paragraph();
                // The title is 12 point bold over the inherited style.
                var style = FontStyle.Merge(parent_style, new FontStyle { Size = 12.0, Bold = true });
                foreach (var run in PsFormatter.SpanToRuns(table.Title, style))
                {
                    paragraph.Inlines.Add(run);
                }
                doc.Blocks.Add(paragraph);
            }

            var flow_table = new FitTable { CellSpacing = 0 };
            var rows = new List<TableRow>();

            if (table.DataSource != null)
            {
                // Holds the column indexes whose data cells are localized: columns marked
                // DoTranslate or whose header text ends in "_LTHD".
                var translate_cells_in_columns = new Set<int>();
                var header_row = new TableRow();
                var column = 0;
                foreach (var data_source_column in table.DataSource.Columns)
                {
                    flow_table.Columns.Add(new TableColumn());
                    header_row.Cells.Add(CreateHeaderCell(data_source_column, parent_style));
                    // Null text counts as empty, so EndsWith is never called on null.
                    if (data_source_column.TranslateCellsInColumn == Translate.DoTranslate ||
                        (data_source_column.Text ?? "").EndsWith("_LTHD"))
                    {
                        translate_cells_in_columns.Add(column);
                    }
                    ++column;
                }
                flow_table.Columns.Add(new TableColumn()); // need one more column to fill out the width sanely when formatted
                rows.Add(header_row);
                foreach (var row in table.DataSource.Rows)
                {
                    var new_row = new TableRow();
                    column = 0;
                    foreach (var cell in row)
                    {
                        // Cells are matched against the translate set by their position in the
                        // row.
                        var translate = translate_cells_in_columns.Contains(column);
                        new_row.Cells.Add(CreateCell(cell, parent_style, 1, translate));
                        ++column;
                    }
                    rows.Add(new_row);
                }
                // Only the column header row is present, so no data rows came back, and a row
                // saying no data is added.
                if (rows.Count == 1)
                {
                    var new_row = new TableRow();
                    var no_data_found = new Span("NoDataFound_LT")
                    {
                        Style = new FontStyle { Italic = true, Bold = false }
                    };
                    // The no-data cell spans every column except the extra one. For example, 3
                    // source columns give 4 table columns and a span of 3, while 0 source columns
                    // give 1 column, padded to 2 for a span of 1.
                    while (flow_table.Columns.Count < 2)
                    {
                        flow_table.Columns.Add(new TableColumn());
                    }
                    new_row.Cells.Add(CreateCell(no_data_found, parent_style, flow_table.Columns.Count - 1));
                    rows.Add(new_row);
                }
            }

            // Without a data source the column count can be zero here, so at least two columns
            // are ensured to keep the header cell span at least 1.
            if (!SpanBase.IsNullOrEmpty(table.Header))
            {
                while (flow_table.Columns.Count < 2)
                {
                    flow_table.Columns.Add(new TableColumn());
                }
                // Spans all columns except the last, and is inserted first so it stays above the
                // column header row.
                rows.Insert(0, CreateRow(CreateHeaderCell(table.Header, parent_style, flow_table.Columns.Count - 1)));
            }

            var rowgroup = new TableRowGroup();
            foreach (var row in rows)
            {
                rowgroup.Rows.Add(row);
            }

            // Runs after the header insert because FormatCells finds header rows by position.
            FormatCells(rowgroup, table);
            flow_table.RowGroups.Add(rowgroup);

            doc.Blocks.Add(flow_table);
        }

        /// <summary>
        /// Header cells are built as plain cells; their look is set later by FormatCells.
        /// </summary>
        TableCell CreateHeaderCell(SpanBase text, FontStyle parent_style, int columnspan = 1)
        {
            return CreateCell(text, parent_style, columnspan);
        }

        /// <summary>
        /// The span is formatted with the inherited style into a paragraph in a single cell.
        /// </summary>
        TableCell CreateCell(SpanBase text, FontStyle parent_style, int columnspan = 1)
        {
            var paragraph = new Alvovio.Diag.Framework.Paragraph();
            foreach (var run in PsFormatter.SpanToRuns(text, parent_style))
            {
                paragraph.Inlines.Add(run);
            }
            return new TableCell
            {
                Padding = new Thickness(2),
                ColumnSpan = columnspan,
                Blocks = { paragraph }
            };
        }

        /// <summary>
        /// A PsDoc Paragraph has each span formatted into the block. Null gives an empty run, so
        /// the cell still has content. Any other value shows its ToString, as a localized run when
        /// translate is set.
        /// </summary>
        TableCell CreateCell(object o, FontStyle parent_style, int columnspan = 1, bool translate = false)
        {
            var p = o as Paragraph;
            var block = new Alvovio.Diag.Framework.Paragraph();
            if (p != null)
            {
                foreach (var span in p.Spans)
                {
                    PsFormatter.Format(block, span, parent_style);
                }
            }
            else
            {
                IEnumerable<Inline> runs;
                if (o == null)
                {
                    runs = PsFormatter.FormatRuns(new[] { new Run("") }, parent_style);
                }
                else
                {
                    runs = translate
                        ? PsFormatter.FormatRuns(new[] { new RunLt(o.ToString()) }, parent_style)
                        : PsFormatter.FormatRuns(new[] { new Run(o.ToString()) }, parent_style);
                }
                foreach (var run in runs)
                {
                    block.Inlines.Add(run);
                }
            }

            return new TableCell
            {
                Padding = new Thickness(2),
                ColumnSpan = columnspan,
                Blocks = { block }
            };
        }

        TableRow CreateRow(params TableCell[] cells)
        {
            var row = new TableRow();
            row.Cells.AddRange(cells);
            return row;
        }

        void FormatCells(TableRowGroup rowgroup, Table table)
        {
            // current_row starts low enough that header rows count negative. With a table header
            // the first two rows are -2 and -1; without one the column header row is -1. Data rows
            // count from 0.
            var have_header = !SpanBase.IsNullOrEmpty(table.Header);
            // Alternate style draws a full grid: each cell has right and bottom borders, and only
            // first-row and first-column cells add top and left borders, so shared edges are 1
            // unit wide, not 2. Header rows are light gray, bold and centered.
            if (table.AlternateStyle)
            {
                var first_row = true;
                int current_row = have_header ? -2 : -1;
                foreach (var row in rowgroup.Rows)
                {
                    var first_cell = true;
                    foreach (var cell in row.Cells)
                    {
                        var first_row_int = first_row ? 1 : 0;
                        var first_cell_int = first_cell ? 1 : 0;
                        cell.BorderBrush = Brushes.Black;
                        cell.BorderThickness = new Thickness(first_cell_int, first_row_int, 1, 1);
                        if (current_row < 0)
                        {
                            cell.Background = Brushes.LightGray;
                            cell.FontWeight = FontWeights.Bold;
                            cell.TextAlignment = TextAlignment.Center;
                        }
                        first_cell = false;
                    }
                    first_row = false;
                    ++current_row;
                }
            }
            else
            {
                // The plain style draws only separators: left borders on every cell except the
                // first, a top border on the first row, and bottom borders under header rows.
                // Header rows are bold italic and centered.
                var first_row = true;
                int current_row = have_header ? -2 : -1;
                TableRow last_row = null;
                foreach (var row in rowgroup.Rows)
                {
                    var first_cell = true;
                    foreach (var cell in row.Cells)
                    {
                        var first_row_int = first_row ? 1 : 0;
                        var first_cell_int = first_cell ? 0 : 1;
                        var last_row_int = current_row < 0 ? 1 : 0;
                        cell.BorderBrush = Brushes.Black;
                        cell.BorderThickness = new Thickness(first_cell_int, first_row_int, 0, last_row_int);
                        if (current_row < 0)
                        {
                            cell.FontWeight = FontWeights.Bold;
                            cell.FontStyle = FontStyles.Italic;
                            cell.TextAlignment = TextAlignment.Center;
                        }
                        else
                        {
                            // Remembers the latest data row, which later gets a bottom border that
                            // closes the table.
                            last_row = row;
                        }
                        first_cell = false;
                    }
                    first_row = false;
                    ++current_row;
                }
                if (last_row != null)
                {
                    foreach (var cell in last_row.Cells)
                    {
                        // Thickness is a struct, so it is copied, changed and set back.
                        var thickness = cell.BorderThickness;
                        thickness.Bottom = 1;
                        cell.BorderThickness = thickness;
                    }
                }
            }
        }
    }
}
