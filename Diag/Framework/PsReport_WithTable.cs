/*
 * Yields a report's elements in a fixed order: paragraphs before, the subclass's before-table
 * elements, the table, the subclass's after-table elements, then paragraphs after. MergeData
 * combines another table report's data into this report's table.
 */
using System.Collections.Generic;

namespace Alvovio.Diag.Framework
{
    public class PsReport_WithTable_Base : PsReport
    {
        private List<PsDoc.TextElement> _ParagraphsBefore = new List<PsDoc.TextElement>();
        private List<PsDoc.Paragraph> _ParagraphsAfter = new List<PsDoc.Paragraph>();

        /// <summary>
        /// The internal constructor restricts creating and subclassing instances to this assembly.
        /// </summary>
        internal PsReport_WithTable_Base() { }

        public void AddParagraphBefore(string s, PsDoc.Translate translate = PsDoc.Translate.Yes)
        {
            // Every before-paragraph keeps with the next element, so the whole group stays
            // attached to whatever follows it.
            _ParagraphsBefore.Add(new PsDoc.Paragraph(s, translate) { KeepWithNext = true });
        }

        public void AddParagraphAfter(string s, PsDoc.Translate translate = PsDoc.Translate.Yes)
        {
            // All after-paragraphs except the latest are kept with the next, so the group does not
            // split.
            _ParagraphsAfter.ForEach(p => p.KeepWithNext = true);
            _ParagraphsAfter.Add(new PsDoc.Paragraph(s, translate));
        }

        public List<PsDoc.TextElement> ParagraphsBefore
        {
            get { return _ParagraphsBefore; }
        }
        public List<PsDoc.Paragraph> ParagraphsAfter
        {
            get { return _ParagraphsAfter; }
        }
        
        /// <summary>
        /// Main table.
        /// </summary>
        public PsDoc.Table Table { get; set; }

        public override IEnumerable<PsDoc.Element> Elements
        {
            get
            {
                foreach (var p in _ParagraphsBefore)
                    yield return p;

                foreach (var e in ElementsBeforeTable)
                    yield return e;

                // A table with no data source is left out of the output.
                if (Table != null && Table.DataSource != null)
                    yield return Table;

                foreach (var e in ElementsAfterTable)
                    yield return e;

                foreach (var p in _ParagraphsAfter)
                    yield return p;
            }
        }

        protected virtual IEnumerable<PsDoc.Element> ElementsBeforeTable
        {
            // The default hooks yield nothing. Subclasses such as the graph report override them.
            get { return new PsDoc.Element[] { }; }
        }

        protected virtual IEnumerable<PsDoc.Element> ElementsAfterTable
        {
            get { return new PsDoc.Element[] { }; }
        }

        /// <summary>
        /// Reports of other types are ignored. Both reports must have a Table with a data source.
        /// Each DbDataSource first receives its own report's DbFile, then the other report's data
        /// is merged into this one.
        /// </summary>
        protected override void MergeData(PsReport psReport)
        {
            var pst = psReport as PsReport_WithTable_Base;
            if (pst == null)
                return;

            SetSqlDataSource(this);
            SetSqlDataSource(pst);

            this.Table.DataSource.MergeData(pst.Table.DataSource);
        }

        private void SetSqlDataSource(PsReport_WithTable_Base psReport)
        {
            // Only a DbDataSource gets a DbFile. Any other data source is left unchanged.
            var pst = psReport.Table.DataSource as PsDoc.DbDataSource;
            if (pst == null)
                return;

            pst.DbFile = psReport.DbFile;
        }

    }

    /// <summary>
    /// The concrete, sealed form adds nothing, so it uses the base class's empty hooks.
    /// </summary>
    public sealed class PsReport_WithTable : PsReport_WithTable_Base
    {

    }
}
