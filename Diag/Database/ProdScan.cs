/*
 * Defines the category codes for diagnostic scans as an enum nested in an otherwise empty class.
 * Several of its names are aliases that share a value with an earlier member.
 */
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Database
{
    public class ProdScan
    {
        #region Enums

        /// <summary>
        /// Members without an explicit value count up from Unknown = 0, so ForSupport is 1 and
        /// SalesEngineerValue is 23. Because aliases share values, turning such a value into text
        /// may give either of its names.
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
            // Names callers use: later spellings of the members above, and categories added after them.
            None = Unknown, Undefined = Unknown, Health = HealthCheck, BestPractices = BestPractice, Preinstall = PreInstallation,
            /// <summary>
            /// SYSTEM restarts the numbering at 24. Without it, the next member would follow the
            /// alias before it (Preinstall = 3), take the value 4 and collide with HealthCheck.
            /// </summary>
            SYSTEM = SalesEngineerValue + 1, ShowProduct, OsProblem, ProductDetection, InstallFolderValidation, OrphanGUIDScan,
            FileSignatureAnalysis, ValidateScriptFile, BasicProductInformation, RegistryValidation, FileValidation,
            ServiceValidation, FileVersionValidation, SelfHelpScan, LpaBasePolicy, RHCutilities, Agent, Virus,
            SimplifiedSelsarex, ProductState, PassiveScan, NAVDiagFile, Integration, Configuration, AvailableOnDemandLogs,
            Application, diagScanSummary, Upload, SystemInfo, Requirements, ProductScanning, ProactiveStatusCheck, Proactive,
            PerformanceTest, PerformanceData, Overall, Other, Normal, NonProductRelated, NetUpdStat, MalwareDetectionLogs,
            LuInf, LoadPoints, InstallInfo, InfoCollection, HelpDb, Definitions, CodePolicyDetection, BasicPropertyData,
            AllPropertyData, AllLogs, Activation, ActionItem,
            AutoRun,
            Req = Requirements,
         }
        #endregion Enums      
    }
}
