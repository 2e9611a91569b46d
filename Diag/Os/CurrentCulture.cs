/*
 * Takes a snapshot of the user's format culture, UI culture and installed UI culture, and stores
 * it as a CurrentCulture in the database. The snapshot is created once in OnPreCollect; Run then
 * gives the installed UI culture's names to OsInfo.Current and writes the snapshot.
 */
using System;
using System.Globalization;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// The culture of the user (formats), of the user interface and of the installed system.
    /// </summary>
    [Serializable]
    public class CurrentCulture : DbVarClass<CurrentCulture>
    {
        protected override string Dll { get { return "Os.dll"; } }

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string EnglishName { get; set; }
        public string IsoLang { get; set; }
        public int LCID { get; set; }
        public string UiName { get; set; }
        public string InstalledUiName { get; set; }
        public string InstalledUiEnglishName { get; set; }

        public CurrentCulture() { }

        internal CurrentCulture(CultureInfo culture, CultureInfo uiCulture, CultureInfo installedUiCulture)
        {
            Name = culture.Name;
            DisplayName = culture.DisplayName;
            EnglishName = culture.EnglishName;
            // This is the two-letter ISO 639-1 code, for example "en" for en-US.
            IsoLang = culture.TwoLetterISOLanguageName;
            LCID = culture.LCID;
            UiName = uiCulture.Name;
            InstalledUiName = installedUiCulture.Name;
            InstalledUiEnglishName = installedUiCulture.EnglishName;
        }
    }

    /// <summary>
    /// Stores CurrentCulture and gives the system language to OsInfo.
    /// </summary>
    public class ScCurrentCulture : Alvovio.Help.DC.MultiThreadCollector
    {
        CurrentCulture _Culture;

        public override String ProgressOperation
        {
            get { return "ScCurrentCultureDescription_LT"; }
        }

        public override void OnPreCollect()
        {
            // The snapshot is taken only once, so calling this again keeps the first values.
            if (_Culture == null)
                _Culture = new CurrentCulture(CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, CultureInfo.InstalledUICulture);
        }

        public override SdCmdTbl.Status Run()
        {
            // The lines below use _Culture, which OnPreCollect sets.
            PreCollect();
            // The OS language comes from the installed UI culture, not from the user's culture.
            // OsIsoLang gets the full culture name (for example "en-US"), not the two-letter
            // IsoLang.
            Alvovio.Help.DC.OsInfo.Current.OsEnglishName = _Culture.InstalledUiEnglishName;
            Alvovio.Help.DC.OsInfo.Current.OsIsoLang = _Culture.InstalledUiName;
            _Culture.Write(Db, false);
            return SdCmdTbl.Status.ProgramFinished;
        }
    }
}
