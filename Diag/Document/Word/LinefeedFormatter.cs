/*
 * Appends a Linefeed element's text to the current paragraph, and skips it when that text is
 * empty.
 */
using System;

namespace Alvovio.Diag.Document.Word
{
    internal class LinefeedFormatter : Formatter<Linefeed>
    {
        protected override void OnAdd(Linefeed element, WordDocSettings wordDocSettings)
        {
            var text = element.ToString();
            if (text.IsNullOrEmpty()) { return; }
            wordDocSettings.Paragraph.Append(text);
        }
    }
}
