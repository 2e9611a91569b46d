/*
 * Adds a published note to a case identified by its number, HTML-encoding it unless the caller
 * turns that off. Its encoding helper is shared with CaseFeedService.
 */
using System;
using Newtonsoft.Json;

namespace Alvovio.Diag.Framework.Sfdc
{
    public class CaseNotesService : WshService
    {

        public CaseNotesService(WshServiceRequest wshServiceRequest) : base(wshServiceRequest)
        { }

        public bool Create(string caseNumber, string subject, string note, bool useHtmlEncode = true)
        {
            var args = new[]
            {
                new
                {
                    caseNumber,
                    subject,
                    note = useHtmlEncode ? HtmlEncodeWithLineBreaks( note,"<br/>"):note,
                    isPublished = "true"
                },
            };
            var jsonArgs = JsonConvert.SerializeObject(args);
            return TryRequest("create", jsonArgs);
        }

        /// <summary>
        /// Encodes before inserting breaks so the break markup is not escaped. \r\n is folded first
        /// so it yields one break, not two; e.g. "a&lt;b\r\nc" with "&lt;br/&gt;" gives
        /// "a&amp;lt;b&lt;br/&gt;c".
        /// </summary>
        internal static string HtmlEncodeWithLineBreaks(string str, string lineBreak)
        {
            return System.Web.HttpUtility.HtmlEncode(str)
                .Replace("\r\n", "\n")
                .Replace('\r', '\n')
                .Replace("\n", lineBreak);
        }
    }
}
