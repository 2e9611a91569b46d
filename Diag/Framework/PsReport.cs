using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Alvovio.Diag.Framework.PsDoc;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// One report of a proactive-service document: its content (Elements) becomes a section titled
    /// Title, followed by its subreports' sections as subsections. Stored in the report database
    /// (XML) inside a PsRptInfo.
    /// </summary>
    [XmlInclude(typeof(PsReport_Empty)), XmlInclude(typeof(PsReport_TextOnly)), XmlInclude(typeof(PsReport_Findings)),
     XmlInclude(typeof(PsReport_Collection)), XmlInclude(typeof(PsReport_MultiReport)), XmlInclude(typeof(PsReport_WithTable)),
     XmlInclude(typeof(PsReport_WithGraph))]
    public abstract class PsReport
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public Display Display { get; set; }
        public PsReportScore Score { get; set; }
        public bool IsPreface { get; set; }
        public bool IsAppendix { get; set; }
        public bool CanMerge { get; set; }
        public List<PsReport> SubReports { get; set; }

        /// <summary>
        /// The report file that database-backed tables read from; not stored.
        /// </summary>
        [XmlIgnore]
        public DbFile DbFile { get; set; }

        protected PsReport()
        {
            Display = Display.All;
            SubReports = new List<PsReport>();
        }

        protected PsReport(PsReport psReport) : this()
        {
            Id = psReport.Id;
            Title = psReport.Title;
            Display = psReport.Display;
            Score = psReport.Score;
            IsPreface = psReport.IsPreface;
            IsAppendix = psReport.IsAppendix;
            CanMerge = psReport.CanMerge;
            SubReports = psReport.SubReports;
            DbFile = psReport.DbFile;
        }

        public abstract IEnumerable<Element> Elements { get; }

        /// <summary>
        /// One section with this report's title and elements, holding the subreports' sections; a
        /// report with neither title nor elements gives none.
        /// </summary>
        public virtual IEnumerable<Section> Sections
        {
            get
            {
                var elements = Elements.ToArray();
                if (string.IsNullOrEmpty(Title) && elements.Length == 0)
                    yield break;
                var section = new Section(Title ?? string.Empty, Translate.Yes, elements) { Id = Id };
                AddSubsections(section);
                yield return section;
            }
        }

        internal protected virtual void AddSubsections(Section section)
        {
            foreach (var r in SubReports)
                section.Subsections.AddRange(r.Sections);
        }

        /// <summary>
        /// Only reports marked CanMerge take part in merging.
        /// </summary>
        [XmlIgnore]
        public bool HasMergeableContent { get { return CanMerge; } }

        /// <summary>
        /// Adds psReport's data (a report of the same kind with the same Id or Title) to this one.
        /// </summary>
        public void Merge(PsReport psReport)
        {
            MergeData(psReport);
        }

        protected virtual void MergeData(PsReport psReport) { }
    }
}
