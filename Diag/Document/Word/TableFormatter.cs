/*
 * Renders a Table element as a Word table. The rows are laid out as an optional title row, one
 * column-label row, and then either one row per data row or a single merged "no data" row. The
 * table is sized and filled off-document, and its header rows are formatted and its cells merged
 * before it is inserted. Merge positions in the element count from the first data row, so every
 * merge adds an offset of 1, or 2 when there is a title. Each cell is rendered through a copy of
 * the settings that points at the cell's first paragraph.
 */
using System;
using System.Data;
using System.Drawing;
using Novacode;
using Alvovio.Diag.Ui.Net4;
using Table = Alvovio.Diag.Document.Table;

namespace Alvovio.Diag.Document.Word
{
  using Alignment = Novacode.Alignment;
  using Paragraph = Novacode.Paragraph;

  internal class TableFormatter : Formatter<Table>
  {
    protected override void OnAdd(
      Table element,
      WordDocSettings wordDocSettings)
    {
      // Tables from a data source are always rendered. Other tables are skipped only when both the
      // Head and the Data flags are set in DoNotDisplay.
      if (!element.IsDataSourceData)
      {
        Table.DoNotDisplayType doNotDisplayType = Table.DoNotDisplayType.Head | Table.DoNotDisplayType.Data;
        if (element.DoNotDisplay.HasFlag(doNotDisplayType))
          return;
      }
      Novacode.Table wordTable = wordDocSettings.DocX.AddTable(this.GetTotalRows(element), element.DataTable.Columns.Count);
      bool hasTitle = this.AddTitle(wordTable, element);
      this.WriteColumnLables(element, wordTable, wordDocSettings, hasTitle);
      if (element.DataTable.Rows.Count == 0)
        this.WriteNoRows(element, wordTable, wordDocSettings, hasTitle);
      else
        this.WriteRows(element, wordTable, wordDocSettings, hasTitle);
      this.FormatTable(wordTable, hasTitle);
      this.MergeRows(wordTable, element, hasTitle);
      this.MergeColumns(wordTable, element, hasTitle);
      // At body level, an empty paragraph with spacing before it (12 when the element gives none)
      // separates the table from the content above it. Inside a cell, no spacer is added.
      if (wordDocSettings.Paragraph == null)
        wordDocSettings.DocX.InsertParagraph(string.Empty).LineSpacingBefore = !element.LineSpacingBefore.HasValue ? 12f : (float) element.LineSpacingBefore.Value;
      wordTable.SetAutofit();
      wordDocSettings.DocX.InsertTable(wordTable);
    }

    /// <summary>
    /// The total is the data rows plus one label row, plus one for a title, plus one for the "no
    /// data" row. For example, 3 data rows with a title give 5 rows, and 0 rows without a title
    /// give 2.
    /// </summary>
    private int GetTotalRows(Table element)
    {
      int num = element.DataTable.Rows.Count + 1;
      if (!TextExtension.IsNullOrEmpty(element.Title))
        ++num;
      if (element.DataTable.Rows.Count == 0)
        ++num;
      return num;
    }

    private bool AddTitle(Novacode.Table novaTable, Table table)
    {
      if (TextExtension.IsNullOrEmpty(table.Title))
        return false;
      // The title row is merged across all columns; a one-column table needs no merge.
      if (table.DataTable.Columns.Count > 1)
        novaTable.Rows[0].MergeCells(0, table.DataTable.Columns.Count - 1);
      // Merging leaves the merged cells' paragraphs in the first cell, so paragraphs after the
      // first are removed until RemoveParagraphAt reports that none are left.
      while (novaTable.Rows[0].Cells[0].RemoveParagraphAt(1))
        ;
      novaTable.Rows[0].Cells[0].Paragraphs[0].Append(new Text(table.Title.UnTranslated, this.GetHeaderStyle(table)).GetTranslated());
      return true;
    }

    private void WriteColumnLables(
      Table table,
      Novacode.Table tbl,
      WordDocSettings wordDocSettings,
      bool hasTitle)
    {
      int columnIndex = 0;
      int rowIndex = hasTitle ? 1 : 0;
      foreach (DataColumn column in table.DataTable.Columns)
      {
        WordDocSettings cellSettings = new WordDocSettings(wordDocSettings);
        Paragraph paragraph = tbl.Rows[rowIndex].Cells[columnIndex].Paragraphs[0];
        cellSettings.Paragraph = paragraph;
        new Text(column.Caption, this.GetHeaderStyle(table)).AddToDocx(cellSettings);
        ++columnIndex;
      }
    }

    private void WriteRows(
      Table table,
      Novacode.Table tbl,
      WordDocSettings wordDocSettings,
      bool hasTitle)
    {
      // Data starts below the label row, and below the title row too when there is one.
      int rowIndex = hasTitle ? 2 : 1;
      foreach (DataRow dataRow in table.DataTable.Rows)
      {
        Novacode.Row wordRow = tbl.Rows[rowIndex];
        for (int column = 0; column < dataRow.ItemArray.Length; ++column)
        {
          // A cell value that is itself an Element renders itself, which allows nested content.
          // Any other value is rendered as text in the row style, and null becomes empty text.
          Element element = dataRow[column] as Element;
          if (element == null)
            element = new Text((dataRow[column] ?? "").ToString(), this.GetRowStyle(table));
          WordDocSettings cellSettings = new WordDocSettings(wordDocSettings);
          Paragraph paragraph = wordRow.Cells[column].Paragraphs[0];
          cellSettings.Paragraph = paragraph;
          cellSettings.InCell = true;
          element.AddToDocx(cellSettings);
          wordRow.Cells[column].VerticalAlignment = VerticalAlignment.Top;
        }
        ++rowIndex;
      }
    }

    private void WriteNoRows(
      Table table,
      Novacode.Table tbl,
      WordDocSettings wordDocSettings,
      bool hasTitle)
    {
      // Fills the first data row position, which GetTotalRows reserved for this case: it is merged
      // across all columns and shows the translated "no data" text, centered and in italic.
      int rowIndex = hasTitle ? 2 : 1;
      Novacode.Row row = tbl.Rows[rowIndex];
      if (row.Cells.Count > 1)
        row.MergeCells(0, row.Cells.Count - 1);
      Novacode.Paragraph paragraph = row.Cells[0].Paragraphs[0];
      paragraph.Alignment = Alignment.center;
      Text noDataText = new Text("NoDataFound_LT", this.GetRowStyle(table));
      WordDocSettings cellSettings = new WordDocSettings(wordDocSettings);
      cellSettings.Paragraph = paragraph;
      noDataText.AddToDocx(cellSettings);
      paragraph.Italic();
      // Drops the extra paragraphs that the merge left, keeping only the message.
      while (row.Cells[0].Paragraphs.Count > 1)
        row.Cells[0].Paragraphs[1].Remove(false);
    }

    private void FormatTable(Novacode.Table tbl, bool hasTitle)
    {
      // Every row is kept from splitting across pages. Only the label row and the title row are
      // formatted here, and they always take the alternate style: centered text on a fill color.
      int headerRows = hasTitle ? 2 : 1;
      int rowIndex = 0;
      foreach (Novacode.Row row in tbl.Rows)
      {
        row.BreakAcrossPages = false;
        int column = 0;
        foreach (Novacode.Cell cell in row.Cells)
        {
          if (rowIndex < headerRows)
            this.FormatHeaderCell(cell, column, true);
          ++column;
        }
        ++rowIndex;
      }
    }

    private void FormatHeaderCell(Novacode.Cell cell, int column, bool is_alternate_style)
    {
      cell.Paragraphs[0].Alignment = Alignment.center;
      if (is_alternate_style)
      {
        cell.FillColor = Color.FromArgb(214, 227, 188);
      }
      else
      {
        cell.Paragraphs[0].Bold();
        Border noneStyle = new Border { Tcbs = BorderStyle.Tcbs_nil };
        cell.SetBorder(TableCellBorderType.Right, noneStyle);
        if (column != 0)
          return;
        cell.SetBorder(TableCellBorderType.Left, noneStyle);
      }
    }

    private void FormatDataCell(
      Novacode.Cell cell,
      int column,
      bool is_alternate_style,
      bool is_last_row)
    {
      try
      {
        cell.Paragraphs[0].FontSize(10.0);
      }
      catch
      {
      }
      if (is_alternate_style)
        return;
      Border noneStyle = new Border { Tcbs = BorderStyle.Tcbs_nil };
      cell.SetBorder(TableCellBorderType.Right, noneStyle);
      cell.SetBorder(TableCellBorderType.Top, noneStyle);
      if (!is_last_row)
      {
        cell.SetBorder(TableCellBorderType.Bottom, noneStyle);
      }
      if (column == 0)
      {
        cell.SetBorder(TableCellBorderType.Left, noneStyle);
      }
      else
      {
        cell.SetBorder(TableCellBorderType.Left, new Border()
        {
          Size = BorderSize.one
        });
      }
    }

    /// <summary>
    /// The header text defaults to size 11 when the table has no header style of its own.
    /// </summary>
    private TextStyle GetHeaderStyle(Table table)
    {
      return table.HeaderStyle != null ? table.HeaderStyle : new TextStyle()
      {
        FontSize = new float?(11f)
      };
    }

    /// <summary>
    /// The row text defaults to size 10 when the table has no text style of its own.
    /// </summary>
    private TextStyle GetRowStyle(Table table)
    {
      return table.TextStyle != null ? table.TextStyle : new TextStyle()
      {
        FontSize = new float?(10f)
      };
    }

    private void MergeRows(Novacode.Table tbl, Table element, bool hasTitle)
    {
      if (element.MergedRows == null)
        return;
      int rowOffset = hasTitle ? 2 : 1;
      foreach (Table.MergeRow mergedRow in element.MergedRows)
      {
        // Row numbers are data-relative. For example, Start 0 and End 2 with a title merge table
        // rows 2 to 4 in that column, and the alignments are set on the top cell of the merge.
        tbl.MergeCellsInColumn(mergedRow.Column, mergedRow.Start + rowOffset, mergedRow.End + rowOffset);
        VerticalAlignment verticalAlignment;
        if (mergedRow.HasVerticalAlignment(out verticalAlignment))
          tbl.Rows[mergedRow.Start + rowOffset].Cells[mergedRow.Column].VerticalAlignment = verticalAlignment;
        Alignment horizontalAlignment;
        if (mergedRow.HasHorizontalAlignment(out horizontalAlignment))
          tbl.Rows[mergedRow.Start + rowOffset].Cells[mergedRow.Column].Paragraphs[0].Alignment = horizontalAlignment;
      }
    }

    private void MergeColumns(Novacode.Table tbl, Table element, bool hasTitle)
    {
      if (element.MergedColumns == null)
        return;
      int rowOffset = hasTitle ? 2 : 1;
      foreach (Table.MergeColumn mergedColumn in element.MergedColumns)
      {
        // Merges cells Start to End of the offset row; the resulting cell keeps index Start, which
        // is where the alignment is applied.
        tbl.Rows[mergedColumn.Row + rowOffset].MergeCells(mergedColumn.Start, mergedColumn.End);
        for (int index = 1; index < mergedColumn.End; ++index)
          tbl.Rows[mergedColumn.Row + rowOffset].Cells[mergedColumn.Start].RemoveParagraphAt(index);
        Alignment alignment;
        if (mergedColumn.HasHorizontalAlignment(out alignment))
          tbl.Rows[mergedColumn.Row + rowOffset].Cells[mergedColumn.Start].Paragraphs[0].Alignment = alignment;
      }
    }
  }
}
