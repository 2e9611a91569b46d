/*
 * Reports whether the installed version of a product is current by comparing it with the product's
 * version rows in the database. RHC_LatestVersion.Run reuses a ScLatestVersion.Data item already
 * in ScriptItemList under "LatestVersion" plus the short name. Failing that, it builds a
 * ScLatestVersion collector, copies its display and upgrade settings onto it and runs it through
 * DirectCmd. The collector looks the product up and constructs Data, which works out the installed
 * version's status, its report status, its display text and the current versions at or above a
 * chosen lowest one. The reporter then turns that Data into a Version test, one numbered test per
 * latest version, and KB lists chosen by version.
 */
using System;
using System.Collections.Generic;
using Alvovio;
using Alvovio.Diag;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Useful;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// LMR Report for showing the version information.
    /// </summary>

    // Begin RHC_LatestVersion Class ----------------------------------------
    public class RHC_LatestVersion : ParameterizedReporter
    {
        #region Inner Classes

        /// <summary>
        /// What to display for the installed version and acceptable versions.
        ///   - DottedVersion is the the normal form (xx.xx.xx.xx)
        ///   - SFDCVersion means to use the SFDC Marketing Version for that Dotted Version
        ///   - SFDCDottedVersion will return the SFDC Marketing Version and the Dotted Version in Parantheses
        /// </summary>
        public enum DisplayVersionType
        {
            DottedVersion,
            SFDCVersion,
            SFDCDottedVersion
        }

        /// <summary>
        /// CheckProductVersion casts an SdProdVersionTbl.VersionStatus to this type by its
        /// underlying integer, so each of the first six members maps to the table status with the
        /// same integer value, and reordering them changes that mapping. NotTested starts at 1000,
        /// making NotInstalled 1001 and Newer 1002.
        /// </summary>
        public enum VersionStatus
        {
            Current,
            Supported,
            EndOfLife,
            NotSupported,
            Unknown,
            EndOfLimitedSupport,
            NotTested = 1000,
            NotInstalled,
            Newer
        }

        /// <summary>
        /// Backing field for UpgradeProductShortName; null means fall back to ShortName.
        /// </summary>
        private string _UpgradeProductShortName = null;

        #endregion Inner Classes

        protected string SfdcVersion;

        /// <summary>
        /// Filled by GetOrCollectLatestVersionData during Run; null before then or when collection
        /// yields no data, a case Title and Overview handle.
        /// </summary>
        private ScLatestVersion.Data LatestVersionStatus;

        /// <summary>
        /// TitleForReporting virtual override
        /// default of ParameterizedReporter returns a string with "LatestVersion ShortName" that leads to a report
        /// being reported that starts with TaskName. Used by ReportedTester and PdMgr to report with a single test
        /// named the value of TitleForReporting (i.e. "LatestVersion(Alvovio Endpoint Protection)")
        /// </summary>
        public override string TitleForReporting
        {
            // Returns whatever a caller stored through TitleForReportingSet; the constructor does
            // not set it, so it is null until assigned.
            get { return TitleForReportingSet; }
        }
        public string TitleForReportingSet { private get; set; }

        /// <summary>
        /// When true, the collector is run under Source.ToString() instead of Name.
        /// </summary>
        public bool IsSourcePropertyValid { get; set; }

        public string UpgradeProductShortName { 
            // An unset or null value falls back to ShortName, so the version table is searched
            // under the reported product itself.
            get { return _UpgradeProductShortName ?? ShortName; } 
            set { _UpgradeProductShortName = value; } 
        }

        public DisplayVersionType DisplayVersion {get;set;}
        /// <summary>
        /// Passed to the collector; when the installed version is above every version row, true
        /// reports it as Current instead of Newer.
        /// </summary>
        public bool TreatNewerAsLatest { get; set; }

        public RHC_LatestVersion()
        {
            // The KB lists start empty so AddLatestVersionTests and AddKbsForInstalledVersion can
            // iterate them without null checks; version text starts as plain dotted form.
            SetCategory = ProdScan.CategoryType.Application;

            RptKbListByVersion             = new List<VersionKbList>();
            RptKbListByInstalledVersion     = new List<VersionKbList>();
            DisplayVersion = DisplayVersionType.DottedVersion;

            SfdcVersion = "Unknown";
        }

        protected override string ReportName
        {
            get { return "RptLatestVersion"; }
        }

        public override string Overview
        {
            // Uses an empty product name when no data has been collected yet.
            get { return BuildLT("Overview", LatestVersionStatus == null ? "" : LatestVersionStatus.FullName); }
        }

        public List<VersionKbList> RptKbListByVersion { get; set; }
        public List<VersionKbList> RptKbListByInstalledVersion { get; set; }

        /// <summary>
        /// Indicates whether to report whether a given product version (generally a recent prerelease) is most recent
        /// Having this off is important for internal use only for RMR which is run against RHC_LatestVersion with dummy header
        /// to keep those from reporting their values as though they were RHC_* reports
        /// </summary>
        public bool ReportUnrecognizedVersions { get; set; }

        public override string Title
        {
            get
            {
                // Before Run, or after Run fails, the bare key is returned without going through
                // BuildLT.
                if (LatestVersionStatus == null)
                {
                    return "Title_NotInstalled";
                }

                switch (LatestVersionStatus.VersionStatus)
                {
                    case VersionStatus.NotInstalled:
                        return BuildLT("Title_NotInstalled", LatestVersionStatus.FullName);
                    case VersionStatus.NotSupported:
                        return BuildLT("Title_NotSupported", LatestVersionStatus.InstalledName);
                    case VersionStatus.EndOfLife:
                        return BuildLT("Title_EndOfLife", LatestVersionStatus.InstalledName);
                    case VersionStatus.EndOfLimitedSupport:
                        return BuildLT("Title_EndOfLimitedSupport", LatestVersionStatus.InstalledName);
                    case VersionStatus.Supported:
                        return BuildLT("Title_Supported", LatestVersionStatus.InstalledName);
                    case VersionStatus.Current:
                        return BuildLT("Title_Current", LatestVersionStatus.InstalledName);
                    case VersionStatus.Newer:
                        return BuildLT("Title_Newer", LatestVersionStatus.InstalledName);
                    // An unrecognised installed version is reported as such only when
                    // ReportUnrecognizedVersions is set; otherwise it is shown as not the latest.
                    case VersionStatus.Unknown:
                        if (this.ReportUnrecognizedVersions)
                        {
                            return BuildLT("Title_Unknown", LatestVersionStatus.InstalledName);
                        }
                        else
                        {
                            return BuildLT("Title_NotLatest", LatestVersionStatus.InstalledName);
                        }
                    // Reached for NotTested, the only member without its own case, and for any
                    // integer cast in that is not a named member.
                    default:
                        return BuildLT("Title", LatestVersionStatus.FullName);
                }
            }
        }

        public override SdCmdTbl.Status Run()
        {
            GetOrCollectLatestVersionData();
            // Without collected data, no tests are added and the run fails.
            if (LatestVersionStatus == null)
            {
                return SdCmdTbl.Status.Failed;
            }

            // The installed-version test comes before the latest-version tests; KBs are gathered
            // last, inside AddLatestVersionTests.
            AddInstalledVersionTest();
            AddLatestVersionTests();
            return SdCmdTbl.Status.Completed;
        }

        private void GetOrCollectLatestVersionData() 
        {
            ScriptItem item;
            // A Data item registered earlier under this key is reused. The as cast leaves the
            // field null for an item of another type, which falls through to collecting anew.
            if (ScriptItemList.TryGetValue("LatestVersion" + ShortName, out item))
            {
                LatestVersionStatus = item as ScLatestVersion.Data;
            }

            if (LatestVersionStatus == null)
            {
                ScLatestVersion col = new ScLatestVersion();
                // Settings are copied before DirectCmd because Data's constructor reads
                // DisplayVersion, UpgradeProductShortName and TreatNewerAsLatest through its
                // collector.
                col.DisplayVersion = DisplayVersion;
                col.UpgradeProductShortName = UpgradeProductShortName;
                col.TreatNewerAsLatest = TreatNewerAsLatest;
                col.ShortName = this.ShortName;                
                string name = IsSourcePropertyValid ? Source.ToString() : Name;
                col.DirectCmd(new ObjectName(), name, this);

                // ReportData stays null if the collector did not build Data, which makes Run
                // return Failed.
                LatestVersionStatus = col.ReportData;
            }
        }

        private void AddInstalledVersionTest() 
        {
            // ReportStatus and InstalledVersionText are only set for an installed product, so the
            // other branch uses FullName and the NotInstall status instead.
            if (LatestVersionStatus.IsInstalled)
            {
                AddTest(new RptTestSingleCol("Version", LatestVersionStatus.ReportStatus, BuildLT("InstalledVersion", LatestVersionStatus.InstalledName, LatestVersionStatus.InstalledVersionText)));
            }
            else
            {
                AddTest(new RptTestSingleCol("Version", SdRptTbl.StatusType.NotInstall, BuildLT("NotInstalled", LatestVersionStatus.FullName)));
            }
        }

        private void AddLatestVersionTests()
        {            
            // Tests are named LatestVersion1, LatestVersion2 and so on in list order, and each
            // carries the NotInstall status whatever the installed version is.
            int latestversion_num = 0;
            
            foreach (LatestVersion version in LatestVersionStatus.LatestVersions)
            {
                latestversion_num++;
                AddTest(new RptTestSingleCol(string.Format("LatestVersion{0}", latestversion_num), SdRptTbl.StatusType.NotInstall, BuildLT("LatestVersion", version.Name, version.DisplayVersionString)));
            }

            // LowestLatestVersion is null when the product has no rows with Current status; then
            // no version-based KBs are added.
            if (LatestVersionStatus.LowestLatestVersion != null)
            {
                foreach (VersionKbList rptkb_for_version in RptKbListByVersion)
                {
                    // A KB list is added when its version is at or above the lowest latest
                    // version. For example, with lowest 5.0, lists for 5.0 and 6.0 are added and
                    // one for 4.9 is not.
                    if (LatestVersionStatus.LowestLatestVersion.CompareTo(rptkb_for_version.Version) != SdVersion.Result.Greater)
                    {
                        RptKbList.AddRange(rptkb_for_version.RptKbList);
                    }
                }            
            }

            AddKbsForInstalledVersion();
        }

        private void AddKbsForInstalledVersion()
        {
            // InstalledVersion is only set for an installed product, so the early return avoids
            // comparing against null.
            if (!LatestVersionStatus.IsInstalled)
            {
                return;
            }

            SdVersion installed_version = LatestVersionStatus.InstalledVersion;

            foreach (VersionKbList rptkb_for_version in RptKbListByInstalledVersion)
            {
                // Only a list whose version equals the installed one exactly is added, unlike the
                // at-or-above rule used for RptKbListByVersion.
                if (installed_version.CompareTo(rptkb_for_version.Version) == SdVersion.Result.Equal)
                {
                    RptKbList.AddRange(rptkb_for_version.RptKbList);
                }
            }
        }
    }
    // End class RHC_LatestVersion

    public class LatestVersion
    {
        /// <summary>
        /// The version row's name, paired with its text as formatted by the collector's
        /// DisplayVersion setting.
        /// </summary>
        public string Name { get; private set; }
        public string DisplayVersionString { get; private set; }

        public LatestVersion(string name, string display_text)
        {
            Name = name;
            DisplayVersionString = display_text;
        }
    }

    // Begin ScLatestVersion Class -------------------------------------------
    public class ScLatestVersion :  Collector
    {
        #region Inner Classes
        
        /// <summary>
        /// Holds the outcome for one product. Everything is computed in the constructor, so the
        /// collector's settings must be final before it is built.
        /// </summary>
        public class Data : ScriptItem
        {
            public bool IsInstalled
            {
                get
                {
                    // A product row that exists but whose status is not Installed counts as not
                    // installed.
                    return _InstalledProduct != null && _InstalledProduct.Status == Database.ProductStatus.Installed;
                }
            }

            public RHC_LatestVersion.VersionStatus VersionStatus { get; private set; }

            public string FullName { get; private set; }
            /// <summary>
            /// Starts as FullName and becomes the matching version row's Name when the installed
            /// version is found in the table.
            /// </summary>
            public string InstalledName { get; private set; }

            public SdRptTbl.StatusType ReportStatus { get; private set; }

            public SdVersion InstalledVersion { get; private set; }
            /// <summary>
            /// InstalledVersion and InstalledVersionText stay null for a product that is not
            /// installed.
            /// </summary>
            public string InstalledVersionText { get; private set; }

            private SdProd _InstalledProduct;
            private ScLatestVersion _Collector;

            private List<LatestVersion> _LatestVersions = new List<LatestVersion>();
            public List<LatestVersion> LatestVersions 
            { 
                get { return _LatestVersions; }
            }

            /// <summary>
            /// Null when the product has no Current version rows; otherwise it is the version from
            /// which LatestVersions are listed.
            /// </summary>
            public SdVersion LowestLatestVersion { get; set; }

            public Data(ScLatestVersion collector, SdProd installed_product) 
            {
                _InstalledProduct = installed_product;
                _Collector = collector;

                // installed_product must not be null, because its Name is read before IsInstalled
                // is checked.
                FullName = installed_product.Name;

                // Version status is worked out only for an installed product; otherwise
                // VersionStatus is NotInstalled and ReportStatus keeps its default value.
                if (IsInstalled)
                {
                    CheckProductVersion();
                }
                else
                {
                    VersionStatus = RHC_LatestVersion.VersionStatus.NotInstalled;
                }

                // Latest versions are collected whether or not the product is installed, using the
                // product's Version value either way.
                GetLatestVersion();

                // Registers this item as completed for the collector under a default ObjectName.
                Register(collector, new ObjectName(), SdCmdTbl.Status.Completed);
            }

            private void CheckProductVersion() 
            {
                bool is_newer = false;
                InstalledVersion = new SdVersion(SdVersion.Type.ProdVer2, _InstalledProduct.Version);
                // GetVersionStatus also sets InstalledName as a side effect.
                SdProdVersionTbl.VersionStatus version_status = this.GetVersionStatus(_InstalledProduct.Version, out is_newer);
                // An installed version absent from the table sends a telemetry ping, even when it
                // is reported as Newer or Current below.
                if (version_status == SdProdVersionTbl.VersionStatus.Unknown)
                {
                    PingUnknownVersion();
                }

                VersionStatus = (RHC_LatestVersion.VersionStatus)version_status;

                // is_newer is true only when no row is equal to or above the installed version;
                // for example, rows 1.0 and 2.0 with 3.0 installed. It then replaces the Unknown
                // status.
                if (is_newer)
                { // Newer, but not in the list
                    if (_Collector.TreatNewerAsLatest)
                    {
                        VersionStatus = RHC_LatestVersion.VersionStatus.Current;
                    }
                    else
                    {
                        VersionStatus = RHC_LatestVersion.VersionStatus.Newer;
                    }
                }

                ReportStatus = InterpretVersionStatus();
                InstalledVersionText = GetDisplayVersionText(_InstalledProduct.Version);
            }

            private void PingUnknownVersion()
            {
                string extra_info = String.Format("{0} shortName: '{1}', Version: '{2}'", 
                                                    ReportOnError.ErrorSource.ProdInfo, 
                                                    _InstalledProduct.ShortName, 
                                                    _InstalledProduct.Version);
                // The ping carries the error source, the short name and the raw version string.
                SelsarexTelemetry.SendErrorPing(extra_info, _InstalledProduct.ShortName);
            }

            private void GetLatestVersion()
            {
                List<SdProdVersion> list = new List<SdProdVersion>();
                list.AddRange(SdProdVersion.Lookup(_Collector.Db, _Collector.UpgradeProductShortName));
                // Only rows whose status is Current are candidates for the latest versions.
                list.RemoveAll(version => (version.Status != SdProdVersionTbl.VersionStatus.Current));
                
                SdVersion installedVersion = new SdVersion(SdVersion.Type.ProdVer2, _InstalledProduct.Version);

                if (list.Count > 0)
                {
                    LowestLatestVersion = new SdVersion(SdVersion.Type.ProdVer2, 
                                               GetBestLowestLatestVersion(list, installedVersion) ?? "0.0.0.0");

                    foreach (SdProdVersion item in list)
                    {                    
                        // Keeps every Current row at or above the lowest latest version. For
                        // example, with Current rows 4.1 and 5.0, a lowest of 5.0 lists only 5.0,
                        // while a lowest of 4.1 lists both.
                        if (LowestLatestVersion.CompareTo(item.VersionString) != SdVersion.Result.Greater)
                        {
                            // A row's display string is preferred over its dotted version when
                            // present, then formatted per DisplayVersion.
                            string latestversion_display_text = GetDisplayVersionText(
                                                                    string.IsNullOrEmpty(item.DisplayVersionString) 
                                                                    ? item.VersionString
                                                                    : item.DisplayVersionString
                                                                );

                            LatestVersions.Add(new LatestVersion(item.Name, latestversion_display_text));
                        }                            
                    }
                }                
            }

            private SdProdVersionTbl.VersionStatus GetVersionStatus(string installed_version, out bool is_newer)
            {                
                // Stays true only while no row is equal to or above the installed version; an
                // empty lookup also leaves it true, with Unknown returned.
                is_newer = true;
                InstalledName = FullName;

                SdVersion installed_version_obj = new SdVersion(SdVersion.Type.ProdVer2, installed_version);

                foreach (SdProdVersion item in SdProdVersion.Lookup(_Collector.Db, _Collector.UpgradeProductShortName))
                {
                    // A Greater result leaves is_newer as it was, so one row above the installed
                    // version is enough to clear it for good.
                    switch (installed_version_obj.CompareTo(item.VersionString))
                    {
                        case SdVersion.Result.Less:
                            is_newer = false;
                            break;
                        case SdVersion.Result.Equal:
                            is_newer = false;
                            InstalledName = item.Name;
                            // The first equal row ends the search and supplies both the returned
                            // status and InstalledName.
                            return item.Status;
                    }
                }
                             
                // For now, return Unknown under all conditions where we don't know the version.
                // Reserving "NotInstalled" for when there is no product installed, presumably.
                return SdProdVersionTbl.VersionStatus.Unknown;
            }

            private string GetDisplayVersionText(string version)
            {
                string result;
                switch(_Collector.DisplayVersion)
                {
                    case RHC_LatestVersion.DisplayVersionType.DottedVersion:
                        result = version;
                        break;
                    case RHC_LatestVersion.DisplayVersionType.SFDCVersion:
                        // SFDCVersion shows the marketing version only; SFDCDottedVersion appends
                        // the dotted version in parentheses after it.
                        result = GetSfdcVersionFromDottedVersion(version);
                        break;
                    case RHC_LatestVersion.DisplayVersionType.SFDCDottedVersion:
                        result = GetSfdcVersionFromDottedVersion(version) + " ("+version+")";
                        break;
                    default:
                        result = version;
                        break;
                }
                return result;
            }
            
            private string GetSfdcVersionFromDottedVersion(string dottedVersion)
            {
                string SfdcVersion = String.Empty;
                using (Sql<SdProdVersionTbl> sql = new Sql<SdProdVersionTbl>(_Collector.Db))
                {
                    sql.AddField(SdProdVersionTbl.SfdcVersion);
                    // The query is keyed by the installed product's short name, not
                    // UpgradeProductShortName, and by the exact dotted string.
                    sql.Where.And<String>(SdProdVersionTbl.ShortName, SqlWhere.Operator.EqualTo, _InstalledProduct.ShortName);
                    sql.Where.And<String>(SdProdVersionTbl.Version, SqlWhere.Operator.EqualTo, dottedVersion);
                    try
                    {
                        SfdcVersion = sql.ExecuteScalar<String>();
                        // An empty result or any query exception falls back to the dotted version
                        // itself.
                        if (SfdcVersion == String.Empty)
                        {
                            SfdcVersion = dottedVersion;
                        }
                    }
                    catch
                    {
                        SfdcVersion = dottedVersion;
                    }
                    return SfdcVersion;
                }
            }
            
            /// <summary>
            /// Picks the Current version nearest the installed one: the smallest at or above it
            /// (ceiling) or the largest at or below it (floor). With Current rows 4.1 and 5.0 and
            /// 4.3 installed, the ceiling is 5.0 and the floor is 4.1.
            /// </summary>
            private string GetBestLowestLatestVersion(ICollection<SdProdVersion> list, SdVersion installed_version)
            {
                string ceiling_version = GetCeilingVersion(list, installed_version);
                string floor_version = GetFloorVersion(list, installed_version);

                if (ceiling_version == null)
                {
                    return floor_version;
                }

                if (floor_version == null)
                {
                    return ceiling_version;
                }

                if (ceiling_version.Equals(floor_version))
                { // Same results
                    return ceiling_version;
                }

                // The floor wins only when its match length with the installed version is strictly
                // greater than the ceiling's; a tie goes to the ceiling.
                if (installed_version.GetMatchLength(floor_version) > installed_version.GetMatchLength(ceiling_version))
                {
                    return floor_version;
                }

                return ceiling_version;
            }

            private string GetCeilingVersion(ICollection<SdProdVersion> list, SdVersion installed_version)
            {
                SdProdVersion result = null;
                
                foreach (SdProdVersion item in list)
                {
                    // Candidates are rows at or above the installed version, and the smallest of
                    // them is kept.
                    if (installed_version.CompareTo(item.VersionString) != SdVersion.Result.Greater)
                    {
                        if (result == null || (item.Version.CompareTo(result.VersionString) == SdVersion.Result.Less))
                        {
                            result = item;
                        }
                    }
                }

                if (result != null)
                {
                    return result.VersionString;
                }
                
                return null;
            }

            private string GetFloorVersion(ICollection<SdProdVersion> list, SdVersion installed_version)
            {                
                SdProdVersion result = null;
                
                foreach (SdProdVersion item in list)
                {
                    // Mirrors GetCeilingVersion: candidates are rows at or below the installed
                    // version, and the largest of them is kept.
                    if (installed_version.CompareTo(item.VersionString) != SdVersion.Result.Less)
                    {
                        if (result == null || (item.Version.CompareTo(result.VersionString) == SdVersion.Result.Greater))
                        {
                            result = item;
                        }
                    }
                }

                if (result != null)
                {
                    return result.VersionString;
                }
                
                return null;
            }

            private SdRptTbl.StatusType InterpretVersionStatus()
            {
                // Current gives Good. Supported, EndOfLife, Unknown, EndOfLimitedSupport and Newer
                // give Warning. NotSupported, NotTested and NotInstalled fall to Error.
                switch (VersionStatus)
                {
                    case RHC_LatestVersion.VersionStatus.Current:
                        return SdRptTbl.StatusType.Good;
                    case RHC_LatestVersion.VersionStatus.Supported:
                    case RHC_LatestVersion.VersionStatus.EndOfLife:
                    case RHC_LatestVersion.VersionStatus.Unknown:
                    case RHC_LatestVersion.VersionStatus.EndOfLimitedSupport:
                    case RHC_LatestVersion.VersionStatus.Newer:
                        return SdRptTbl.StatusType.Warning;
                    default:
                        return SdRptTbl.StatusType.Error;
                }
            }
        }

        /// <summary>
        /// Null means UpgradeProductShortName falls back to ShortName.
        /// </summary>
        private string _UpgradeProductShortName = null;

        #endregion Inner Classes
        
        public override string ProgressOperation
        {
            get { return "ScLatestVersionDescription_LT"; }
        }

        /// <summary>
        /// Set by LookupProduct, so it is null until Run has executed.
        /// </summary>
        public Data ReportData { get; private set; }  // For GUI ScriptCommands COLLECT and DEPENDS.
        public string UpgradeProductShortName 
        {
            get { return _UpgradeProductShortName ?? ShortName; }
            set { _UpgradeProductShortName = value; }
        }
        
        public RHC_LatestVersion.DisplayVersionType DisplayVersion { get; set; }
        public bool TreatNewerAsLatest { get; set; }
        /// <summary>
        /// Used for the product lookup and, unless UpgradeProductShortName is set, for the
        /// version-table lookup too.
        /// </summary>
        public string ShortName { get; set; }
        private SdProd InstalledProduct { get; set; }

        // This is called by Regs, PdMgr, and TestReport in order to reuse the collector
        // Report accomplishes this because Report hides any collectors, PdMgr and Regs need this data and so Report is not reusable in that way
        public override SdCmdTbl.Status Run()
        {
            LookupProduct();
            return SdCmdTbl.Status.Completed;
        }

        private void LookupProduct()
        {
            // Data is built from the looked-up product at once, replacing any earlier ReportData.
            InstalledProduct = SdProd.Lookup(Db, ShortName);
            ReportData = new Data(this, InstalledProduct);
        }

        protected override bool AddNameToSource
        {
            get { return true; }
        }
    }
    // End class ScLatestVersion
}
