using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Framework.PS;
using Alvovio.Diag.Framework.PsDoc;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
    public sealed class PsReport_Findings : PsReport
    {
        public const string DetailedFindingsStr = "DetailedFindings_LT";
        /// <summary>
        /// The seveiry of the finding. If it's less than medium, then the finding is considered optional
        /// and won't be called out in TOC, bullet points, etc.
        /// </summary>
        public Alvovio.Diag.Framework.PS.PsFinding.Rating Severity { get; set; }
        /// <summary>
        /// The effort to recommendation. Used to hightlight quick wins
        /// </summary>
        public Alvovio.Diag.Framework.PS.PsFinding.Rating Effort { get; set; }
        /// <summary>
        /// What the finding is about
        /// </summary>
        public PsDoc.Paragraph Finding { get; set; }

        /// <summary>
        /// The impact of Finding to Target
        /// </summary>
        public PsDoc.Paragraph PotentialImpacts { get; set; }

        /// <summary>
        /// What need to do to mitigate the issue
        /// </summary>
        public PsDoc.Paragraph Recommendation { get; set; }

        private List<PsDoc.Paragraph> _Note = new List<PsDoc.Paragraph>();
        /// <summary>
        /// Notes
        /// </summary>
        public List<PsDoc.Paragraph> Note { get { return this._Note; } }

        /// <summary>
        /// Detailed Findings if there's any
        /// </summary>
        public PsDoc.Table DetailedFindings { get; set; }

        /// <summary>
        /// Output order is severity, effort, finding, impact, recommendation, notes, detailed
        /// table, and an empty paragraph last.
        /// </summary>
        public override IEnumerable<Alvovio.Diag.Framework.PsDoc.Element> Elements
        {
            get
            {
                {
                    // this is not exactly a pretty construct, but just create specific severity/effort paragraphs from
                    // the common Paragraph class
                    var p = this.PrependHeadingSpan(
                        new PsDoc.Paragraph(Severity.BuildLT(), Translate.Yes),
                        LtString.Format("{1}: ", "Severity_LT"));
                    if (p != null)
                        yield return p;
                }
                {
                    var p = this.PrependHeadingSpan(
                        new PsDoc.Paragraph(Effort.BuildLT(), Translate.Yes),
                        LtString.Format("{1}: ", "Effort_LT"));
                    if (p != null)
                        yield return p;
                }
                // Any section that is null is left out, so it gets neither a heading nor a
                // paragraph.
                if (this.Finding != null)
                    yield return this.PrependHeadingSpan(this.Finding, LtString.Format("{1}: ", "Finding_LT"));
                if (this.PotentialImpacts != null)
                    yield return this.PrependHeadingSpan(this.PotentialImpacts, LtString.Format("{1}: ", "PotentialImpacts_LT"));
                if (this.Recommendation != null)
                    yield return this.PrependHeadingSpan(this.Recommendation, LtString.Format("{1}: ", "Recommendation_LT"));
                {
                    bool first = true;
                    foreach (var n in this.Note)
                    {
                        // Only the first note gets the bold "Note" heading. Later notes are marked
                        // KeepWithNext.
                        if (first)
                            yield return PrependHeadingSpan(n, LtString.Format("{1}: ", "Note_LT"));
                        else
                        {
                            // this makes sure the header of the next paragraph after the first one is
                            // keep with the previous one
                            n.KeepWithNext = true;
                            yield return n;
                        }
                        first = false;
                    }
                }
                // detailed findings if there's any
                if (this.DetailedFindings != null)
                {
                    yield return this.DetailedFindings;
                }
                // add the minimum element required for the report to show up in the final collation
                yield return new PsDoc.Paragraph();
            }
        }

        /// <summary>
        /// Builds a new paragraph made of a bold heading span followed by the spans of p. It keeps
        /// p's style, and p itself is not changed. KeepWithNext keeps the label on the same page as
        /// the content after it.
        /// </summary>
        private PsDoc.Paragraph PrependHeadingSpan(PsDoc.Paragraph p, string span_text)
        {
            var tmp = new PsDoc.Paragraph()
            {
                Style = p.Style,
                KeepWithNext = true
            }
            .With(i => i.Spans.Add(new Span(span_text, Translate.Yes)
            {
                Style = new FontStyle()
                {
                    Bold = true,
                }
            }))
            .With(i => i.Spans.AddRange(p.Spans));
            return tmp;
        }

        /// <summary>
        /// Reports of any other type, and those with no detailed data, add nothing.
        /// </summary>
        protected override void MergeData(PsReport psReport)
        {
            PsReport_Findings that = psReport as PsReport_Findings;
            if (that == null)
                return;

            // If this report has no table, it takes the other report's whole table. If it has a
            // table with no data, it takes only the data source. Otherwise the two data sources
            // are merged.
            if (that.DetailedFindings == null || that.DetailedFindings.DataSource == null)
                return;

            // take detailed findings from that instead of this, because this may not have detailed findings at all.
            if (this.DetailedFindings == null)
                this.DetailedFindings = that.DetailedFindings;
            else if (this.DetailedFindings.DataSource == null)
                this.DetailedFindings.DataSource = that.DetailedFindings.DataSource;
            else
                this.DetailedFindings.DataSource.MergeData(that.DetailedFindings.DataSource);
        }
    }
}
