/*
 * Posts a published feed entry to a case identified by its number. The note is HTML-encoded, and
 * CaseNotesService.HtmlEncodeWithLineBreaks turns each line break into an empty paragraph.
 */
using Newtonsoft.Json;

namespace Alvovio.Diag.Framework.Sfdc
{
    public class CaseFeedService : WshService
    {
        public CaseFeedService(WshServiceRequest wshServiceRequest) : base(wshServiceRequest)
        { }

        public bool Create(string caseNumber, string note)
        {
            var args = new[]{
                new {caseNumber, note = CaseNotesService.HtmlEncodeWithLineBreaks( note, "<p>&nbsp;</p>") ,isPublished =true},
            };
            var jsonArgs = JsonConvert.SerializeObject(args);
            return TryRequest("create", jsonArgs);
        }
    }
}
