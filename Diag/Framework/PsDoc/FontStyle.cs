/*
 * Font attributes where null means "not set", so styles can be layered. Merge returns the other
 * argument itself when one is null. Otherwise each attribute takes the child's value if set, else
 * the parent's. Example: parent Bold true, Size 10 merged with child Size 12 gives Bold true, Size
 * 12.
 */
using System;

namespace Alvovio.Diag.Framework.PsDoc
{
    [Serializable]
    public sealed class FontStyle
    {
        public Boolean? Bold { get; set; }
        public Boolean? Italic { get; set; }
        public Boolean? Underline { get; set; }
        public Double? Size { get; set; }

        public static FontStyle Merge(FontStyle parent_style, FontStyle child_style)
        {
            if (parent_style == null)
                return child_style;

            if (child_style == null)
                return parent_style;

            var merged = new FontStyle();
            merged.Bold = child_style.Bold ?? parent_style.Bold;
            merged.Italic = child_style.Italic ?? parent_style.Italic;
            merged.Underline = child_style.Underline ?? parent_style.Underline;
            merged.Size = child_style.Size ?? parent_style.Size;

            return merged;
        }
    }
}
