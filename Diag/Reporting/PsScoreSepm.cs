#region

using Alvovio.Diag.Framework;

#endregion

namespace Alvovio.Diag.Reporting
{
    // This class handles the reporting of the Proactive Service Layout of SEPM reports

    [ReportTable("psscore_sepm", IsForLuna = true,
        Options = ReportTable.OptionsType.PingFkColumns)]
    public class PsScoreSepm
    {
        #region SEPM Payload

        /// <summary>
        /// The status column holds at most 20 characters.
        /// </summary>
        [ReportColumn("server_status", Size = 20)]
        public string ServerStatus { get; set; }

        /// <summary>
        /// An int with no default, so an unset total is stored as 0.
        /// </summary>
        [ReportColumn("total")]
        public int Total { get; set; }

        #endregion

        #region SEPM FOLDER INFORMATION

        // Security advisory status for the folder

        [ReportColumn("with_security_advisories")]
        public double WithAdvisories { get; set; }

        // Anti-Virus and Spyware Protection
        // With Acceptable Anti-Virus and Spyware Protection

        [ReportColumn("with_acceptable_antivirus")]
        public double WithAcceptableAV { get; set; }

        // Firewall
        // With Acceptable Firewall

        [ReportColumn("with_acceptable_firewall")]
        public double WithAcceptableFW { get; set; }

        // Intrusion Prevention Signatures
        // With Acceptable Intrusion Prevention Signatures

        [ReportColumn("with_acceptable_ips")]
        public double WithAcceptableIPS { get; set; }

        // SONAR
        // With Acceptable SONAR

        [ReportColumn("with_acceptable_sonar")]
        public double WithAcceptableBASH { get; set; }

        // Download Insight
        // With Acceptable Download Insight State

        [ReportColumn("with_acceptable_download_insight")]
        public double WithAcceptableDA { get; set; }

        // Tamper
        // With Acceptable Tamper Protection Status

        [ReportColumn("with_acceptable_tamper")]
        public double WithAcceptableTamper { get; set; }

        #endregion
    }
}
