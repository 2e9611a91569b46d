namespace Alvovio.Diag.Os.SepConfigs {
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;
    
    
    #pragma warning disable 1591

    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DownloadAdvisorOptionsDAPrevalenceThreshold {
        
        /// <summary>
        /// UNKNOWN
        /// </summary>
        UNKNOWN,
        
        /// <summary>
        /// &lt;5
        /// </summary>
        FEWER5,
        
        /// <summary>
        /// &lt;50
        /// </summary>
        FEWER50,
        
        /// <summary>
        /// &lt;100
        /// </summary>
        FEWER100,
        
        /// <summary>
        /// &lt;500
        /// </summary>
        HUNDREDS,
        
        /// <summary>
        /// &lt;1000
        /// </summary>
        THOUSANDS,
        
        /// <summary>
        /// &lt;10000
        /// </summary>
        TEN_THOUSANDS,
        
        /// <summary>
        /// &lt;100000
        /// </summary>
        HUN_THOUSANDS,
        
        /// <summary>
        /// &gt;100000
        /// </summary>
        MILLIONS,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DriveTypesApplyModeCDRom {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DriveTypesApplyModeFloppy {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DriveTypesApplyModeNetwork {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DriveTypesApplyModeOnlyWhenFilesExecuted {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DynaCatApplyModeFirstAction {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DynaCatApplyModeOverrideActions {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DynaCatApplyModeSecondAction {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DynaCatFirstAction {
        
        /// <remarks/>
        QUARANTINE_THREAT,
        
        /// <remarks/>
        DELETE_THREAT,
        
        /// <remarks/>
        LEAVE_ALONE,
        
        /// <remarks/>
        CLEAN_THREAT,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum DynaCatSecondAction {
        
        /// <remarks/>
        QUARANTINE_THREAT,
        
        /// <remarks/>
        DELETE_THREAT,
        
        /// <remarks/>
        LEAVE_ALONE,
        
        /// <remarks/>
        CLEAN_THREAT,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ElamDriverOptionsAlterElamDriverResult {
        
        /// <remarks/>
        UNKNOWN,
        
        /// <remarks/>
        KNOWNBAD,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ElamDriverOptionsApplyModeEnabled {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum EntitlementState {
        
        /// <remarks/>
        ENTITLED,
        
        /// <remarks/>
        NOT_ENTITLED,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ExcludedExtensionsListApplyMode {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ExcludedFileListApplyMode {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ExcludedFolderListApplyMode {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ExecutableType {
        
        /// <remarks/>
        WINAPP,
        
        /// <remarks/>
        DRIVER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ExplicitGupEntryGupMappingType {
        
        /// <remarks/>
        GUP_IPADDRESS,
        
        /// <remarks/>
        GUP_HOSTNAME,
        
        /// <remarks/>
        GUP_SUBNET,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ExtensionsListApplyMode {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileCacheOptionsApplyModeFileCacheEntries {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileCacheOptionsApplyModeFileCacheSizeControl {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileCacheOptionsApplyModeRescanOnDefReload {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileCacheOptionsFileCacheSizeControl {
        
        /// <remarks/>
        DISABLED,
        
        /// <remarks/>
        DEFAULT,
        
        /// <remarks/>
        CUSTOM,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileScanningOptionsApplyModeEnableSafeProcessExclusion {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileScanningOptionsApplyModeEnableSafeProcessExclusionList {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileScanningOptionsApplyModeForLeaveAloneDeleteInfectedOnCreate {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileScanningOptionsApplyModeForLeaveAloneDeleteInfectedOnCreateSRT {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileScanningOptionsApplyModePreserveFileTimes {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileScanningOptionsApplyModeScanFilesOpenForBackup {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileScanningOptionsApplyModeScanOnExec {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileScanningOptionsApplyModeScanOnModify {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileScanningOptionsApplyModeScanOnRead {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileType {
        
        /// <remarks/>
        XML,
        
        /// <remarks/>
        BINARY,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileTypesApplyModeSelectedExtensions {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FileTypesApplyModeSmartScan {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FloppyOptionsApplyModeFloppyBootVirusFoundAction {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FloppyOptionsApplyModeScanFloppyBROnAccess {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FloppyOptionsApplyModeSkipShutDownFloppyCheck {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FloppyOptionsFloppyBootVirusFoundAction {
        
        /// <remarks/>
        LEAVE_ALONE,
        
        /// <remarks/>
        CLEAN_THREAT,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FoldersApplyMode {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ForwardedEventApplyModeForward {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ForwardingApplyModeAutoSubmitAVDetection {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ForwardingApplyModeAutoSubmitHPPSample {
        
        /// <remarks/>
        ADMIN,
        
        /// <remarks/>
        USER,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum ForwardingProtocol {
        
        /// <remarks/>
        QSFORWARDING_IP,
        
        /// <remarks/>
        QSFORWARDING_SPX,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FtpProxyEncrypt {
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        CLIENT_SIDE,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum FtpProxyMode {
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        SYSTEM,
        
        /// <remarks/>
        CUSTOM,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GatewayAddressOperator {
        
        /// <remarks/>
        EQUAL,
        
        /// <remarks/>
        NOT_EQUAL,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionAuthorizationFirstAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionAuthorizationOwner {
        
        /// <remarks/>
        GEO_ADMIN,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionAuthorizationProtectionTechnology {
        
        /// <remarks/>
        GEPT_TP,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionAuthorizationSecondAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionCertificateFirstAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
        
        /// <remarks/>
        GEA_REMOVE,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionCertificateOwner {
        
        /// <remarks/>
        GEO_ADMIN,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionCertificateProtectionTechnology {
        
        /// <remarks/>
        GEPT_HPP,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionCertificateSecondAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
        
        /// <remarks/>
        GEA_REMOVE,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionDirectoryFirstAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionDirectoryOwner {
        
        /// <remarks/>
        GEO_ADMIN,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionDirectoryProtectionTechnology {
        
        /// <remarks/>
        GEPT_RISK,
        
        /// <remarks/>
        GEPT_HPP,
        
        /// <remarks/>
        ALL,
        
        /// <remarks/>
        GEPT_ADC,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionDirectoryScanCategories {
        
        /// <remarks/>
        GESC_AP,
        
        /// <remarks/>
        GESC_MANUAL,
        
        /// <remarks/>
        GESC_ALL,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionDirectorySecondAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionDnsHostFileChangeAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_LOGONLY,
        
        /// <remarks/>
        GEA_BLOCK,
        
        /// <remarks/>
        GEA_PROMPT,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionDnsHostFileChangeOwner {
        
        /// <remarks/>
        GEO_ADMIN,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionDnsHostFileChangeProtectionTechnology {
        
        /// <remarks/>
        GEPT_DNS_HOSTFILE,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFileExtensionFirstAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFileExtensionOwner {
        
        /// <remarks/>
        GEO_ADMIN,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFileExtensionProtectionTechnology {
        
        /// <remarks/>
        GEPT_RISK,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFileExtensionScanCategories {
        
        /// <remarks/>
        GESC_AP,
        
        /// <remarks/>
        GESC_MANUAL,
        
        /// <remarks/>
        GESC_ALL,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFileExtensionSecondAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFileHashFirstAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
        
        /// <remarks/>
        GEA_REMOVE,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFileHashOwner {
        
        /// <remarks/>
        GEO_ADMIN,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFileHashProtectionTechnology {
        
        /// <remarks/>
        GEPT_HPP,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFileHashSecondAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
        
        /// <remarks/>
        GEA_REMOVE,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFileNameFirstAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFileNameOwner {
        
        /// <remarks/>
        GEO_ADMIN,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFileNameProtectionTechnology {
        
        /// <remarks/>
        GEPT_RISK,
        
        /// <remarks/>
        GEPT_HPP,
        
        /// <remarks/>
        GEPT_TP,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFileNameScanCategories {
        
        /// <remarks/>
        GESC_AP,
        
        /// <remarks/>
        GESC_MANUAL,
        
        /// <remarks/>
        GESC_ALL,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFileNameSecondAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFilterFirstAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFilterOwner {
        
        /// <remarks/>
        GEO_ADMIN,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFilterProtectionTechnology {
        
        /// <remarks/>
        GEPT_TP,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionFilterSecondAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionPVIDFirstAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
        
        /// <remarks/>
        GEA_REMOVE,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionPVIDOwner {
        
        /// <remarks/>
        GEO_ADMIN,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionPVIDProtectionTechnology {
        
        /// <remarks/>
        GEPT_RISK,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionPVIDSecondAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
        
        /// <remarks/>
        GEA_REMOVE,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionSysferExclusionFileControlFirstAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionSysferExclusionFileControlOwner {
        
        /// <remarks/>
        GEO_ADMIN,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionSysferExclusionFileControlProtectionTechnology {
        
        /// <remarks/>
        GEPT_RISK,
        
        /// <remarks/>
        GEPT_HPP,
        
        /// <remarks/>
        GEPT_TP,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionSysferExclusionFileControlSecondAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionURLDomainFirstAction {
        
        /// <remarks/>
        GEA_IGNORE,
        
        /// <remarks/>
        GEA_TERMINATE_PROCESS_ONLY,
        
        /// <remarks/>
        GEA_QUARANTINE,
        
        /// <remarks/>
        GEA_LOGONLY,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionURLDomainOwner {
        
        /// <remarks/>
        GEO_ADMIN,
    }
    
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum GlobalExceptionURLDomainProtectionTechnology {
        
        /// <remarks/>
        GEPT_RISK,
        
        /// <remarks/>
        GEPT_HPP,
        
        /// <remarks/>
        GEPT_TP,
    }
    
    #pragma warning restore 1591
}
