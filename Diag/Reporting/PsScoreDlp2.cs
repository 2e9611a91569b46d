/*
 * Holds the DLP proactive service figures for the "psscore_dlp2" table. Each column name is the
 * lowercase form of its property name, so renaming one calls for changing the other to keep them
 * in step. The channel activation and security advisory figures are all doubles, and the agent
 * count is an int. None declares a Default, so unset values stay 0. The class has no JsonVersion
 * and uses PingFkColumns.
 */
#region


#endregion

namespace Alvovio.Diag.Reporting
{
    // This class handles the reporting of the Proactive Service Layout of DataLoss Prevention reports
    // It is an alternative to PsScoreDlp, using different table and column names

    [ReportTable("psscore_dlp2", IsForLuna = true,
        Options = ReportTable.OptionsType.PingFkColumns)]
    public class PsScoreDlp2
    {
        [ReportColumn("number_of_agents")]
        public int NumberOfAgents { get; set; }

        #region Enpoints Channels Activation Checks

        /// <summary>
        /// There are eight channel columns, one passive and one active for each of cloud, endpoint,
        /// network and storage.
        /// </summary>
        [ReportColumn("with_passive_cloud")]
        public double with_PassiveCloud { get; set; }

        [ReportColumn("with_active_cloud")]
        public double with_ActiveCloud { get; set; }

        [ReportColumn("with_passive_endpoint")]
        public double with_PassiveEndpoint { get; set; }

        [ReportColumn("with_active_endpoint")]
        public double with_ActiveEndpoint { get; set; }

        [ReportColumn("with_passive_network")]
        public double with_PassiveNetwork { get; set; }

        [ReportColumn("with_active_network")]
        public double with_ActiveNetwork { get; set; }

        [ReportColumn("with_passive_storage")]
        public double with_PassiveStorage { get; set; }

        [ReportColumn("with_active_storage")]
        public double with_ActiveStorage { get; set; }

        #endregion

        #region Security Advisory checks

        /// <summary>
        /// There are three advisory figures: enforce, detection and agent.
        /// </summary>
        [ReportColumn("with_security_advisories_enforce")]
        public double with_security_advisories_enforce { get; set; }

        [ReportColumn("with_security_advisories_detection")]
        public double with_security_advisories_detection { get; set; }

        [ReportColumn("with_security_advisories_agent")]
        public double with_security_advisories_agent { get; set; }

        #endregion
    }
}
