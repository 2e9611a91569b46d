/*
 * A titled collection of elements acting as a table of contents, with a kind, a linked-to flag and
 * a page-break flag. A string converts into one with that title.
 */
using System;

namespace Alvovio.Diag.Document
{
    [Serializable]
    [System.Windows.Markup.ContentProperty("Items")]
    public class TableOfContent : Collection<Element>
    {
        #region Properties

        public enum TypeOf
        {
            Numbered,
            Preface,
            Appendix,
            None,
            // Other kinds and names callers use.
            ToF,
            ToT,
            Custom,
            /// <summary>
            /// ToC, NotNumbered and Empty share the values of Numbered, Preface and None, so each
            /// pair compares equal, and ToString may print either name.
            /// </summary>
            ToC = Numbered,
            NotNumbered = Preface,
            Empty = None,
        }

        public TableOfContent.TypeOf Type { get; set; }

        public Text Title { get; set; }

        public bool IsLinkedTo { get; set; }

        public bool SuppressPageBreak { get; set; }

        public TableOfContent()
        {
        }

        public TableOfContent(string title)
        {
            Title = new Text(title);
        }

        public static implicit operator TableOfContent(String v)
        {
            return new TableOfContent(v);
        }
        #endregion
    }
}
