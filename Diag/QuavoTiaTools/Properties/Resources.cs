/*
 * Supplies the report's assets from code: the stylesheet and gauge script as literal strings, the
 * drawing library read from a resource in the running assembly, two bitmaps drawn as squares of
 * one color, and the icon taken from the running executable. Each getter builds its value on every
 * access, so every bitmap or icon it returns is a new object that the caller owns and must
 * dispose.
 */
using System.Drawing;
using System.Reflection;

namespace Alvovio.Diag.QuavoTiaTools.Properties
{
    /// <summary>
    /// The files the tune-up report is saved with (stylesheet, gauge script, images), in their
    /// plainest working form.
    /// </summary>
    internal static class Resources
    {
        internal static string ReportStyles
        {
            get
            {
                // Class names such as .gauge, .dkbk and .tr-header must match the ones the report
                // markup uses. The .gauge box (200 by 160 pixels) is the container JustGage fills.
                return "body { font-family: Segoe UI, Arial, sans-serif; font-size: 10pt; color: #333; margin: 0; }\r\n" +
                       "#reportHead { background: #ffd800; padding: 10px 20px; }\r\n" +
                       ".service_date { float: right; }\r\n" +
                       "#content { padding: 0 20px; }\r\n" +
                       "h2 { font-size: 14pt; } h3 { font-size: 10pt; margin: 4px 0; }\r\n" +
                       "table { width: 100%; border-collapse: collapse; }\r\n" +
                       "td { padding: 4px; vertical-align: middle; }\r\n" +
                       ".tr-header { background: #e0e0e0; }\r\n" +
                       ".dkbk { background: #f4f4f4; }\r\n" +
                       ".hrp { border-top: 1px solid #ccc; margin: 12px 0; }\r\n" +
                       ".textborder { border: 1px solid #ccc; padding: 2px 6px; }\r\n" +
                       ".gauge { width: 200px; height: 160px; }\r\n" +
                       ".agent-input { width: 100%; height: 120px; }\r\n";
            }
        }

        /// <summary>
        /// The gauge: shows the value against the maximum with the title below it.
        /// </summary>
        internal static string JustGage
        {
            get
            {
                // When no element has config.id, the script returns without drawing. Otherwise it
                // replaces the element's content with a meter bounded by config.min and
                // config.max, the value with config.symbol appended (or nothing when the symbol is
                // absent), and the title.
                return "function JustGage(config) {\r\n" +
                       "  var e = document.getElementById(config.id);\r\n" +
                       "  if (!e) return;\r\n" +
                       "  e.innerHTML = '<meter min=\"' + config.min + '\" max=\"' + config.max + '\" value=\"' + config.value + '\"></meter>' +\r\n" +
                       "    '<div style=\"font-size:24pt;color:' + config.valueFontColor + '\">' + config.value + (config.symbol || '') + '</div>' +\r\n" +
                       "    '<div>' + config.title + '</div>';\r\n" +
                       "}\r\n";
            }
        }

        /// <summary>
        /// The vector drawing library the report links (raphael-min.js of the npm package raphael
        /// 2.1.4, embedded in the program).
        /// </summary>
        internal static string raphael_2_1_4_min
        {
            // The lookup is by manifest resource name, so the name must match the embedded file
            // exactly, including the namespace prefix.
            get { return Framework.SdResource.GetString(Assembly.GetExecutingAssembly(), "Alvovio.Diag.QuavoTiaTools.Properties.raphael-min.js"); }
        }

        /// <summary>
        /// A 48-pixel square filled with one color.
        /// </summary>
        internal static Bitmap icon_NCTU
        {
            get { return Plain(48, Color.FromArgb(0xff, 0xd8, 0x00)); }
        }

        /// <summary>
        /// Same as icon_NCTU but 96 pixels square and in a different color.
        /// </summary>
        internal static Bitmap nlogo
        {
            get { return Plain(96, Color.FromArgb(0x33, 0x99, 0x33)); }
        }

        /// <summary>
        /// The program's own icon.
        /// </summary>
        internal static Icon symhelp
        {
            get { return Icon.ExtractAssociatedIcon(Assembly.GetExecutingAssembly().Location); }
        }

        private static Bitmap Plain(int size, Color color)
        {
            var bitmap = new Bitmap(size, size);
            // The Graphics is disposed as soon as the fill is done, while the bitmap itself stays
            // alive and is returned to the caller.
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(color);
            }
            return bitmap;
        }
    }
}
