using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Database
{
    public class ProdScan
    {
        #region Enums

        /// <summary>
        /// Values after Unknown number on from 1 in declaration order, so inserting or reordering
        /// entries changes the numbers of those that follow.
        /// </summary>
        public enum CategoryType
        {
            Unknown = 0,
            ForSupport,
            Custom,
            PreInstallation,
            HealthCheck,
            SecurityCheck,
            Performance,
            BestPractice,
            RemoteInstallation,
            WizProduct,
            Debug,
            InitialScan,
            LpaData,
            BasicLogs,
            DetailedLogs,
            MinimalForSupport,
            ExtendedForSupport,
            CustomFile,
            DebugLogs,
            ThreatScanReports,
            IndependentTools,
            DirectFix,
            ProactiveServices,
            SalesEngineerValue,
         }
        #endregion Enums      
    }
}
