/*
 * Holds the DLP proactive service figures for the "psscore_dlp" table: a channel coverage score,
 * three security advisor scores, an agent count and one text field per detection role. It does not
 * derive from JsonPingVersion, so it has no JsonVersion. It uses the PingFkColumns option instead
 * of PingColumns. Several property names differ from their column names, so the ReportColumn
 * attribute must be kept in step when renaming.
 */
#region


#endregion

namespace Alvovio.Diag.Reporting
{
    // This class handles the reporting of the Proactive Service Layout of DataLoss Prevention reports

    [ReportTable("psscore_dlp", IsForLuna = true,
        Options = ReportTable.OptionsType.PingFkColumns)]
    public class PsScoreDlp
    {
        #region Properties

        /// <summary>
        /// Numeric columns here declare no Default, and unset doubles and ints stay at 0.
        /// </summary>
        [ReportColumn("channel_coverage_score")]
        public double ChannelCoverageScore { get; set; }

        /// <summary>
        /// DLPEnforceSAFactor writes to enforce_security_advisor_score; the detection and agent
        /// factors follow the same naming pattern.
        /// </summary>
        [ReportColumn("enforce_security_advisor_score")]
        public double DLPEnforceSAFactor { get; set; }

        [ReportColumn("detection_security_advisor_score")]
        public double DLPDetectionSAFactor { get; set; }

        [ReportColumn("agent_security_advisor_score")]
        public double DLPAgentSAFactor { get; set; }

        [ReportColumn("number_of_agents")]
        public int NumberOfAgents { get; set; }

        /// <summary>
        /// Unknown maps to role_unknown; each role column is a string of up to 200 characters with
        /// a null default.
        /// </summary>
        [ReportColumn("role_unknown", Size = 200, Default = ReportColumn.DefaultType.Null)]
        public string Unknown { get; set; }

        [ReportColumn("role_passive_cloud", Size = 200,
            Default = ReportColumn.DefaultType.Null)]
        public string PassiveCloud { get; set; }

        [ReportColumn("role_active_cloud", Size = 200,
            Default = ReportColumn.DefaultType.Null)]
        public string ActiveCloud { get; set; }

        [ReportColumn("role_passive_endpoint", Size = 200,
            Default = ReportColumn.DefaultType.Null)]
        public string PassiveEndpoint { get; set; }

        [ReportColumn("role_active_endpoint", Size = 200,
            Default = ReportColumn.DefaultType.Null)]
        public string ActiveEndpoint { get; set; }

        [ReportColumn("role_passive_network", Size = 200,
            Default = ReportColumn.DefaultType.Null)]
        public string PassiveNetwork { get; set; }

        [ReportColumn("role_active_network", Size = 200,
            Default = ReportColumn.DefaultType.Null)]
        public string ActiveNetwork { get; set; }

        [ReportColumn("role_passive_storage", Size = 200,
            Default = ReportColumn.DefaultType.Null)]
        public string PassiveStorage { get; set; }

        [ReportColumn("role_active_storage", Size = 200,
            Default = ReportColumn.DefaultType.Null)]
        public string ActiveStorage { get; set; }

        #endregion
    }
}
