using System.Collections.Generic;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// An element of a proactive-service document that the flow and Word documents lay out.
    /// </summary>
    public abstract class PsElement
    {
        /// <summary>
        /// Where an element's texts are translated from: not at all (None/Off), the program's
        /// language database (Local) or the report's (Sdb); for tables every cell (All) or the
        /// first cell of a row (FirstCell).
        /// </summary>
        public enum LocalizeType { None, All, FirstCell, Local, Sdb, Off }

        public enum DocType { Table, Text }

        public abstract DocType Type { get; }
    }

    /// <summary>
    /// A table filled from the report database: from Sql, or all rows of SqlTable when Sql is
    /// empty.
    /// </summary>
    public class PsSqlTable : PsElement
    {
        public override DocType Type { get { return DocType.Table; } }

        public string Sql { get; set; }
        public string SqlTable { get; set; }
        public string TableName { get; set; }
        public bool IsHeadersDisplayed { get; set; }
        public bool IsLtAddedToHeader { get; set; }
        public LocalizeType LocalizeHeadersFrom { get; set; }
    }

    /// <summary>
    /// One text of a text table.
    /// </summary>
    public class PsText : PsElement
    {
        public override DocType Type { get { return DocType.Text; } }

        public string Text { get; set; }

        public PsStyleText.TextStyleType Style { get; set; }
    }

    public class PsTextRow
    {
        public List<PsText> Columns { get; set; }

        public PsTextRow()
        {
            Columns = new List<PsText>();
        }
    }

    public class PsTextHeaders
    {
        public List<PsText> Items { get; set; }

        public PsTextHeaders()
        {
            Items = new List<PsText>();
        }
    }

    public class PsTextRows
    {
        public List<PsTextRow> Items { get; set; }

        public PsTextRows()
        {
            Items = new List<PsTextRow>();
        }
    }

    /// <summary>
    /// A table whose headers and cells are given as texts.
    /// </summary>
    public class PsTextTable : PsElement
    {
        public override DocType Type { get { return DocType.Table; } }

        public PsTextHeaders Headers { get; set; }
        public PsTextRows Rows { get; set; }
        public LocalizeType LocalizeFrom { get; set; }
    }
}
