/*
 * A localized paragraph (LocalizeFrom All) that carries a style name and lets localized runs be
 * added in a chain.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    public class PsParagraphLt : ParagraphLt
    {
        public string StyleName { get; set; }

        public PsParagraphLt()
        {
            this.LocalizeFrom = FlowDoc3.LocalizeType.All;
        }

        public PsParagraphLt(string styleName) : this()
        {
            this.StyleName = styleName;
        }

        /// <summary>
        /// Returns this so that calls can be chained.
        /// </summary>
        public PsParagraphLt AddLt(string textLt)
        {
            Inlines.Add(new RunLt(textLt));
            return this;
        }
    }
}
