using System;
using System.Collections.Generic;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Help.ScriptEngine;

namespace Alvovio.Help
{
    /// <summary>
    /// Flags enum, but None and Other share zero, so neither can be tested with HasFlag: any value
    /// passes. All is -1, every bit set, so it matches any brand including ones added later.
    /// </summary>
    [Flags]
    public enum ProductBrand
    {
        None = 0,
        Other = 0,
        AlvovioEnterprise = 1,
        SelsarexConsumer = 2,
        All = -1,

        // Further display modes.
        Intern = 4, Sfdc = 8, SymFA = 16, SymSup = 32, ChalLenGermAnalyst = 64, WPC = 128, MOBILE = 256,

        // Other names callers use.
        Unknown = None, ALL = All,
        Enterprise = AlvovioEnterprise, Alvovio = AlvovioEnterprise,
        Consumer = SelsarexConsumer, Selsarex = SelsarexConsumer, NIS = SelsarexConsumer,
        Combined = AlvovioEnterprise | SelsarexConsumer,
    }

    /// <summary>
    /// Values are ordered so a larger number means a broader collection; comparisons like "&gt;=
    /// AllData" depend on keeping this order.
    /// </summary>
    public enum ProductDataCollectionType
    {
        None = 0,
        LogsOnly = 1, // The lowest level of collection
        Limited = 2,  // Only the specific files needed
        AllData = 3,  // Dump the registry, all files in install directory, etc.
        Proactive180 = 4,  // Follow on from ProactiveFull
        ProactiveFull = 5,  // Follow on from AllData

        // Other names callers use.
        UNKNOWN = None, NEW_LOGS = LogsOnly, Minimal = LogsOnly, Maximum = AllData, Proactive = Proactive180,
    }

    /// <summary>
    /// Contract each installed-product plug-in fulfils so the scan, debug and autofix UI can work
    /// with any product the same way.
    /// </summary>
    public interface IProductPlugin : IPlugin
    {
        string ShortName { get; set; }

        string DisplayName { get; }
        string FamilyName { get; }
        string ShortDisplayName { get; }
        bool IsInstalled { get; }
        bool IsDisplayed { get; }
        bool IsACloudProduct { get; }
        SdVersion InstalledVersion { get; }

        bool HasDebugLogging { get; }
        bool HasAdvancedDebugOptions { get; }

        DebugModel CurrentDebugSettings { get; }

        ProductBrand Brand { get; }

        /// <summary>
        /// The collection level used when the user picks no narrower one.
        /// </summary>
        ProductDataCollectionType DataCollectionDefault { get; } // This is a full/default collection

        IEnumerable<CategoryType> CategoriesWithAdvancedScanOptions { get; }

        /// <summary>
        /// Null when no version status is available for this product.
        /// </summary>
        SdProdVersionTbl.VersionStatus? VersionStatus { get; }

        /// <summary>
        /// Get plugin an object of specified type.
        /// </summary>
        /// <typeparam name="T">Object type to return</typeparam>
        T GetExtension<T>();

        IEnumerable<Alvovio.Help.ScriptEngine.OptionalScript> OptionalScripts { get; set; }
        IEnumerable<Alvovio.Help.ScriptEngine.OptionalScript> DefaultOptionalScripts { get; }
        IEnumerable<SdProd.ProductShortName> RequiresProduct { get; }

        // Lets the product plugin to do something wherein the UI is ready to accept controls.
        void DisplayUiExt(UiDotNetType dotNet, IEnumerable<CategoryType> categories);

        IEnumerable<IAdvancedScanOptionsUi> CreateAdvancedScanOptionsUi();
        IAdvancedDebugOptionsUi CreateAdvancedDebugOptionsUi();

        void ScanDone(UiDotNetType dotNet, IEnumerable<CategoryType> categories);

        void OnSavedReportOpened();

        void OnScanCompleted(Set<CategoryType> categories);
    }

    /// <summary>
    /// Values are explicit because run modes may be passed between processes, for example on
    /// relaunch; do not renumber.
    /// </summary>
    public enum RunMode
    {
        Normal=0,
        Silent=1,
        Relaunch=2,
        AutofixRelaunch=3,
        OpenSdb=4,
        ExtractFiles=5,
        ExtractEventLogs=6,
        DebugCommand=7,
        SepWppDebugCommand=8,
        SepWppDebugDisableCommand=9,
        RelaunchedElevated=10,
        RelaunchedAsUser=11,
        CommandLine=12,
        Cleanup=13,
        Collect=14,
        Restore=15,
        GUI=Normal,
    }
}
