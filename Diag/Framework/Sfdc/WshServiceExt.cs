/*
 * Strips the outer characters of a raw service reply longer than two characters, e.g. "[abc]"
 * becomes "abc", then unescapes it for WshService.
 */
using System;

namespace Alvovio.Diag.Framework.Sfdc
{
    static class WshServiceExt
    {
        public static string ToJson(this string result)
        {
            if (string.IsNullOrEmpty(result)) return result;
            if (result.Length > 2) result = result.Substring(1, result.Length - 2);// remove []
            result = result.Unescape();
            return result;
        }
    }
}
