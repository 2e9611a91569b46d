using System;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Products
{
    public class SystemAdvisoryCount
    {
        public int Total { get; set; }

        public int Low { get; set; }

        public int Medium { get; set; }

        public int High { get; set; }


        /// <summary>
        /// Score in [0,1] that drops the more advisories are High or Medium. For example, Total 10,
        /// High 2 and Medium 4 gives 1 - 0.5*(0.2+0.2) = 0.8.
        /// </summary>
        public double PsScore
        {
            get
            {
                // Return maximum score if no High or Medium severity issues.
                // Urgent and Informational advisories are not the result of detected vulnerabilities but may be a result of missing data or found and/or missing software that application expects to be able to find.

                if (Medium + High == 0)
                    return 1.0;

                // Score is decreased by the share of High advisories and, at half weight, by the share of Medium advisories.

                return (1 - 0.5 * (((double)High / (double)Total) + (double)Medium * 0.5 / (double)Total)).Constrain(0.0, 1.0);
            }
        }

        /// <summary>
        /// Every severity adds to Total, but only High, Medium and Low have their own counters, so
        /// other severities make High and Medium a smaller share of Total.
        /// </summary>
        public void Add(SdSecurityAdvisoryTbl.SeverityType severity, int count = 1)
        {
            // The enum is defined with the most severe being the highest number and the least being the lowest.

            this.Total += count;

            switch (severity)
            {
                case SdSecurityAdvisoryTbl.SeverityType.High:
                    this.High += count;
                    break;

                case SdSecurityAdvisoryTbl.SeverityType.Medium:
                    this.Medium += count;
                    break;

                case SdSecurityAdvisoryTbl.SeverityType.Low:
                    this.Low += count;
                    break;
            }
        }
    }
}
