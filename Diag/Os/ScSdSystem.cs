/*
 * Builds an SdSystem description of the running Windows installation (platform, version, OS name
 * and type, edition, architecture and computer model) and writes it, with related values, to the
 * database. OnPreCollect fills the object once and caches it; Run then adds the registry
 * ProductName, which CorrectIfSmallBusiness2011 needs, so the type correction there has to follow
 * it. All of Run's writes happen inside one transaction: the SdSystem row and the OsInfo.Current
 * values, the time zone names, the local offset from UTC, and BIOS and SMBIOS strings read from
 * WMI and the registry. The OS name is assembled from Environment.OSVersion, SdSystemIdentify
 * lookups, GetVersionEx and GetSystemMetrics for version 5, and the edition string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using Alvovio.Diag.Framework.Win;
using Microsoft.Win32;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using SdOs = Alvovio.Diag.Framework.SdOs;
using RegKey = Alvovio.Diag.Framework.Win.RegKey;

namespace Alvovio.Diag.Os
{
    public class ScSdSystem : Alvovio.Help.DC.MultiThreadCollector
    {
        /// <summary>
        /// Null until OnPreCollect runs; afterwards the same instance is read and changed by
        /// GetSdSystem, Run, CorrectIfSmallBusiness2011 and Write.
        /// </summary>
        SdSystem sdSystem;
        public const string constSMBIOSVersion = "SMBIOS.Version";
        public const string constBIOSVersionDate = "BIOS.Version.Date";
        public const string registryPath = "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Control\\SystemInformation";
        private const string currentVersionNtPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        private const int SM_SERVERR2 = 89;
        private const byte VER_NT_WORKSTATION = 1;

        public override String ProgressOperation
        {
            get { return "ScSdSystemDescription_LT"; }
        }

        public SdSystem GetSdSystem()
        {
            // Callable without Run; Run later sets ProductName and may change OsType and Name on
            // this same cached instance.
            OnPreCollect();
            return sdSystem;
        }

        public override void OnPreCollect()
        {
            // The guard makes the collection happen once per collector instance; later calls
            // return the cached object unchanged.
            if (sdSystem == null)
            {
                sdSystem = new SdSystem();
                sdSystem.Platform = Environment.OSVersion.Platform;
                sdSystem.ServicePack = Environment.OSVersion.ServicePack;
                sdSystem.VersionString = Environment.OSVersion.VersionString;
                sdSystem.Version = new SdSystemVersion(Environment.OSVersion.Version);
                // PlatformType has to be set before GetOSName, which uses it for major version 10
                // to choose between Find100 and Find60.
                sdSystem.PlatformType = GetOsPlatformType();
                Alvovio.Diag.Framework.SdOs.OsType osType;
                sdSystem.Name = GetOSName(sdSystem, out osType);
                // Both the type from the version checks and the edition-corrected type are kept,
                // each also as a string.
                sdSystem.OsTypeOld = osType;
                sdSystem.OsTypeOldStr = osType.ToString();
                sdSystem.OsType = CorrectOsType(osType);
                sdSystem.OsTypeStr = sdSystem.OsType.ToString();
                var editionSt = new SdSystemEdition();
                sdSystem.EditionId = editionSt.GetEditionId();
                sdSystem.Architecture = GetOSArchitecture();
                sdSystem.Model = GetWmiComputerSystemModel();
            }
        }

        /// <summary>
        /// Corrects the OS type for the Small Business Server edition
        /// </summary>
        private SdOs.OsType CorrectOsType(Alvovio.Diag.Framework.SdOs.OsType osType)
        {
            // Keyed by edition id; only one edition is listed, so for any other edition the type
            // comes back unchanged. Example: that edition with Server2008Type gives
            // Server2008SbsType.
            var editionOldToNew = new Dictionary<int, List<OsTypeChange>>()
            {
                { 
                    //SMALLBUSINESS_SERVER
                    9, new List<OsTypeChange>()
                    {
                        new OsTypeChange(SdOs.OsType.Server2008R2Type, SdOs.OsType.Server2011EssentialsType),
                        new OsTypeChange(SdOs.OsType.Server2008Type, SdOs.OsType.Server2008SbsType),
                        new OsTypeChange(SdOs.OsType.Server2003R2Type, SdOs.OsType.Server2003R2SbsType),
                        new OsTypeChange(SdOs.OsType.Server2003Type, SdOs.OsType.Server2003SbsType)
                    } 
                }
            };
            List<OsTypeChange> changes;
            var sdSystemEdition = new SdSystemEdition();
            if (!editionOldToNew.TryGetValue(sdSystemEdition.GetEditionId(), out changes))
            {
                return osType;
            }
            // Find returns the first pair whose OldType matches, or null, in which case the type
            // is kept.
            var oldToNew = changes.Find(p => p.OldType == osType);
            if (oldToNew != null)
            {
                return oldToNew.NewType;
            }
            return osType;
        }

        public override SdCmdTbl.Status Run()
        {
            // sdSystem is used below without a null check, so the pre-collect step must have
            // filled it by this point.
            PreCollect();
            Sql.TransactionBegin(Db);
            sdSystem.ProductName = GetProductName();
            // Has to come after GetProductName because it tests ProductName.
            CorrectIfSmallBusiness2011(sdSystem);
            Write(Db, sdSystem);
            // Whole seconds, truncated; for a zone two hours ahead of UTC this gives about 7200,
            // and the two clocks are read at slightly different instants.
            long localTimeSecondsOffsetFromUtc = (long)(DateTime.Now - DateTime.UtcNow).TotalSeconds;
            DbVar.Set(Db, "LocalTimeSecondsOffsetFromUtc", localTimeSecondsOffsetFromUtc, new ObjectName());
            GetBIOSVersionDetails(Db);
            Sql.TransactionEnd(Db);
            return SdCmdTbl.Status.ProgramFinished;
        }

        private void CorrectIfSmallBusiness2011(SdSystem sdSystem1)
        {
            const string smallBusiness2011Name = "Small Business Server 2011";
            // Only the Essentials type produced by CorrectOsType, together with a product name
            // containing the exact, case-sensitive text, switches to the SBS type; an empty
            // ProductName leaves the values as they are.
            if (sdSystem1.OsType != SdOs.OsType.Server2011EssentialsType ||
                !sdSystem1.ProductName.Contains(smallBusiness2011Name))
                return;

            sdSystem1.OsType = SdOs.OsType.Server2011SbsType;
            // The name becomes the registry product name as stored, without the "Windows" prefix,
            // edition and bit-count parts that GetOSName adds; it reads the cached field, which is
            // the same object when called from Run.
            sdSystem1.Name = sdSystem.ProductName;
        }

        private void Write(Db db, SdSystem sdSystem1)
        {
            ObjectName objectName = new ObjectName(this);

            // The process-wide OsInfo.Current values are updated before anything is written to the
            // database.
            Alvovio.Help.DC.OsInfo.Current.OsName = sdSystem1.Name;
            Alvovio.Help.DC.OsInfo.Current.OsType = sdSystem1.OsType.ToString();
            Alvovio.Help.DC.OsInfo.Current.OsPlatformType = sdSystem1.PlatformType.ToString();
            Alvovio.Help.DC.OsInfo.Current.OsArch = sdSystem1.Architecture.ToString();
            DbVar.Set(db, "Architecture.Os", (Int32) sdSystem1.Architecture, objectName);
            DbVar.Set(db, "Architecture.Os", (Int32) sdSystem1.Architecture, objectName);

            DbVar dbVar = new DbVar(db);
            // The standard name is always stored; the extended display name only when the registry
            // gives a non-empty one.
            dbVar.Set("Sd.TimeZone", System.TimeZone.CurrentTimeZone.StandardName, objectName);
                        
            string extendedTimeZone = GetExtendedTimeZone();
            if (!string.IsNullOrEmpty(extendedTimeZone))
            {
                dbVar.Set("Sd.TimeZone.Extended", extendedTimeZone, objectName);
            }

            // The SdSystem row itself is written after the variables.
            sdSystem1.Write(db, false);
        }

        /// <summary>
        /// Reads TimeZoneKeyname, then the Display value under Time Zones\&lt;that key&gt;;
        /// Registry.GetValue returns null for a missing key and "as string" turns other value kinds
        /// into null, so either case yields an empty string. Exceptions go back to the caller.
        /// </summary>
        internal string GetExtendedTimeZone()
        {
            string timeZoneStr = string.Empty;

            try
            {
                var keyName = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\TimeZoneInformation", "TimeZoneKeyname", "") as string;
                if (!string.IsNullOrEmpty(keyName))
                {
                    var extendedName = Microsoft.Win32.Registry.GetValue(string.Concat(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\Time Zones\", keyName), "Display", "") as string;
                    if (!string.IsNullOrEmpty(extendedName))
                    {
                        timeZoneStr = extendedName;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return timeZoneStr;
        }

        private string GetProductName()
        {
            // The other CurrentVersion values are collected first; ProductName is then read back
            // through StRegValue.Lookup on the value the collector stored.
            var collector = new RegistryCollector(this);
            CollectCurrentVersionValues(collector);
            try
            {
                 // Reads the 32-bit registry view; an absent value or any exception results in an
                 // empty string.
                 StRegValue regValue = StRegValue.Lookup(Db, collector.CollectValue(currentVersionNtPath, @"ProductName", SystemView.Bit32));
                 if(regValue.IsPresent())
                 {
                     return regValue.Value;
                 }
            }
            catch (Exception)
            {
                
            }
            return string.Empty;
        }

        private void CollectCurrentVersionValues(RegistryCollector rc)
        {
            List<String> checkValues =new List<string>();
            checkValues.Add(@"EditionID");
            checkValues.Add(@"CSDVersion");
            checkValues.Add(@"CurrentVersion");
            checkValues.Add(@"CurrentBuild");

            // Each value is collected on its own, so a failure on one does not stop the rest.
            foreach (string checkValue in checkValues)
            {
                try
                {
                    rc.CollectValue(currentVersionNtPath, checkValue, SystemView.Bit32);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The result has the form "Windows &lt;base&gt; &lt;edition&gt; [&lt;service pack&gt;]
        /// &lt;n&gt;-bit"; for version 5.1 with edition text "Professional" and service pack
        /// "Service Pack 3" the base is "XP" and the name is "Windows XP Professional Service Pack
        /// 3 " followed by the architecture number and "-bit".
        /// </summary>
        private string GetOSName(SdSystem sdSystem, out SdOs.OsType osType)
        {
            var osVersion = System.Environment.OSVersion;
            var vs = osVersion.Version;
            var name = new StringBuilder();
            osType = SdOs.OsType.Undefined;
            int majorVersion;

            if (osVersion.Platform == PlatformID.Win32Windows)
                name.Append(OsNameWin95(vs, out osType));
            else if (osVersion.Platform == PlatformID.Win32NT)
            {
                majorVersion = vs.Major;
                // Majors 6 and above, and any major not listed, such as 0 to 2, take the default
                // branch.
                switch (majorVersion)
                {
                    case 3:
                        name.Append("NT 3.51");
                        osType = SdOs.OsType.NT31StandardType;
                        break;
                    case 4:
                        name.Append("NT 4.0");
                        osType = SdOs.OsType.NT4ServerType;
                        break;
                    case 5:
                        name.Append(OsNameVer5(vs, out osType));
                        break;
                    case 6:
                    case 7:
                    case 8: 
                    case 9: 
                    case 10:
                    default:
                        // The key joins major and minor digits without a separator: 6.1 gives "61"
                        // and 10.0 gives "100". Only 10.0 on a server replaces the key with the
                        // build number, e.g. build 12345 gives "12345" for Find100.
                        var version = string.Format("{0}{1}", vs.Major, vs.Minor);
                        SdSystemIdentify sdSystemIdentify = null;
                        if (version.Equals("100") && sdSystem.PlatformType == SdOs.OsPlatformType.Server)
                        {
                            version = string.Format("{0}", vs.Build);
                            sdSystemIdentify = SdSystemIdentify.Find100(version, sdSystem.PlatformType);
                        }
                        else
                        {
                            sdSystemIdentify = SdSystemIdentify.Find60(version, sdSystem.PlatformType);
                        }
                        if (sdSystemIdentify != null)
                        {
                            name.Append(sdSystemIdentify.Name);
                            osType = sdSystemIdentify.OsType;
                        }
                        else
                        {
                            // When no entry is found the text carries the raw major and minor
                            // numbers and the type stays Undefined.
                            name.Append(string.Format("Unknown OS, Major: '{0}', Minor: '{1}", vs.Major, vs.Minor));
                            osType = SdOs.OsType.Undefined;
                        }
                        break;
                }
            }
            // The prefix is inserted after the branches, so every case, including empty bases and
            // platforms other than Win32NT and Win32Windows, begins with "Windows ".
            name.Insert(0, "Windows ");
            var editionSt = new SdSystemEdition();
            name.AppendFormat(" {0}", editionSt.GetEditionString());
            if (osVersion.ServicePack != "")
                name.AppendFormat(" {0}", osVersion.ServicePack);
            name.AppendFormat(" {0}-bit", ((int)GetOSArchitecture()).ToString());
            // Removes the doubled word that results when the "XP Professional" base is followed by
            // an edition string of "Professional".
            name.Replace("Professional Professional", "Professional");
            return name.ToString();
        }

        private string OsNameWin95(Version vs, out SdOs.OsType osType)
        {
            osType = SdOs.OsType.Undefined;
            // Minor 0 gives "95", 10 gives "98" or "98SE", 90 gives "Me"; any other minor gives an
            // empty base with type Undefined.
            switch (vs.Minor)
            {
                case 0:
                    osType = SdOs.OsType.Win95Type;
                    return "95";
                case 10:
                    if (vs.Revision.ToString() == "2222A")
                    {
                        osType = SdOs.OsType.Win98SecondEditionType;
                        return "98SE";
                    }
                    osType = SdOs.OsType.Win98Type;
                    return "98";
                case 90:
                    osType = SdOs.OsType.WinmeType;
                    return "Me";
            }
            return String.Empty;
        }

        [System.Security.Permissions.SecurityPermission(
           System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
        private string OsNameVer5(Version vs, out SdOs.OsType osType)
        {
            // The size field is set before the call, and the call is made up front, but its result
            // is used only in the minor version 2 branch.
            OSVERSIONINFOEX osVersion = new OSVERSIONINFOEX();
            osVersion.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
            bool result = GetVersionEx(ref osVersion);
            osType = SdOs.OsType.Undefined;
            if (vs.Minor == 0)
            {
                osType = SdOs.OsType.Win2000Type;
                return "2000";
            }
            if (vs.Minor == 1)
            {
                osType = SdOs.OsType.WinXpType;
                return "XP";
            }
            if (vs.Minor == 2)
            {
                // A zero metric means plain 2003. Otherwise it is 2003 R2, unless GetVersionEx
                // succeeded and reported the workstation product type, in which case the result is
                // XP Professional.
                if (0 == OsApi.GetSystemMetrics(SM_SERVERR2))
                {
                    osType = SdOs.OsType.Server2003Type;
                    return "2003";
                }
                else
                {
                    if (result && (osVersion.wProductType == VER_NT_WORKSTATION))
                    {
                        osType = SdOs.OsType.WinXpType;
                        return "XP Professional";
                    }
                    osType = SdOs.OsType.Server2003R2Type;
                    return "2003 R2";
                }
            }
            // Minor versions above 2 give an empty base and type Undefined.
            return String.Empty;
        }

        /// <summary>
        /// Uses the machine-level PROCESSOR_ARCHITECTURE variable. Any value whose first three
        /// characters are not "x86" (compared case-insensitively), such as "AMD64", gives X64; a
        /// missing or unreadable value gives X32.
        /// </summary>
        internal static Alvovio.Diag.Framework.SdOs.OsArchitecture GetOSArchitecture()
        {
            String pa = null;
            try
            {
                pa = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE", EnvironmentVariableTarget.Machine);
            }
            catch (System.Exception) { }
            if (!string.IsNullOrEmpty(pa) && (string.Compare(pa, 0, "x86", 0, 3, true) != 0))
            {
                return Framework.SdOs.OsArchitecture.X64;
            }
            return Framework.SdOs.OsArchitecture.X32;
        }

        private SdOs.OsPlatformType GetOsPlatformType()
        {
            var editionSt = new SdSystemEdition();
            var isServer = editionSt.GetIsServer();
            if (isServer == false)
            {
                return SdOs.OsPlatformType.Workstation;
            }
            return SdOs.OsPlatformType.Server;
        }

        /// <summary>
        /// Returns the first non-null Model from Win32_ComputerSystem, or an empty string when
        /// there is none or the query throws.
        /// </summary>
        private string GetWmiComputerSystemModel()
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2",
                    "SELECT Model FROM Win32_ComputerSystem"))
                {
                    foreach (ManagementObject obj in searcher.Get())
                    {
                        if (obj["Model"] != null)
                        {
                             return obj["Model"].ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }
            return string.Empty;
        }

        /// <summary>
        /// The version is read first because it returns the manufacturer that SaveBiosInfo puts in
        /// front of its string.
        /// </summary>
        private void GetBIOSVersionDetails(Db db)
        {
            ObjectName objectName = new ObjectName();
            string systemManufacturer = SaveBiosVersion(db, objectName);
            SaveBiosInfo(db, systemManufacturer, objectName);

        }

        private String SaveBiosVersion(Db db, ObjectName objectName)
        {
            try
            {
                string biosMajorVersion = string.Empty;
                string biosMinorVersion = string.Empty;
                string systemManufacturer = string.Empty;

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\CIMV2",
                    "SELECT SMBIOSMajorVersion,SMBIOSMinorVersion,Manufacturer FROM Win32_BIOS"))
                {
                    using (ManagementObjectCollection collection = searcher.Get())
                    {
                        // If WMI returns several instances, the last non-null value of each
                        // property wins; the version is stored as "major.minor", e.g. 2 and 7 give
                        // "2.7", or "." when both are missing.
                        foreach (ManagementObject obj in collection)
                        {
                            if (obj["SMBIOSMajorVersion"] != null)
                            {
                                biosMajorVersion = obj["SMBIOSMajorVersion"].ToString();
                            }
                            if (obj["SMBIOSMinorVersion"] != null)
                            {
                                biosMinorVersion = obj["SMBIOSMinorVersion"].ToString();
                            }
                            if (obj["Manufacturer"] != null)
                            {
                                systemManufacturer = obj["Manufacturer"].ToString();
                            }
                        }
                        DbVar.Set(db, constSMBIOSVersion, biosMajorVersion + "." + biosMinorVersion, objectName);
                    }
                }

                return systemManufacturer;
            }
            catch (Exception ex)
            {
                // On failure the exception is reported to the database and an empty manufacturer
                // is returned, so SaveBiosInfo still runs and its string then starts with a space.
                ex.ReportTo(ReportException.To.Newline, db);
                return string.Empty;
            }
        }

        private void SaveBiosInfo(Db db, String SystemManufacturer, ObjectName objectName)
        {
            try
            {
                using (RegKey regKey = RegKey.Open(registryPath, SystemView.Bit32))
                {
                    string biosReleaseDate = regKey.GetStringValue("BIOSReleaseDate", "");
                    string biosVersion = regKey.GetStringValue("BIOSVersion", "");

                    // Example: manufacturer "M", BIOSVersion "V" and BIOSReleaseDate "D" are
                    // stored as "M V, D"; missing registry values become empty parts.
                    DbVar.Set(db, constBIOSVersionDate, SystemManufacturer + " " + biosVersion + ", " + biosReleaseDate, objectName);
                }
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.Newline, db);
            }
        }
        

        /// <summary>
        /// Fills the structure passed by reference and returns whether the call succeeded.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);

        /// <summary>
        /// The fields follow the native structure's order, and the call reads its size from
        /// dwOSVersionInfoSize.
        /// </summary>
        internal struct OSVERSIONINFOEX
        {
            // The OSVersionInfoSize field must be set to Marshal.SizeOf(typeof(OSVERSIONINFOEX))
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public short wServicePackMajor;
            public short wServicePackMinor;
            public short wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        /// <summary>
        /// One old-to-new type pair for CorrectOsType's edition table.
        /// </summary>
        private class OsTypeChange
        {
            public SdOs.OsType OldType { get; set; }
            public SdOs.OsType NewType { get; set; }

            public OsTypeChange(SdOs.OsType oldType, SdOs.OsType newType)
            {
                OldType = oldType;
                NewType = newType;
            }
        }
    }
}
