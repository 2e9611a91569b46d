/*
 * Builds the executive summary. OnAdd sets the title and adds an intro paragraph. It then adds a
 * score card section with a pie chart and a table of finding counts per status, followed by one
 * section per severity that links each finding to its bookmark, and renders the whole thing
 * numbered through AddNumbered. OnBeforeItems gives the children a new settings object one TOC
 * level deeper. Both the bookmark pass and the add pass advance the TOC ordinal. Unknown and
 * UnknownAndHealthy findings are counted and listed together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Document.Word
{
    internal class SummaryFormatter : Formatter<Summary>
    {
        /// <summary>
        /// The list order sets the section order: High, Medium, Low, then undetermined.
        /// </summary>
        private static readonly List<SeverityDisplay> _Severitys = new List<SeverityDisplay>()
                { new SeverityDisplay(Status.High, "HighSeveritySummaryTitle_LT", "HighSeveritySummaryText_LT"),
                  new SeverityDisplay(Status.Medium, "MediumSeveritySummaryTitle_LT", "MediumSeveritySummaryText_LT"),
                  new SeverityDisplay(Status.Low, "LowSeveritySummaryTitle_LT", "LowSeveritySummaryText_LT"),
                  new SeverityDisplay(Status.UnknownAndHealthy, "UndeterminedSeveritySummaryTitle_LT", "UndeterminedSeveritySummaryText_LT"),
                };

        /// <summary>
        /// The summary sets no bookmark of its own but still uses up one TOC ordinal in this pass.
        /// </summary>
        protected override void OnSetBookmark(Summary element, WordDocSettings wordDocSettings)
        {
            wordDocSettings.IncrementTocOrdinal();
        }

        protected override WordDocSettings OnBeforeItems(Summary element, WordDocSettings wordDocSettings)
        {
            // A new settings object carries the deeper TOC level to the children.
            var newWordDocSettings = new WordDocSettings(wordDocSettings);
            newWordDocSettings.IncrementTocLevel();
            return newWordDocSettings;
        }

        protected override void OnAdd(Summary element, WordDocSettings wordDocSettings)
        {
            element.Title = "ExecutiveSummary_LT";
            var text = new Text("ExecutiveSummaryText_LT") { FontStyle = FontStyle.Italic, TextColor = Color.Red };
            element.Items.Add(new Paragraph(text));
            AddScoreCard(element, wordDocSettings);
            // A severity with no matching findings adds no section.
            foreach (var t in _Severitys) {t.Add(element, wordDocSettings);}
            element.AddNumbered(wordDocSettings);
            wordDocSettings.IncrementTocOrdinal();
        }

        private void AddScoreCard(Summary element, Settings settings)
        {
            var dt = GetScoreData(settings);
            var section = new TableOfContent("FindingScorecardTitle_LT");
            section.Items.Add(new Paragraph("FindingScorecardText_LT"));
            section.Items.Add(new PieChart(dt));
            section.Items.Add(new Table(dt));
            element.Items.Add(section);
        }

        private DataTable GetScoreData(Settings settings)
        {
            // Two columns: the translated status label and the number of findings with that
            // status.
            var dt = new DataTable { Columns = { new DataColumn("HealthStatus_LTHD", typeof(string)), new DataColumn("Count_LT", typeof(int)) } };
            // Displayed findings are grouped by status, and the groups come out ordered from the
            // highest status value down.
            var data = 
                settings.SdDoc.Find<Finding>(settings.Display).OrderByDescending(p => p.Status)
                    .GroupBy(p => p.Status)
                    .Select(p => new { Status = p.Key, Count = p.Count() })
                    .Select(p => new { p.Status, p.Count });
            bool found = false;
            foreach (var a in data)
            {
                // If no OK group exists, an OK row with count 0 is added after the loop, so the
                // score card always shows OK.
                if (a.Status == Status.OK) { found = true; }
                // Both unknown statuses fold into a single UnknownAndHealthy row.
                if (a.Status == Status.Unknown || a.Status == Status.UnknownAndHealthy) { MergeStatus(dt, a.Count); }
                else
                {
                    dt.Add(a.Status.BuildLT(), a.Count);
                }
            }
            if (found == false)
            {
                dt.Add(Status.OK.BuildLT(), 0);
            }
            return dt;
        }

        /// <summary>
        /// Example: Unknown with 3 findings and UnknownAndHealthy with 2 give one row with 5.
        /// Single quotes are doubled so the label is a valid literal in the Select filter.
        /// </summary>
        private void MergeStatus(DataTable dt, int count)
        {
            string status = Status.UnknownAndHealthy.BuildLT();
            var rows = dt.Select(string.Format("HealthStatus_LTHD = '{0}'", (status ?? "").Replace("'", "''")));
            if (rows.Length == 0)
            {
                dt.Add(status, count);
                return;
            }
            var row = rows[0];
            // Column 1 is the int count column, so the cast and the addition keep the int type.
            row[1] = (int)row[1] + count;
        }
        
        /// <summary>
        /// Describes one severity section: which status it collects, plus its title and intro text
        /// keys.
        /// </summary>
        private class SeverityDisplay
        {
            private readonly Status _Status;
            private readonly string _Title;
            private readonly string _Text;

            internal SeverityDisplay(Status status, string title, string text)
            {
                _Status = status;
                _Title = title;
                _Text = text;
            }

            /// <summary>
            /// The section and its table are created only when the first matching finding appears.
            /// Each row links to the finding's bookmark, so the bookmark pass must already have
            /// run.
            /// </summary>
            internal void Add(Summary element, Settings settings)
            {
                TableOfContent section = null;
                DataTable dt = null;
                foreach (var f in GetFindings(settings))
                {
                    if (section == null) { Create(out section, out dt); }
                    dt.Add(new Link(f.Bookmark.Id, f.Bookmark.Text), f.Title, f.Status);
                }
                if (section != null) { element.Items.Add(section); }
            }

            private IEnumerable<Finding> GetFindings(Settings settings)
            {
                if (_Status != Status.UnknownAndHealthy)
                {
                    return settings.SdDoc.Find<Finding>(settings.Display).Where(p => p.Status == _Status).Select(p => p);
                }
                // The undetermined section also includes plain Unknown findings.
                return settings.SdDoc.Find<Finding>(settings.Display).Where(p => p.Status == Status.UnknownAndHealthy || p.Status == Status.Unknown).Select(p => p);
            }

            private void Create(out TableOfContent toc, out DataTable dt)
            {
                toc = new TableOfContent(_Title);
                // The intro paragraph is added only when a text key is given.
                if (!_Text.IsNullOrEmpty()) { toc.Items.Add(new Paragraph(_Text)); }
                dt
                       = new DataTable
                           {
                               Columns =
                                   {
                                       new DataColumn("Section_LT", typeof (Link)), new DataColumn("Finding_LTHD", typeof (string)), new DataColumn("Severity_LTHD", typeof (string))
                                   }
                           };
                toc.Items.Add(new Table(dt));
            }
        }
    }
}
