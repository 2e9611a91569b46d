/*
 * Builds a bold header row for a flow-document table and appends it to the first row group, with
 * one cell per string in Headers. The base class first passes each header through LtString.Format
 * and falls back to the raw header. ElementHeaderLt uses each header as given. Every cell text
 * goes through RunLt, so it is localized as the cell is built. IsHeaderDisplayed is true whenever
 * Headers holds at least one string.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows;

namespace Alvovio.Diag.Framework
{
    public class ElementHeader
    {
        public bool IsHeaderDisplayed
        {
            get
            {
                if (Headers.Count != 0)
                    return true;
                return false;
            }
        }
        public List<string> Headers { get; set; }

        public ElementHeader()
        {
            Headers = new List<string>();
        }

        public virtual void AddHeader(TableRowGroupCollection tableRowGroupCollection)
        {
            TableRow headerRow = new TableRow();
            headerRow.FontWeight = FontWeights.Bold;
            foreach (string header in Headers)
            {
                // An empty or null result from formatting falls back to the raw header text as the
                // RunLt key.
                string messageId = LtString.Format(header, new object[] { "" });
                if (!string.IsNullOrEmpty(messageId))
                    headerRow.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new RunLt(messageId))));
                else
                    headerRow.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new RunLt(header))));
                }

            // This needs at least one row group. The row is appended after any rows the first
            // group already holds, so call this before adding data rows if the header should sit
            // on top.
            tableRowGroupCollection[0].Rows.Add(headerRow);
        }
    }

    public class ElementHeaderLt : ElementHeader
    {
        public ElementHeaderLt()
        {
            Headers = new List<string>();
        }

        public override void AddHeader(TableRowGroupCollection tableRowGroupCollection)
        {
            TableRow headerRow = new TableRow();
            headerRow.FontWeight = FontWeights.Bold;
            foreach (string header in Headers)
            {
                // Each header string goes straight to RunLt as its localization key, with no
                // LtString formatting step.
                headerRow.Cells.Add(new TableCell(new System.Windows.Documents.Paragraph(new RunLt(header))));
            }

            tableRowGroupCollection[0].Rows.Add(headerRow);
        }
    }
}
