/*
 * Writes a Finding as a linked table-of-contents section. OnSetBookmark gives each finding that is
 * not OK a bookmark named from the current TOC ordinal, then advances that ordinal. OnAdd uses the
 * bookmark id for the section, adds labelled paragraphs for text, impact, recommendation and
 * notes, plus the tests, and renders everything through AddToDocx. Ignored findings receive a
 * bookmark but produce no output.
 */
using System;
using System.Linq;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Document.Word
{
    internal class FindingFormatter : Formatter<Finding>
    {
        protected override void OnSetBookmark(Finding element, WordDocSettings wordDocSettings)
        {
            if (element.Status == Status.OK) { return; }
            // Example: with TocOrdinal 7 the bookmark is Finding7, and the next finding gets 8.
            element.Bookmark = new Bookmark(string.Format("Finding{0}", wordDocSettings.TocOrdinal), wordDocSettings.TocOrdinal);
            wordDocSettings.IncrementTocOrdinal();
        }

        protected override void OnAdd(Finding element, WordDocSettings wordDocSettings)
        {
            // The code below reads element.Bookmark, so the bookmark pass must run before this one
            // for any finding that reaches this point.
            if (element.Status == Status.OK || element.Status == Status.Ignored) { return; }
            // The finding's style stays pushed while the section renders its children, and is
            // popped after.
            if (element.Style != null) { wordDocSettings.Styles.Push(element.Style); }
            var finding = new TableOfContent{Title = element.Title, Id = element.Bookmark.Id, IsLinkedTo = true};
            Add(finding, LtString.Format("{1}: ", "Finding_LT"), element.Text);
            Add(finding, LtString.Format("{1}: ", "PotentialImpacts_LT"), element.Impact);
            Add(finding, LtString.Format("{1}: ", "Recommendation_LT"), element.Recommendation);
            Add(finding, LtString.Format("{1}: ", "Note_LT"), element.Notes);
            if (element.Tests != null) { finding.Items.Add(new Paragraph(element.Tests)); }
            finding.AddToDocx(wordDocSettings);
            if (element.Style != null) { wordDocSettings.Styles.Pop(); }
        }

        /// <summary>
        /// Empty parts are skipped. Otherwise the paragraph gets a Paragraph style with
        /// KeepWithNext true, and an existing KeepWithNext setter is left untouched. A bold label
        /// is then prepended and the paragraph is added to the section.
        /// </summary>
        private void Add(TableOfContent toc, string item, Paragraph itemTxt)
        {
            if (itemTxt == null || itemTxt.Items == null || itemTxt.Items.Count == 0) { return; }
            
            if (itemTxt.Style == null)
            {
                itemTxt.Style = CreateStyle();
            }
            else
            {
                var style = itemTxt.Style.Styles.FirstOrDefault(p => p.Type == typeof(Paragraph));
                if (style== null)
                {
                    itemTxt.Style.Items.Add(CreateStyle());
                }
                else
                {
                    var x = style.Setters.FirstOrDefault(p => p.Property == "KeepWithNext");
                    if (x == null)
                    {
                        AddStyleSetter(style);
                    }
                }
            }
            var t = itemTxt.Items[0] as Text;
            // The label is inserted only if the first item is not already that label, so adding
            // the same paragraph again does not repeat it.
            if (t == null || t.UnTranslated != item)
            {
                var line = new Text(item, new Style(typeof(Text), new StyleSetter("FontStyle", System.Drawing.FontStyle.Bold)));
                itemTxt.InsertFirst(line);
            }
            toc.Items.Add(itemTxt);
        }

        private Style CreateStyle()
        {
            var x = new Style(typeof (Paragraph));
            AddStyleSetter(x);
            return x;
        }

        private void AddStyleSetter(Style style)
        {
            style.Setters.Add(new StyleSetter("KeepWithNext", true));
        }
    }
}
