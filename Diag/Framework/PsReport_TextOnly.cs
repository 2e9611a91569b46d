/*
 * Builds a report whose content is only paragraphs. Elements yields them lazily in the order they
 * were added. Paragraphs exposes the same list, so callers can also add other TextElement items
 * directly.
 */
using System.Collections.Generic;
using Alvovio.Diag.Framework.PsDoc;

namespace Alvovio.Diag.Framework
{
    public sealed class PsReport_TextOnly : PsReport
    {
        public void AddParagraph(string s, Translate translate = Translate.Yes)
        {
            _Paragraphs.Add(new PsDoc.Paragraph(s, translate));
        }
        
        public List<TextElement> Paragraphs
        {
            get { return _Paragraphs; }
        }

        public override IEnumerable<Element> Elements
        {
            get
            {
                foreach (var paragraph in _Paragraphs)
                    yield return paragraph;
            }
        }

        private List<TextElement> _Paragraphs = new List<TextElement>();
    }
}
