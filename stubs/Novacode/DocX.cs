// Stand-in for the DocX library (namespace Novacode), written from Alvovio's callers: the document,
// its page layout, headers and footers, images, lists, tables of contents and charts. The file
// it saves is a real .docx written through DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Novacode
{
    public enum DocumentTypes { Document }

    public enum Orientation { Portrait, Landscape }

    public enum PageNumberFormat { normal, roman }

    public enum RectangleShapes { rect, roundRect }

    [Flags]
    public enum TableOfContentsSwitches { None = 0, H = 1, U = 2, Z = 4 }

    public class PageLayout
    {
        public Orientation Orientation { get; set; }
    }

    /// <summary>A header or footer: the paragraphs of its part.</summary>
    public class Container
    {
        internal readonly DocX Doc;
        internal readonly OpenXmlPart Part;
        internal readonly OpenXmlCompositeElement Root;

        internal Container(DocX doc, OpenXmlPart part, OpenXmlCompositeElement root)
        {
            Doc = doc; Part = part; Root = root;
        }

        public List<Paragraph> Paragraphs
        {
            // Only the paragraphs directly under the header or footer root are listed here, so
            // paragraphs inside a table there are left out; DocX's Paragraphs also gathers those
            // nested in tables.
            get { return Root.Elements<W.Paragraph>().Select(p => new Paragraph(Doc, Part, p)).ToList(); }
        }
    }

    /// <summary>
    /// This stub has no even member and keeps first internal, so callers reach only the odd
    /// (default) header; DocX's Headers exposes odd, even and first.
    /// </summary>
    public class Headers
    {
        public Container odd;
        internal Container first;
    }

    /// <summary>
    /// As with Headers, there is no even member and first is internal here, so callers reach only
    /// the odd footer; DocX's Footers exposes odd, even and first.
    /// </summary>
    public class Footers
    {
        public Container odd;
        internal Container first;
    }

    /// <summary>An image part of the document; pictures drawn from it share it.</summary>
    public class Image
    {
        internal readonly DocX Doc;
        internal readonly ImagePart Part;
        internal readonly int PixelWidth, PixelHeight;

        internal Image(DocX doc, ImagePart part, int width, int height)
        {
            Doc = doc; Part = part; PixelWidth = width; PixelHeight = height;
        }

        public Picture CreatePicture()
        {
            return new Picture(this) { Width = PixelWidth, Height = PixelHeight };
        }
    }

    /// <summary>A drawing of an image, sized in pixels (96 a inch).</summary>
    public class Picture
    {
        internal readonly Image Image;
        internal RectangleShapes Shape = RectangleShapes.rect;
        internal bool AtTopLeftOfPage;

        internal Picture(Image image) { Image = image; }

        public int Width { get; set; }
        public int Height { get; set; }

        public void SetPictureShape(RectangleShapes shape) { Shape = shape; }

        /// <summary>Anchors the picture behind the text at the page's top left corner.</summary>
        public void PositionTopLeftOfPage() { AtTopLeftOfPage = true; }
    }

    public class DocX
    {
        internal const long EmuPerPixel = 9525;
        internal const int TwipsPerPixel = 15;

        private readonly string _File;
        private readonly MemoryStream _Stream = new MemoryStream();
        internal readonly WordprocessingDocument Package;
        internal readonly MainDocumentPart Main;
        internal readonly W.Body Body;
        private readonly List<W.SectionProperties> _SectionBreaks = new List<W.SectionProperties>();
        private NumberingDefinitionsPart _Numbering;
        private int _LastNumbered;
        private int _NextId = 1;
        private bool _HasToc;

        private DocX(string file)
        {
            _File = file;
            Package = WordprocessingDocument.Create(_Stream, WordprocessingDocumentType.Document);
            Main = Package.AddMainDocumentPart();
            Body = new W.Body();
            Main.Document = new W.Document(Body);
            Main.AddNewPart<StyleDefinitionsPart>(NewRelId()).Styles = StyleSheet.Create();
            PageLayout = new PageLayout();
            PageWidth = 816f;
            PageHeight = 1056f;
        }

        /// <summary>A new document, written at once to file as an empty document; Save writes it in full.</summary>
        public static DocX Create(string file, DocumentTypes documentType = DocumentTypes.Document)
        {
            var doc = new DocX(file);
            doc.Package.Save();
            using (doc.Package.Clone(file)) { }
            return doc;
        }

        public PageLayout PageLayout { get; private set; }
        public float PageWidth { get; set; }
        public float PageHeight { get; set; }
        public bool DifferentFirstPage { get; set; }
        public Headers Headers { get; private set; }
        public Footers Footers { get; private set; }

        internal string NewRelId() { return "rId" + _NextId++; }
        internal uint NewDrawingId() { return (uint)_NextId++; }

        /// <summary>The paragraphs at the top level of the body.</summary>
        public List<Paragraph> Paragraphs
        {
            // Only direct children of the body are listed, so paragraphs inside tables are not
            // returned; DocX's Paragraphs also collects the paragraphs nested in tables. Each call
            // wraps the elements in new Paragraph objects.
            get { return Body.Elements<W.Paragraph>().Select(p => new Paragraph(this, Main, p)).ToList(); }
        }

        public List<Table> Tables
        {
            get { return Body.Elements<W.Table>().Select(t => new Table(this, Main, t)).ToList(); }
        }

        public Paragraph InsertParagraph(string text = "", bool trackChanges = false, Formatting formatting = null)
        {
            var p = new Paragraph(this, Main, new W.Paragraph());
            Body.AppendChild(p.Xml);
            if (!string.IsNullOrEmpty(text))
                p.InsertText(text, false, formatting);
            return p;
        }

        public Table AddTable(int rowCount, int columnCount)
        {
            return Table.Create(this, Main, rowCount, columnCount);
        }

        public Table InsertTable(Table table)
        {
            Body.AppendChild(table.Xml);
            return table;
        }

        public Image AddImage(Stream stream)
        {
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            bytes.Position = 0;
            PartTypeInfo type;
            int w, h;
            using (var img = System.Drawing.Image.FromStream(bytes))
            {
                w = img.Width; h = img.Height;
                var format = img.RawFormat;
                type = format.Equals(System.Drawing.Imaging.ImageFormat.Bmp) ? ImagePartType.Bmp
                     : format.Equals(System.Drawing.Imaging.ImageFormat.Jpeg) ? ImagePartType.Jpeg
                     : format.Equals(System.Drawing.Imaging.ImageFormat.Gif) ? ImagePartType.Gif
                     : ImagePartType.Png;
            }
            var part = Main.AddImagePart(type, NewRelId());
            bytes.Position = 0;
            part.FeedData(bytes);
            return new Image(this, part, w, h);
        }

        public Hyperlink AddHyperlink(string text, Uri uri)
        {
            var rel = Main.AddHyperlinkRelationship(uri, true, NewRelId());
            return new Hyperlink(this, rel.Id, text);
        }

        public void AddHeaders()
        {
            // Only a default and a first-page header part are created here, with no even-page
            // header; DocX's AddHeaders adds first, even and default headers.
            Headers = new Headers { odd = NewHeader(), first = NewHeader() };
        }

        public void AddFooters()
        {
            // As with AddHeaders, only default and first-page footer parts are created, with no
            // even-page footer; DocX's AddFooters adds first, even and default footers.
            Footers = new Footers { odd = NewFooter(), first = NewFooter() };
        }

        private Container NewHeader()
        {
            var part = Main.AddNewPart<HeaderPart>(NewRelId());
            part.Header = new W.Header(new W.Paragraph());
            return new Container(this, part, part.Header);
        }

        private Container NewFooter()
        {
            var part = Main.AddNewPart<FooterPart>(NewRelId());
            part.Footer = new W.Footer(new W.Paragraph());
            return new Container(this, part, part.Footer);
        }

        /// <summary>Ends the current section; the next content starts a new section on a new page.</summary>
        public void InsertSectionPageBreak(bool trackChanges = false)
        {
            var sect = new W.SectionProperties();
            _SectionBreaks.Add(sect);
            Body.AppendChild(new W.Paragraph(new W.ParagraphProperties(sect)));
        }

        /// <summary>
        /// Inserts a TOC field over the heading levels 1 to maxIncludeLevel; Word fills it in when
        /// it updates the fields on opening.
        /// </summary>
        public void InsertTableOfContents(string title, TableOfContentsSwitches switches, string headerStyle = null, int maxIncludeLevel = 3, int? rightTabPos = null)
        {
            var instr = " TOC \\o \"1-" + maxIncludeLevel + "\"";
            foreach (TableOfContentsSwitches s in Enum.GetValues(typeof(TableOfContentsSwitches)))
                if (s != TableOfContentsSwitches.None && switches.HasFlag(s))
                    instr += " \\" + s.ToString().ToLowerInvariant();
            Body.AppendChild(new W.Paragraph(
                new W.ParagraphProperties(new W.ParagraphStyleId { Val = headerStyle ?? "TOCHeading" }),
                new W.Run(new W.Text(title ?? ""))));
            Body.AppendChild(new W.Paragraph(
                new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.Begin, Dirty = true }),
                new W.Run(new W.FieldCode(instr + " ") { Space = SpaceProcessingModeValues.Preserve }),
                new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.Separate }),
                new W.Run(new W.Text("Right-click to update the table of contents.")),
                new W.Run(new W.FieldChar { FieldCharType = W.FieldCharValues.End })));
            _HasToc = true;
        }

        #region Lists

        public List AddList(string listText = null, int level = 0, ListItemType listType = ListItemType.Bulleted, int? startNumber = null, bool trackChanges = false, bool continueNumbering = false)
        {
            // Lists asked to continue carry on the numbering of the last such list.
            int numId;
            if (listType == ListItemType.Numbered && continueNumbering && _LastNumbered != 0)
                numId = _LastNumbered;
            else
                numId = NumberingSheet.NewNum(GetNumbering(), listType == ListItemType.Bulleted ? NumberingSheet.Bullets
                    : continueNumbering ? NumberingSheet.Continued : NumberingSheet.Numbers, startNumber);
            if (listType == ListItemType.Numbered && continueNumbering)
                _LastNumbered = numId;
            var list = new List(numId, listType);
            if (listText != null)
                AddListItem(list, listText, level, listType);
            return list;
        }

        public List AddListItem(List list, string listText, int level = 0, ListItemType listType = ListItemType.Numbered, int? startNumber = null, bool trackChanges = false, bool continueNumbering = false)
        {
            var p = new Paragraph(this, Main, new W.Paragraph(new W.ParagraphProperties(
                new W.ParagraphStyleId { Val = "ListParagraph" },
                new W.NumberingProperties(new W.NumberingLevelReference { Val = level }, new W.NumberingId { Val = list.NumId }))));
            if (!string.IsNullOrEmpty(listText))
                p.Append(listText);
            list.Items.Add(p);
            return list;
        }

        public List InsertList(List list)
        {
            foreach (var item in list.Items)
                if (item.Xml.Parent == null)
                    Body.AppendChild(item.Xml);
            return list;
        }

        private W.Numbering GetNumbering()
        {
            if (_Numbering == null)
            {
                _Numbering = Main.AddNewPart<NumberingDefinitionsPart>(NewRelId());
                _Numbering.Numbering = NumberingSheet.Create();
            }
            return _Numbering.Numbering;
        }

        #endregion Lists

        public void InsertChart(Chart chart)
        {
            var part = Main.AddNewPart<ChartPart>(NewRelId());
            using (var s = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(chart.ToXml())))
                part.FeedData(s);
            var id = NewDrawingId();
            var xml = "<w:drawing xmlns:w=\"" + Ns.W + "\" xmlns:wp=\"" + Ns.Wp + "\" xmlns:a=\"" + Ns.A + "\" xmlns:c=\"" + Ns.C + "\" xmlns:r=\"" + Ns.R + "\">"
                + "<wp:inline distT=\"0\" distB=\"0\" distL=\"0\" distR=\"0\"><wp:extent cx=\"5486400\" cy=\"3200400\"/>"
                + "<wp:effectExtent l=\"0\" t=\"0\" r=\"0\" b=\"0\"/><wp:docPr id=\"" + id + "\" name=\"Chart " + id + "\"/><wp:cNvGraphicFramePr/>"
                + "<a:graphic><a:graphicData uri=\"" + Ns.C + "\"><c:chart r:id=\"" + Main.GetIdOfPart(part) + "\"/></a:graphicData></a:graphic>"
                + "</wp:inline></w:drawing>";
            Body.AppendChild(new W.Paragraph(new W.Run(new W.Drawing(xml))));
        }

        /// <summary>Writes the document to the file given to Create; the document stays usable.</summary>
        public void Save()
        {
            var orient = PageLayout.Orientation == Orientation.Landscape ? W.PageOrientationValues.Landscape : W.PageOrientationValues.Portrait;
            var sect = new W.SectionProperties();
            if (Headers != null)
            {
                sect.Append(new W.HeaderReference { Type = W.HeaderFooterValues.Default, Id = Main.GetIdOfPart(Headers.odd.Part) });
                sect.Append(new W.HeaderReference { Type = W.HeaderFooterValues.First, Id = Main.GetIdOfPart(Headers.first.Part) });
            }
            if (Footers != null)
            {
                sect.Append(new W.FooterReference { Type = W.HeaderFooterValues.Default, Id = Main.GetIdOfPart(Footers.odd.Part) });
                sect.Append(new W.FooterReference { Type = W.HeaderFooterValues.First, Id = Main.GetIdOfPart(Footers.first.Part) });
            }
            sect.Append(new W.PageSize { Width = (uint)(PageWidth * TwipsPerPixel), Height = (uint)(PageHeight * TwipsPerPixel), Orient = orient });
            sect.Append(new W.PageMargin { Top = 1440, Bottom = 1440, Left = 1440U, Right = 1440U, Header = 720U, Footer = 720U, Gutter = 0U });
            if (DifferentFirstPage)
                sect.Append(new W.TitlePage());
            // Each earlier section takes the same page set-up and headers as the last one.
            foreach (var s in _SectionBreaks)
            {
                s.RemoveAllChildren();
                foreach (var child in sect.ChildElements)
                    s.Append(child.CloneNode(true));
            }
            Body.RemoveAllChildren<W.SectionProperties>();
            Body.AppendChild(sect);
            var settings = Main.DocumentSettingsPart ?? Main.AddNewPart<DocumentSettingsPart>(NewRelId());
            settings.Settings = new W.Settings();
            if (_HasToc)
                settings.Settings.Append(new W.UpdateFieldsOnOpen { Val = true });
            Package.Save();
            using (Package.Clone(_File)) { }
        }
    }

    internal static class Ns
    {
        public const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        public const string Wp = "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing";
        public const string A = "http://schemas.openxmlformats.org/drawingml/2006/main";
        public const string Pic = "http://schemas.openxmlformats.org/drawingml/2006/picture";
        public const string C = "http://schemas.openxmlformats.org/drawingml/2006/chart";
        public const string R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
    }
}
