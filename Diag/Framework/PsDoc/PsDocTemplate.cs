using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Markup;
using System.ComponentModel;
using System.Collections;
using Alvovio.Diag.Framework.PsDoc;

namespace Alvovio.Diag.Framework.PsDoc
{
    /// <summary>
    /// Base class for all document content elements
    /// </summary>
    [XmlInclude(typeof(BulletList))]
    [XmlInclude(typeof(BarGraph))]
    [XmlInclude(typeof(PieChart))]
    [XmlInclude(typeof(Paragraph))]
    [XmlInclude(typeof(Span))]
    [XmlInclude(typeof(Url))]
    [XmlInclude(typeof(DataSourceColumn))]
    [XmlInclude(typeof(SectionLink))]
    [XmlInclude(typeof(Table))]
    [XmlInclude(typeof(TextElement))]
    [Serializable]
    public abstract class Element
    {
        private Display _Display = Display.All;

        internal Element()
        {
        }
        
        /// <summary></summary>
        public Display Display
        {
            get { return _Display; }
            set { _Display = value; }
        }

        /// <summary>
        /// Recursively walk the element tree depth-first looking for subelemets of type T returned by
        /// GetChildren.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IEnumerable<T> FindSelfAndDescendants<T>(Predicate<Display> is_displayed) where T: Element
        {
            // Return a match for self.
            if (is_displayed(Display))
            {
                // A node that is not displayed is skipped along with its whole subtree, even if
                // the children are themselves displayable. A node that matches T is yielded before
                // its children.
                T match = this as T;

                if (match != null)
                        yield return match;

                // Descend into children
                foreach (Element child in GetChildren())
                {
                    // Null children are skipped, so a null entry in Spans or from a data source
                    // does not throw here.
                    if (child != null)
                        foreach (T match_child in child.FindSelfAndDescendants<T>(is_displayed))
                            yield return match_child;
                }
            }
        }

        /// <summary>
        /// Return all Element children; used to walk the content tree
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerable<Element> GetChildren()
        {
            // Leaf elements have no children. A new empty array is returned on each call.
            return new Element[0];
        }
    }


    /// <summary>
    /// A TextElement
    /// </summary>
    public abstract class TextElement : Element
    {
    }
    /// <summary>
    /// Text that is a portion of a paragraph, possibly reformatted or translated
    /// </summary>
    [XmlInclude(typeof(Span))]
    [XmlInclude(typeof(Url))]
    [XmlInclude(typeof(SectionLink))]
    [Serializable]
    public abstract class SpanBase : TextElement
    {
        internal SpanBase()
        {
        }

        private string _PreserveWhitespace = "preserve";

        /// <summary>
        /// Include xml:space="preserve" in XML and generated HTML so paragraph breaks will be kept.
        /// </summary>
        [XmlAttribute("space", Namespace = "http://www.w3.org/XML/1998/namespace")]
        public String PreserveWhitespace
        {
            // Only here for legacy serialization
            get { return _PreserveWhitespace; }
            // The setter ignores input, so the attribute always serializes as "preserve" and any
            // value read back is dropped.
            set { }
        }

        /// <summary>
        /// The text to translate
        /// </summary>
        public virtual string Text
        {
            get;
            set;
        }

        /// <summary>
        /// Should the text be passed through the translation database?
        /// </summary>
        public Translate Translate { get; set; }

        /// <summary>
        /// The rendering style
        /// </summary>
        public FontStyle Style { get; set; }

        /// <summary>
        /// The translated text, or the original if it was untranslated
        /// </summary>
        public string TranslatedText
        {
            get
            {
                // A null Text returns null without touching the database. An empty Text still goes
                // through translation unless Translate is No.
                if (Text == null)
                {
                    return null;
                }
                else if (Translate == Translate.No)
                {
                    return Text;
                }
                else
                {
                    // Each read opens and disposes a language database, so reading this in a loop
                    // is costly. A null or empty translation falls back to the source text.
                    using (DbLang db = Alvovio.Help.Globals.UserSdb.Current.Sdb.OpenDbLang())
                    {
                        var localized = Alvovio.Help.LtStringEx.Translate(Text, db);
                        return
                            string.IsNullOrEmpty(localized)
                                ? Text
                                : localized;
                    }
                }
            }
        }

        /// <summary>
        /// Is the Span null or with empty "Text" value
        /// </summary>
        /// <returns></returns>
        public static bool IsNullOrEmpty(SpanBase s)
        {
            // This only checks Text. For a Url, Text falls back to Uri, so a Url that has only a
            // Uri does not count as empty.
            return s == null || string.IsNullOrEmpty(s.Text);
        }
        public override string ToString()
        {
            return TranslatedText;
        }

        /// <summary>
        /// Returns the translated text in a span if it is non-null; otherwise returns null.
        /// </summary>
        /// <param name="span"></param>
        /// <returns></returns>
        public static string TranslateSpan(SpanBase span)
        {
            if (span == null)
            {
                return null;
            }
            else
            {
                return span.TranslatedText;
            }
        }

        #region Convenience Methods
        public static implicit operator SpanBase(string text)
        {
            // The implicit conversion always creates a translatable Span. Use the Span constructor
            // with Translate.No to keep a string untranslated.
            return new Span(text);
        }
        #endregion
    }

    /// <summary>
    /// Text that is not a paragraph, bullet, or other block
    /// </summary>
    public sealed class Span : SpanBase
    {
        #region Constructors
        /// <summary />
        public Span()
        {
        }

        /// <summary>
        /// Construct a Span.
        /// </summary>
        /// <param name="text">The string text of the Span (required).</param>
        /// <param name="translate">Whether to translate the text.</param>
        public Span(string text, Translate translate = Translate.Yes)
        {
            Text = text;
            Translate = translate;
        }
        #endregion


        #region Convenience Methods
        public static implicit operator Span(string text)
        {
            return new Span(text);
        }
        #endregion
    }

    /// <summary>
    /// A hyperlink to an external address
    /// </summary>
    [Serializable]
    public sealed class Url : SpanBase
    {
        /// <summary />
        public Url()
        {
        }

        private string _Uri;

        /// <summary>
        /// The link target; falls back to the text when not set.
        /// </summary>
        public string Uri
        {
            // Uri and Text fall back on each other through base.Text, not the overridden Text.
            // When both are unset, each returns null without recursing.
            get { return _Uri ?? base.Text; }
            set { _Uri = value; }
        }

        /// <summary>
        /// The link text; falls back to the link target when not set.
        /// </summary>
        public override string Text
        {
            // This reads the Uri property, which in turn reads base.Text. When _Uri is also null,
            // the result is null rather than endless recursion.
            get { return base.Text ?? Uri; }
            set { base.Text = value; }
        }
    }

    /// <summary>
    /// A list item
    /// </summary>
    [Serializable]
    public sealed class ListItem
    {
        #region Constructors
        /// <summary />
        public ListItem()
        {
        }

        /// <summary />
        public ListItem(string text, Translate translate = Translate.Yes)
        {
            Spans.Add(new Span(text, translate));
        }

        #endregion

        #region Public Properties

        private string _Text;
        /// <summary>
        /// Settable convenience property for translatable text.
        /// </summary>
        [XmlIgnore]
        public string Text { get { return _Text; }
            // Assigning Text replaces every existing span with one translatable Span. _Text only
            // remembers the last assignment and is not kept in step with later changes to Spans.
            set { Spans.Clear(); Spans.Add(new Span(value)); _Text = value; }
        }

        private List<SpanBase> _Spans = new List<SpanBase>();

        /// <summary>
        /// The SpanBase collection of non-paragraph text (usually Span objects) in the ListItem
        /// </summary>
        public List<SpanBase> Spans { get { return _Spans; }} // Needed for XML Serializer

        /// <summary>
        /// The SpanBase collection of non-paragraph text (usually Span objects) in the ListItem
        /// </summary>
        public List<SpanBase> AddSpans
        {
            set
            {
                // A null list is ignored. Each assignment appends to the existing spans and never
                // replaces them, which lets XAML add content piece by piece.
                if (value != null)
                  _Spans.AddRange(value);
            } // Needed for XAML
        }

        private Display _Display = Display.All;

        /// <summary>
        /// Use this item?
        /// </summary>
        public Display Display
        {
            get { return _Display; }
            set { _Display = value; }
        }
        #endregion
    }

    /// <summary>
    /// A bullet list
    /// </summary>
    [Serializable]
    public sealed class BulletList : TextElement
    {
        #region Constructors

        /// <summary />
        public BulletList()
        {
        }

        /// <summary />
        public BulletList(SpanBase title, params ListItem[] items)
        {
            Title = title;
            // If the params array itself is passed as null, AddRange throws. Null items inside the
            // array are kept as they are.
            Items.AddRange(items);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Title of the list
        /// </summary>
        public SpanBase Title { get; set; }

        /// <summary>
        /// Skip space before list
        /// </summary>
        public bool NoSpaceBefore
        {
            get;
            set;
        }

        private List<ListItem> _Items = new List<ListItem>();

        /// <summary>
        /// The ListItem collection of list items in the BulletList
        /// </summary>
        public List<ListItem> Items { get { return _Items; } } // Needed for XML Serializer

        /// <summary>
        /// The ListItem collection of list items in the BulletList
        /// </summary>
        public List<ListItem> AddItems
        {
            set
            {
                if (value != null)
                    Items.AddRange(value);
            }
        } // Needed for XAML

        /// <summary>
        /// Expose all children
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<Element> GetChildren()
        {
            if (Title != null)
                yield return Title;

            // Only the spans inside each item are yielded. A ListItem's own Display is not checked
            // here, so a hidden item's spans are still found by the walk.
            foreach (ListItem item in Items)
            {
                foreach (SpanBase span in item.Spans)
                {
                    yield return span;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Shared by charts and tables
    /// </summary>
    public abstract class Graph : Element
    {
        // No one but us is allowed to derive from this class
        internal Graph()
        {
        }

        /// <summary>
        /// Caption for the graph
        /// </summary>
        public SpanBase Title { get; set; }

        /// <summary>
        /// Secondary caption for the graph
        /// </summary>
        public SpanBase Subtitle { get; set; }

        /// <summary>
        /// Binding expression to automatically populate the graph data from an xml source
        /// </summary>
        public DataSource DataSource { get; set; }

        /// <summary>
        /// Expose all children
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<Element> GetChildren()
        {
            if (Title != null)
                yield return Title;

            if (Subtitle != null)
                yield return Subtitle;

            if (DataSource != null)
            {
                // Data source children follow the title and subtitle, so the walk visits captions
                // first.
                foreach (Element item in DataSource.GetChildElements())
                {
                    yield return item;
                }
            }
        }
    }

    /// <summary>
    /// Horizontal histogram
    /// </summary>
    public sealed class BarGraph : Graph
    {
        /// <summary>
        /// Options for the orientation of labels and values.
        /// </summary>
        public enum Orientation
        {
            /// <summary>
            ///   Vertical
            /// </summary>
            Vertical = 0,      // Labels along the Y axis, bars drawn horizontally
            /// <summary>
            /// Horizontal
            /// </summary>
            Horizontal = 1,    // Labels alonx the X axis, bars drawn vertically
        }

        /// <summary>
        /// Options for bar drawing.
        /// </summary>
        public enum Grouping
        {
            /// <summary>
            /// By column
            /// </summary>
            ByColumn = 0,       // Values in columns
            /// <summary>
            /// By row
            /// </summary>
            ByRow = 1,          // Values are in rows
        }

        /// <summary>
        /// Select the orientation of labels and values
        /// </summary>
        public Orientation GraphOrientation
        {
            get;
            set;
        }

        /// <summary>
        /// Select the orientation of bars
        /// </summary>
        public Grouping BarGrouping
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Pie chart with a legend
    /// </summary>
    public sealed class PieChart : Graph
    {
    }


    /// <summary>
    /// Text that should be displayed as a paragraph
    /// </summary>
    [Serializable]
    [ContentProperty("Spans")]
    [TypeConverter(typeof(Converter))]
    public sealed class Paragraph : TextElement
    {
        #region Constructors

        /// <summary />
        public Paragraph()
        {
        }

        /// <summary>
        /// Construct a Paragraph.
        /// </summary>
        /// <param name="text">The string text of the Paragraph (required)</param>
        public Paragraph(string text, Translate translate = Translate.Yes)
        {
            Spans.Add(new Span(text, translate));
        }

        /// <summary />
        private class Converter : TypeConverter
        {
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                if (value == null)
                {
                    return null;
                }

                // Any value, whatever its type, becomes a one-span Paragraph built from its
                // ToString(). This is why CanConvertFrom accepts every source type.
                return new Paragraph(value.ToString());
            }
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return true;
            }

        }
        #endregion

        #region Public Properties

        private List<SpanBase> _Spans = new List<SpanBase>();

        /// <summary>
        /// The SpanBase collection of non-paragraph text (usually Span objects) in the Paragraph
        /// </summary>
        public List<SpanBase> Spans { get { return _Spans; } } // Needed for XML Serializer

        /// <summary>
        /// Formatting style for the paragraph
        /// </summary>
        public FontStyle Style { get; set; }

        #region Read/write XML
        private string _Text;
        /// <summary>
        /// Settable convenience property for translatable text.
        /// </summary>
        [XmlIgnore]
        public string Text
        {
            get { return _Text; }
            set
            {
                // Assigning Text replaces all existing spans with a single translatable Span.
                Spans.Clear();
                Spans.Add(new Span(value));
                _Text = value;
            }
        }
        #endregion
        #endregion

        public bool KeepWithNext { get; set; }
        protected override IEnumerable<Element> GetChildren()
        {
            foreach (SpanBase span in Spans)
            {
                yield return span;
            }
        }
    }

    /// <summary>
    /// Reference to another section
    /// </summary>
    [Serializable]
    public sealed class SectionLink : SpanBase, IComparable<SectionLink>, IComparable
    {
        #region Constructors

        /// <summary />
        public SectionLink()
        {
        }

        /// <summary />
        public SectionLink(String section_id)
        {
            SectionId = section_id;
        }
        #endregion

        /// <summary />
        public enum FormatType
        {
            /// <summary>
            /// Standard format for this type
            /// </summary>
            Standard = 0,  // Hyperlink it.
            /// <summary>
            /// Emit the numeric ordinal
            /// </summary>
            Numeric = 1, // Emit the numeric ordinal
            /// <summary>
            /// Emit "Section" or "Appendix" followed by the full title
            /// </summary>
            Full = 2,  // Emit "Section" or "Appendix" followed by the full title.
        }

        /// <summary>
        /// The Id of the section.
        /// </summary>
        public String SectionId
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the bookmark inserted by PsDoc.
        /// </summary>
        public String SectionBookmark
        {
            get
            {
                // A link whose target was never set yields the fixed token "null", and a target
                // with no bookmark yields "nullid". Equals and GetHashCode both read this value,
                // so unresolved links compare on it like any other string.
                if (_TargetSection == null)
                    return "null"; // non-hyperlinked token; Should never happen in production.
                else
                    return _TargetSection.BookmarkId ?? "nullid"; // non-hyperlinked token; Should never happen in production.
            }
        }

        /// <summary>
        /// Programmer-chosen formatting type
        /// </summary>
        public FormatType Format
        {
            get;
            set;
        }

        private Section _TargetSection;
        /// <summary>
        /// The value -1 means the target has not been set yet. Unresolved links therefore sort
        /// before every resolved one.
        /// </summary>
        private Int32 _Order = -1;  // Order in which the target section appears in doc.

        internal void SetTargetSection(Section target)
        {
            _TargetSection = target;
            // This copies DocumentOrder at the moment of the call. If the section's order is
            // assigned afterwards, the copy goes stale and CompareTo sorts on the old value. This
            // throws when target is null.
            _Order = target.DocumentOrder;
        }

        #region Text for reader

        /// <summary>
        /// Return the LinkText value, if it is non-null, otherwise build reasonable link text.
        /// </summary>
        public override string Text
        {
            get
            {
                // LinkText wins whenever it is non-null, even when empty. Only a null LinkText
                // falls through to the text built from the target section.
                return LinkText ?? _DefaultText;
            }

            // The setter deliberately drops the value. A deserialized link therefore shows
            // LinkText or the built default, never the serialized text. Set LinkText to override
            // the wording instead.
            set
            {
                // Not settable; for XML deserialization only.
            }

        }

        /// <summary>
        /// Settable text for special cases.  Otherwise default text is built by the _DefaultText ('Standard' property).
        /// </summary>
        public String LinkText
        {
            get;
            set;
        }


        private string _DefaultText
        {
            get
            {
                if (_TargetSection == null)
                    return SectionId; // just emit the bad SectionID ... this should never happens actually.
                else
                {
                    SpanBase title_obj = _TargetSection.Title;
                    string title;

                    if (title_obj == null)
                        title = "?";
                    else
                        title = title_obj.Text ?? "?";

                    string section_or_appendix_lt = _TargetSection.IsAppendix() ? "Appendix_LT" : "Section_LT";

                    // The translation here goes through TranslationContext.Sdb, not the DbLang
                    // that SpanBase.TranslatedText opens.
                    string section_or_appendix = Alvovio.Help.LtStringEx.Translate(section_or_appendix_lt, TranslationContext.Sdb);
                    string ordinal = _TargetSection.GetOrdinal();

                    switch (Format)
                    {
                        case FormatType.Numeric:
                            // With ordinal "4.4" this yields "4.4". Before SetOrdinal has run, the
                            // ordinal is null and the section title is used instead.
                            return ordinal ?? title;
                        case FormatType.Full:
                            // With ordinal "4.4" and title "Setup", this gives the translated
                            // Section word followed by " 4.4: Setup". A missing ordinal prints "?"
                            // in its place.
                            return section_or_appendix + " " + (ordinal ?? "?") + ": " + title;
                        default:
                            // Gives the translated word and the ordinal, as in "Section 4.4". When
                            // there is no ordinal, the title takes its place.
                            return section_or_appendix + " " + (ordinal ?? title);
                    }
                }
            }
        }


        /// <summary>
        /// "4.4 MyTitle"
        /// </summary>
        public String SectionNumberAndTitle
        {
            get
            {
                if (_TargetSection == null)
                    return SectionId; // just emit the bad SectionID ... this should never happens actually.
                else
                {
                    SpanBase title_obj = _TargetSection.Title;
                    string title;

                    if (title_obj == null)
                        title = "?";
                    else
                        title = title_obj.TranslatedText ?? "?";

                    // In an appendix, the translated word is followed by a space, for example
                    // "Appendix 2 Title". A normal section gets no prefix, giving "4.4 Title".
                    string section_or_appendix_lt = _TargetSection.IsAppendix() ? new Span("Appendix_LT").TranslatedText + " " : "";
                    string ordinal = _TargetSection.GetOrdinal();

                    return section_or_appendix_lt + (ordinal ?? "?") + " " + title;
                }
            }
        }
        #endregion

        #region Equivalence methods
        /// <summary>
        /// Equivalence is based on Id, bookmark and Text.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            SectionLink that = obj as SectionLink;

            if (that == null)
                return false;

            // Text is the computed link text, so two links that point to the same section but use
            // different LinkText values are not equal. GetHashCode hashes the same three values,
            // which keeps the two methods consistent.
            return this.SectionId == that.SectionId &&
                   this.SectionBookmark == that.SectionBookmark &&
                   this.Text == that.Text;
        }


        public override int GetHashCode()
        {
            return SdMath.MakeHashCode(this.SectionId, SectionBookmark, Text);
        }
        #endregion


        /// <summary>
        /// Returns 1 if "that" is null; otherwise, compares the document order of the Sections
        /// </summary>
        /// <param name="that">Another hyperlink</param>
        /// <returns></returns>
        public int CompareTo(SectionLink that)
        {
            // A non-null link always sorts after null. The non-generic overload also maps objects
            // of other types to null, so comparing with one of them returns 1.
            if (that == null)
                return 1;
            
            return _Order.CompareTo(that._Order);
        }

        /// <summary>
        /// Returns 1 if "that" is null; otherwise, compares the document order of the Sections
        /// </summary>
        /// <param name="that">Another hyperlink</param>
        /// <returns></returns>
        public int CompareTo(Object that)
        {
            return CompareTo(that as SectionLink);
        }
    }

    /// <summary>
    /// Text that should be displayed as a table.
    /// </summary>
    [Serializable]
    public sealed class Table : Element
    {
        /// <summary>
        /// Whether to shade each alternate row
        /// </summary>
        public Boolean AlternateStyle { get; set; }

        /// <summary>
        /// Caption for the table
        /// </summary>
        public SpanBase Title { get; set; }

        /// <summary>
        /// Row header of the table
        /// </summary>
        public SpanBase Header { get; set; }

        /// <summary>
        /// Binding expression to automatically populate the table from an xml source
        /// </summary>
        public DataSource DataSource { get; set; }

        /// <summary>
        /// Expose all children
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<Element> GetChildren()
        {
            if (Title != null)
                yield return Title;

            if (Header != null)
                yield return Header;

            if (DataSource != null)
            {
                foreach (Element item in DataSource.GetChildElements())
                {
                    yield return item;
                }
            }
        }
    }

    /// <summary>
    /// Describes a section of the document
    /// </summary>
    [Serializable]
    public sealed class Section
    {
        /// <summary>
        /// The value -1 means no order has been assigned yet. SectionLink copies this value when
        /// its target is set.
        /// </summary>
        internal Int32 DocumentOrder = -1;  // Order in which the section appears in the doc.


        /// <summary>
        /// Construct an empty section.
        /// </summary>
        public Section()
        {
            Elements = new List<Element>();
            Subsections = new List<Section>();
        }
        /// <summary>
        /// Construct a section from child elements.  No need to apply special section styles in the child elements,
        /// such as color or boldness, because the enclosing section will be hierarchically numbered and styled accordingly.
        /// </summary>
        /// <param name="title">Title for the section</param>
        /// <param name="elements">Subordinate content for this section</param>
        public Section(SpanBase title, params Element[] elements)
        {
            Title = title;
            // This copies the array into a new list. A null params array makes the List
            // constructor throw.
            Elements = new List<Element>(elements);
            Subsections = new List<Section>();
        }

        /// <summary>
        /// Construct a section from child elements.  No need to apply special section styles in the child elements,
        /// such as color or boldness, because the enclosing section will be hierarchically numbered and styled accordingly.
        /// </summary>
        /// <param name="title">Title for the section</param>
        /// <param name="translate">Should the title be passed through the translation database?</param>
        /// <param name="elements">Subordinate content for this section</param>
        public Section(String title, Translate translate, params Element[] elements)
        {
            Title = new Span(title, translate);
            Elements = new List<Element>(elements);
            Subsections = new List<Section>();
        }

        /// <summary>
        /// Construct a section from child elements.  No need to apply special section styles in the child elements,
        /// such as color or boldness, because the enclosing section will be hierarchically numbered and styled accordingly.
        /// </summary>
        /// <param name="title">Title for the section</param>
        /// <param name="elements">Subordinate content for this section</param>
        public Section(String title, params Element[] elements)
        {
            Title = new Span(title);
            Elements = new List<Element>(elements);
            Subsections = new List<Section>();
        }

        /// <summary>
        /// Optional ID used to support hyperlinks.
        /// </summary>
        public String Id { get; set; }


        /// <summary>
        /// Section's title.
        /// </summary>
        public SpanBase Title
        {
            get;
            set;
        }

        /// <summary>
        /// Should a page break be suppressed before this section?
        /// </summary>
        public Boolean SuppressPageBreak
        {
            get;
            set;
        }

        /// <summary>
        /// Should a page break be inserted before this section?
        /// </summary>
        public Boolean InsertPageBreakBeforeSelf
        {
            get;
            set;
        }

        /// <summary>
        /// Do not add this section to the table of contents?
        /// </summary>
        public Boolean SuppressTOC
        {
            get;
            set;
        }

        /// <summary>
        /// Supplies secondary content for the section.
        /// </summary>
        public List<Element> Elements
        {
            get;
            set;
        }

        /// <summary>
        /// Supplies subsections for the section.
        /// </summary>
        public List<Section> Subsections
        {
            get;
            set;
        }

        /// <summary>
        /// When generating a doc, PsDoc sets this
        /// </summary>
        private String _Ordinal;

        /// <summary>
        /// When generating a doc, PsDoc sets this
        /// </summary>
        private bool _IsAppendix;

        /// <summary>
        /// Save the relative order position of the section.
        /// </summary>
        /// <param name="ordinal"></param>
        public void SetOrdinal(string ordinal, bool is_appendix = false)
        {
            // GetOrdinal, IsAppendix and BookmarkId all read these values, so link text built
            // before this call falls back to the title and "?".
            _Ordinal = ordinal;
            _IsAppendix = is_appendix;
        }


        private Display _Display = Display.All;

        /// <summary>
        /// Use this Section?
        /// </summary>
        public Display Display
        {
            get { return _Display; }
            set { _Display = value; }
        }
        internal string GetOrdinal()
        {
            return _Ordinal;
        }


        internal bool IsAppendix()
        {
            return _IsAppendix;
        }

        /// <summary>
        /// Used by SectionLink; not externally settable.
        /// </summary>
        public string BookmarkId
        {
            get
            {
                // Never null even before SetOrdinal runs, because concatenation turns a null
                // _Ordinal into an empty suffix, so every unnumbered section shares the same
                // bookmark. With an ordinal of "4.4" the bookmark is "PsDoc4.4".
                return "PsDoc" + _Ordinal;
            }
        }
    }
}
