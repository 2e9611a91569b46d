/*
 * Names each UI text id as a constant whose value equals its name, so a misspelled id fails to
 * compile instead of failing at lookup. The values are the ids themselves; renaming a constant
 * without changing its value keeps the id.
 */
namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The text ids the UI names; each is translated where it is shown.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Being const, each value is compiled into the code that uses it, so a changed value takes
        /// effect there only after that code is rebuilt.
        /// </summary>
        public const string About_LT = "About_LT";
        public const string AnyProduct_LT = "AnyProduct_LT";
        /// <summary>
        /// The constants are kept in ordinal character-code order: '_' sorts after letters, so
        /// AnyScannedProductFamily_LT precedes AnyScannedProduct_LT.
        /// </summary>
        public const string AnyScannedProductFamily_LT = "AnyScannedProductFamily_LT";
        public const string AnyScannedProduct_LT = "AnyScannedProduct_LT";
        public const string ChangeProxySettings_LT = "ChangeProxySettings_LT";
        public const string Close_LT = "Close_LT";
        public const string Copylisttoclipboard_LT = "Copylisttoclipboard_LT";
        public const string Feedback_LT = "Feedback_LT";
        public const string File_LT = "File_LT";
        public const string FirstSeen_LT = "FirstSeen_LT";
        public const string Help_LT = "Help_LT";
        public const string InaccessibleOrNotAFile_LT = "InaccessibleOrNotAFile_LT";
        public const string OpenReport_LT = "OpenReport_LT";
        public const string Path_LT = "Path_LT";
        public const string Prevalence_LT = "Prevalence_LT";
        public const string Reputation_LT = "Reputation_LT";
        public const string SaveReport_LT = "SaveReport_LT";
        public const string Score_LT = "Score_LT";
        public const string ThirdPartyAttributions_LT = "ThirdPartyAttributions_LT";
        public const string ThreatInsightChecking_LT = "ThreatInsightChecking_LT";
        public const string ThreatInsightNote_LT = "ThreatInsightNote_LT";
        public const string ThreatInsightOffline_LT = "ThreatInsightOffline_LT";
        public const string ThreatInsightResults_LT = "ThreatInsightResults_LT";
        /// <summary>
        /// By the same ordinal rule the ThreatInsight_ ids follow ThreatInsightResults_LT, since
        /// '_' sorts after 'R'.
        /// </summary>
        public const string ThreatInsight_AlvovioTrusted_LT = "ThreatInsight_AlvovioTrusted_LT";
        public const string ThreatInsight_FewUsers_LT = "ThreatInsight_FewUsers_LT";
        public const string ThreatInsight_ManyUsers_LT = "ThreatInsight_ManyUsers_LT";
        /// <summary>
        /// Upper-case 'T' sorts before lower-case 't', so NoTrustSome precedes NotEnoughInfo.
        /// </summary>
        public const string ThreatInsight_NoTrustMany_LT = "ThreatInsight_NoTrustMany_LT";
        public const string ThreatInsight_NoTrustSome_LT = "ThreatInsight_NoTrustSome_LT";
        public const string ThreatInsight_NotEnoughInfo_LT = "ThreatInsight_NotEnoughInfo_LT";
        public const string ThreatInsight_TrustSome_LT = "ThreatInsight_TrustSome_LT";
        public const string ThreatItem_LT = "ThreatItem_LT";
        public const string UiShowAllProducts_LT = "UiShowAllProducts_LT";
        public const string UiShowConsumerProducts_LT = "UiShowConsumerProducts_LT";
        public const string UiShowEnterpriseProducts_LT = "UiShowEnterpriseProducts_LT";
        public const string Unknown_LT = "Unknown_LT";
        public const string UploadReport_LT = "UploadReport_LT";
        public const string ViewOnlineFAQ_LT = "ViewOnlineFAQ_LT";
    }
}
