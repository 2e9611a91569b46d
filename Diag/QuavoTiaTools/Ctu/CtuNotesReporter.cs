/*
 * Renders the CTU notes section as a disabled textarea holding the stored CtuNotes value,
 * HTML-encoded so the note text cannot alter the surrounding markup.
 */
using Alvovio.Diag.Framework;
using System.Net;
using System.Text;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    class CtuNotesReporter : CtuReportSection
    {
        protected override string SectionHeader
        {
            get 
            {
                return new LtString("CTU_Notes_Title_LT").GetTranslation();
            }
        }

        protected override void AppendData(StringBuilder html)
        {
            html.AppendLine("<textarea id='notes' class='agent-input' disabled>");
            html.AppendLine(WebUtility.HtmlEncode(CtuHelper.GetSdVar<string>("CtuNotes")));
            html.AppendLine("</textarea>");
        }
    }
}
