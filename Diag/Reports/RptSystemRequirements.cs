/*
 * Checks a machine's scanned data in Db against configured minimums for OS, disk space, memory,
 * CPU, display, Internet Explorer, .NET, browsers and post-install free space. Each check adds a
 * test row with a status and a localized text key. Run calls the checks in a fixed order and
 * passes the OS architecture that CheckOs found to CheckMemory. It then turns the combined Status
 * and TypeOfInstall into the report title. A check whose thresholds are all null adds no test. The
 * ContentProperty attribute makes SupportedOs the property that XAML content fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;

using Alvovio.Diag.Database;
using ProdScan = Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using SdRptTbl = Alvovio.Diag.Tables.SdRptTbl;
using OsVarTbl = Alvovio.Diag.Tables.OsVarTbl;
using Alvovio.Diag.Os;
using Alvovio.Help;

namespace Alvovio.Diag.Reports {
    /// <summary>
    /// Checks system requirements.
    /// </summary>
    [ContentProperty("SupportedOs")]
    public class RptSystemRequirements : ParameterizedReporter {

        #region Public Interface
        /// <summary>
        /// The numeric values of these members index _TitleNames in Run, so Any=0, Local=1 and
        /// Remote=2 must stay in the same order as that list.
        /// </summary>
        public enum InstallType { Any, Local, Remote };
        public override string TitleForReporting {
            get{ return "Check system requirements"; }
        }

        /// <summary>
        /// Selects which pair of title keys Run uses. It defaults to Any in the constructor.
        /// </summary>
        public InstallType TypeOfInstall {
            get;
            set;
        } //Whether this is remote or local installation

        public string TitleProductName { get; set; }

        /// <summary>
        /// Stays empty until a Run call reaches the title step.
        /// </summary>
        public override string Title {
            get { return _Title; }
        }

        #endregion


        #region Private Fields
        /// <summary>
        /// Each entry pairs a "meets" key with a "does not meet" key, one per InstallType in enum
        /// order. A new InstallType member with no entry here makes the index in Run go out of
        /// range, and Run then returns Failed.
        /// </summary>
        private List<TitleName> _TitleNames = new List<TitleName>() { 
            new TitleName("RptSysReq_Meets_LT", "RptSysReq_NotMeets_LT"),
            new TitleName("RptSysReq_Local_Meets_LT", "RptSysReq_Local_NotMeets_LT"),
            new TitleName("RptSysReq_Remote_Meets_LT", "RptSysReq_Remote_NotMeets_LT"),
        };


        private string _Title = string.Empty;
        #endregion

        public RptSystemRequirements()
        {
            // Both lists start non-null, so CheckOs can read SupportedOs.Count and
            // CheckRequiredBrowsers finds nothing to test until entries are added.
            TypeOfInstall = InstallType.Any;
            SetCategory = ProdScan.CategoryType.Requirements;
            SupportedOs = new List<SupportedOsType>();
            RequiredBrowsers = new List<Browser>();
        }

        protected override string ReportName
        {
            get { return "RptSysReq"; }
        }

        /// <summary>
        /// Thresholds are in MB, MHz, counts or bits per pixel as their names show. A null Required
        /// counts as 0, so a check with only a Recommended value can warn but never fail. A null
        /// Recommended falls back to Required.
        /// </summary>
        public List<SupportedOsType> SupportedOs { get; set; }
        public int? DiskSpaceSystemMBRequired { get; set; }
        public int? DiskSpaceSystemMBRecommended { get; set; }
        public int? DiskSpaceMBRequired { get; set; }
        public int? DiskSpaceMBRecommended { get; set; }
        public int? RamMB32bitRequired { get; set; }
        public int? RamMB32bitRecommended { get; set; }
        public int? RamMB64bitRequired { get; set; }
        public int? RamMB64bitRecommended { get; set; }
        public int? NumCpusRequired { get; set; }
        public int? NumCpusRecommended { get; set; }
        public int? CpuSpeedMHzRequired { get; set; }
        public int? CpuSpeedMHzRecommended { get; set; }
        /// <summary>
        /// Each string is appended to "0:0:" and parsed as a Rectangle, and it is shown with ':'
        /// replaced by 'x', so it is written with a colon between its parts.
        /// </summary>
        public string ResolutionRequired { get; set; }
        public string ResolutionRecommended { get; set; }
        public int? ColorDepthRequired { get; set; }
        public int? ColorDepthRecommended { get; set; }
        public int? IEMajorVersionRequired { get; set; }
        public int? IEMajorVersionRecommended { get; set; }
        public int? FreeSpaceMBPostInstallRequired { get; set; }
        public int? FreeSpaceMBPostInstallRecommended { get; set; }
        public string DotNetVersionRequired { get; set; }
        public string DotNetVersionRecommended { get; set; }
        /// <summary>
        /// Is passed to IsVersionInstalled and adds the "_AtLeast" suffix to most .NET message
        /// keys.
        /// </summary>
        public bool AcceptNewerDotNetVersions { get; set; }
        public List<Browser> RequiredBrowsers { get; set; }

        /// <summary> Warn users if it looks like the system is a cluster-server.</summary>
        public void WarnIfClusterService() {

            // Any failure, including a missing system record, is swallowed, and then no test is
            // added. Run does not call this method, so the caller decides whether it runs.
            try {
                var system = DbVarClass<SdSystem>.Lookup(Db, Alvovio.Diag.Framework.App.Current.ExecutionDir);

                // Case-insensitive substring match on the scanned system name.
                if (system.Name.ToLowerInvariant().Contains("cluster server")) {
                    AddTest(new RptTestSingleCol(
                        "ClusterServer",
                        SdRptTbl.StatusType.Warning,
                        "RptSysReq_ClusterServices_LT"));
                }
            }
            catch { }
        }

        /// <summary> Warn users if it looks like the system is a terminal-services application server.</summary>
        public void WarnIfTerminalServicesAppServer() {
            try {
                var services = DbVarClass<TerminalServices>.Lookup(Db, Alvovio.Diag.Framework.App.Current.ExecutionDir);

                // Only AppServer mode gives a Warning. Every other outcome, including disabled
                // logins, adds an Info row, so this method always adds exactly one row unless the
                // lookup throws.
                if (services.IsLoginEnabled) {
                    switch (services.Mode) {
                        case TerminalServices.ModeType.RemoteDesktop:
                            AddTest(new RptTestSingleCol(
                                "TermServ",
                                SdRptTbl.StatusType.Info,
                                "RptSysReq_TermServ_RDP_LT"));
                            break;
                        case TerminalServices.ModeType.AppServer:
                            AddTest(new RptTestSingleCol(
                                "TermServ",
                                SdRptTbl.StatusType.Warning,
                                "RptSysReq_TermServ_AppServer_LT"));
                            break;
                        default:
                            AddTest(new RptTestSingleCol(
                                "TermServ",
                                SdRptTbl.StatusType.Info,
                                "RptSysReq_TermServ_NA_LT"));
                            break;
                    }
                }
                else {
                    AddTest(new RptTestSingleCol(
                        "TermServ",
                        SdRptTbl.StatusType.Info,
                        "RptSysReq_TermServ_Disabled_LT"));
                }
            }
            catch { }
        }

        public override SdCmdTbl.Status Run() {
            try {
                SdOs.OsArchitecture? arch = null;

                // A failing OS check is reported but does not stop the others. In that case arch
                // stays null and CheckMemory falls back to the 32-bit RAM thresholds.
                try {
                    arch = CheckOs();
                }
                catch(Exception e) { e.ReportTo(Help.ReportException.To.Both); }

                CheckDiskSpace();
                CheckMemory(arch);
                CheckCpus();
                CheckDisplay();
                CheckIEVersion();
                CheckDotNetVersion();
                CheckRequiredBrowsers();

                // The post-install free-space check runs only when the scan shows the LiveUpdate
                // product installed.
                if (SdProd.IsInstalled(Db, SdProd.ProductShortName.LiveUpdate.ToString()))
                {
                    CheckFreeSpacePostInstall();
                }

                // Only an overall Ok picks the "meets" key, so a single Warning or Unknown row
                // already gives the "does not meet" title.
                var title = (Status == SdRptTbl.StatusType.Ok) ?
                     _TitleNames[(int)TypeOfInstall].Meets :
                     _TitleNames[(int)TypeOfInstall].DoesNotMeet;

                // TitleProductName is inserted into the chosen localized title.
                _Title = LtString.Format(title, TitleProductName);

                return SdCmdTbl.Status.Succeeded;
            }
            catch(Exception e) {
                // Any unexpected exception ends the run as Failed and leaves _Title at its
                // previous value.
                e.ReportToAlvovio();
                return SdCmdTbl.Status.Failed;
            }
        }

        /// <summary>
        /// Returns the scanned architecture so CheckMemory can pick 32- or 64-bit thresholds. It
        /// returns null when SupportedOs is empty, and then it adds no test.
        /// </summary>
        protected virtual SdOs.OsArchitecture? CheckOs() {
            var os = DbVarClass<SdSystem>.Lookup(Db, Alvovio.Diag.Framework.App.Current.ExecutionDir);

            if (SupportedOs.Count > 0) {

                if (os == null) {
                    AddTest(new RptTestSingleCol(
                     "Os",
                     SdRptTbl.StatusType.Unknown,
                     BuildLT("OsUnknown")));
                }
                else {

                    // The first entry that matches both OS type and architecture decides the
                    // result and returns at once. Later entries are not checked, and no "not
                    // supported" row is added.
                    foreach (var sos in SupportedOs)
                        if (os.OsType == sos.OsType && sos.Architecture.Supports(os.Architecture)) {
                            // A service pack below the entry's minimum gives Bad. For example,
                            // service pack 1 against MinServicePack 2 is Bad, while 2 or more is
                            // Ok.
                            if (os.ServicePackI < sos.MinServicePack)
                                AddTest(new RptTestSingleCol(
                                    "Os",
                                    SdRptTbl.StatusType.Bad,
                                    BuildLT("OsSpNotSupported", os.Name, sos.MinServicePack.ToString())
                                ));
                            else
                                AddTest(new RptTestSingleCol("Os", SdRptTbl.StatusType.Ok, BuildLT("OsSupported", os.Name)));

                            return os.Architecture;
                        }

                    // Reached only when no entry matched. The OS is reported Bad, but its
                    // architecture is still returned for the memory check.
                    AddTest(new RptTestSingleCol(
                        "Os",
                        SdRptTbl.StatusType.Bad,
                        BuildLT("OsNotSupported", os.Name)));
                }

                return os.Architecture;
            }

            return null;
        }

        protected virtual void CheckDiskSpace() {
            if (DiskSpaceMBRecommended != null || DiskSpaceMBRequired != null || DiskSpaceSystemMBRecommended != null || DiskSpaceSystemMBRequired != null) {
                // The SystemDrive variable comes from the scan and defaults to "c:". It is
                // lowercased so it can be compared by prefix with drive names.
                var system = OsVarTbl.Get<string>(Db, OsVarTbl.VarType.Environment, "SystemDrive", OsVarTbl.MatchType.Exact);
                system = (system ?? "c:").ToLowerInvariant();

                long systemFree = 0, totalFree = 0;
                // Only Fixed drives count. Total free space adds up every fixed drive, and system
                // free space adds up those whose name starts with the system drive. For example,
                // C: with 10 GiB free and D: with 50 GiB free gives total 60 GiB and system 10
                // GiB.
                foreach (var drive in FsDrive.LookupList(Db))
                    if (drive.DriveType == System.IO.DriveType.Fixed) {
                        totalFree += drive.AvailFreeSpaceI;
                        if (drive.Name.ToLowerInvariant().StartsWith(system))
                            systemFree += drive.AvailFreeSpaceI;
                    }

                // The observed sums are compared with byte values from CalculateMebiPercent, so
                // AvailFreeSpaceI is used as bytes here.
                AddSizeTest(totalFree,  DiskSpaceMBRequired,        DiskSpaceMBRecommended,         "TotalDiskSpace", 100);
                AddSizeTest(systemFree, DiskSpaceSystemMBRequired,  DiskSpaceSystemMBRecommended,   "SystemDiskSpace", 100);
            }
        }

        /// <summary>
        /// Converts MB thresholds to bytes. The percent tolerance lowers only the values used for
        /// comparison, while the message shows the full values. For example, with MBRequired 2048
        /// and percent 98, the message shows 2147483648 bytes but the comparison uses 2104533975.
        /// </summary>
        protected void AddSizeTest(long observed, int? MBRequired, int? MBRecommended, string id, int percent = 100) {
            long MBFreeRequired = CalculateMebiPercent(MBRequired ?? 0,                   100);
            long FreeRequired   = CalculateMebiPercent(MBRequired ?? 0,                   percent);
            long MBFreeRecmnded = CalculateMebiPercent(MBRecommended ?? MBRequired ?? 0,  100);
            long FreeRecmnded   = CalculateMebiPercent(MBRecommended ?? MBRequired ?? 0,  percent);

            // The message key is id plus the status name, such as "MemWarning", and it gets the
            // observed, required and recommended sizes.
            if (MBRequired != null || MBRecommended != null) {
                SdRptTbl.StatusType s = InterpretNumericTest(observed, FreeRequired, FreeRecmnded);
                AddTest(new RptTestSingleCol(id, s, BuildLT(id + s.ToString(), SdConvert.FormatSize(observed), SdConvert.FormatSize(MBFreeRequired), SdConvert.FormatSize(MBFreeRecmnded))));
            }
        }

        /// <summary>
        /// The limits are inclusive: a value equal to a threshold meets it. Below required gives
        /// Bad, below recommended gives Warning, and anything else gives Ok.
        /// </summary>
        private SdRptTbl.StatusType InterpretNumericTest(long observed, long required, long recommended){
            if (observed < required) return SdRptTbl.StatusType.Bad;
            else if (observed < recommended) return SdRptTbl.StatusType.Warning;
            else return SdRptTbl.StatusType.Ok;
        }

        /// <summary>
        /// Compares raw counts with no tolerance. For example, NumCpusRequired 2 with no
        /// recommended value makes recommended 2, so 1 CPU is Bad ("CpuNBad") and 2 CPUs are Ok.
        /// </summary>
        protected void AddNumericTest(long observed, int? nRequired, int? nRecommended, string id) {
            long iRequired = nRequired ?? 0;
            long iRecommended = nRecommended ?? iRequired;

            if ( nRequired != null || nRecommended != null) {
                SdRptTbl.StatusType s = InterpretNumericTest(observed, iRequired, iRecommended);
                AddTest(new RptTestSingleCol(id, s, BuildLT(id + s.ToString(), observed.ToString(), iRequired.ToString(), iRecommended.ToString())));
            }
        }

        /// <summary>
        /// Scales MHz thresholds by percent for the comparison but shows the unscaled values. For
        /// example, required 2000 at 95 percent compares against 1900, so an observed 1950 MHz
        /// passes.
        /// </summary>
        protected void AddFrequencyTest(int MHzObserved, int? MHzRequired, int? MHzRecommended, string id, int percent = 100) {
            long uRequired  = MHzRequired   ?? 0;
            long uFreeReq   = uRequired     * percent / 100;
            long uRecmnd    = MHzRecommended ?? uRequired;
            long uFreeRec   = uRecmnd       * percent / 100;

            if (MHzRequired != null || MHzRecommended != null) {
                SdRptTbl.StatusType s = InterpretNumericTest(MHzObserved, uFreeReq, uFreeRec);
                AddTest(new RptTestSingleCol(id, s, BuildLT(id + s.ToString(), SdConvert.FormatFreq(MHzObserved), SdConvert.FormatFreq((int)uRequired), SdConvert.FormatFreq((int)uRecmnd))));
            }
        }

        protected virtual void CheckMemory(SdOs.OsArchitecture? arch) {
            var required    = RamMB32bitRequired;
            var recommended = RamMB32bitRecommended;

            // Only X64 switches to the 64-bit thresholds. Any other architecture, or null, keeps
            // the 32-bit ones.
            if(arch.HasValue)
            switch (arch.Value) {
                case SdOs.OsArchitecture.X64:
                    required    = RamMB64bitRequired;
                    recommended = RamMB64bitRecommended;
                    break;
            }

            if (required != null || recommended != null) {
                var mem = DbVarClass<Memory>.Lookup(Db, Alvovio.Diag.Framework.App.Current.ExecutionDir);
                if (mem == null) {
                    AddTest(new RptTestSingleCol(
                            "Mem",
                            SdRptTbl.StatusType.Unknown,
                            BuildLT("MemUnknown")));
                }
                else {
                    // TotalPhys is compared in bytes against 98 percent of the configured MB
                    // values, which is a 2 percent tolerance.
                    AddSizeTest((long)mem.TotalPhys, required, recommended, "Mem", 98);
                }
            }
        }

        protected virtual void CheckCpus()
        {
            if (NumCpusRequired != null || NumCpusRecommended != null || CpuSpeedMHzRequired != null || CpuSpeedMHzRecommended != null)
            {
                var cpuinfo = CpuModelInfo.LookupAll(Db);
                if (cpuinfo == null || cpuinfo.Count == 0)
                {
                    AddTest(new RptTestSingleCol(
                        "Cpu",
                        SdRptTbl.StatusType.Unknown,
                        BuildLT("CpuUnknown_LT")));
                }
                else
                {
                    // The CPU count adds up Count over every model entry, while the speed check
                    // below uses only the first entry's MHz.
                    int count = 0;
                    cpuinfo.ForEach(delegate(CpuModelInfo c) {
                        count += c.Count;
                    });

                    AddNumericTest(count, NumCpusRequired, NumCpusRecommended, "CpuN");

                    AddFrequencyTest(cpuinfo[0].MHz, CpuSpeedMHzRequired, CpuSpeedMHzRecommended, "Cpu", 95);
                }
            }
        }

        protected virtual void CheckDisplay()
        {
            if (ResolutionRequired != null || ResolutionRecommended != null || ColorDepthRequired != null || ColorDepthRecommended != null)
            {
                // Missing colour depths default to 1 bit per pixel.
                var nSize = new Rectangle("0:0:" + ResolutionRequired).size;
                var rSize = new Rectangle("0:0:" + ResolutionRecommended).size;
                var nDepth = ColorDepthRequired ?? 1;
                var rDepth = ColorDepthRecommended ?? 1;

                // After the loop, atMostRequested is true only if no display is smaller than the
                // recommended size, and atLeastRecommended only if none is smaller than the
                // required size. atMostRecommended is true if some display reaches the recommended
                // size, and atLeastRequested if some display reaches the required size. With no
                // displays found, both initial true flags survive and the result is Ok.
                var atLeastRequested    = false;    bool atLeastRecommended = true;
                var atMostRecommended   = false;    bool atMostRequested    = true;
                var resolutionOkay      = true;     bool depthOkay          = true;

                foreach (var d in DisplayInfo.LookupAll(Db))
                {
                    if (d.Bounds.size.IsSmallerThan(nSize)) { atLeastRecommended = false; atMostRequested = false; }
                    else if (d.Bounds.size.IsSmallerThan(rSize)) { atLeastRequested = true;  atMostRequested = false; }
                    else { atLeastRequested = true; atMostRecommended = true; }

                    // resolutionOkay is cleared only here, so it ends up meaning that no display
                    // fell below the required colour depth.
                    if (d.BitsPerPixel < nDepth) { resolutionOkay = false; depthOkay = false; }
                    else if (d.BitsPerPixel < rDepth) { depthOkay = false; }
                }

                if (ResolutionRequired != null || ResolutionRecommended != null)
                {
                    var s = SdRptTbl.StatusType.Unknown;
                    var pt = "";
                    var rz = "";


                    // Ok if every display meets the recommended size. If all meet the required
                    // size, it is Ok when at least one meets the recommended size and otherwise a
                    // Warning naming the recommended resolution. If some display is below the
                    // required size, the result is a "Partial" Warning when another display meets
                    // it, else Bad.
                    if (atMostRequested) { s = SdRptTbl.StatusType.Ok; }
                    else if (atLeastRecommended)
                    {
                        if (atMostRecommended) { s = SdRptTbl.StatusType.Ok; }
                        else { s = SdRptTbl.StatusType.Warning; rz = ResolutionRecommended.Replace(':', 'x'); }
                    }
                    else if (atLeastRequested) { s = SdRptTbl.StatusType.Warning; pt = "Partial"; rz = ResolutionRequired.Replace(':', 'x'); }
                    else { s = SdRptTbl.StatusType.Bad; rz = ResolutionRequired.Replace(':', 'x'); }

                    AddTest(new RptTestSingleCol(
                        "Display",
                        s,
                        BuildLT("Display" + pt + s.ToString(), rz)));
                }

                if (ColorDepthRequired != null || ColorDepthRecommended != null)
                {
                    var s = SdRptTbl.StatusType.Unknown;
                    var pn = 0;


                    // Ok when every display meets the recommended depth. Warning, naming the
                    // recommended depth, when all meet the required depth. Otherwise Bad, naming
                    // the required depth.
                    if (depthOkay) { s = SdRptTbl.StatusType.Ok; }
                    else if (resolutionOkay) { s = SdRptTbl.StatusType.Warning; pn = ColorDepthRecommended ?? 0; }
                    else { s = SdRptTbl.StatusType.Bad; pn = ColorDepthRequired ?? 0; }

                    AddTest(new RptTestSingleCol(
                        "DisplayColor",
                        s,
                        BuildLT("DisplayColor" + s.ToString(), pn.ToString())));
                }

            }
        }

        protected virtual void CheckIEVersion()
        {
            if (IEMajorVersionRecommended != null || IEMajorVersionRequired != null)
            {
                // A missing recommended version falls back to the required one, and a missing
                // required version counts as 0.
                var nMin = IEMajorVersionRequired ?? 0;
                var rMin = IEMajorVersionRecommended ?? nMin;

                try
                {
                    // Takes the scanned registry Version string up to its first dot. For example,
                    // "11.0.9600" gives 11. A missing value or a non-numeric part ends in the
                    // Unknown row below.
                    int x = int.Parse(StRegValue.LookupByPath(Db, @"HKLM\Software\Microsoft\Internet Explorer", "Version", Diag.Framework.SystemView.Merged).Value.Split('.')[0]);
                    if (x >= rMin)
                    {
                        AddTest(new RptTestSingleCol(
                            "IEVer",
                            SdRptTbl.StatusType.Ok,
                            BuildLT("IEVerOk", x.ToString())));
                    }
                    else if (x >= nMin)
                    {
                        AddTest(new RptTestSingleCol(
                            "IEVer",
                            SdRptTbl.StatusType.Warning,
                            BuildLT("IEVerWarning", x.ToString(), rMin.ToString())));
                    }
                    else
                    {
                        AddTest(new RptTestSingleCol(
                            "IEVer",
                            SdRptTbl.StatusType.Bad,
                            BuildLT("IEVerError", x.ToString(), nMin.ToString())));
                    }
                }
                catch
                {
                    AddTest(new RptTestSingleCol(
                        "IEVer",
                        SdRptTbl.StatusType.Unknown,
                        BuildLT("IEVerUnknown")));
                }
            }
        }

        protected virtual void CheckDotNetVersion()
        {
            if (DotNetVersionRequired != null || DotNetVersionRecommended != null)
            {
                // A failing lookup is treated the same as a missing record and reported as
                // Unknown.
                DotNet dotnet = null;
                try
                {
                    dotnet = DbVarClass<DotNet>.Lookup(Db, Alvovio.Diag.Framework.App.Current.ExecutionDir);
                }
                catch { }

                if (dotnet == null)
                {
                    AddTest(new RptTestSingleCol(
                        "DotNet",
                        SdRptTbl.StatusType.Unknown,
                        BuildLT("DotNetUnknown")));
                }
                else
                {
                    var nRequired    = DotNetVersionRequired;
                    var nRecommended = DotNetVersionRecommended ?? nRequired;
                    var atLeast      = AcceptNewerDotNetVersions ? "_AtLeast" : "";

                    // With no .NET found, the result is Bad if a required version is set and only
                    // a Warning if just a recommended one is.
                    if (!dotnet.IsInstalled)
                    {
                        if (nRequired != null)
                        {
                            AddTest(new RptTestSingleCol(
                                "DotNet",
                                SdRptTbl.StatusType.Bad,
                                BuildLT("DotNetNotInstalled_Required" + atLeast, DotNetVersionRequired)));
                        }
                        else
                        {
                            AddTest(new RptTestSingleCol(
                                "DotNet",
                                SdRptTbl.StatusType.Warning,
                                BuildLT("DotNetNotInstalled_Recommended" + atLeast, DotNetVersionRecommended)));
                        }
                    }
                    else if (dotnet.IsVersionInstalled(nRecommended, AcceptNewerDotNetVersions))
                    {
                        AddTest(new RptTestSingleCol(
                            "DotNet",
                            SdRptTbl.StatusType.Ok,
                            BuildLT("DotNetInstalled_Recommended", dotnet.MaxVersionNoV)));
                    }
                    else if (dotnet.IsVersionInstalled(nRequired, AcceptNewerDotNetVersions))
                    {
                        AddTest(new RptTestSingleCol(
                            "DotNet",
                            SdRptTbl.StatusType.Warning,
                            BuildLT("DotNetInstalled_Required" + atLeast, dotnet.MaxVersionNoV, DotNetVersionRecommended)));
                    }
                    else
                    {
                        AddTest(new RptTestSingleCol(
                            "DotNet",
                            SdRptTbl.StatusType.Bad,
                            BuildLT("DotNetInstalled_Insufficient" + atLeast, dotnet.MaxVersionNoV, DotNetVersionRequired)));
                    }
                }
            }
        }
        
        /// <summary>
        /// Shifting left by 20 turns MiB into bytes, and multiplying before dividing keeps
        /// precision. For example, 1024 at 95 percent gives 1073741824 * 95 / 100 = 1020054732,
        /// with the fraction truncated. Only the local copy of value is changed.
        /// </summary>
        protected long CalculateMebiPercent(long value, int percent)
        {
            return (value <<= 20) * percent / 100;
        } 

        protected virtual void CheckRequiredBrowsers()
        {
            if (RequiredBrowsers != null && RequiredBrowsers.Count > 0)
            {
                // Browser results are grouped in one section whose rows are added one by one, and
                // the whole section is then added as a single test.
                BrowserInfo bi = new BrowserInfo();

                RptTestSection test = new RptTestSection() { Id = "BrowserPresent" };

                if (bi.IsAnyBrowserPresent)
                {
                    foreach(var browser in RequiredBrowsers)
                    {
                        // A browser that is not contained and has no installed version adds no
                        // row. When nothing is added, the section status may match none of the
                        // title branches below and the title is left unset.
                        if (bi.ContainsBrowser(browser))
                            test.AddTest(new RptTestSingleCol("BrowserVer", SdRptTbl.StatusType.Ok, BuildLT("BrowserVerOk", browser.DisplayName, browser.InstalledVersion)));
                        else if (!String.IsNullOrEmpty(browser.InstalledVersion))
                            test.AddTest(new RptTestSingleCol("BrowserVer", SdRptTbl.StatusType.Info, BuildLT("BrowserVerInfo", browser.DisplayName, browser.InstalledVersion, browser.RequiredVersion)));
                    }
                }
                else
                {
                    // If no browser at all is present, the section gets one Warning row instead of
                    // per-browser rows.
                    test.AddTest(new RptTestSingleCol("BrowserVer", SdRptTbl.StatusType.Warning, BuildLT("BrowserPresentWarning")));
                }

                if (test.Status == SdRptTbl.StatusType.Ok)
                    test.Title = BuildLT("BrowserPresentTitleOk");
                else if (test.Status == SdRptTbl.StatusType.Warning)
                    test.Title = BuildLT("BrowserPresentTitleWarning");
                else if (test.Status == SdRptTbl.StatusType.Info)
                    test.Title = BuildLT("BrowserPresentTitleInfo");

                AddTest(test);
            }
        }

        protected virtual void CheckFreeSpacePostInstall()
        {
            // The check is gated on the recommended value only, so setting just
            // FreeSpaceMBPostInstallRequired never runs it.
            if (FreeSpaceMBPostInstallRecommended != null)
            {
                var system = OsVarTbl.Get<string>(Db, OsVarTbl.VarType.Environment, "SystemDrive", OsVarTbl.MatchType.Exact);
                system = (system ?? "c:").ToLowerInvariant();

                long systemFree = 0;
                // Unlike CheckDiskSpace, only fixed drives whose name starts with the system drive
                // are summed, and there is no tolerance because percent is left at 100.
                foreach (var drive in FsDrive.LookupList(Db))
                    if (drive.DriveType == System.IO.DriveType.Fixed)
                        if (drive.Name.ToLowerInvariant().StartsWith(system))
                            systemFree += drive.AvailFreeSpaceI;

                AddSizeTest(systemFree, FreeSpaceMBPostInstallRequired, FreeSpaceMBPostInstallRecommended, "FreeSpacePostInstall");
            }
        }
    }
}
