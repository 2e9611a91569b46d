/*
 * A paragraph of document elements with before-spacing and keep-with-next settings. A string
 * becomes a paragraph holding one Text item through the implicit cast, the string constructor, the
 * type converter or the String setter used from XAML. ToString joins the string forms of the
 * items.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace Alvovio.Diag.Document
{
    [Serializable]
    [TypeConverter(typeof(ParagraphConverter))]
    [System.Windows.Markup.ContentProperty("Items")]
    [JsonObjectAttribute("Alvovio.Diag.Document.Paragraph, SymHelpShared")]
    public sealed class Paragraph : Collection<Element>
    {
        #region Fields

        /// <summary>
        /// _String is only ever its empty initial value, so reading String returns an empty string,
        /// while each assignment appends another Text item.
        /// </summary>
        [NonSerialized]
        private string _String = string.Empty;

        #endregion Fields

        #region Properties
        
        public float LineSpacingBefore { get; set; }

        public bool KeepWithNext { get; set; }
        
        /// <summary>
        /// This should only be used for the constructor; It allows one to say
        /// Items.Add((Paragraph) string) as opposed to
        /// Items.Add((Paragraph) new Paragraph(string)) which is so much more effort and no place to catch
        /// </summary>
        public string String { get { return _String; } set { Items.Add(new Text(value)); } }

        #endregion Properties

        #region Constructors

        public Paragraph()
        {
        }
        #endregion Constructors

        #region Methods

        public static implicit operator Paragraph(String v)
        {
            return new Paragraph(v);
        }

        public Paragraph(string text)
        {
            Items.Add(new Text(text));
        }

        public Paragraph(Element element)
        {
            Items.Add(element);
        }

        /// <summary>
        /// When Items is null the element is dropped; otherwise it becomes item 0.
        /// </summary>
        public void InsertFirst(Element element)
        {
            var items = Items;
            if (items == null) {
                return;
            }
            items.Insert(0, element);
        }

        public override string ToString()
        {
            var s = new StringBuilder();
            foreach (var element in Items)
            {
                // Each element is appended through its ToString, so Text items contribute their
                // translated string.
                s.Append(element);
            }
            return s.ToString();
        }

        #endregion Methods

        #region ParagraphConverter
        class ParagraphConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string);
            }
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                // A null value converts to null rather than to an empty paragraph.
                return value == null ? null : new Paragraph(value.ToString());
            }
        }
        #endregion ParagraphConverter
    }
}
