/*
 * Builds WPF flow-document blocks for the proactive-service element types and appends them to a
 * ProactiveServiceFlowDoc. PsInFlowDoc<T> holds the target document, the styles and the typed
 * element, and leaves the block building to OnAdd. TableInFlowDoc<T> adds helpers that put a boxed
 * header and a thin rule into a one-column table. Each OnAdd builds its block and hands it to
 * ProactiveServiceFlowDoc.Add, which applies any named style and appends the block.
 * PsTextInFlowDoc implements IFlowDocCreate on its own and does the same for plain text.
 */
using System;
using System.Windows.Documents;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    abstract partial class PsInFlowDoc<T> : IFlowDocCreate where T : PsElement
    {
        /// <summary>
        /// The typed element, target document and styles have private setters, so only code of
        /// PsInFlowDoc&lt;T&gt; assigns them; OnAdd reads all three.
        /// </summary>
        protected T PsElement { get; private set; }
        protected ProactiveServiceFlowDoc ProactiveServiceFlowDoc { get; private set; }
        protected PsStyles PsStyles { get; private set; }

        /// <summary>
        /// Builds the element's block and appends it through ProactiveServiceFlowDoc.Add.
        /// </summary>
        protected abstract void OnAdd();

        /// <summary>
        /// Maps the framework's localization setting onto the flow document's enum value of the
        /// same name; any value without a case falls back to None.
        /// </summary>
        protected FlowDoc3.LocalizeType Convert(PsElement.LocalizeType localizeType)
        {
            switch (localizeType)
            {
                case Alvovio.Diag.Framework.PsElement.LocalizeType.None:
                    return FlowDoc3.LocalizeType.None;
                case Alvovio.Diag.Framework.PsElement.LocalizeType.All:
                    return FlowDoc3.LocalizeType.All;
                case Alvovio.Diag.Framework.PsElement.LocalizeType.FirstCell:
                    return FlowDoc3.LocalizeType.FirstCell;
                default:
                    return FlowDoc3.LocalizeType.None;
            }
        }
    }

    abstract class TableInFlowDoc<T> : PsInFlowDoc<T> where T : PsElement
    {
        /// <summary>
        /// Each of the col columns is sized to its content. The single row group is created here so
        /// callers can add rows to RowGroups[0] straight away; col 0 gives a table with no columns.
        /// </summary>
        protected System.Windows.Documents.Table CreateTable(int col)
        {
            var table = new System.Windows.Documents.Table();
            for (int i = 0; i < col; i++)
            {
                table.Columns.Add(new TableColumn { Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Auto) });
            }
            table.RowGroups.Add(new TableRowGroup());
            return table;
        }

        /// <summary>
        /// A null background leaves the row without a background of its own.
        /// </summary>
        protected TableRow HeaderRow(string text, System.Windows.Media.Brush background = null)
        {
            var row = SubHeaderRow(text);
            row.Background = background;
            return row;
        }

        /// <summary>
        /// The tiny font size shrinks the row to almost no height, so only the cell border shows,
        /// drawn as a horizontal rule in borderBrush.
        /// </summary>
        protected TableRow Line(System.Windows.Media.Brush borderBrush, System.Windows.Thickness borderThickness)
        {
            return new TableRow
            {
                FontSize = 0.008,
                Cells =
                {
                    new TableCell
                    {
                        ColumnSpan = 2,
                        Padding = new System.Windows.Thickness(0),
                        BorderBrush = borderBrush,
                        BorderThickness = borderThickness
                    }
                }
            };
        }

        /// <summary>
        /// Builds one cell holding the header paragraph; no background is set here.
        /// </summary>
        TableRow SubHeaderRow(string text)
        {
            var row = new TableRow();
            var cell = new TableCell();
            cell.Blocks.Add(HeaderText(text));
            row.Cells.Add(cell);
            return row;
        }

        /// <summary>
        /// The run's text is localized (LocalizeFrom All). The header style is looked up by name in
        /// the document's resources. An empty style name leaves the paragraph unstyled, and a name
        /// that is not a Style in the resources sets Style to null.
        /// </summary>
        System.Windows.Documents.Paragraph HeaderText(string text)
        {
            var paragraphLt = new ParagraphLt
            {
                LocalizeFrom = FlowDoc3.LocalizeType.All
            };
            paragraphLt.Inlines.Add(new RunLt(text));

            var styleName = ProactiveServiceFlowDoc.PsStyles.Text.GetStyleString(PsStyleText.TextStyleType.Header);
            if (!String.IsNullOrEmpty(styleName))
            {
                paragraphLt.Style = ProactiveServiceFlowDoc.GetStyle(styleName);
            }
            return paragraphLt;
        }
    }

    sealed class PsSqlTableInFlowDoc : TableInFlowDoc<PsSqlTable>
    {
        protected override void OnAdd()
        {
            // With no SQL given, the whole table named by SqlTable is selected; for example,
            // SqlTable "Events" gives "select * from Events".
            var sql = String.IsNullOrEmpty(PsElement.Sql) ? String.Format("select * from {0}", PsElement.SqlTable) : PsElement.Sql;
            var tablesql = new TableSql
            {
                SqlStr = sql,
                DisplayHeaders = PsElement.IsHeadersDisplayed,
                IsLtAddedToHeader = PsElement.IsLtAddedToHeader,
                LocalizeHeadersFrom = Convert(PsElement.LocalizeHeadersFrom)
            };

            // The normal paragraph style is applied by name inside ProactiveServiceFlowDoc.Add.
            ProactiveServiceFlowDoc.Add(tablesql, PsStyles.Text.GetStyleString(PsStyleText.TextStyleType.NormalParagraph));
        }
    }

    sealed class PsTextHeaderInFlowDoc : TableInFlowDoc<PsTextHeader>
    {
        protected override void OnAdd()
        {
            var table = CreateTable(1);
            // CellSpacing 0 lets the rule row sit directly under the header cell.
            table.CellSpacing = 0;
            // Adds an orange header row followed by a half-unit gray rule; the subheader differs
            // only in having no background.
            table.RowGroups[0].Rows.Add(HeaderRow(PsElement.Text, System.Windows.Media.Brushes.Orange));
            table.RowGroups[0].Rows.Add(Line(System.Windows.Media.Brushes.Gray, new System.Windows.Thickness(.5)));

            ProactiveServiceFlowDoc.Add(table); // Don't set style since it uses a string not a resource ref.
        }
    }

    class PsTextInFlowDoc : IFlowDocCreate
    {
        public void Add(ProactiveServiceFlowDoc proactiveServiceFlowDoc, PsStyles psStyles, PsElement psElement)
        {
            var psText = psElement as PsText;
            // Elements that are not PsText add nothing.
            if (psText == null) return;

            var paragraphLt = new ParagraphLt
            {
                LocalizeFrom = FlowDoc3.LocalizeType.All
            };
            paragraphLt.Inlines.Add(new RunLt(psText.Text));

            // The paragraph takes the style the element names, turned into a resource name by the
            // text styles.
            proactiveServiceFlowDoc.Add(paragraphLt, psStyles.Text.GetStyleString(psText.Style));
        }
    }

    class PsTextSubheaderInFlowDoc : TableInFlowDoc<PsTextSubheader>
    {
        protected override void OnAdd()
        {
            var table = CreateTable(1);
            table.CellSpacing = 0; // no spacing so we get a nice box
            table.RowGroups[0].Rows.Add(HeaderRow(PsElement.Text));
            table.RowGroups[0].Rows.Add(Line(System.Windows.Media.Brushes.Gray, new System.Windows.Thickness(.5)));

            ProactiveServiceFlowDoc.Add(table); // Don't set style since it uses a string not a resource ref.
        }
    }

    class PsTextTableInFlowDoc : PsInFlowDoc<PsTextTable>
    {
        protected override void OnAdd()
        {
            // A TablePsTextTable is built from the element and added with the normal paragraph
            // style.
            ProactiveServiceFlowDoc.Add(new TablePsTextTable(PsElement), PsStyles.Text.GetStyleString(PsStyleText.TextStyleType.NormalParagraph));
        }
    }
}
