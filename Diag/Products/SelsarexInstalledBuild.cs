/*
 * Reads where an installed product lives from the registry and publishes those directories,
 * together with engine and 32-bit program folders, as named path tokens through the product's
 * MapDir. SelsarexProductWrite is the shared base for product plugins: DetectProduct fills static
 * short-name and service-key fields plus the engine directory and silo id, and may update version,
 * status and long name. CollectProductInfo later writes the silo id and runs SelsarexPaths.Map
 * when the silo key still matches. SelsarexPaths reads the PathExpansionMap values, expands %name%
 * references between them recursively, and maps each result. SelsarexRegistryUtils supplies the
 * registry probes and caches the single-layout check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;

using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using RegKey = Alvovio.Diag.Framework.Win.RegKey;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// Turns one product's registry path map into directory tokens; CollectProductInfo creates an
    /// instance for each collection and calls only Map on it.
    /// </summary>
    class SelsarexPaths
    {
        /// <summary>
        /// Engine token suffixes; MakeKeyName adds the prefix, so a mapped name becomes, for
        /// example, "Selsarex_ENGINE_BYSH".
        /// </summary>
        internal const string Engine = "ENGINE_BYSH";
        internal const string Engine64 = "ENGINE64_BYSH";
        internal const string Engine32 = "ENGINE32_BYSH";
        readonly ISelsarexProductWrite _Selsarex;
        readonly string _Silo;
        /// <summary>
        /// Holds null until the first instance is constructed, and IsSelsarexNative64Bit reads it.
        /// </summary>
        private static string Version;

        internal SelsarexPaths(ISelsarexProductWrite selsarex, string silo, string version)
        {
            _Selsarex = selsarex;
            _Silo = silo;
            Version = version;
        }

        /// <summary>
        /// Map the "Path Expansion Keys" to the directory tokens known by symhelp.
        /// </summary>
        internal void Map()
        {
            // The PathExpansionMap values are mapped first, then the engine folders derived from
            // the map's basedir entry, and last the program-files token, which does not depend on
            // the registry map.
            Dictionary<string, string> selsarexPaths = GetSelsarexPaths();
            MapPaths(selsarexPaths);
            MapEnginePaths(selsarexPaths);
            Write32BitPrograms();
        }

        private void MapEnginePaths(Dictionary<string, string> paths)
        {
            string basedir;
            // Names were lower-cased when read, so the lookup uses the lower-cased key. Without a
            // basedir value no engine folder is mapped at all.
            if (!paths.TryGetValue("BASEDIR".ToLowerInvariant(), out basedir))
                return;

            string d = Path.Combine(basedir, "Engine");
            // The Engine folder under basedir is mapped on every architecture; whether the extra
            // folder below is Engine32 or Engine64 depends on the product version.
            _Selsarex.MapDir(SystemView.Native, d, MakeKeyName(Engine));

            // No need to do any of this is if the we are on a 32-bit OS only.
            if (SymHelpProperties.Current.Architecture == SdOs.OsArchitecture.X86)
                return;

            // Newer Selsarex products have a specific directory for 64bit engine
            if (IsSelsarexNative64Bit())
            {
                d = Path.Combine(basedir, "Engine32");
                _Selsarex.MapDir(SystemView.Native, d, MakeKeyName(Engine32));
            }
            else // if the OS is 64-bit we need to write Engine64
            {
                d = Path.Combine(basedir, "Engine64");
                _Selsarex.MapDir(SystemView.Native, d, MakeKeyName(Engine64));
            }
        }

        /// <summary>
        /// Get the Selsarex App paths from the registry. We don't care if they don't exist on this computer.
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetSelsarexPaths()
        {
            // Returns an empty map when the key is missing or cannot be read, and Map still writes
            // the program-files token in that case.
            var dict = new Dictionary<string, string>();
            try
            {
                // _Silo is the product's silo id, so each product reads its own PathExpansionMap
                // subkey.
                var pathsKeyLocation = String.Format(@"HKLM\Software\Selsarex\{0}\Common Client\PathExpansionMap", _Silo);
                using (RegKey key = RegKey.Open(pathsKeyLocation, SystemView.Shared))
                {
                    foreach (RegValue v in key.Values)
                    {
                        // Only string values that look like paths are kept. Names are lower-cased,
                        // so lookups ignore case, and a later value whose name differs only in
                        // case replaces an earlier one.
                        if (v.Kind != RegValueKind.String)
                            continue;
                        string s = v.StringValue;
                        if (IsPath(s))
                            dict[v.Name.ToLowerInvariant()] = v.StringValue;
                    }
                }
            }
            catch
            {
            }
            return dict;
        }

        private void Write32BitPrograms()
        {
            try
            {
                // Uses ProgramFilesX86 when the folder lookup has one and ProgramFiles otherwise,
                // so the "ProgramFiles32" token also exists on 32-bit systems; any lookup error
                // skips the token.
                WinFolder f = WinFolder.Lookup(_Selsarex.Db);
                if (!String.IsNullOrEmpty(f.ProgramFilesX86))
                    _Selsarex.MapDir(SystemView.Native, f.ProgramFilesX86, "ProgramFiles32");
                else
                    _Selsarex.MapDir(SystemView.Native, f.ProgramFiles, "ProgramFiles32");
            }
            catch
            {
            }
        }

        private void MapPaths(Dictionary<string, string> paths)
        {
            // A single memo is shared across all keys, so each entry is expanded at most once even
            // when many other values refer to it.
            var expanded = new Dictionary<string, string>();

            foreach (var p in paths)
            {
                var expandedValue = ExpandProductDir(p.Key, paths, expanded);
                // The token name is the prefix plus the upper-cased registry name, so "basedir"
                // becomes "Selsarex_BASEDIR". References that cannot be resolved expand to empty
                // text, and the remaining partial path is still mapped.
                _Selsarex.MapDir(SystemView.Native, expandedValue, MakeKeyName(p.Key.ToUpperInvariant()));
            }
        }

        public static string MakeKeyName(string key)
        {
            return String.Format("Selsarex_{0}", key);
        }

        /// <summary>
        /// Expands one entry by splitting on '%': pieces at even indexes are literal text and
        /// pieces at odd indexes are names of other entries, expanded recursively. For example,
        /// with basedir = "C:\P" and engine = "%basedir%\E", the split gives ["", "basedir", "\E"]
        /// and the result is "C:\P\E".
        /// </summary>
        private string ExpandProductDir(string id, Dictionary<string, string> source,
                                        Dictionary<string, string> destination)
        {
            id = id.ToLowerInvariant();

            string s;
            // A cached null means this id is still being expanded further up the call stack, so a
            // value that refers back to itself resolves that reference to "" instead of recursing
            // without end.
            if (destination.TryGetValue(id, out s))
                return s ?? "";
            // Unknown names, including references to values dropped earlier because they did not
            // look like paths, expand to "".
            if (!source.TryGetValue(id, out s))
                return "";

            // Marks the id as in progress before recursing; the check above depends on this marker
            // to stop cycles.
            destination[id] = null;

            var sb = new System.Text.StringBuilder(s.Length*2);
            // An unmatched '%' makes the text after it count as a name, so "a%b" expands the entry
            // "b". A doubled "%%" yields an empty name, which expands to "".
            string[] parts = s.Split('%');
            for (int i = 0; i < parts.Length; i++)
            {
                if ((i & 1) == 0)
                    sb.Append(parts[i]);
                else
                    sb.Append(ExpandProductDir(parts[i], source, destination));
            }
            destination[id] = sb.ToString();
            return sb.ToString();
        }

        private bool IsPath(string s)
        {
            // Accepts UNC paths, values that begin with '%', and drive-letter paths such as "C:\";
            // relative paths, and a drive letter with a colon but no backslash, are rejected.
            if (s.StartsWith(@"\\") || s.StartsWith(@"%"))
                return true;
            return s.Length >= 3 && s[1] == ':' && s[2] == '\\' &&
                   ((s[0] >= 'A' && s[0] <= 'Z') || (s[0] >= 'a' && s[0] <= 'z'));
        }

        /// <summary>
        /// Method to determine if the native Selsarex product is 32 or 64 bit. a 64-bit Selsarex product installs 64-bit binaries in a Engine32 directory
        /// to signify that the contents are to be used by 32-bit applications.
        /// </summary>
        /// <returns></returns>
        public static bool IsSelsarexNative64Bit()
        {
            // Version is a static field set by the latest SelsarexPaths constructor, so this
            // reflects the last product mapped.
            return SdVersion.IsResultGreaterThanOrEqual(new SdVersion(SdVersion.Type.LooseVersioning, Version).CompareTo("22.9"));
        }
    }

    /// <summary>
    /// DetectProduct must run before CollectProductInfo, because collection needs the engine
    /// directory and silo id that detection sets.
    /// </summary>
    public abstract class SelsarexProductWrite : ProductWrite, ISelsarexProductWrite
    {
        // For single-Selsarex product id/products//products.xml entries.
        internal const string SiloID = "SiloID";

        /// <summary>
        /// Static cache shared by all products, filled on the first read of InstalledOS.
        /// </summary>
        static protected SdSystem _InstalledOS;
        protected string _enginedir; // Physical location where application components are installed
        protected string _silo; // Selsarex GUID, if one exists

        //Selsarex Single Layout & GUID specific details
        //Currently Selsarex Client is used
        public static string ProdShortName;
        /// <summary>
        /// Both static fields are set again by every DetectProduct call, so the last product
        /// detected decides them. On a single-layout machine they become "NGC" and "ccSet_NGC" for
        /// every product except SCS.
        /// </summary>
        public static string ProdServiceRegKeyName;
        private const string NGC = "NGC";
        private const string ccSet_NGC = "ccSet_NGC";

        /// <summary>
        /// The base location comes from application settings, with a built-in default;
        /// LoadProductVersions appends the file name directly, so the value must end with a
        /// separator.
        /// </summary>
        private static string ProductFileLocation { get { return Alvovio.Help.Settings.ApplicationSettings.Get("SelsarexVersionsUrl", @"https://updates.example/versions/"); } }

        public override ProductBrand Brand { get { return ProductBrand.Selsarex; } }
        public override ProductType Type { get { return ProductType.ConsumerProduct; }set { } }
        public override bool IsDisplayed { get{ return true; }set { } }

        //Cannot use the default implementation for accessing the calling executable's assembly.
        public override System.Reflection.Assembly Assembly
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly(); }
        }
       
        //Sometimes required for LogSource
        public override ObjectName Source { get { return new ObjectName(this); } set { } }

        // Installed OS
        static public SdSystem InstalledOS
        {
            get
            {
                // The first read opens its own database connection for the lookup and keeps the
                // result for the process; later reads return the cached object.
                if (null == _InstalledOS)
                    using (var db = App.Current.Sdb.OpenDb())
                        _InstalledOS = SdSystem.Lookup(db, App.Current.ExecutionDir);
                return _InstalledOS;
            }
        }
        /// <summary>
        /// This checks if the product is installed on the local machine.
        /// </summary>
        public override bool HasDebugLogging
        {
            get
            {
                // Debug logging is offered exactly when the product is installed.
                return IsInstalled;
            }
        }

        /// <summary>
        /// This checks if the product is Selsarex (not LU) so we need to get the values from the Version property 
        /// </summary>
        public static bool IsNGC 
        {
            get
            {
                // SelsarexRegistryUtils caches the layout check, so repeated reads cost a single
                // registry probe in total.
                return SelsarexRegistryUtils.IsSingleSelsarexLayout();
            }
        }

        /// <summary>
        /// Parse registry for Product details
        /// </summary>
        protected void DetectProduct(SelsarexProductSettings CurrentProductSettings)
        {
                //SCS/SNAC is not an NGC product
                if (IsNGC && CurrentProductSettings.Prod_ShortName != "SCS")
                {
                    ProdShortName = NGC;
                    ProdServiceRegKeyName = ccSet_NGC;
                }
                else
                {
                    ProdShortName = CurrentProductSettings.Prod_ShortName;
                    ProdServiceRegKeyName = CurrentProductSettings.Prod_ServiceRegKeyName;
                }

                // Only installed products go on to read the engine directory; otherwise _enginedir
                // and _silo keep whatever they already held.
                if (CurrentProductSettings.IsInstalled)
                {
                    // Cleared so that a failed lookup below leaves it null rather than holding an
                    // earlier value.
                    _enginedir = null;
                    string installedAppKeyPath = null;
                    string installedAppValue = null;
                    // NST stores its install directory under its own product key, while the other
                    // products are looked up by installed-app name.
                    if (CurrentProductSettings.Prod_ShortName == "NST")//NST
                    {
                        installedAppKeyPath = @"HKLM\Software\Selsarex\{92622AAD-05E8-4459-B256-765CE1E929FB}";
                        installedAppValue = "INSTALLDIR";
                    }
                    else
                    {
                        installedAppKeyPath = @"HKLM\Software\Alvovio\InstalledApps";
                        installedAppValue = CurrentProductSettings.Prod_InstalledAppName;
                    }
                   
                    _enginedir = SelsarexRegistryUtils.ReadEngineDirFromReg(installedAppKeyPath, installedAppValue);
                    // An empty engine directory ends detection here: the silo id, version, status
                    // and long name stay unchanged.
                    if (!string.IsNullOrEmpty(_enginedir))
                    {
                        // The silo id is read from the Parameters key of the service chosen above,
                        // so on single-layout machines it is the shared NGC service's id.
                        _silo = ReadRegString(@"HKLM\System\CurrentControlSet\Services\" + ProdServiceRegKeyName + @"\Parameters", "SiloId", SystemView.Native);
                        if (!string.IsNullOrEmpty(_silo))
                        {
                            CurrentProductSettings.Prod_GUID = _silo;
                            //Update version info
                            using (var key = RegKey.Open(@"HKLM\Software\Selsarex\" + _silo, SystemView.Native))
                            {
                                // The version is accepted only if the silo key names the same
                                // product id and its INSTALLDIR resolves to the same full path as
                                // the engine directory; otherwise Version and Status stay as they
                                // were.
                                if (ProdShortName == ReadRegString(key, "PRODUCTID") &&
                                    DirsMatch(_enginedir, ReadRegString(key, "INSTALLDIR")))
                                {
                                    string s = ReadRegString(key, "PRODUCTVERSION") ?? "";
                                    if (!string.IsNullOrEmpty(s))
                                    {
                                        CurrentProductSettings.Version = s;
                                        this.Version = s;
                                        this.Status = ProductStatus.Installed;
                                    }
                                }
                            }
                            //Update bundle name
                            try
                            {
                                // The uninstall key is named after ProdShortName; a non-empty
                                // DisplayName replaces the long name, and OnInit then copies it
                                // into Name.
                                using (var key = RegKey.Open(String.Format(@"HKLM\Software\Microsoft\Windows\CurrentVersion\Uninstall\{0}", ProdShortName), SystemView.Shared))
                                {
                                    string bundleName = key.GetStringValue("DisplayName","");
                                    if(!string.IsNullOrEmpty(bundleName))
                                        CurrentProductSettings.Prod_LongName = bundleName;
                                }
                            }
                            catch
                            {
                                // Registry does not exist; the existing long name is kept.
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Returns null for a missing value and for any value that is not a string, so callers can
        /// compare the result directly or apply ?? to it.
        /// </summary>
        protected string ReadRegString(RegKey key, string valuename)
        {
            RegValue v;
            if (key.TryGetValue(valuename, out v) && v.Kind == RegValueKind.String)
                return v.StringValue;
            return null;
        }

        /// <summary>
        /// Opens and closes the key for a single read; any failure to open gives null.
        /// </summary>
        protected string ReadRegString(string keypath, string valuename, SystemView view)
        {
            try
            {
                using (var key = RegKey.Open(keypath, view))
                    return ReadRegString(key, valuename);
            }
            catch
            {
                return null; // Registry does not exist
            }
        }

        /// <summary>
        /// Returns the value only when it is non-empty and names an existing directory; otherwise
        /// it returns null.
        /// </summary>
        protected string ReadRegDir(RegKey key, string valuename)
        {
            string dir = ReadRegString(key, valuename);
            if (!string.IsNullOrEmpty(dir) && Directory.Exists(dir))
                return dir;
            return null;
        }

        /// <summary>
        /// Compares the full paths as exact ordinal strings, so a difference in letter case or a
        /// trailing backslash makes them count as different; a null or invalid path gives false.
        /// </summary>
        protected bool DirsMatch(string dir1, string dir2)
        {
            try
            {
                return Path.GetFullPath(dir1) == Path.GetFullPath(dir2);
            }
            catch // Path.GetFullPath() can throw
            {
                return false;
            }
        }

        /// <summary>
        /// Selsarex code
        /// </summary>
        protected virtual void CollectProductInfo(SelsarexProductSettings CurrentProductSettings)
        {
            try
            {
                // Needs both the engine directory and the silo id from DetectProduct; without them
                // nothing is written or mapped.
                if ((!string.IsNullOrEmpty(_enginedir)) && (!string.IsNullOrEmpty(_silo)))
                {
                    new SdProdVar(ShortName, SiloID, SdProdVarTbl.ValueType.Object, _silo).Write(Db);
                    using (RegKey key = RegKey.Open(@"HKLM\Software\Selsarex\" + _silo, SystemView.Shared))
                    {
                        // Repeats the match from DetectProduct and also requires a non-empty
                        // Version, which DetectProduct sets when that match succeeds.
                        if (ProdShortName == ReadRegString(key, "PRODUCTID") &&
                            DirsMatch(_enginedir, ReadRegString(key, "INSTALLDIR")) &&
                            !string.IsNullOrEmpty(Version))
                        {
                            new SelsarexPaths(this, _silo, Version).Map();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string exceptionDetails = ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace;
                DebugLog.Current.Write(DebugLog.EntryType.Error, exceptionDetails);
            }
        }

        /// <summary>
        /// Public wrapper so that SelsarexPaths, which holds the product only as
        /// ISelsarexProductWrite, can reach the base MapDir.
        /// </summary>
        public void MapDir(SystemView view, string dir, string name)
        {
            base.MapDir(view, dir, name);
        }

        protected Dictionary<string, string> LoadProductVersions(string fileName)
        {
            Dictionary<string, string> prodVersions = new Dictionary<string, string>();
            string[] linesArray;

            string url = ProductFileLocation + fileName;
            try
            {
                using (System.Net.WebClient wc = new System.Net.WebClient())
                {
                    linesArray = wc.DownloadString(url).Split(new string[] { " ", Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);
                }

                for (int i = 0; i < linesArray.Length; i += 2)
                {
                    if (!prodVersions.ContainsKey(linesArray[i]))
                        prodVersions.Add(linesArray[i], linesArray[i + 1]);
                }
            }
            catch (Exception e)
            {
                // Through the product's Db while Load holds its transaction there; else a connection of its own.
                using (Db db = Db == null ? App.Current.Sdb.OpenDb() : null)
                    new SdCmdLog(new ObjectName(), SdCmdLogTbl.EntryType.Error, string.Format("Could not download version file '{0}': {1}", url, e.Message)).Write(db ?? Db);
            }
            return prodVersions;
        }

        /// <summary>
        /// Explicit interface member that exposes the protected Db to SelsarexPaths.
        /// </summary>
        Db ISelsarexProductWrite.Db { get { return Db; } }
    }

    /// <summary>
    /// Each CheckRegistryFor method returns true when GetRegData yields a non-empty value for that
    /// product's key and value name.
    /// </summary>
    public static class SelsarexRegistryUtils
    {
        /// <summary>
        /// Most products are identified by a value named after the product under this key; NST uses
        /// its own key with the INSTALLDIR value instead.
        /// </summary>
        private const string InstalledAppsRegPath = @"HKLM\Software\Alvovio\InstalledApps";
        private const string NSRegValue = "Selsarex Security";
        private const string NISRegValue = "Selsarex Internet Security";
        private const string N360RegValue = "Selsarex 360";
        private const string NSBURegValue = "Selsarex Security with Backup";
        private const string NAVRegValue = "NAV";
        private const string NSTRegPath = @"HKLM\Software\Selsarex\{92622AAD-05E8-4459-B256-765CE1E929FB}";
        private const string NSTRegValue = "INSTALLDIR";

        private const string SEPCRegValue = "Internet Security";

        private const string SelsarexSilo = @"HKLM\Software\Selsarex\{0C55C096-0F1D-4F28-AAA2-85EF591126E7}";

        /// <summary>
        /// Both flags apply to the whole process; once IsInitialized is set the layout is never
        /// read again, so a later install change is not seen.
        /// </summary>
        private static bool IsInitialized;
        private static bool IsNGC = false;
        public static bool CheckRegistryForNS()
        {
            return !string.IsNullOrEmpty(GetRegData(InstalledAppsRegPath, NSRegValue));
        }

        public static bool CheckRegistryForNIS()
        {
            return !string.IsNullOrEmpty(GetRegData(InstalledAppsRegPath, NISRegValue));
        }

        public static bool CheckRegistryForN360()
        {
            return !string.IsNullOrEmpty(GetRegData(InstalledAppsRegPath, N360RegValue));
        }

        public static bool CheckRegistryForNSBU()
        {
            return !string.IsNullOrEmpty(GetRegData(InstalledAppsRegPath, NSBURegValue));
        }

        public static bool CheckRegistryForNAV()
        {
            return !string.IsNullOrEmpty(GetRegData(InstalledAppsRegPath, NAVRegValue));
        }

        public static bool CheckRegistryForNST()
        {
            return !string.IsNullOrEmpty(GetRegData(NSTRegPath, NSTRegValue));
        }

        public static bool CheckRegistryForSEPC()
        {
            return !string.IsNullOrEmpty(GetRegData(InstalledAppsRegPath, SEPCRegValue));
        }
        public static string ReadEngineDirFromReg(string regPath, string regValue)
        {
            return GetRegData(regPath, regValue);
        }

        /// <summary>
        /// Checks if the machine is Single Layout Product. 
        /// </summary>
        /// <returns></returns>
        public static bool IsSingleSelsarexLayout()
        {
            if (!IsInitialized)
            {
                string version = string.Empty;
                try
                {
                    using (RegKey key = RegKey.Open(SelsarexSilo, SystemView.Native))
                    {
                        if (key != null)
                            version = CommonMethods.ReadRegString(key, "PRODUCTVERSION");
                    }
                }
                catch
                {
                    // Registry does not exist; not a single layout product.
                }
                // When the silo key or its PRODUCTVERSION is missing, IsNGC stays false; otherwise
                // it is true for versions at or above 22.12 under loose version comparison.
                if (!String.IsNullOrEmpty(version))
                    IsNGC = SdVersion.IsResultGreaterThanOrEqual(new SdVersion(SdVersion.Type.LooseVersioning, version).CompareTo("22.12"));

                // Set even after a failed read, so a false result is cached as well.
                IsInitialized = true;
            }

            return IsNGC;
        }

        /// <summary>
        /// Used to read path inside of registry. This method assumes that the dir target is under HKEY_LOCAL_MACHINE
        /// </summary>
        /// <param name="regPath">Path in the registry...hive will be appended to it as well </param>
        /// <param name="regValue">Value which has the path which needs to be read</param>
        /// <returns></returns>
        public static string GetRegData(string regPath, string regValue)
        {
            // Reads through the shared view first and then through the native view. The native
            // result is returned even if it is empty, so the method gives null or empty text when
            // neither view yields a value.
            string path = string.Empty;
            try
            {
                using (RegKey key = RegKey.Open(regPath, SystemView.Shared))
                {
                    path = CommonMethods.ReadRegDir(key, regValue);
                    if (!path.IsNullOrEmpty())
                        return path;
                }
            }
            catch
            {
            }

            try
            {
                using (RegKey key = RegKey.Open(regPath, SystemView.Native))
                {
                    path = CommonMethods.ReadRegDir(key, regValue);
                }
            }
            catch
            {
            }


            return path;
        }
    }
}
