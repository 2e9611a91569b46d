/*
 * Builds a table report with one optional graph and a group of paragraphs, placed either before or
 * after the table. The base class's Elements calls ElementsBeforeTable and ElementsAfterTable
 * around the table, and GraphPosition makes exactly one of them yield anything.
 */
using System.Collections.Generic;
using Alvovio.Diag.Framework.PsDoc;

namespace Alvovio.Diag.Framework
{
    public sealed class PsReport_WithGraph : PsReport_WithTable_Base
    {        
        public enum Position
        {
            BeforeTable,
            AfterTable
        }

        public Graph Graph { get; set; }
        
        /// <summary>
        /// Defaults to BeforeTable, the enum's first member.
        /// </summary>
        public Position GraphPosition { get; set; }


        /// <summary>
        /// Before the table the graph comes first, then the paragraphs. After the table the order
        /// is reversed. Either way the paragraphs sit between the graph and the table.
        /// </summary>
        protected override IEnumerable<Element> ElementsBeforeTable
        {
            get
            {
                if (GraphPosition != Position.BeforeTable)
                    yield break;
                if (Graph != null)
                    yield return Graph;
                foreach (var p in _ParagraphsBetween)
                    yield return p;
            }
        }

        protected override IEnumerable<Element> ElementsAfterTable
        {
            get
            {
                if (GraphPosition != Position.AfterTable)
                    yield break;
                foreach (var p in _ParagraphsBetween)
                    yield return p;
                if (Graph != null)
                    yield return Graph;
            }
        }

        public List<PsDoc.Paragraph> ParagraphsBetween
        {
            get { return _ParagraphsBetween; }
        }

        public void AddParagraphBetween(string s, Translate translate = Translate.Yes)
        {
            // Marks every earlier paragraph KeepWithNext so the group stays together with what
            // follows. The newest paragraph stays unmarked until another one is added.
            _ParagraphsBetween.ForEach( p => p.KeepWithNext = true);
            _ParagraphsBetween.Add(new PsDoc.Paragraph(s, translate));
        }

        
        private List<PsDoc.Paragraph> _ParagraphsBetween = new List<PsDoc.Paragraph>();
    }
}
