/*
 * Holds five translatable status labels, each created from a resource key, and retranslates all of
 * them together through SetTranslation.
 */
using Alvovio.Diag.Framework;

// following has mismatches with the names of other files intentionally
namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>Holds the translatable labels of the report status values.
    /// </summary>
    internal class ReportStatusLt
    {
        #region Internal Properties

        internal LtString Error { get; private set; }
        internal LtString Warning { get; private set; }
        internal LtString Ok { get; private set; }
        internal LtString NoData { get; private set; }
        internal LtString Unknown { get; private set; }

        #endregion Internal Properties

        #region Internal Constructors

        internal ReportStatusLt()
        {
            // The string keys convert to LtString on assignment; Error uses the RequiresAttention
            // key and NoData uses the Inconclusive key.
            Error = "RequiresAttention_LT";
            Warning = "Warning_LT";
            Ok = "Ok_LT";
            NoData = "Inconclusive_LT";
            Unknown = "Unknown_LT";
        }

        #endregion Internal Constructors

        #region Public Methods

        public void SetTranslation(string isoLang, Framework.DbLang dbLang)
        {
            // Every label gets the same language and database, so after one call all five share a
            // language.
            Error.SetTranslation(isoLang, dbLang);
            Warning.SetTranslation(isoLang, dbLang);
            Ok.SetTranslation(isoLang, dbLang);
            NoData.SetTranslation(isoLang, dbLang);
            Unknown.SetTranslation(isoLang, dbLang);
        }

        #endregion Public Methods
    }
}
