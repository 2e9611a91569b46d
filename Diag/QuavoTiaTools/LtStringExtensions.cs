/*
 * Resolves an LtString's text in the app's current language, opening the language database only
 * for this call.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.QuavoTiaTools
{
    static class LtStringExtensions
    {
        public static string GetTranslation(this LtString ltString)
        {
            using (var dbLang = App.Current.OpenDbLang(TranslationContext.FullUseApp))
            {
                return ltString.SetTranslation(App.Current.Iso, dbLang, DbLang.Ignore.None);
            }
        }
    }
}
