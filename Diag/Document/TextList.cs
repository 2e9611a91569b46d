/*
 * A bulleted or numbered list of Text items with spacing before it. TextList("a", "b") holds two
 * Text items.
 */
using System;

namespace Alvovio.Diag.Document
{
    [Serializable]
    [System.Windows.Markup.ContentProperty("Items")]
    public sealed class TextList : Collection<Text>
    {
        #region Properties

        public enum TextListType
        {
            Bulleted,
            Numbered
        }

        public float LineSpacingBefore { get; set; }

        public TextListType Type { get; set; }

        public TextList()
        {
        }

        public TextList(params string[] texts)
        {
            foreach (string txt in texts)
            {
                Items.Add(new Text(txt));
            }
        }
        #endregion Properties
    }
}
