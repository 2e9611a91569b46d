using System.Globalization;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// string.Format with the invariant culture, as an extension of the format string.
    /// </summary>
    public static class StringFormatExtensions
    {
        public static string FormatInvariant(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}
