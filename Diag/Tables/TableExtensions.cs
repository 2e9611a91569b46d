/*
 * Turns the status enums of the threat and reputation tables into the four report levels Ok,
 * Error, Warning and NoData, and turns a definitions kind into its translation id. Both
 * ToRptStatus overloads are plain switches, so a kind lands in a level only by being listed.
 * CombinedSmrItem builds its combined status, its risk ranking and its recommendation text on the
 * file-status overload.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Report status and text of the values the threat and definition tables store.
    /// </summary>
    public static class TableExtensions
    {
        /// <summary>
        /// The report status of a file's threat status: safe kinds are Ok, threats Error, kinds
        /// that need a look Warning, the rest NoData.
        /// </summary>
        public static SdRptTbl.StatusType ToRptStatus(this SmrLpFileTbl.StatusType status)
        {
            // Any kind not listed, such as Unknown or a member added to StatusType without a case
            // here, falls to NoData. CombinedSmrItem.Rank gives NoData 3, after Error 0, Warning 1
            // and Ok 2, and ToCombinedStatus turns NoData into Caution.
            switch (status)
            {
                case SmrLpFileTbl.StatusType.Good:
                case SmrLpFileTbl.StatusType.GoodSigned:
                case SmrLpFileTbl.StatusType.Trusted:
                // Trusted and TRUSTED are separate members, and each must be listed to map to Ok.
                case SmrLpFileTbl.StatusType.TRUSTED:
                case SmrLpFileTbl.StatusType.Trustworthy:
                case SmrLpFileTbl.StatusType.OK:
                case SmrLpFileTbl.StatusType.NotThreat:
                case SmrLpFileTbl.StatusType.Done:
                // SafeProb maps to Ok here, but CombinedSmrItem.ToCombinedStatus handles it before
                // calling this switch and may turn it into GoodUnSigned, depending on the status
                // source.
                case SmrLpFileTbl.StatusType.SafeProb:
                    return SdRptTbl.StatusType.Ok;
                case SmrLpFileTbl.StatusType.Bad:
                case SmrLpFileTbl.StatusType.BadUnsigned:
                case SmrLpFileTbl.StatusType.RepBad:
                case SmrLpFileTbl.StatusType.MAL:
                case SmrLpFileTbl.StatusType.MAL_HARD:
                case SmrLpFileTbl.StatusType.StKnownBad:
                case SmrLpFileTbl.StatusType.StKnownRisk:
                case SmrLpFileTbl.StatusType.SecurityRisk:
                case SmrLpFileTbl.StatusType.BadProb:
                case SmrLpFileTbl.StatusType.BadCert:
                case SmrLpFileTbl.StatusType.Untrustworthy:
                case SmrLpFileTbl.StatusType.ShouldBeRemoved:
                case SmrLpFileTbl.StatusType.Remove:
                    return SdRptTbl.StatusType.Error;
                case SmrLpFileTbl.StatusType.Warning:
                case SmrLpFileTbl.StatusType.Investigate:
                case SmrLpFileTbl.StatusType.Suspect:
                case SmrLpFileTbl.StatusType.SuspProb:
                case SmrLpFileTbl.StatusType.Caution:
                // GoodUnSigned counts as Warning here. CombinedSmrItem.ToCombinedStatus returns it
                // unchanged before reaching this switch, yet CombinedSmrItem.Rank still places it
                // with the warnings.
                case SmrLpFileTbl.StatusType.GoodUnSigned:
                case SmrLpFileTbl.StatusType.StRiskLevel1:
                case SmrLpFileTbl.StatusType.Notrust:
                case SmrLpFileTbl.StatusType.Submit:
                case SmrLpFileTbl.StatusType.SubmittedForAnalysis:
                    return SdRptTbl.StatusType.Warning;
                default:
                    return SdRptTbl.StatusType.NoData;
            }
        }

        /// <summary>
        /// The report status of a file's reputation, by the same rule.
        /// </summary>
        public static SdRptTbl.StatusType ToRptStatus(this SmrRepTbl.RepType rep)
        {
            // Same four levels for reputation; a RepType that is not listed returns NoData.
            switch (rep)
            {
                case SmrRepTbl.RepType.TRUSTED:
                case SmrRepTbl.RepType.TRUSTED_S:
                case SmrRepTbl.RepType.GoodMany:
                case SmrRepTbl.RepType.GoodTrustAlvovio:
                case SmrRepTbl.RepType.GoodTrusted:
                case SmrRepTbl.RepType.GoodVeryLow:
                case SmrRepTbl.RepType.GoodLow:
                case SmrRepTbl.RepType.GoodUV:
                case SmrRepTbl.RepType.Trustworthy:
                case SmrRepTbl.RepType.ModeratelyTrustworthy:
                case SmrRepTbl.RepType.Known:
                    return SdRptTbl.StatusType.Ok;
                case SmrRepTbl.RepType.MAL:
                case SmrRepTbl.RepType.MAL_CONFLICT:
                case SmrRepTbl.RepType.BadMany:
                case SmrRepTbl.RepType.BadSome:
                case SmrRepTbl.RepType.Bad:
                case SmrRepTbl.RepType.Untrustworthy:
                    return SdRptTbl.StatusType.Error;
                case SmrRepTbl.RepType.Suspicious:
                case SmrRepTbl.RepType.ModeratelyUntrustworthy:
                case SmrRepTbl.RepType.Unproven:
                    return SdRptTbl.StatusType.Warning;
                default:
                    return SdRptTbl.StatusType.NoData;
            }
        }

        /// <summary>
        /// The translation id of a definitions kind: its name with _LT.
        /// </summary>
        public static string ToLTString(this SyvenorDefTbl.Type type)
        {
            // Language.Append is given the enum value itself, so the id follows the member name:
            // renaming a Type member changes which translation is found.
            return Language.Append(type);
        }
    }
}
