using System.Collections;
using System.Collections.Generic;
using static Alvovio.Diag.POScore;
using Alvovio.Diag.Framework.PsDoc;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// A report without any content. A shortcut for completely empty reports (not even heading)
    /// and those that need to return only a score and no content
    /// </summary>
    public sealed class PsReport_Empty : PsReport
    {
        public PsReport_Empty()
            : base()
        {
        }

        public PsReport_Empty(PsReport psReport)
            : base(psReport)
        {
        }

        /// <summary>
        /// Convenient shortcut to add report score
        /// </summary>
        /// <param name="score"></param>
        /// <param name="weight"></param>
        public PsReport_Empty(double score, int? weight = null, StatusType status = StatusType.Valid)
        {
            // The score is set through object initialisation and the With calls. When weight is
            // null, the weight is 10, the same as the default.
            this.Score = new PsReportScore() { Score = score }
                .With(i => i.Weight = weight ?? 10)
                .With(i => i.Status = status);
            // This repeats the weight set just above it, and the result is unchanged.
            if (weight != null)
                this.Score.Weight = weight.Value;
        }

        /// <summary>
        /// Convenient shortcut to add report score with aggregation
        /// </summary>
        /// <param name="score"></param>
        /// <param name="aggregation"></param>
        public PsReport_Empty(double score, PsReportScore.AggregationType aggregation, StatusType status = StatusType.Valid)
        {
            // Weight keeps the default of 10. It is ignored when aggregation is Scale.
            this.Score = new PsReportScore() { Score = score, Aggregation = aggregation, Status = status };
        }

        /// <summary>
        /// No elements or sections, so this report adds only its score.
        /// </summary>
        public override IEnumerable<Alvovio.Diag.Framework.PsDoc.Element> Elements
        {
            get
            {
                return new PsDoc.Element[] { };
            }
        }

        public override IEnumerable<Alvovio.Diag.Framework.PsDoc.Section> Sections
        {
            get
            {
                return new PsDoc.Section[] { };
            }
        }
    }
}
