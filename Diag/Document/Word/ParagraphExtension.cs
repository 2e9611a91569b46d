using System;
using System.Drawing;

namespace Alvovio.Diag.Document.Word
{
    /// <summary>
    /// Appends a document Text to a Word paragraph with the text's own font style, size and colour.
    /// A Link becomes a link to the bookmark it names.
    /// </summary>
    internal static class ParagraphExtension
    {
        internal static Novacode.Paragraph Append(this Novacode.Paragraph paragraph, Text text, WordDocSettings wordDocSettings)
        {
            var link = text as Link;
            if (link != null)
            {
                var hyperlink = wordDocSettings.DocX.AddHyperlink(text.GetTranslated(), new Uri("#" + link.LinkToId, UriKind.Relative));
                paragraph.AppendHyperlink(hyperlink);
                hyperlink.SetBookmark(link.LinkToId, text.GetTranslated());
            }
            else
            {
                paragraph.Append(text.GetTranslated());
            }
            if (text.FontStyle != null)
            {
                var style = text.FontStyle.Value;
                if ((style & FontStyle.Bold) == FontStyle.Bold)
                    paragraph.Bold();
                if ((style & FontStyle.Italic) == FontStyle.Italic)
                    paragraph.Italic();
                if ((style & FontStyle.Underline) == FontStyle.Underline)
                    paragraph.UnderlineStyle(Novacode.UnderlineStyle.singleLine);
            }
            // A size of zero or less keeps the paragraph's size.
            if (text.FontSize != null && text.FontSize.Value > 0)
                paragraph.FontSize(text.FontSize.Value);
            if (text.TextColor != null)
                paragraph.Color(text.TextColor.Value);
            return paragraph;
        }
    }
}
