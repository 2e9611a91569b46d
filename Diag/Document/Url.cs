/*
 * A text element pointing to a web address. Url(uri) and Url(uri, style) leave the displayed text
 * unset; the others also set text and, where given, a Style.
 */
using System;

namespace Alvovio.Diag.Document
{
    [Serializable]
    public sealed class Url : Text
    {
        #region Properties

        public string Uri { get; set; }

        public Url()
        {
        }

        public Url(string uri)
        {
            Uri = uri;
        }

        public Url(string uri, string text) : base(text)
        {
            Uri = uri;
        }

        public Url(string uri, Style style) : this(uri)
        {
            Style = style;
        }

        public Url(string uri, string text, Style style) : this(uri, text)
        {
            Style = style;
        }
    }
    #endregion Properties
}
