namespace Alvovio.Diag.Os.SepConfigs {
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    #pragma warning disable 1591

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AVAutoProtectApplyModeEnableAutoProtect { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AVCommandScanScanForSecurityRisks { VIRAL_HEURISTIC, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AVCommandScanScanType { QUICK, FULL, CUSTOM, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AVQuarantineActionOnNewDefs { REPAIR_AND_RESTORE, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AVScheduledScanScanForSecurityRisks { VIRAL_HEURISTIC, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AVScheduledScanScanType { QUICK, FULL, CUSTOM, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AdvancedAPScanOptionsApplyModeStopAndReloadAutoProtect { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AdvancedAPScanOptionsApplyModeSystemStart { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AdvancedAPScanOptionsCleanFailureAction { DENY_IF_FAILED, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AdwareActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AdwareActionApplyModeOverrideSecurityRiskActions { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AdwareActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AdwareActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AdwareActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ApScanOptionsWhereToScanFiles { SCAN_EVERYWHERE, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AppAuthenticationProtectionAction { LOG, BLOCK, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AutoEnablerOptionsApplyModeAPEnablerEnabled { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AutoEnablerOptionsApplyModeAPEnablerInterval { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum BASHHighConfidenceApplyModeHighConfidenceAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum BASHHighConfidenceHighConfidenceAction { QUARANTINE, LOG, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum BASHLowConfidenceApplyModeAggressiveMode { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum BASHLowConfidenceApplyModeLowConfidenceAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum BASHLowConfidenceLowConfidenceAction { QUARANTINE, LOG, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum BASHPolicyApplyModeEnabled { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum BackupOptionsApplyModeBackupFileBeforeRepair { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum COEngineApplyModeEnabled { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum COEngineApplyModeSensitivity { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum COEngineApplyModeUseAlvovioDefaults { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum CloudScanApplyModeEnabledCloudScan { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum CompressedFilesApplyModeScanCompressed { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum CompressedFilesApplyModeScanDepth { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum CookieActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum CookieActionApplyModeOverrideSecurityRiskActions { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum CookieActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum CookieActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum CookieActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DANotificationOptionsApplyModeDisplayMessage { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DhcpServerAddressOperator { EQUAL, NOT_EQUAL, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DialersActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DialersActionApplyModeOverrideSecurityRiskActions { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DialersActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DialersActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DialersActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DownloadAdvisorOptionsApplyModeDAGrayFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DownloadAdvisorOptionsApplyModeDAGrayPrompt { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DownloadAdvisorOptionsApplyModeDAProgress { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DownloadAdvisorOptionsApplyModeDAThreshold { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DownloadAdvisorOptionsApplyModeDATrustIntranet { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DownloadAdvisorOptionsApplyModeEnableDA { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DownloadAdvisorOptionsDAGrayFirstAction { PROMPT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HPPActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HPPActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HPPNotificationsApplyModeDisplayAlert { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HPPNotificationsApplyModePromptStopService { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HPPNotificationsApplyModePromptTerminateProcess { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HPPPolicyApplyModeCommercialKeyloggerAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HPPPolicyApplyModeCommercialRemoteControlAppAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HPPPolicyCommercialKeyloggerAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HPPPolicyCommercialRemoteControlAppAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HackerToolsActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HackerToolsActionApplyModeOverrideSecurityRiskActions { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HackerToolsActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HackerToolsActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HackerToolsActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HeuristicsOptionsApplyModeBloodhoundLevel { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HeuristicsOptionsApplyModeEnableBloodhound { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HeuristicsOptionsBloodhoundLevel { DEFAULT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HttpProxyAuthenticationType { BASIC, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HttpProxyEncrypt { NONE, CLIENT_SIDE, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HttpProxyMode { NONE, SYSTEM, CUSTOM, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HttpsProxyAuthenticationType { BASIC, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HttpsProxyEncrypt { NONE, CLIENT_SIDE, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum HttpsProxyMode { NONE, SYSTEM, CUSTOM, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum InternetBrowserProtectionApplyModeHomepageAddress { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum InternetMailApplyModeDisplayLocally { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum InternetMailApplyModeEnableSnapin { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum InternetMailConnectionSettingsApplyModeAllowEncryptedPop3 { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum InternetMailConnectionSettingsApplyModeAllowEncryptedSmtp { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum InternetMailConnectionSettingsApplyModePop3Port { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum InternetMailConnectionSettingsApplyModeSmtpPort { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum InternetMailDisplaySettingsApplyModeDisplayIcon { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum InternetMailDisplaySettingsApplyModeDisplayProgressWindow { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum InternetMailHeuristicsApplyModeEnableOEH { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum InternetMailHeuristicsApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum InternetMailHeuristicsApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum InternetMailHeuristicsFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum InternetMailHeuristicsSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum JokeProgramsActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum JokeProgramsActionApplyModeOverrideSecurityRiskActions { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum JokeProgramsActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum JokeProgramsActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum JokeProgramsActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum LUAvDefinitionCheckFrequency { DAYS, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum LUChannelFailoverModeFrequency { HOURS, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum LinuxAVAutoProtectApplyModeEnableAutoProtect { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum LogHandlingAgeUnits { PURGE_DAYS, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum LogHandlingApplyModeAgeLimit { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum LoggingApplyMode { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum LotusNotesApplyModeDisplayLocally { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum LotusNotesApplyModeEnableSnapin { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum MacAVAutoProtectApplyModeEnableAutoProtect { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum MacAVScanSettingsScanSelection { DRIVES, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum MacGeneralScanSettingsScanResultsDisplay { SHOW_ONLY_WHEN_INFECTED_FILES_FOUND, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum MacScanNotificationFilesToDisplayInNotification { SHOW_ONLY_INFECTED_FILES, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum MacroVirusActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum MacroVirusActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum MacroVirusActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum MacroVirusActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum MailFileTypesApplyModeSelectedExtTypes { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum MicrosoftExchangeClientApplyModeDisplayLocally { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum MicrosoftExchangeClientApplyModeEnableSnapin { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum NetworkOptionsApplyModeCacheEntries { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum NetworkOptionsApplyModeCacheTimeout { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum NetworkOptionsApplyModeEnableCache { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum NetworkOptionsApplyModeTrustNetAP { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum NonMacroVirusActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum NonMacroVirusActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum NonMacroVirusActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum NonMacroVirusActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum NotificationApplyModeDisplayMessage { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum NotificationOptionsApplyModeDisplayMessage { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum NotificationOptionsApplyModeDisplayResultDialog { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum OtherActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum OtherActionApplyModeOverrideSecurityRiskActions { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum OtherActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum OtherActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum OtherActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PrimaryPrivateInsightServerProtocol { HTTP, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ProtectionTargetSettingsApplyModeDisplayMessage { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ProtectionTargetSettingsApplyModeProtectionLevel { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ProtectionTargetSettingsProtectionLevel { BLOCK_WITHOUT_LOG, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeBackupAgeUnits { PURGE_DAYS, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeBackupApplyModeAgeLimit { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeBackupApplyModeAgeUnits { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeBackupApplyModeEnablePurge { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeBackupApplyModeEnablePurgeSize { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeBackupApplyModePurgeSize { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeQuarantinedAgeUnits { PURGE_DAYS, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeQuarantinedApplyModeAgeLimit { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeQuarantinedApplyModeAgeUnits { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeQuarantinedApplyModeEnablePurge { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeQuarantinedApplyModeEnablePurgeSize { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeQuarantinedApplyModePurgeSize { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeRepairedAgeUnits { PURGE_DAYS, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeRepairedApplyModeAgeLimit { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeRepairedApplyModeAgeUnits { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeRepairedApplyModeEnablePurge { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeRepairedApplyModeEnablePurgeSize { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum PurgeRepairedApplyModePurgeSize { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum RecipientsApplyMode { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum RemediationOptionsApplyModeStopServices { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum RemediationOptionsApplyModeTerminateProcesses { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum RemoteAccessActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum RemoteAccessActionApplyModeOverrideSecurityRiskActions { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum RemoteAccessActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum RemoteAccessActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum RemoteAccessActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ScanLessApplyModeEnabledScanless { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ScanLessTrustedSign { ALVOVIO_TRUSTED_ONLY, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ScanOptionsApplyModeBlockSecurityRisks { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ScanOptionsApplyModeScanForSecurityRisks { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ScanOptionsScanForSecurityRisks { VIRAL_HEURISTIC, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ScanScheduleApplyModeIncrementalScanFrequency { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ScanScheduleApplyModeNewProcessScanningEnabled { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ScanScheduleApplyModeUseDefaultScanFrequency { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ScheduleScanTimeWindow { SCAN_UNTIL_FINISHED, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ScheduleType { DAILY, WEEKLY, MONTHLY, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SecurityRisksActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SecurityRisksActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SecurityRisksActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SecurityRisksActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SecuritySettingApplyModeBrowserProtectionLogOnlyMode { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SecuritySettingApplyModeEnableBrowserProtection { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SecuritySettingApplyModeEnableIds { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SecuritySettingApplyModeEnablePEP { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SelectedApplyModeNotifySelected { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SelectedApplyModeRecipients { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SelectedExtensionsListApplyMode { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SelectedSmtpApplyModePassword { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SelectedSmtpApplyModeReversePath { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SelectedSmtpApplyModeServerName { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SelectedSmtpApplyModeSmtpPort { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SelectedSmtpApplyModeUserName { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SenderApplyModeNotifySender { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SenderSmtpApplyModePassword { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SenderSmtpApplyModeReversePath { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SenderSmtpApplyModeServerName { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SenderSmtpApplyModeSmtpPort { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SenderSmtpApplyModeUserName { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SharedInsightCacheEncrypt { NONE, CLIENT_SIDE, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SpywareActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SpywareActionApplyModeOverrideSecurityRiskActions { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SpywareActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SpywareActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SpywareActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum StorageMigrationAccessType { ACCESSED, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SubmissionSettingsApplyMode { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SymProtectPolicyApplyModeDisableDefaultEventExclusions { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SymProtectPolicyApplyModeEnabled { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SymProtectPolicyApplyModeEventTimeoutDefault { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SymProtectPolicyApplyModeEventTimeoutQuery { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SymProtectPolicyApplyModeEventTimeoutSet { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum SymProtectPolicyApplyModeProtectStandalone { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ThreatActionExceptionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ThreatActionExceptionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ThreatActionExceptionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ThreatActionExceptionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ThreatTracerOptionsApplyModeClientFirewallAutoBlock { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ThreatTracerOptionsApplyModeEnableThreatTracer { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ThreatTracerOptionsApplyModePollForNetworkSessions { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ThreatTracerOptionsApplyModePollingInterval { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ThreatTracerOptionsApplyModeResolveSourceComputerIPAddress { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum TrackwareActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum TrackwareActionApplyModeOverrideSecurityRiskActions { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum TrackwareActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum TrackwareActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum TrackwareActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberAdvancedHeuristicsActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberAdvancedHeuristicsActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberAdvancedHeuristicsActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberAdvancedHeuristicsActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberExperimentalHeuristicsActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberExperimentalHeuristicsActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberExperimentalHeuristicsActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberExperimentalHeuristicsActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberMalwareActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberMalwareActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberMalwareActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberMalwareActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberReputationBasedAdvancedHeuristicsActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberReputationBasedAdvancedHeuristicsActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberReputationBasedAdvancedHeuristicsActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberReputationBasedAdvancedHeuristicsActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberSecurityRisksActionApplyModeFirstAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberSecurityRisksActionApplyModeSecondAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberSecurityRisksActionFirstAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum UberSecurityRisksActionSecondAction { QUARANTINE_THREAT, DELETE_THREAT, LEAVE_ALONE, CLEAN_THREAT, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum VirusLikeActivityOptionsApplyModeLowLevelFormatOfHardDiskAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum VirusLikeActivityOptionsApplyModeRemoveAlert { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum VirusLikeActivityOptionsApplyModeRemoveAlertSeconds { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum VirusLikeActivityOptionsApplyModeWriteToFloppyDiskBootRecordsAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum VirusLikeActivityOptionsApplyModeWriteToHardDiskBootRecordsAction { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum VirusLikeActivityOptionsLowLevelFormatOfHardDiskAction { ALLOW, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum VirusLikeActivityOptionsWriteToFloppyDiskBootRecordsAction { ALLOW, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum VirusLikeActivityOptionsWriteToHardDiskBootRecordsAction { ALLOW, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum WarningApplyModeInsertWarning { ADMIN, USER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum WindowsSecurityCenterDisableWSC { NEVER, }

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum WindowsSecurityCenterWSCAVAlert { NOACTION, }
}
