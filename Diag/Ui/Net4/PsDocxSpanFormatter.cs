using System;
using System.Linq;
using Novacode;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.PsDoc;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net4
{
    /// <summary>
    /// Writes text, URL and section-link spans, then applies their merged font style.
    /// </summary>
    class PsDocxSpanFormatter : PsDocxFormatter<SpanBase>
    {
        protected override void DoFormat(DocX doc, SpanBase span, Display context, FontStyle parent_style)
        {
            //insert a new paragraph into the document
            Novacode.Paragraph p = doc.InsertParagraph();

            DoFormat(doc, p, span, context, parent_style);
        }

        protected override void DoFormat(DocX doc, Novacode.Paragraph paragraph, SpanBase span, Display context, FontStyle parent_style)
        {
            try
            {
                Alvovio.Diag.Framework.PsDoc.Url url = span as Alvovio.Diag.Framework.PsDoc.Url;
                SectionLink sl = span as SectionLink;

                Novacode.Paragraph p;

                if (url != null)
                {
                    //if this is a URL, then create an appropriate Hyperlink.
                    Novacode.Hyperlink h = doc.AddHyperlink(span.Text, new System.Uri(url.Uri));

                    //associate this hyperlink to the paragraph
                    p = paragraph.AppendHyperlink(h);
                }
                else if (sl != null)
                {
                    // The address here is only a placeholder; SetBookmark then points the link at
                    // the section's bookmark.
                    Novacode.Hyperlink h = doc.AddHyperlink(span.TranslatedText, new System.Uri("http://www.vendor.example"));

                    //associate this hyperlink to the paragraph
                    p = paragraph.AppendHyperlink(h);

                    //map the bookmark reference to the bookmark and section
                    h.SetBookmark(sl.SectionBookmark, sl.SectionNumberAndTitle);
                }
                else
                {
                    //finally, if this is not a URL nor a section reference, it is simple text
                    p = paragraph.Append(SpanBase.TranslateSpan(span));
                }

                //apply a merged style to the new Paragraph.
                FontStyle newStyle = FontStyle.Merge(parent_style, span.Style);

                // Nullable flags: only an explicit true applies formatting, so null and false both
                // leave the text plain.
                if (newStyle.Bold == true)
                    p.Bold();

                if (newStyle.Italic == true)
                    p.Italic();

                if (newStyle.Underline == true)
                    p.UnderlineStyle(UnderlineStyle.singleLine);

                if (newStyle.Size.HasValue)
                    p.FontSize(newStyle.Size.Value);
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.MessageBoxStackTrace, "PsDocxSpanFormatter.DoFormat");
            }
        }
    }
}
