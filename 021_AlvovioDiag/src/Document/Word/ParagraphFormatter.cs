using Novacode;

namespace Alvovio.Diag.Document.Word
{
    internal class ParagraphFormatter : Formatter<Paragraph>
    {
        protected override void OnAdd(Paragraph element, WordDocSettings wordDocSettings)
        {
            var para = wordDocSettings.DocX.InsertParagraph();
            para.LineSpacingBefore = element.LineSpacingBefore;
            if (element.KeepWithNext)
            {
                para.KeepLinesTogether(true);
                para.KeepWithNext(true);
            }
            if (wordDocSettings.Paragraph != null)
            {
                // New paragraphs are chained after the current one, and the new paragraph becomes
                // the target for later inline text.
                wordDocSettings.Paragraph.InsertParagraphAfterSelf(para);
            }
            wordDocSettings.Paragraph = para;
        }
    }
}
