/*
 * Tallies security advisories by severity and tracks the highest severity seen.
 * MaxSecurityAdvisory keeps a running maximum. SecurityAdvisoriesCount keeps per-bucket counts
 * with derived totals and is stored as a database variable whose source name ends in its Name.
 */
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using static Alvovio.Diag.Tables.SdSecurityAdvisoryTbl;

namespace Alvovio.Diag.Products
{
    public class MaxSecurityAdvisory
    {
        public SeverityType Severity { get; private set; }
        public MaxSecurityAdvisory()
        {
            Severity = SeverityType.none;
        }

        /// <summary>
        /// Unknown is treated as critical. The comparison uses the enum's underlying values: a
        /// lower value is ignored, and an equal or higher one replaces the current maximum, which
        /// starts at none.
        /// </summary>
        public void Update(SeverityType severity)
        {
            if (severity == SeverityType.unknown)
            {
                severity = SeverityType.critical;
            }

            if (severity < Severity) return;

            Severity = severity;


        }
    }

    public class SecurityAdvisoriesCount : DbVarClass<SecurityAdvisoriesCount>
    {
        protected override string Dll { get { return "PelnoFen.dll"; } }

        /// <summary>
        /// For Name Server1 the source is SecurityAdvisoriesCount.Server1.
        /// </summary>
        protected override ObjectName Source { get { return new ObjectName("SecurityAdvisoriesCount." + Name); } }


        public string Name { get; set; }

        public bool IsValid { get; set; }

        public int Low { get; set; }

        public int Medium { get; set; }

        public int High { get; set; }

        public bool HasAny
        {
            get { return Total > 0; }
        }

        public bool HasMediumOrHigh
        {
            get { return TotalMediumAndHigh > 0; }
        }

        public int Total
        {
            get { return Low + Medium + High; }
        }

        public int TotalMediumAndHigh
        {
            get { return Medium + High; }
        }

        public SecurityAdvisoriesCount()
        {

        }

        public SecurityAdvisoriesCount(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Critical counts as High, moderate as Medium and low as Low. Any other value, including
        /// unknown, changes no count, unlike in MaxSecurityAdvisory.Update.
        /// </summary>
        public void Add(SeverityType severity)
        {
            switch (severity)
            {
                case SeverityType.critical:
                    High++;
                    break;
                case SeverityType.moderate:
                    Medium++;
                    break;
                case SeverityType.low:
                    Low++;
                    break;
            }
        }
    }
}
