/*
 * Builds telemetry URLs that report a module and error code, tagged with the product, version,
 * session id and language taken from a new CedPing, and resolves knowledge-base links for report
 * clicks through the same telemetry object.
 */
namespace Alvovio.Diag.Framework
{
    using System;
    using Help;
    using Alvovio.Diag;

    /// <summary>
    /// Provides methods for querying/navigating CED telemetry
    /// </summary>
    public class CED
    {
        /// <summary>
        /// Reports the current app's ISO language code in place of the base Ping's value.
        /// </summary>
        internal class CedPing : Ping
        {
            public override string Language
            {
                get { return App.Current.Iso; }
            }
        }

        public static string UrlForCed(string module, string error)
        {
            // CED: [guid]/[model|n/a]/[version|n/a]/[module].[error]/[sessionId|n/a]-[n/a]-[language|n/a]-[source]

            CedPing ping = new CedPing();
            // In this constructor the error comes before the module.
            EnttTelemetry ent = new EnttTelemetry(ping.Product, ping.Version, error, module,
                ping.SessionId, ping.CEDLanguage);

            return ent.getCEDURL(false);
        }

        public static string UrlForCedKb(string rptGuid, int subRptGuid)
        {
            // For rptGuid "abc" and subRptGuid 3, the error becomes "abc.3".
            return UrlForCed("kbclick", rptGuid + "." + subRptGuid);
        }

        /// <summary>
        /// A knowledge-base click on a report with no sub-report: rptGuid alone is the error.
        /// </summary>
        public static string UrlForCedKb(string rptGuid)
        {
            return UrlForCed("kbclick", rptGuid);
        }

        public static string GetKnowledgeUrl(string rptGuid, int subRptGuid)
        {
            CedPing ping = new CedPing();
            EnttTelemetry ent = new EnttTelemetry(ping.Product, ping.Version, rptGuid + "." + subRptGuid, "kbclick",
                ping.SessionId, ping.CEDLanguage);
            String trueurl;
            if (ent.getKnowledgeURL(out trueurl, false, 10000))
            {
                return trueurl;
            }
            else
            {
                // A failed lookup returns this literal string, not null, so callers must compare
                // the result against it.
                return "Error";
            }
        }
    }
}
