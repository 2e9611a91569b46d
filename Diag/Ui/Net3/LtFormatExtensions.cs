using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// "SomeText_LT".Format(args): the translated text with its placeholders filled.
    /// </summary>
    public static class LtFormatExtensions
    {
        public static string Format(this string ltid, params object[] parameters)
        {
            return LtString.Format(ltid, parameters);
        }
    }
}
