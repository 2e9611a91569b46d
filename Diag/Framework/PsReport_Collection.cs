using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Alvovio.Diag.POScore;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Represents a psreport that is fabricated from other reports. This basically allows a score element
    /// to be thought of as a collection of reports rather than per report per score.
    /// </summary>
    public sealed class PsReport_Collection : PsReport
    {
        /// <summary>
        /// A collection has no content of its own; its content comes only through the sections of
        /// its subreports.
        /// </summary>
        public override IEnumerable<PsDoc.Element> Elements
        {
            get
            {
                return new PsDoc.Element[] { };
            }
        }

        public override IEnumerable<PsDoc.Section> Sections
        {
            get
            {
                foreach (var r in SubReports)
                {
                    foreach (var s in r.Sections)
                        yield return s;
                }
            }
        }

        /// <summary>
        /// Left empty on purpose, so that the subreports' sections are not added a second time as
        /// subsections.
        /// </summary>
        internal protected override void AddSubsections(Alvovio.Diag.Framework.PsDoc.Section section)
        {
        }
    }
}
