/*
 * Optional font and colour settings for a text element. Each is nullable, so null means unset, and
 * Text copies them from another style by reflection.
 */
using System;
using System.Drawing;
using Alvovio.Diag.Framework;
using Alvovio.Help;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Document
{
    [Serializable]
    public class TextStyle : Element
    {
        #region Properties

        public FontStyle? FontStyle { get; set; }

        public string FontFamily { get; set; }

        public float? FontSize { get; set; }

        public Color? TextColor { get; set; }

        public Color? UnderlineColor { get; set; }

        public Color? BackgroundColor { get; set; }

        public TextStyle()
        {
        }
        #endregion Properties
    }
}
