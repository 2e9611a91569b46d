/*
 * Builds the section listing OK findings. It sets the title, adds an intro paragraph and a
 * two-column table with each displayed OK finding's title and recommendation, renders the section
 * numbered through AddNumbered, and then advances the TOC ordinal.
 */
using System.Data;
using System.Linq;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Document.Word
{
    internal class SummaryOksFormatter : Formatter<SummaryOks>
    {
        protected override void OnAdd(SummaryOks element, WordDocSettings wordDocSettings)
        {
            element.Title = "OkSeveritySummaryTitle_LT";
            element.Items.Add(new Paragraph("OkSeveritySummaryText_LT"));
            var dt = GetOkData(wordDocSettings);
            element.Items.Add(new Table(dt));
            element.AddNumbered(wordDocSettings);
            wordDocSettings.IncrementTocOrdinal();
        }

        private DataTable GetOkData(Settings settings)
        {
            var dt = new DataTable { Columns = { new DataColumn("Title_LTHD", typeof(string)), new DataColumn("Recommendation_LTHD", typeof(string)) } };
            // Only findings that are shown under the current Display setting and have status OK
            // are listed.
            foreach (var f in settings.SdDoc.Find<Finding>(settings.Display).Where(p => p.Status == Status.OK).Select(p => p))
            {
                dt.Add(f.Title, f.Recommendation);
            }
            return dt;
        }
    }
}
