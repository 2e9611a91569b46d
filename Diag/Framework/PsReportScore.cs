using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.POScore;
using Alvovio.Diag.Tables;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Score carried by a report; nested scores are combined by ComputeAverageScore. Defaults are
    /// score 0, weight 10, status Valid, shown in every display context.
    /// </summary>
    public class PsReportScore
    {
        private List<NameValuePair<long>> _AdditionalData = new List<NameValuePair<long>>();
        public PsReportScore()
        {
            this.Score = 0.0;
            this.Weight = 10;
            this.Context = PsDoc.Display.All;
            this.Status = StatusType.Valid;
        }

        public double Score { get; set; }
        public StatusType Status { get; set; }
        public int Weight { get; set; }
        public AggregationType Aggregation { get; set; }
        public List<NameValuePair<long>> AdditionalData { get { return this._AdditionalData; } }
        public PsDoc.Display Context { get; set; }

        public void AddData<T>(Db db, string key, DbVarClass<T> data)
        {
            if (data != null)
                this.AdditionalData.Add(new NameValuePair<long>(key, data.Write(db)));
        }

        public enum AggregationType
        {
            WeightedAverage,
            Scale
        }

        /// <summary>
        /// Walks all reports and subreports depth first. The first score whose status is not Valid
        /// stops the walk, and that status is returned. Weighted scores give the average, and Scale
        /// scores multiply it. Example: weights 10 and 30 with scores 2 and 4 give (20+120)/40 =
        /// 3.5, and a Scale score of 0.5 turns that into 1.75.
        /// </summary>
        public static StatusType ComputeAverageScore(IEnumerable<PsReport> reports,
            PsDoc.Display context, List<NameValuePair> data, Db db, out double score)
        {
            //step 1, compute the average
            score = 0.0;
            double totalscore = 0.0;
            int totalweight = 0;

            //if some of the scores contain scale aggregation, then the score aggregator must use scaling
            double scale = 1.0;
            bool use_scale = false;

            foreach (PsReportScore reportscore in TraverseReports(reports, context))
            {
                // On an early return, data keeps the entries added so far, and score stays 0.
                if (reportscore.Status != StatusType.Valid)
                    return reportscore.Status;

                switch(reportscore.Aggregation)
                {
                    case AggregationType.WeightedAverage:
                        totalweight += reportscore.Weight;
                        totalscore += reportscore.Weight * reportscore.Score;
                        break;

                    // A Scale score adds no weight, so a set made only of Scale scores has a total
                    // weight of zero.
                    case AggregationType.Scale:
                        scale *= reportscore.Score;
                        use_scale = true; //use scale, so score aggregator must also use scaling
                        break;
                }

                //remap data ids into actual data, to be serialized later by caller
                data.AddRange(
                    reportscore.AdditionalData.ConvertAll((kvp) => new NameValuePair(kvp.Name, LookupVarClass(kvp.Value, db))));

            }

            //if the item is flagged to use scale, then dummy value 1 to force the score aggregator to use scale as well
            if (totalweight <= 0)
            {
                // Example of scale only: with scale factors 0.5 and 0.8, the average becomes 1/1
                // and the result is 0.4.
                if (use_scale)
                { totalweight = 1; totalscore = 1; }
                else return StatusType.NoScore;
            }

            var average = totalscore / totalweight;

            //for scoring aggregators that supports over and underweight item, then scale adjust the result
            var result = (average * scale);
            
            // Rounded to three decimals, so 1.23456 becomes 1.235.
            score = System.Math.Round(result, 3);

            return StatusType.Valid;
        }

        /// <summary>
        /// Parent scores come before their subreports' scores. Scores whose context does not match
        /// are skipped, but their subreports are still visited.
        /// </summary>
        private static IEnumerable<PsReportScore> TraverseReports(IEnumerable<PsReport> reports, PsDoc.Display context)
        {
            if (reports != null)
            {
                foreach (var report in reports)
                {
                    if (report.Score != null && ExtensionMethods.IsWordDoc(report.Score.Context, context))
                        yield return report.Score;

                    if (report.SubReports != null)
                    {
                        foreach (var sr in TraverseReports(report.SubReports, context))
                        {
                            yield return sr;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Retrieve the actual var class from the specified db from its id.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        private static object LookupVarClass(long id, Db db)
        {
            // Any failure during lookup produces a null value in the data instead of an exception.
            try
            {
                var v = SdVarClass.Lookup<object>(db, id, BrileRoProperties.Current.ExecutionDir);
                return v;
            }
            catch
            {
                return null;
            }
        }
    }
}
