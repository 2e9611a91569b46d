/*
 * Inserts a new Word paragraph with a LineSpacingBefore of 12, keeping its lines together and with
 * the next paragraph when KeepWithNext is set, then formats each span into it with the paragraph's
 * style merged over the parent's.
 */
using Novacode;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.PsDoc;

namespace Alvovio.Diag.Ui.Net4
{
    class PsDocxParagraphFormatter : PsDocxFormatter<Alvovio.Diag.Framework.PsDoc.Paragraph>
    {
        protected override void DoFormat(DocX doc, Alvovio.Diag.Framework.PsDoc.Paragraph paragraph, Display context, FontStyle parent_style)
        {
            Novacode.Paragraph nvParagraph = doc.InsertParagraph();
            nvParagraph.LineSpacingBefore = 12;

            if (paragraph.KeepWithNext)
            {
                nvParagraph.KeepLinesTogether(true);
                nvParagraph.KeepWithNext(true);
            }

            foreach (SpanBase span in paragraph.Spans)
            {
                PsDocxFormatter.Format(doc, nvParagraph, span, context, FontStyle.Merge( parent_style, paragraph.Style));
            }
        }
    }
}
