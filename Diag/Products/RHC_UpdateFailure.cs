/*
 * Checks whether the installed product updated correctly by running three checks against the
 * scanned-system database: the number of engine subdirectories, the number of running product
 * processes, and the state of the product's driver services. Run loads the product settings and
 * stops with NotApplicable when the product is absent. It then runs the three checks and passes
 * their TestResults, in order, to title selection, overall status and test output. The nested
 * Autofix class offers a repair: it downloads a removal tool, stores a completion flag in the user
 * database and launches the tool.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Grid;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Os;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Help;
using Alvovio.Help.Globals;
using Alvovio.Diag.Products.Report.Selsarex;
using Path = System.IO.Path;

namespace Alvovio.Diag.Products {

  /// <summary>
  /// Counters that ChkDriver fills across all driver services and that ChkDrivers reads to pick a
  /// single result. NotPresent counts lookups that threw, and those drivers are not in Total.
  /// Stopped counts only drivers whose not-running state is not configured as Ok. ExitCodeIs1077 is
  /// a subset of Stopped.
  /// </summary>
  internal class DriverStats {
    internal int               Total                { get; set; }
    internal int               Stopped              { get; set; }
    internal int               Running              { get; set; }
    internal int               RunningWarning       { get; set; }
    internal int               ExitCodeIs1077       { get; set; }
    internal int               NotPresent           { get; set; }
  }

  public class RHC_UpdateFailure : ReporterWithAutofix {

    /// <summary>
    /// Null until Run assigns it through the out parameter of Installed. ShortName, AutofixId and
    /// the process and driver checks all read it, so they rely on Run having found the product.
    /// </summary>
    private SelsarexProductSettings                   _IProductSettings;

    /// <summary>
    /// Used in AutofixId and also by the nested Autofix class as the suffix of its database flag
    /// name, "Autofix_RHC_UpdateFailure". Changing it would leave any flag already stored under the
    /// old name unread.
    /// </summary>
    private const string                            _AutofixId                    = "RHC_UpdateFailure";

    /// <summary>
    /// Gives the same settings object through its service-settings interface, which supplies
    /// ProcessName and the Services list used by ChkProcess and GetDriverStats.
    /// </summary>
    private IServiceSettings                        _IServiceSettings => _IProductSettings;

    public override string                          ShortName                    => _IProductSettings.Prod_ShortName;                          
    public override CategoryType                    Category                     => CategoryType.NetUpdStat;
    /// <summary>
    /// Empty only when the status is Ok and the command-line AllStatusType option is at its
    /// default. Any other status, or a non-default option, returns the localized overview key.
    /// </summary>
    public override string                          Overview                     { get {
                                                       if (Status == SdRptTbl.StatusType.Ok && ScGlobal.CmdLine.AllStatusType == ScGlobal.CmdLineParser.AllStatusTypeDefault)
                                                         return String.Empty;
                                                       return "RHC_UpdateFailure_Overview_LT"; } }
    public override string                          Problem                      => String.Empty;
    public override string                          TitleForReporting            => "Has the product updated correctly. (error 8504,104 from an update failure)";
    /// <summary>
    /// Uses the same condition as Overview. When the status is not Ok or the option is non-default,
    /// it returns three KB entries with sub-guids 1, 2 and 0. Otherwise it returns an empty list.
    /// </summary>
    public override List<RptKb>                     RptKbList                    { get {
                                                       var objectName = new ObjectName(this, ShortName);
                                                       if (Status != SdRptTbl.StatusType.Ok || ScGlobal.CmdLine.AllStatusType != ScGlobal.CmdLineParser.AllStatusTypeDefault)
                                                         return new List<RptKb>
                                                             {
                                                                 new RptKb("RHC_UpdateFailure_KBTitle_License_LT", objectName, reportSubGuid: 1, purpose: string.Empty,
                                                                           destUrl: "https://support.vendor.example/solutions/v105336966?pv=off"),
                                                                 new RptKb("RHC_UpdateFailure_KBTitle_Activate_LT", objectName, reportSubGuid: 2, purpose: string.Empty,
                                                                           destUrl: "https://support.vendor.example/solutions/kb20080409073508EN"),
                                                                 new RptKb("RHC_UpdateFailure_KBTitle_NRT_LT", objectName, reportSubGuid: 0, purpose: string.Empty,
                                                                           destUrl: "https://support.vendor.example/solutions/v62545568")
                                                             };
                                                       return new List<RptKb>(); } }
    /// <summary>
    /// The autofix is offered only for Error; a Warning status does not enable it.
    /// </summary>
    protected internal override bool                CanFixNow                    => Status == SdRptTbl.StatusType.Error;
    /// <summary>
    /// Combines the short name with the fixed id. For example, a short name "ABC" gives
    /// "ABC|RHC_UpdateFailure".
    /// </summary>
    public override string                          AutofixId                    => $"{ShortName}|{_AutofixId}";

    /// <summary>
    /// AddKbTitles needs the process and driver results to choose its Error title, so the checks
    /// must run first. AddTests then appends the three results in engine-dir, process, driver
    /// order.
    /// </summary>
    public override SdCmdTbl.Status                 Run() {
                                                       if (!new ProductSettingsFactory().Installed(out _IProductSettings))
                                                         return SdCmdTbl.Status.NotApplicable;

                                                       // Each check builds its own TestResult; none of them
                                                       // reads another's result.
                                                       var engineDirs = ChkEngineDirs();
                                                       var processes  = ChkProcess();
                                                       var drivers    = ChkDrivers();

                                                       // Title selection needs only the process and driver
                                                       // results; SetStatus and AddTests need all three.
                                                       AddKbTitles(processes, drivers);
                                                       SetStatus(engineDirs, processes, drivers);
                                                       AddTests(engineDirs, processes, drivers);

                                                       return SdCmdTbl.Status.Ok;
                                                     }

    /// <summary>
    /// Adds one title for each of Ok, Error and Warning. The Error title is the services variant
    /// when either the process or the driver check errs. For example, if only the engine-dir check
    /// errs, the generic error title is used.
    /// </summary>
    private void                                    AddKbTitles(TestResult processes, TestResult drivers) {
                                                       RptTitleList.AddRange(new[] {
                                                           new RptTitle(SdRptTbl.StatusType.Ok, "RHC_UpdateFailure_Title_Ok_LT"),
                                                           (processes.Status == SdRptTbl.StatusType.Error || drivers.Status == SdRptTbl.StatusType.Error) ?
                                                               new RptTitle(SdRptTbl.StatusType.Error, "RHC_UpdateFailure_Title_ServicesError_LT") :
                                                               new RptTitle(SdRptTbl.StatusType.Error, "RHC_UpdateFailure_Title_Error_LT"),
                                                           new RptTitle(SdRptTbl.StatusType.Warning, "RHC_UpdateFailure_Title_Warning_LT"),
                                                       });
                                                     }

    /// <summary>
    /// Every call counts the subdirectories of the main engine directory. On an X64 system it also
    /// counts a second directory. When the product is native 64-bit, that second directory comes
    /// from the ENGINE32 key and is judged by SetEngine32Result. Otherwise it comes from the
    /// ENGINE64 key and is judged by SetEngine64Result. On any other architecture only the main
    /// count is judged. Both directories write their rows into one shared TestsSingleCol, so their
    /// subdirectory rows appear together under this result.
    /// </summary>
    private TestResult                              ChkEngineDirs() {
                                                       var tests = new TestsSingleCol(TestsSingleCol.OptionTypes.ColumnsAreSeparatedByDashes | TestsSingleCol.OptionTypes.ColumnNotUsed);
                                                       var result = new TestResult("ChkEngineDirUpdateFailure") {
                                                         Tests = tests,
                                                       };
                                                       var count = ChkEngineDir(tests, "ENGINE_BYSH");

                                                       // The two X64 branches differ only in which extra
                                                       // key is read and which method judges the pair of
                                                       // counts.
                                                       if (SymHelpProperties.Current.Architecture == SdOs.OsArchitecture.X64 && SelsarexPaths.IsSelsarexNative64Bit()) {
                                                         var count32 = ChkEngineDir(tests, "ENGINE32_BYSH");
                                                         SetEngine32Result(count, count32, ref result);
                                                       }
                                                       else if ( SymHelpProperties.Current.Architecture == SdOs.OsArchitecture.X64 && !SelsarexPaths.IsSelsarexNative64Bit()) {
                                                         var count64 = ChkEngineDir(tests, "ENGINE64_BYSH");                                                                                               
                                                         SetEngine64Result(count, count64, ref result);
                                                       } else {
                                                         // Non-X64 systems, or any architecture value other
                                                         // than X64, end up here with a single count.
                                                         SetEngineResult(count, ref result);                                                       
                                                       }
                                                       return result;
                                                     }

    /// <summary>
    /// Maps one count to a result. A count of 0 gives Warning, 1 gives Ok, and 2 or more gives
    /// Error.
    /// </summary>
    private void                                    SetEngineResult(int engineCount, ref TestResult result) {
                                                       switch (engineCount) {
                                                         case 0:
                                                           result.Result = "UpdateFailure_ChkEngineDir_No32_LT";
                                                           result.Status = SdRptTbl.StatusType.Warning;
                                                           break;
                                                         case 1:
                                                           result.Result = "UpdateFailure_ChkEngineDir_Single32_LT";
                                                           result.Status = SdRptTbl.StatusType.Ok;
                                                           break;
                                                         default:
                                                           result.Result = "UpdateFailure_ChkEngineDir_Multiple32_LT";
                                                           result.Status = SdRptTbl.StatusType.Error;
                                                           break;
                                                       }
                                                     }

    /// <summary>
    /// Branch order matters. Both counts equal to 1 gives Ok. Both 0 gives Warning. Either one 0
    /// gives a different Warning. Both above 1 gives MultipleBoth. The remaining case, one count of
    /// 1 and the other above 1, gives Error. For example, counts 1 and 3 fall to the last branch
    /// and give Multiple64 Error. Counts 0 and 2 stop at the single-zero test and give a Warning.
    /// </summary>
    private void                                    SetEngine64Result(int engineCount, int engine64Count, ref TestResult result) {
                                                       if (engineCount == 1 && engine64Count == 1) {
                                                         result.Result = "UpdateFailure_ChkEngineDir_Single64_LT";
                                                         result.Status = SdRptTbl.StatusType.Ok;
                                                       } else if (engineCount == 0 && engine64Count == 0) {
                                                         result.Result = "UpdateFailure_ChkEngineDir_NoBoth64_LT";
                                                         result.Status = SdRptTbl.StatusType.Warning;
                                                       } else if (engineCount == 0 || engine64Count == 0) {
                                                         result.Result = "UpdateFailure_ChkEngineDir_No64_LT";
                                                         result.Status = SdRptTbl.StatusType.Warning;
                                                       } else if (engineCount > 1 && engine64Count > 1) {
                                                         result.Result = "UpdateFailure_ChkEngineDir_MultipleBoth64_LT";
                                                         result.Status = SdRptTbl.StatusType.Error;
                                                       } else {
                                                         result.Result = "UpdateFailure_ChkEngineDir_Multiple64_LT";
                                                         result.Status = SdRptTbl.StatusType.Error;
                                                       }
                                                     }

    /// <summary>
    /// Uses the same branch order as SetEngine64Result, with keys for the 32-bit engine directory.
    /// For example, counts 2 and 2 give MultipleBoth Error, and 1 and 0 give the No Warning.
    /// </summary>
    private void                                    SetEngine32Result(int engineCount, int engine32Count, ref TestResult result) {
                                                       if (engineCount == 1 && engine32Count == 1) {
                                                         result.Result = "UpdateFailure_ChkEngine32Dir_Single_LT";
                                                         result.Status = SdRptTbl.StatusType.Ok;
                                                       } else if (engineCount == 0 && engine32Count == 0) {
                                                         result.Result = "UpdateFailure_ChkEngine32Dir_NoBoth_LT";
                                                         result.Status = SdRptTbl.StatusType.Warning;
                                                       } else if (engineCount == 0 || engine32Count == 0) {
                                                         result.Result = "UpdateFailure_ChkEngine32Dir_No_LT";
                                                         result.Status = SdRptTbl.StatusType.Warning;
                                                       } else if (engineCount > 1 && engine32Count > 1) {
                                                         result.Result = "UpdateFailure_ChkEngine32Dir_MultipleBoth_LT";
                                                         result.Status = SdRptTbl.StatusType.Error;
                                                       } else {
                                                         result.Result = "UpdateFailure_ChkEngine32Dir_Multiple_LT";
                                                         result.Status = SdRptTbl.StatusType.Error;
                                                       }
                                                     }

    /// <summary>
    /// Resolves the engine key to a directory record through the filesystem/registry map and lists
    /// its subdirectories with the default system view. The returned count is what the callers
    /// judge.
    /// </summary>
    private int                                     ChkEngineDir(TestsSingleCol tests, string engine) {
                                                       var fsRegMap   = FsRegMap.Lookup(Db, SelsarexPaths.MakeKeyName(engine), FsRegMapTbl.LinkType.Dir);
                                                       var directory  = Os.DirectoryInfo.Lookup(Db, fsRegMap.DirId);
                                                       var subDirs    = directory.GetSubdirs(SystemView.Default);
                                                       // Every row from this directory gets the same
                                                       // status: 1 subdirectory gives Ok, exactly 2 gives
                                                       // Error, and 0 or 3 or more gives Warning. Row
                                                       // status can differ from the summary. For example, 3
                                                       // subdirectories give Warning rows, while
                                                       // SetEngineResult marks the count of 3 as Error.
                                                       var status     = subDirs.Count == 1 ? SdRptTbl.StatusType.Ok : subDirs.Count == 2 ? SdRptTbl.StatusType.Error : SdRptTbl.StatusType.Warning;

                                                       foreach (var subDir in subDirs) {
                                                         tests.AddTest(status, subDir.NativePath);
                                                       }
                                                       // With no subdirectories, the loop adds nothing, so
                                                       // this single Warning row keeps the directory
                                                       // visible in the output.
                                                       if (subDirs.Count == 0) {
                                                         tests.AddTest(SdRptTbl.StatusType.Warning, "UpdateFailure_ChkEngineDir_No_LT");
                                                       }
                                                       return subDirs.Count;
                                                     }

    /// <summary>
    /// Counts process-table rows whose name matches the product's ProcessName with the LikeLT
    /// operator. No per-process rows are attached, so only the summary shows. A count of 0 gives
    /// Warning, 1 gives Error, exactly 2 gives Ok, and 3 or more gives Warning. For example, one
    /// matching process yields the OneRunning Error.
    /// </summary>
    private TestResult                              ChkProcess() {
                                                       var result = new TestResult("ChkProcessFailure");
                                                       var where  = new SqlWhere().And(Tables.ProcessTbl.ProcessName_LTH, SqlWhere.Operator.LikeLT, _IServiceSettings.ProcessName);
                                                       var list   = Tables.Process.LookupList(Db, where);

                                                       switch (list.Count) {
                                                         case 0:
                                                           result.Status = SdRptTbl.StatusType.Warning;
                                                           result.Result = LtString.Format("ChkProcess_NoRunning_LT", _IServiceSettings.ProcessName);
                                                           break;
                                                         case 1:
                                                           result.Status = SdRptTbl.StatusType.Error;
                                                           result.Result = LtString.Format("ChkProcess_OneRunning_LT", _IServiceSettings.ProcessName);
                                                           break;
                                                         case 2:
                                                           result.Status = SdRptTbl.StatusType.Ok;
                                                           result.Result = LtString.Format("ChkProcess_TwoRunning_LT", _IServiceSettings.ProcessName);
                                                           break;
                                                         default:
                                                           result.Status = SdRptTbl.StatusType.Warning;
                                                           result.Result = LtString.Format("ChkProcess_MoreThanTwoRunning_LT", _IServiceSettings.ProcessName);
                                                           break;
                                                       }
                                                       return result;
                                                     }
    
    /// <summary>
    /// Picks the first matching case in priority order. The first case is at least one driver, none
    /// missing, and every counted driver stopped with exit code 1077. Then any stopped driver, then
    /// any missing driver, then any running driver flagged for warning. Anything else gives Ok. For
    /// example, Total 3, Stopped 3, ExitCodeIs1077 3 and NotPresent 0 hit the first case. With
    /// ExitCodeIs1077 at 2 instead, the SomeStopped Error is chosen. With no drivers at all, Total
    /// is 0 and the result is AllRunning Ok.
    /// </summary>
    private TestResult                              ChkDrivers() {
                                                       var tests  = new TestsSingleCol(TestsSingleCol.OptionTypes.ColumnsAreSeparatedByDashes | TestsSingleCol.OptionTypes.ColumnNotUsed);
                                                       var result = new TestResult("ChkDriverFailure") {
                                                                      Tests = tests
                                                                    };
                                                       var driverStats = GetDriverStats(tests);

                                                       // The Total > 0 guard keeps an empty driver list
                                                       // from matching the all-stopped case, since 0 == 0
                                                       // would otherwise hold.
                                                       if (driverStats.Total > 0 && driverStats.NotPresent == 0 && driverStats.Total == driverStats.Stopped && driverStats.Total == driverStats.ExitCodeIs1077) {
                                                         result.Result = "UpdateFailure_ChkDrivers_AllStoppedAndExit1077_LT";
                                                         result.Status = SdRptTbl.StatusType.Error;
                                                       }
                                                       else if (driverStats.Stopped > 0) {
                                                         result.Result = "ChkDrivers_SomeStopped_LT";
                                                         result.Status = SdRptTbl.StatusType.Error;
                                                       }
                                                       else if (driverStats.NotPresent > 0) {
                                                         result.Result = "UpdateFailure_ChkDrivers_SomeNotPresent_LT";
                                                         result.Status = SdRptTbl.StatusType.Error;
                                                       }
                                                       else if (driverStats.RunningWarning > 0) {
                                                         result.Result = "ChkDrivers_SomeRunningError_LT";
                                                         result.Status = SdRptTbl.StatusType.Warning;
                                                       }
                                                       else {
                                                         result.Result = "ChkDrivers_AllRunning_LT";
                                                         result.Status = SdRptTbl.StatusType.Ok;
                                                       }
                                                       return result;
                                                     }

    /// <summary>
    /// Walks every configured service. ChkDriver skips non-drivers itself, and all rows and counts
    /// collect in the shared tests and stats objects.
    /// </summary>
    private DriverStats                             GetDriverStats(TestsSingleCol tests) {
                                                       var stats = new DriverStats();

                                                       foreach (var service in _IServiceSettings.Services) {
                                                         ChkDriver(tests, stats, service);
                                                       }
                                                       return stats;
                                                     }
    
    /// <summary>
    /// Looks up the driver in the service table. A thrown lookup is treated as the driver not being
    /// installed. Drivers whose configured status for their current state is Ok add no row in the
    /// stopped and missing cases.
    /// </summary>
    private void                                    ChkDriver(TestsSingleCol tests, DriverStats stats, ScService scService) {
                                                       if (!scService.IsADriver)
                                                         return;

                                                       try {
                                                         var service = Alvovio.Diag.Tables.Service.Lookup(Db, scService.ServiceName);

                                                         // Total is incremented only after the lookup
                                                         // succeeds, so missing drivers are never part of
                                                         // Total.
                                                         ++stats.Total;
                                                         if (service.ServiceStatus == ServiceTbl.ServiceStatus.Running) {
                                                           ++stats.Running;
                                                           // A driver configured to report Error while running
                                                           // is shown as a Warning row and counted in
                                                           // RunningWarning, which ChkDrivers turns into a
                                                           // Warning result.
                                                           if (scService.StatusIfRunning == SdRptTbl.StatusType.Error) {
                                                             tests.AddTest(SdRptTbl.StatusType.Warning, LtString.Format("ChkDriverIsRunningError_LT", service.ServiceName));
                                                             ++stats.RunningWarning;
                                                           }
                                                           else
                                                             tests.AddTest(SdRptTbl.StatusType.Ok, LtString.Format("UpdateFailure_ChkDrivers_DriverIsRunning_LT", service.ServiceName));
                                                         }
                                                         else {
                                                           //Not Running - driver not loaded
                                                           if (scService.StatusIfNotRunning == SdRptTbl.StatusType.Ok)
                                                             return;
                                                           // A stopped driver whose not-running status is
                                                           // configured as Ok returned above: it stays in Total
                                                           // but not in Stopped, so it cannot satisfy Total ==
                                                           // Stopped in ChkDrivers.
                                                           ++stats.Stopped;
                                                           // Exit code 1077 gets an Error row and its own
                                                           // count; any other exit code gets a Warning row that
                                                           // includes the code.
                                                           if (service.ExitCode == 1077) {
                                                             ++stats.ExitCodeIs1077;
                                                             tests.AddTest(SdRptTbl.StatusType.Error, LtString.Format("ChkDriverIsStoppedWithNoStart_LT", service.ServiceName));
                                                           }
                                                           else {
                                                             tests.AddTest(SdRptTbl.StatusType.Warning, LtString.Format("ChkDriverIsStoppedError_LT", service.ServiceName, service.ExitCode));
                                                           }
                                                         }
                                                       }
                                                       catch {
                                                         //Service not present
                                                         if (scService.StatusIfNotInstalled != SdRptTbl.StatusType.Ok) {
                                                           // A missing driver counts as NotPresent only when
                                                           // its configured not-installed status is not Ok.
                                                           // Otherwise the exception is swallowed with no row
                                                           // and no count.
                                                           ++stats.NotPresent;
                                                           tests.AddTest(SdRptTbl.StatusType.Warning, LtString.Format("UpdateFailure_ChkDrivers_DriverNotPresent_LT", scService.ServiceName));
                                                         }
                                                       }
                                                     }

    /// <summary>
    /// Any Error among the three results makes the report Error. Otherwise any result that is not
    /// Ok makes it Warning, and all three Ok make it Ok. For example, engine dirs Ok, processes
    /// Warning (none running) and drivers Ok give Warning.
    /// </summary>
    private void                                    SetStatus(TestResult engineDirs, TestResult processes, TestResult drivers) {
                                                       if (engineDirs.Status == SdRptTbl.StatusType.Error || processes.Status == SdRptTbl.StatusType.Error || drivers.Status == SdRptTbl.StatusType.Error)
                                                         Status = SdRptTbl.StatusType.Error;
                                                       else if (engineDirs.Status != SdRptTbl.StatusType.Ok || processes.Status != SdRptTbl.StatusType.Ok || drivers.Status != SdRptTbl.StatusType.Ok) {
                                                         Status = SdRptTbl.StatusType.Warning;
                                                         SetToWarning(engineDirs);
                                                       } else {
                                                         Status = SdRptTbl.StatusType.Ok;
                                                       }
                                                     }

    /// <summary>
    /// Appends the three results to the report in engine-dir, process, driver order.
    /// </summary>
    private void                                    AddTests(TestResult engineDirs, TestResult processes, TestResult drivers) {
                                                       AddTest(engineDirs);
                                                       AddTest(processes);
                                                       AddTest(drivers);
                                                     }

    /// <summary>
    /// Acts only on an Error result. It lowers the result to Warning and, when its rows are a
    /// TestsSingleCol, caps every row status at Warning. Any other test container keeps its rows as
    /// they are.
    /// </summary>
    internal static void                            SetToWarning(TestResult testResult) {
                                                       if (testResult.Status != SdRptTbl.StatusType.Error)
                                                         return;

                                                       testResult.Status = SdRptTbl.StatusType.Warning;
                                                       if ((testResult.Tests as TestsSingleCol) is TestsSingleCol tests)
                                                         tests.SetMaxStatus(SdRptTbl.StatusType.Warning);
                                                     }

    /// <summary>
    /// Autofix flow: Fix asks for confirmation and DoFix starts the download. When the download
    /// finishes, DownloadCompleted stores the flag, launches the tool and sets AutofixResult. Each
    /// path, whether cancel, failure or success, ends with exactly one OnCompleted call.
    /// </summary>
    public class Autofix : IAutofixHandlerBackground {

                                                       public Diag.Reporting.AutofixResult AutofixResult  { get; set; }
                                                       public string       ErrorMesg      { get; set; }
                                                       public EventHandler Completed      { get; set; }
                                                       /// <summary>
                                                       /// Reads the stored autofix flag from the user
                                                       /// database, defaulting to false. Any exception while
                                                       /// opening or reading also yields false.
                                                       /// </summary>
                                                       public bool         IsCompleted    { get {
                                                                                             try {
                                                                                               using (var db = UserSdb.Current.OpenDb()) {
                                                                                                 return DbVar.Get(db, "Autofix_" + _AutofixId, false);
                                                                                               }
                                                                                             } catch {}
                                                                                             return false; } }
                                                       /// <summary>
                                                       /// Target path of the downloaded tool, set by DoFix
                                                       /// and later launched by DownloadCompleted.
                                                       /// </summary>
                                                       private string      _File;
                                                       private RemovalTool _RemovalTool;

                                                       /// <summary>
                                                       /// The user must choose the run option on two dialogs
                                                       /// in a row. The second dialog appears only after the
                                                       /// first was accepted. Any other answer, on either
                                                       /// dialog, leads to a Canceled result.
                                                       /// </summary>
                                                       public void         Fix() {
                                                                             var button = LtMessageBox.Show("AutofixUpdateFailurePrompt_LT", null, "AutofixRunSelsarexRemovalAndReinstall_LT", "Cancel_LT");

                                                                             if (button == "AutofixRunSelsarexRemovalAndReinstall_LT")
                                                                               button = LtMessageBox.Show(SdRptTbl.StatusType.Warning, "AutofixUpdateWarningStatusPrompt_LT", "AutofixUpdateWarningPrompt_LT", "AutofixRunSelsarexRemovalAndReinstall_LT", "Cancel_LT");

                                                                             if (button != "AutofixRunSelsarexRemovalAndReinstall_LT") {
                                                                               AutofixResult = new Diag.Reporting.AutofixResult().Canceled("AgentTool_User_Cancelled_LT");
                                                                               OnCompleted();
                                                                               return;
                                                                             }

                                                                             DoFix();
                                                                           }

    /// <summary>
    /// Places the tool in the private temp directory. The completion handler is attached before
    /// Download starts so its event can reach DownloadCompleted.
    /// </summary>
    private void DoFix() {
                                                                             _File         = Path.Combine(SymHelpProperties.Current.PrivateTempDir.Path, "NRnR.exe");
                                                                             _RemovalTool  = new RemovalTool(_File);
                                                                             _RemovalTool.DownloadCompleted += DownloadCompleted;
                                                                             _RemovalTool.Download();
                                                                           }

    private void DownloadCompleted(object sender, EventArgs eventArgs) {
                                                                             // Detaches the handler first so a repeated event
                                                                             // cannot run this method twice. The progress display
                                                                             // is closed only if it was shown.
                                                                             _RemovalTool.DownloadCompleted -= DownloadCompleted;
                                                                             if (_RemovalTool.IsProgressedDisplayed)
                                                                               _RemovalTool.Close();

                                                                             // A Cancelled download becomes a Canceled result,
                                                                             // and every other non-success status becomes an
                                                                             // Error result.
                                                                             if (_RemovalTool.Status != WebDownload.Status.DownloadSuccess) {
                                                                               AutofixResult = _RemovalTool.Status == WebDownload.Status.Cancelled ?
                                                                                                 new Diag.Reporting.AutofixResult().Canceled("AgentTool_User_Cancelled_LT") :
                                                                                                 new Diag.Reporting.AutofixResult().Error("AgentTool_User_Error_LT");
                                                                               OnCompleted();
                                                                               return;
                                                                             }

                                                                             // The flag is stored before launching, so
                                                                             // IsCompleted becomes true even though the tool has
                                                                             // not yet run. A failed write is ignored and the
                                                                             // launch still goes ahead.
                                                                             try {
                                                                               using (var db = UserSdb.Current.OpenDb()) {
                                                                                 DbVar.Set(db, "Autofix_" + _AutofixId, true);
                                                                               }
                                                                             } catch {}

    // Launches the tool through the shell, marked as a child of the diagnostic process. Success is
    // reported as soon as this call returns, without waiting for the tool.
    Framework.WinApi.Process.LaunchChildProcess(_File, null, Framework.WinApi.Process.LaunchFlags.Shell | Framework.WinApi.Process.LaunchFlags.ParentIsDiagnostic);
                                                                             AutofixResult = new Diag.Reporting.AutofixResult().Succeeded("AgentTool_User_Success_LT");
                                                                             OnCompleted();
                                                                           }

    /// <summary>
    /// Raises Completed with null event arguments, so handlers cannot rely on them.
    /// </summary>
    private       void  OnCompleted()                 { Completed?.Invoke(this, null); }
  }
}
}
