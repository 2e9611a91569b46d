/*
 * Defines the numeric codes a UI action report stores for run mode, activity and clicked-link
 * kind, plus the interfaces that expose them. An enum member without an initializer takes the
 * previous value plus one, so member order is the stored identifier, and the trailing comments
 * record each position. UiModeType adds alias names that reuse existing numbers. IUiAction carries
 * mode, activity and category. IUiActionProducts adds the affected products, and IUiActionResource
 * adds a link whose ReportingColumn attribute renames it.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Database;
using static Alvovio.Diag.Database.ProdScan;

namespace Alvovio.Diag.Reporting
{
    /// <summary>
    /// Ui and Silent are 0 and 1, and Normal and Automated alias them. OffLine follows Automated
    /// (1) and so gets 2, Unknown gets 3, Unset aliases Unknown at 3, then Panel is 4, Implant 5
    /// and Tool 6. Several names share a number, so ToString on 0 may print Ui or Normal; compare
    /// values, not names.
    /// </summary>
    public enum UiModeType
    {
        Ui, // 0
        Silent, // 1
        // Other names callers use.
        Normal = Ui, Automated = Silent, OffLine, Unknown, Unset = Unknown, Panel, Implant, Tool,
    }

    // Do not change numbers for existing activities. New activities should be added at the end. 
    //  Timeline reporting depends on fixed list.
    public enum UiActivityType
    {
        /// <summary>
        /// HealthCheck is 0, the default of any UiActivityType field that is never assigned. An
        /// unset activity therefore reads as HealthCheck, not as the later member None.
        /// </summary>
        HealthCheck,                // 0
        /// <summary>
        /// Obsolete members stay in place to keep their slots. Deleting PreInstall would lower
        /// every later value by one, turning ThreatScan from 16 into 15. Using an obsolete member
        /// only raises a compiler warning.
        /// </summary>
        [Obsolete("Use HealthCheck instead.")]
        PreInstall,                 // 1

        ForSupportStandardData,     // 2
        ForSupportAllData,          // 3
        ForSupportLogFilesOnly,     // 4
        [Obsolete("Use ThreatScan instead.")]
        Spe,                        // 5
        [Obsolete("Use ThreatScan instead.")]
        Lpa,                        // 6
        CheckVip,                   // 7
        SearchKb,                   // 8
        BrowseForums,               // 9
        [Obsolete("Use MyAlvovio instead.")]
        OpenCaseOnline,             // 10
        ContactTechSupport,         // 11
        ContactCustomerCare,        // 12

        EnableDebug,                // 13
        DisableDebug,               // 14
        RebootForDebug,             // 15
        ThreatScan,                 // 16
        WatchVideo,                 // 17
        [Obsolete("Use OpenFile instead")]
        OpenReport,                 // 18
        [Obsolete("Use OpenFile instead")]
        OpenReportSymHelp,          // 19 
        [Obsolete("Use OpenFile instead")]
        OpenReportSymHelpViewer,    // 20  
        ContactSelsarexSupport,       // 21

        UploadForAgentPickup,       // 22

        // If new data index is added below, be sure to update ToolMenu activities

        // Ui for Sfdc support case
        SfdcLoginSuccess,           // 23 
        SfdcLoginNotPortalUser,     // 24
        FindCaseByNumber,           // 25 
        /// <summary>
        /// AddEvidenceToCase and CreateCase are 26 and 27 here, while the same names in
        /// SfdcResultType are 0 and 2. Casting 26 to SfdcResultType gives no named member at all.
        /// </summary>
        AddEvidenceToCase,          // 26
        CreateCase,                 // 27
        CancelUpload,               // 28
        NoEntitlements,             // 29

        SfdcOpenCaseClicked,        // 30
        SfdcAddEvidenceClicked,     // 31
        SfdcCancelClicked,          // 32

        BrandEnterprise,            // 33
        BrandConsumer,              // 34

        MyAlvovio,                 // 35

        CollectCustomFiles,         // 36

        ProductLandingPage,         // 37

        OpenFile,                   // 38

        ReportClicked,              // 39

        ReportKbClicked,            // 40
        VideoKbClicked,             // 41
        ResourceKbClicked,          // 42
        TranslateCloudKbClicked,    // 43
        LicensingKbClicked,         // 44
        SfdcKbClicked,              // 45

        CollectSEPAnalyzer,         // 46 
        ReportSEPAnalyzer,          // 47 

        /// <summary>
        /// The ToolMenu block runs from 48 to 85 in order. TrainingKbClicked then takes 86, and the
        /// LMI connection items take 87 to 94.
        /// </summary>
        ToolMenuComputerTuneupClicked,                              // 48
        ToolMenuLMIConnectionClicked,                               // 49
        ToolMenuNetStatClicked,                                     // 50
        ToolMenuFilterMgrClicked,                                   // 51
        ToolMenuConnectionListClicked,                              // 52
        ToolMenuWinSockResetClicked,                                // 53
        ToolMenuCreatRestorePointclicked,                           // 54
        ToolMenuShowHiddenFilesClicked,                             // 55
        ToolMenuHideWindowsFilesClicked,                            // 56
        ToolMenuEnableWindowsUpdateClicked,                         // 57
        ToolMenuRegistryBackupClicked,                              // 58
        ToolMenuDownloadAndRunNrnRClicked,                          // 59
        ToolMenuDownloadAndRunNRTClicked,                           // 60
        ToolMenuLicenseResetClicked,                                // 61
        ToolMenuBfeFixClicked,                                      // 62
        ToolMenuEnableWppLoggingClicked,                            // 63
        ToolMenuDisableWppLoggingClicked,                           // 64
        ToolMenuAdminCmdPromptClicked,                              // 65
        ToolMenuInstalledProgramsClicked,                           // 66
        ToolMenuRunSFCClicked,                                      // 67
        ToolMenuDisableAutorunClicked,                              // 68
        ToolMenuWinDbgClicked,                                      // 69
        ToolMenuSysInternalsAutorunsClicked,                        // 70
        ToolMenuSysInternalsProxExpClicked,                         // 71
        ToolMenuSysInternalsTcpViewClicked,                         // 72
        ToolMenuSysInternalsProcMonClicked,                         // 73
        ToolMenuSysInternalsSDeleteClicked,                         // 74
        ToolMenuSysInternalsCoreInfoClicked,                        // 75
        ToolMenuActivationErrorSix,                                 // 76
        ToolMenuIDSafePassword,                                     // 77
        ToolMenuClearNetworkStackClicked,                           // 78
        ToolMenuLURepairClicked,                                    // 79
        ToolMenuVssServicesNPEClicked,                              // 80
        ToolMenuVssServicesVRQClicked,                              // 81
        ToolMenuWin10SelsarexUpgraderClicked,                         // 82
        ToolMenuDynamicFixesClicked,                                // 83
        ToolMenuClearSelsarexDirectoryClicked,                        // 84
        ToolMenuRemediationRemovalClicked,                          // 85

        // New
        TrainingKbClicked,                                          // 86

        ToolMenuLMIConnectionResetFirewall,                         // 87
        ToolMenuLMIConnectionCleanHosts,                            // 88
        ToolMenuLMIConnectionResetDns,                              // 89
        ToolMenuLMIConnectionFlushDns,                              // 90
        ToolMenuLMIConnectionStopNetworkFilter,                     // 91
        ToolMenuLMIConnectionClearProxy,                            // 92
        ToolMenuLMIConnectionWinsockReset,                          // 93
        ToolMenuUnlockEdgeClicked,                                  // 94

        // Setup/Manage UI & Quarantine
        Copy,                       // 95
        Remove,                     // 96
        LicenseDetails,                                             // 97

        ToolMenuSFDCCaseCommentClicked,                             // 98

        ProactiveSvcScan,                                           // 99
        ProactiveSvcSummary,                                        // 100
        ProactiveSvcCreateWordDoc,                                  // 101

        BfeFixNoPermissions,                                        // 102
        IdSafeFixNoPermissions,                                     // 103
        LicenseResetNoPermissions,                                  // 104

        ToolMenuFlushDNSClicked,                                    // 105

        CtuComputerTuneupClicked,                                   // 106
        CtuCleanupScanClicked,                                      // 107
        CtuCleanupCleanClicked,                                     // 108
        CtuCreateReportClicked,                                     // 109

        SubInAclDownloadClicked,                                    // 110
        SubInAclCreateBatchClicked,                                 // 111
        SubInAclRemoveClicked,                                      // 112

        ToolMenuMSDiagStartMenuClicked,                             // 113

        // Sfdc Login
        SfdcLoginNoResponse,        // 114
        SfdcLoginBadCredentials,    // 115
        SfdcLoginSystemError,       // 116
        SfdcLoginUnknownFailure,    // 117

        ToolMenuActivationRepairClicked,                            // 118
        ToolMenuActivationRepairScanClicked,                        // 119
        ToolMenuActivationRepairFixClicked,                         // 120

        ToolMenuVssServicesNFTClicked,                              // 121

        SEValueReportScan,          // 122 
        UserCanceledCmd,            // 123  
        ToolMenuClearLUDefinitionsClicked, // 124 
        // Activities callers report, from 125 on.
        ActErr6, AdditionalProductCheck, AleReset, AutoDetect, AutomaticFix, Autoruns, BackupRegistry,
        CTUCleanTrigger, CTUReportButtonTrigger, CTUScanTrigger, CaseUploadMod, ClearLUDefinitions,
        CmdlineDebugAllProducts, CmdlineDebugCleangAllProducts, CommonIssuesDataCollection, ConnectionToolMenu,
        Coreinfo, CreateNTRepairFile, CreateRestorePoint, CustomFilesOnly, DatsBfeServiceFixFailed, DebugReboot,
        DeleteSelsarexDir, DetailsScreenProductSection, DetailsScreenQuickLinkSection, DiagShuttingDownDebugOn,
        DisableAutoRun, DnsFlush, DoNotShowHiddenFiles, EnableWUA, FilterToolMenu, ForSupport, ForSupportLogsOnly,
        LUFix, LicensingRepair, LicensingResetFix, LmiCleanHosts, LmiClearProxy, LmiFlushDns, LmiResetDns,
        LmiResetFirewall, LmiStopNetworkFilter, LmiWinsockReset, LoginBadCredentials, LoginFail,
        LoginFailSuccessfully, LoginNoPortalAccount, LoginPass, LoginTimedOut, MaximumDataCollection,
        /// <summary>
        /// None in this line is 177, not 0. OpenPdf is 179 and OpenUrl 182.
        /// </summary>
        MinimalDataCollection, NetStat, None, NormalDataCollection, OpenPdf, OpenPdfFolder, OpenQuarantine, OpenUrl,
        OpenVirusAndThreatProtection, PRODUCTS_PROTECTION_OVERVIEW, PROTECTION_SAVE_AS_WORD, PasswordFix, Procexp,
        Procmon, ReadEvtLogsManual, ReportOpened, RptKbLink, ScanProdsActive, SdSfdcCaseStatus, Sdelete, SfcScan,
        SfdcLogout, ShowHiddenFiles, SkipItem, StartMenuDiag, Subinacl, SubinaclUninstall,
        SupportSiteSseV31OfflineSydiag, Tcpview, UnlockEdge, UploadDirect, Windbg, customFiles,
        /// <summary>
        /// GeneralSettings is 208 and SecRemUploadBegin is 209, the highest activity value.
        /// </summary>
        GeneralSettings, SecRemUploadBegin,
    }

    // Activity-only, no association with any product.
    // Add new data element at the end; the Timeline ID in database must remain static.
    public enum KbClickType
    {
        /// <summary>
        /// RptKb is 0 and so is the default of an unassigned KbClickType. The numbered names run up
        /// to Training at 6.
        /// </summary>
        RptKb,                  // 0
        Video,                  // 1
        Resource,               // 2
        TranslateCloud,         // 3
        Licensing,              // 4

        Sfdc,                   // 5

        Training,           // 6

        // Other kinds callers report, from 7 on.
        RptKbLink, UrlClick, FaqHyper, FindCases, OpenPdf, OpenPdfFolder, OpenQuarantine, OpenUrl,
        /// <summary>
        /// The names from RptKbLink on continue by position: RptKbLink is 7 through OpenUrl 14,
        /// then OpenVirusAndThreatProtection 15, AdditionalProductCheck 16 and InternalLink 17.
        /// Shared names differ from UiActivityType, for example RptKbLink is 7 here but 191 there,
        /// and OpenPdf is 11 against 179.
        /// </summary>
        OpenVirusAndThreatProtection, AdditionalProductCheck, InternalLink,
    }

    /// <summary>
    /// Every UI action record has these three codes: mode, activity and a CategoryType taken from
    /// ProdScan through the static using.
    /// </summary>
    public interface IUiAction
    {
        UiModeType Mode { get; set; }
        UiActivityType Activity { get; set; }
        CategoryType Category { get; set; }
    }

    /// <summary>
    /// Adds the list of ProductShortName entries that an action refers to.
    /// </summary>
    public interface IUiActionProducts : IUiAction
    {
        List<ProductShortName> Products { get; set; }
    }

    public interface IUiActionResource : IUiActionProducts, IUiAction
    {
        /// <summary>
        /// Link is marked with ReportingColumn and a Rename of Data for its reporting column, while
        /// its C# name stays Link.
        /// </summary>
        [ReportingColumn(Rename = "Data")]
        string Link { get; set; }
    }
}
