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
            if (wordDocSettings.InCell && wordDocSettings.Paragraph != null)
            {
                // In a table cell new paragraphs are chained after the current one (the body one
                // is dropped); in the body they stay at its end, after any table or heading.
                var appended = para;
                para = wordDocSettings.Paragraph.InsertParagraphAfterSelf(para);
                appended.Remove(false);
            }
            wordDocSettings.Paragraph = para;
        }
    }
}
