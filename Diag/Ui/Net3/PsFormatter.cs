/*
 * Turns PsDoc elements into WPF flow-document content. The two static Format entry points drop
 * elements whose Display is not flow-doc. They then take a formatter from a static table by
 * walking up the element's base types, so an element type without its own entry uses the formatter
 * of its nearest registered ancestor. Each formatter either appends blocks to a FlowDocument or
 * adds inlines to an existing WPF Paragraph, and the generic layer casts the element to the type
 * it was registered for. Span text becomes Run, RunLt and LineBreak inlines, which are then styled
 * with fonts merged from the parent and the span.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using Alvovio.Diag.Framework.PsDoc;
using Alvovio.Diag.Framework;
using Paragraph = Alvovio.Diag.Framework.PsDoc.Paragraph;
using Table = Alvovio.Diag.Framework.PsDoc.Table;

namespace Alvovio.Diag.Ui.Net3
{
    // base class for PSFormatter

    abstract class PsFormatter
    {
        // a dictionary of which class T handles the class type, see Format method
        private static readonly Dictionary<Type, PsFormatter> _TypeMappings = new Dictionary<Type, PsFormatter>();

        /// <summary>
        /// Fills the shared lookup table once, before any Format call. Each key is matched against
        /// an element's exact type first and then against each of its base types in turn.
        /// </summary>
        static PsFormatter()
        {
            _TypeMappings[typeof(SpanBase)] = new PsSpanFormatter();
            // Url derives from SpanBase, but the upward walk reaches this entry first, so URLs get
            // a link control instead of plain span runs.
            _TypeMappings[typeof(Url)] = new PsUrlFormatter();
            _TypeMappings[typeof(Paragraph)] = new PsParagraphFormatter();
            _TypeMappings[typeof(BulletList)] = new PsBulletListFormatter();
            _TypeMappings[typeof(Table)] = new PsTableFormatter();
        }

        public static void Format(FlowDocument doc, Element e, FontStyle parent_style)
        {
            // An element that is not shown in the flow document, or whose type has no registered
            // ancestor, adds nothing at all.
            if (e.Display.IsFlowDoc())
            {
                PsFormatter f = GetFormatter(e.GetType());
                if (f != null)
                {
                    f.DoFormat(doc, e, parent_style);
                }
            }
        }

        /// <summary>
        /// Same lookup, but the result goes into an existing paragraph. Formatters that do not
        /// override the paragraph overload, such as those for Paragraph and BulletList, ignore this
        /// call through the empty base method.
        /// </summary>
        public static void Format(System.Windows.Documents.Paragraph paragraph, Element e, FontStyle parent_style)
        {
            if (e.Display.IsFlowDoc())
            {
                PsFormatter f = GetFormatter(e.GetType());
                if (f != null)
                {
                    f.DoFormat(paragraph, e, parent_style);
                }
            }
        }

        /// <summary>
        /// For example, a Url instance matches Url on the first step. Another SpanBase subclass
        /// fails on its own type and then matches SpanBase. The walk stops at object and returns
        /// null.
        /// </summary>
        static PsFormatter GetFormatter(Type t)
        {
            // search down the type hierarchy to find a handler for this object
            for (; t != null && t != typeof(object); t = t.BaseType)
            {
                PsFormatter f;
                if (_TypeMappings.TryGetValue(t, out f))
                {
                    return f;
                }
            }
            return null;
        }

        protected abstract void DoFormat(FlowDocument doc, Element e, FontStyle parent_style);
        protected virtual void DoFormat(System.Windows.Documents.Paragraph paragraph, Element e, FontStyle parent_style)
        {
            // Only certain elements support adding inlines
        }

        /// <summary>
        /// Merges the span's own style over the inherited one before the runs are styled, so the
        /// span's settings are applied on top of the parent's.
        /// </summary>
        internal static IEnumerable<Inline> SpanToRuns(SpanBase span, FontStyle parent_style)
        {
            return FormatRuns(SpanToRunsUnformatted(span), FontStyle.Merge(parent_style, span.Style));
        }

        /// <summary>
        /// A null span or one with empty text yields no inlines. Text starting with "|" becomes a
        /// single localizable RunLt and is not split into lines.
        /// </summary>
        static IEnumerable<Inline> SpanToRunsUnformatted(SpanBase span)
        {
            if (span != null && !String.IsNullOrEmpty(span.Text))
            {
                if (span.Translate == Translate.SplitLines)
                {
                    foreach (Inline inline in SplitLinesToRuns(span.Text))
                    {
                        yield return inline;
                    }
                }
                else if (span.Text.StartsWith("|"))
                {
                    // the text parameter is a localization tag. save it as a Runlt, which indicates
                    // that its text contains localization tags and will be localized when it is
                    // displayed in the UI.
                    yield return new RunLt(span.Text) { LocalizeFrom = FlowDoc3.LocalizeType.All };
                }
                else
                {
                    foreach (Inline inline in SplitLinesToRunLts(span.Text))
                    {
                        yield return inline;
                    }
                }
            }
        }

        static IEnumerable<Inline> SplitLinesToRuns(string text)
        {
            foreach (string str in SplitLines(text))
            {
                yield return (str == null) ? new System.Windows.Documents.LineBreak() : new System.Windows.Documents.Run(str);
            }
        }

        static IEnumerable<Inline> SplitLinesToRunLts(string text)
        {
            foreach (string str in SplitLines(text))
            {
                yield return (str == null) ? new System.Windows.Documents.LineBreak() : new RunLt(str);
            }
        }

        static char[] newlines = new char[] { '\n' };
        static IEnumerable<string> SplitLines(string text)
        {
            // Normalizes "\r\n" and a lone '\r' to '\n' before splitting. "a\r\nb\rc" gives "a",
            // "b" and "c", which are yielded as "a", null, "b", null, "c". Empty parts are kept,
            // so "a\n" yields "a", null and "".
            string[] strings = text.Replace("\r\n", "\n").Replace('\r', '\n').Split(newlines, System.StringSplitOptions.None);
            bool first = true;
            foreach (string s in strings)
            {
                // A null, which callers turn into a LineBreak, is emitted only between lines. Text
                // with no newline therefore yields one string and no break.
                if (!first)
                {
                    yield return null;
                }
                first = false;
                yield return s;
            }
        }

        internal static IEnumerable<Inline> FormatRuns(IEnumerable<Inline> inlines, FontStyle style)
        {
            if (inlines != null)
            {
                foreach (Inline inline in inlines)
                {
                    // With a null style, the inlines pass through unchanged. Otherwise only Run
                    // instances are styled, and only the properties that are set, so unset
                    // properties keep whatever WPF would otherwise use.
                    if (style != null)
                    {
                        System.Windows.Documents.Run run = inline as System.Windows.Documents.Run;
                        if (run != null)
                        {
                            if (style.Bold != null)
                            {
                                run.FontWeight = style.Bold.Value ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
                            }
                            if (style.Italic != null)
                            {
                                run.FontStyle = style.Italic.Value ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
                            }
                            if (style.Size != null)
                            {
                                run.FontSize = style.Size.Value;
                            }
                            if (style.Underline != null)
                            {
                                // False clears the decorations with an empty collection rather
                                // than leaving any inherited underline in place.
                                run.TextDecorations = style.Underline.Value ? System.Windows.TextDecorations.Underline : new System.Windows.TextDecorationCollection();
                            }
                        }
                    }
                    // Every inline is yielded, styled or not, including LineBreaks. Styling
                    // happens lazily, as the caller enumerates.
                    yield return inline;
                }
            }
        }
    }

    abstract class PsFormatter<T> : PsFormatter
        where T : Element
    {
        protected abstract void DoFormat(FlowDocument doc, T e, FontStyle parent_style);
        protected virtual void DoFormat(System.Windows.Documents.Paragraph paragraph, T e, FontStyle parent_style)
        {
            // Only certain elements support adding inlines
        }

        // The element is handed on as the T this formatter was registered for.
        protected override void DoFormat(FlowDocument doc, Element e, FontStyle parent_style)
        {
            // The cast holds when the registered key type is T or derives from it, as with the
            // Paragraph, BulletList, SpanBase and Url entries. Otherwise it throws
            // InvalidCastException.
            DoFormat(doc, (T)e, parent_style);
        }

        protected override void DoFormat(System.Windows.Documents.Paragraph paragraph, Element e, FontStyle parent_style)
        {
            DoFormat(paragraph, (T)e, parent_style);
        }
    }


    class PsParagraphFormatter : PsFormatter<Paragraph>
    {
        /// <summary>
        /// Every span goes back through the static Format, so URL spans become links inside this
        /// same WPF paragraph and non-flow spans are skipped. The paragraph's style is merged over
        /// the parent's here, and each span's style is later merged on top of that.
        /// </summary>
        protected override void DoFormat(FlowDocument doc, Paragraph paragraph, FontStyle parent_style)
        {
            System.Windows.Documents.Paragraph p = new System.Windows.Documents.Paragraph();
            foreach (SpanBase span in paragraph.Spans)
            {
                Format(p, span, FontStyle.Merge(parent_style, paragraph.Style));
            }
            doc.Blocks.Add(p);
        }
    }

    /// <summary>
    /// A bullet list: its title as a paragraph, then a WPF List with one item per entry.
    /// </summary>
    class PsBulletListFormatter : PsFormatter<BulletList>
    {
        /// <summary>
        /// The title is formatted as a separate block ahead of the list, with its formatter chosen
        /// by its own type. Each item's spans are given parent_style as is.
        /// </summary>
        protected override void DoFormat(FlowDocument doc, BulletList bulletList, FontStyle parent_style)
        {
            if (bulletList.Title != null)
                Format(doc, bulletList.Title, parent_style);

            // Each entry becomes one WPF ListItem that wraps a single paragraph holding all of
            // that entry's spans.
            var list = new System.Windows.Documents.List() { MarkerStyle = System.Windows.TextMarkerStyle.Disc };
            foreach (Alvovio.Diag.Framework.PsDoc.ListItem item in bulletList.Items)
            {
                System.Windows.Documents.Paragraph p = new System.Windows.Documents.Paragraph();
                foreach (SpanBase span in item.Spans)
                {
                    Format(p, span, parent_style);
                }
                list.ListItems.Add(new System.Windows.Documents.ListItem(p));
            }
            doc.Blocks.Add(list);
        }
    }

    abstract class PsSpanFormatter<T> : PsFormatter<T>
        where T : SpanBase
    {
        /// <summary>
        /// A span placed directly in the document is wrapped in its own WPF paragraph, which the
        /// paragraph overload fills. The paragraph is still added when the span yields no inlines.
        /// </summary>
        protected override void DoFormat(FlowDocument doc, T span, FontStyle parent_style)
        {
            System.Windows.Documents.Paragraph paragraph = new System.Windows.Documents.Paragraph();

            this.DoFormat(paragraph, span, parent_style);

            doc.Blocks.Add(paragraph);
        }
    }

    class PsSpanFormatter : PsSpanFormatter<SpanBase>
    {
        /// <summary>
        /// Adds the inlines one by one as SpanToRuns lazily builds and styles them.
        /// </summary>
        protected override void DoFormat(System.Windows.Documents.Paragraph paragraph, SpanBase span, FontStyle parent_style)
        {
            foreach (Inline inline in SpanToRuns(span, parent_style))
            {
                paragraph.Inlines.Add(inline);
            }
        }
    }

    class PsUrlFormatter : PsSpanFormatter<Url>
    {
        protected override void DoFormat(System.Windows.Documents.Paragraph paragraph, Url span, FontStyle parent_style)
        {
            // The URL is embedded as a WebLink control inside an InlineUIContainer rather than as
            // text runs. It shows the span's text as its label.
            paragraph.Inlines.Add(new System.Windows.Documents.InlineUIContainer(
                new WebLink()
                {
                    Url = new Alvovio.Diag.Framework.Grid.Url(span.Text, span.Uri, "", false),
                    Text = span.Text,
                }));
        }
    }
}
