/*
 * Describes a display font either by a generic family or by a named family. Whichever of
 * GenericFamily or Family was set last decides UseGeneric, and GetFamily returns that choice as a
 * string. GetSize treats an EmSize of zero as unset.
 */
using System.Drawing;
using System.Drawing.Text;

namespace Alvovio.Diag.Framework
{
    public class DisplayFont
    {
        private GenericFontFamilies _GenericFamily;
        private string _Family;

        public GenericFontFamilies GenericFamily
        {
            get { return _GenericFamily; }
            // Setting the generic family switches the font to generic mode, and assigning Family
            // afterwards switches it back.
            set { _GenericFamily = value; UseGeneric = true; }
        }

        public bool UseGeneric { get; set; }

        public string Family { get { return _Family; } set { _Family = value; UseGeneric = false; } }

        public float EmSize { get; set; }

        public FontStyle Style { get; set; }

        public DisplayFont()
        {
            Style = FontStyle.Regular;
        }

        public DisplayFont(string family)
            : this()
        {
            Family = family;
        }

        public DisplayFont(GenericFontFamilies genericFamily)
        {
            GenericFamily = genericFamily;
        }

        public string GetFamily()
        {
            return UseGeneric ? GenericFamily.ToString() : Family;
        }

        public float GetSize(float defaultSize)
        {
            // Zero means no size was given. EmSize 0 with defaultSize 12 returns 12, and EmSize 9
            // returns 9.
            return (EmSize == 0.0F) ? defaultSize : EmSize;
        }
    }
}
