/*
 * Presents its sub-reports as one report: its elements are each sub-report's elements in order,
 * and building subsections is passed on to every sub-report in turn.
 */
using System.Collections;
using System.Collections.Generic;
using Alvovio.Diag.Framework.PS;
using Alvovio.Diag.Tables;
using static Alvovio.Diag.POScore;

namespace Alvovio.Diag.Framework
{
    public sealed class PsReport_MultiReport : PsReport
    {
        public override IEnumerable<Alvovio.Diag.Framework.PsDoc.Element> Elements
        {
            get
            {
                foreach (var r in SubReports)
                {
                    foreach (var e in r.Elements)
                        yield return e;
                }
            }
        }

        internal protected override void AddSubsections(Alvovio.Diag.Framework.PsDoc.Section section)
        {
            // Every sub-report adds to the same section, so their subsections follow the order of
            // SubReports.
            foreach (var r in SubReports)
                r.AddSubsections(section);
        }
    }
}
