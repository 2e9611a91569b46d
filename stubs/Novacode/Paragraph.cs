// Stand-in for the DocX library (namespace Novacode): paragraphs, their text and formatting,
// hyperlinks and lists, written from Alvovio's callers over DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    /// <summary>
    /// Builds and edits Word paragraph XML through DocumentFormat.OpenXml, creating paragraph
    /// properties on first use and converting points and centimetres to and from the file's
    /// twentieths of a point.
    /// </summary>
    public enum Alignment { left, center, right, both }

    /// <summary>
    /// Only two underline styles exist in this stub; the DocX library's UnderlineStyle has many
    /// more, such as doubleLine, dotted and thick.
    /// </summary>
    public enum UnderlineStyle { none, singleLine }

    public enum HeadingType { Heading1, Heading2, Heading3, Heading4, Heading5, Heading6, Heading7, Heading8, Heading9 }

    public enum ListItemType { Bulleted, Numbered }

    /// <summary>Run formatting given with inserted text; Size in points.</summary>
    public class Formatting
    {
        /// <summary>
        /// Only size, bold and italic are carried here; the DocX library's Formatting also has
        /// other run settings, such as font colour and underline.
        /// </summary>
        public double? Size { get; set; }
        public bool? Bold { get; set; }
        public bool? Italic { get; set; }
    }

    /// <summary>A list not yet in the document: its item paragraphs share one numbering.</summary>
    public class List
    {
        internal readonly int NumId;
        internal readonly ListItemType ListType;

        internal List(int numId, ListItemType listType)
        {
            NumId = numId;
            ListType = listType;
            Items = new List<Paragraph>();
        }

        public List<Paragraph> Items { get; private set; }
    }

    public class Hyperlink
    {
        internal readonly DocX Doc;
        internal readonly W.Hyperlink Xml;

        internal Hyperlink(DocX doc, string relId, string text)
        {
            Doc = doc;
            Xml = new W.Hyperlink(NewRun(text)) { Id = relId, History = true };
        }

        private static W.Run NewRun(string text)
        {
            return new W.Run(new W.RunProperties(new W.RunStyle { Val = "Hyperlink" }),
                new W.Text(text ?? "") { Space = SpaceProcessingModeValues.Preserve });
        }

        /// <summary>Points the link at a bookmark of this document instead of its address, showing text.</summary>
        public void SetBookmark(string bookmark, string text)
        {
            var relId = Xml.Id == null ? null : Xml.Id.Value;
            Xml.Id = null;
            Xml.Anchor = bookmark;
            Xml.RemoveAllChildren<W.Run>();
            Xml.AppendChild(NewRun(text));
            if (relId != null)
            {
                var rel = Doc.Main.HyperlinkRelationships.FirstOrDefault(r => r.Id == relId);
                if (rel != null)
                    Doc.Main.DeleteReferenceRelationship(rel);
            }
        }
    }

    /// <summary>
    /// A paragraph. The formatting methods (Bold, Color, FontSize ...) apply to the text last
    /// appended through this object, or to the whole paragraph when nothing was appended through it.
    /// </summary>
    public class Paragraph
    {
        private const float TwipsPerCm = 566.929f;
        internal readonly DocX Doc;
        internal readonly OpenXmlPart Part;
        internal readonly W.Paragraph Xml;
        private List<W.Run> _Last = new List<W.Run>();

        internal Paragraph(DocX doc, OpenXmlPart part, W.Paragraph xml)
        {
            Doc = doc; Part = part; Xml = xml;
        }

        private W.ParagraphProperties Props
        {
            get { return Xml.ParagraphProperties ?? (Xml.ParagraphProperties = new W.ParagraphProperties()); }
        }

        #region Text

        public Paragraph Append(string text)
        {
            _Last = new List<W.Run>();
            var lines = (text ?? "").Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            var run = new W.Run();
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                    run.AppendChild(new W.Break());
                if (lines[i].Length > 0)
                    run.AppendChild(new W.Text(lines[i]) { Space = SpaceProcessingModeValues.Preserve });
            }
            Xml.AppendChild(run);
            _Last.Add(run);
            return this;
        }

        /// <summary>
        /// The trackChanges argument is ignored in this stub, so text is always appended as plain
        /// runs, whereas DocX with trackChanges true records the insertion as a tracked change.
        /// </summary>
        public void InsertText(string value, bool trackChanges = false, Formatting formatting = null)
        {
            Append(value);
            if (formatting == null)
                return;
            if (formatting.Size.HasValue)
                FontSize(formatting.Size.Value);
            if (formatting.Bold == true)
                Bold();
            if (formatting.Italic == true)
                Italic();
        }

        public Paragraph AppendHyperlink(Hyperlink h)
        {
            Xml.AppendChild(h.Xml);
            _Last = h.Xml.Elements<W.Run>().ToList();
            return this;
        }

        public Paragraph AppendBookmark(string bookmarkName)
        {
            var id = Doc.NewDrawingId().ToString();
            Xml.AppendChild(new W.BookmarkStart { Id = id, Name = bookmarkName });
            Xml.AppendChild(new W.BookmarkEnd { Id = id });
            return this;
        }

        public Paragraph AppendPageNumber(PageNumberFormat format)
        {
            var instr = format == PageNumberFormat.roman ? " PAGE \\* ROMAN " : " PAGE ";
            var field = new W.SimpleField(new W.Run(new W.Text("1"))) { Instruction = instr };
            Xml.AppendChild(field);
            _Last = field.Elements<W.Run>().ToList();
            return this;
        }

        public Paragraph AppendPicture(Picture picture)
        {
            var run = new W.Run(PictureXml.Drawing(picture, this));
            Xml.AppendChild(run);
            _Last = new List<W.Run> { run };
            return this;
        }

        #endregion Text

        #region Run formatting

        private Paragraph Format(Action<W.RunProperties> set)
        {
            var runs = _Last.Count > 0 ? _Last : Xml.Descendants<W.Run>().ToList();
            foreach (var run in runs)
                set(run.RunProperties ?? (run.RunProperties = new W.RunProperties()));
            return this;
        }

        public Paragraph Bold() { return Format(r => { r.Bold = new W.Bold(); }); }

        public Paragraph Italic() { return Format(r => { r.Italic = new W.Italic(); }); }

        public Paragraph Color(Color c)
        {
            return Format(r => { r.Color = new W.Color { Val = string.Format("{0:X2}{1:X2}{2:X2}", c.R, c.G, c.B) }; });
        }

        public Paragraph FontSize(double fontSize)
        {
            var half = ((int)Math.Round(fontSize * 2)).ToString();
            return Format(r => { r.FontSize = new W.FontSize { Val = half }; r.FontSizeComplexScript = new W.FontSizeComplexScript { Val = half }; });
        }

        public Paragraph UnderlineStyle(UnderlineStyle style)
        {
            var val = style == Novacode.UnderlineStyle.none ? W.UnderlineValues.None : W.UnderlineValues.Single;
            return Format(r => { r.Underline = new W.Underline { Val = val }; });
        }

        #endregion Run formatting

        #region Paragraph formatting

        public Alignment Alignment
        {
            get
            {
                var j = Props.Justification;
                if (j == null || j.Val == null) return Alignment.left;
                var v = j.Val.Value;
                return v == W.JustificationValues.Center ? Alignment.center
                     : v == W.JustificationValues.Right ? Alignment.right
                     : v == W.JustificationValues.Both ? Alignment.both : Alignment.left;
            }
            set
            {
                Props.Justification = new W.Justification
                {
                    Val = value == Alignment.center ? W.JustificationValues.Center
                        : value == Alignment.right ? W.JustificationValues.Right
                        : value == Alignment.both ? W.JustificationValues.Both : W.JustificationValues.Left
                };
            }
        }

        /// <summary>Space before the paragraph, in points.</summary>
        public float LineSpacingBefore
        {
            get
            {
                var s = Props.SpacingBetweenLines;
                return s == null || s.Before == null ? 0f : float.Parse(s.Before.Value) / 20f;
            }
            set
            {
                var s = Props.SpacingBetweenLines ?? (Props.SpacingBetweenLines = new W.SpacingBetweenLines());
                s.Before = ((int)Math.Round(value * 20)).ToString();
            }
        }

        private W.Indentation Indent
        {
            get { return Props.Indentation ?? (Props.Indentation = new W.Indentation()); }
        }

        private static string Twips(float cm) { return ((int)Math.Round(cm * TwipsPerCm)).ToString(); }

        private static float Cm(StringValue twips) { return twips == null ? 0f : float.Parse(twips.Value) / TwipsPerCm; }

        /// <summary>Indentations in centimetres.</summary>
        public float IndentationBefore { get { return Cm(Indent.Left); } set { Indent.Left = Twips(value); } }
        public float IndentationAfter { get { return Cm(Indent.Right); } set { Indent.Right = Twips(value); } }
        public float IndentationFirstLine { get { return Cm(Indent.FirstLine); } set { Indent.FirstLine = Twips(value); } }
        public float IndentationHanging { get { return Cm(Indent.Hanging); } set { Indent.Hanging = Twips(value); } }

        public Paragraph KeepWithNext(bool keepWithNext = true)
        {
            Props.KeepNext = keepWithNext ? new W.KeepNext() : null;
            return this;
        }

        public Paragraph KeepLinesTogether(bool keepTogether = true)
        {
            Props.KeepLines = keepTogether ? new W.KeepLines() : null;
            return this;
        }

        public Paragraph Heading(HeadingType headingType)
        {
            Props.ParagraphStyleId = new W.ParagraphStyleId { Val = "Heading" + ((int)headingType + 1) };
            return this;
        }

        #endregion Paragraph formatting

        #region Placing

        public void InsertPageBreakBeforeSelf()
        {
            Xml.InsertBeforeSelf(new W.Paragraph(new W.Run(new W.Break { Type = W.BreakValues.Page })));
        }

        public void InsertPageBreakAfterSelf()
        {
            Xml.InsertAfterSelf(new W.Paragraph(new W.Run(new W.Break { Type = W.BreakValues.Page })));
        }

        /// <summary>Inserts a copy of p just after this paragraph and returns the copy; p stays where it is.</summary>
        public Paragraph InsertParagraphAfterSelf(Paragraph p)
        {
            var copy = new Paragraph(Doc, Part, (W.Paragraph)p.Xml.CloneNode(true));
            Xml.InsertAfterSelf(copy.Xml);
            return copy;
        }

        public Table InsertTableBeforeSelf(int rowCount, int columnCount)
        {
            var table = Table.Create(Doc, Part, rowCount, columnCount);
            Xml.InsertBeforeSelf(table.Xml);
            return table;
        }

        /// <summary>
        /// The trackChanges argument is ignored in this stub, so the paragraph is always removed
        /// outright, whereas DocX with trackChanges true keeps it as a tracked deletion.
        /// </summary>
        public void Remove(bool trackChanges)
        {
            Xml.Remove();
        }

        #endregion Placing
    }
}
