/*
 * Finds, collects and records definition folders for a set of definition types, storing what it
 * finds in database tables through the Db each object carries. HawkingDef.Create maps a
 * SyvenorDefTbl.Type to a concrete subclass, and an install check on that subclass sets Dir.
 * CollectBaseDefFolder then collects Dir's files and parses definfo.dat for the current and last
 * folders and usage.dat for per-service usage folders; it must run before CollectCurrentDefs,
 * which reads the state those parsers leave behind. CollectCurrentDefs hands each folder not yet
 * recorded to a new HawkingDefDir. That HawkingDefDir merges files named in .grd files, in
 * catalog.dat sections and in the directory listing into one per-name record, checks required
 * files and writes rows. HawkingDefReg then records registry-listed folders, and the Selsarex
 * subclasses locate their root through the FsRegMap table and a SiloID-based registry key.
 */
namespace Alvovio {

    namespace Diag {

        namespace Os {

            /// <summary>
            /// Base class for most Hawking-deployed definitions.
            /// </summary>
            public class HawkingDef : Alvovio.Diag.Os.SyvenorDef {
                /// <summary>
                /// Filled by ParseUsage with one entry per key=value line under a [folder] header,
                /// and walked by CollectCurrentDefs. Entries accumulate across calls, so a folder
                /// can appear more than once; the database check in CollectCurrentDefs skips any
                /// folder already recorded.
                /// </summary>
                private System.Collections.Generic.List<Alvovio.Diag.Os.HawkingDefUsage> _HawkingDefUsageList = new System.Collections.Generic.List<Alvovio.Diag.Os.HawkingDefUsage>();

                /// <summary>
                /// Ctor.
                /// </summary>
                public HawkingDef() {}

                /// <summary>
                /// Create an instance derived from this base class.
                /// </summary>
                public static Alvovio.Diag.Os.HawkingDef Create(
                    Alvovio.Diag.Tables.SyvenorDefTbl.Type defType,
                    Alvovio.Diag.Framework.Db db
                ) {
                    // Delegates to the one-argument overload. Db is assigned only when both the
                    // instance and db are non-null, so passing a null db leaves Db unset and later
                    // lookups get no database.
                    Alvovio.Diag.Os.HawkingDef p = Alvovio.Diag.Os.HawkingDef.Create(defType);
                    if ((p != null) && (db != null)) {
                        p.Db = db;
                    }
                    return p;
                }

                /// <summary>
                /// Create an instance derived from this base class.
                /// </summary>
                public static Alvovio.Diag.Os.HawkingDef Create(
                    Alvovio.Diag.Tables.SyvenorDefTbl.Type defType
                ) {
                    // Any type without a case here falls to default and yields null, so both
                    // overloads can return null and callers must check before use.
                    switch (defType) {
                    default:
                        return null;
                    case Tables.SyvenorDefTbl.Type.EPClientSCDDefs:
                        return new EPClientSCDDefs();
                    case Tables.SyvenorDefTbl.Type.SyvenorDataVirusDefs32:
                        return new SyvenorDataVirusDefs32();
                    case Tables.SyvenorDefTbl.Type.EPClientAvengeDefs:
                        return new EPClientAvengeDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientVirusDefs:
                        return new EPClientVirusDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientBASHDefs:
                        return new EPClientBASHDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientIPSDefs:
                        return new EPClientIPSDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientIronRevocationDefs:
                        return new EPClientIronRevocationDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientIronSettingsDefs:
                        return new EPClientIronSettingsDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientIronWhiteListDefs:
                        return new EPClientIronWhiteListDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientEFAVTDefs:
                        return new EPClientEFAVTDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientSRTSPSettingsDefs:
                        return new EPClientSRTSPSettingsDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientNTPDefs:
                        return new EPClientNTPDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientSMRDefs:
                        return new EPClientSMRDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientHIDefs:
                        return new EPClientHIDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientEDRDefs:
                        return new EPClientEDRDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientSDSDefs:
                        return new EPClientSDSDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientSTICDefs:
                        return new EPClientSTICDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientAdvMLDefs:
                        return new EPClientAdvMLDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientNTRDefs:
                        return new EPClientNTRDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientACDefs:
                        return new EPClientACDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientPCHDefs:
                        return new EPClientPCHDefs();
                    case Tables.SyvenorDefTbl.Type.EPClientTDADDefs:
                        return new EPClientTDADDefs();
                    case Tables.SyvenorDefTbl.Type.SelsarexVirusDefs:
                        return new SelsarexVirusDefs();
                    case Tables.SyvenorDefTbl.Type.SelsarexAntispamDefs:
                        return new SelsarexAntispamDefs();
                    case Tables.SyvenorDefTbl.Type.SelsarexBASHDefs:
                        return new SelsarexBASHDefs();
                    case Tables.SyvenorDefTbl.Type.SelsarexIPSDefs:
                        return new SelsarexIPSDefs();
                    case Tables.SyvenorDefTbl.Type.SelsarexIronRevoDefs:
                        return new SelsarexIronRevoDefs();
                    case Tables.SyvenorDefTbl.Type.SelsarexIronWhtDefs:
                        return new SelsarexIronWhtDefs();
                    case Tables.SyvenorDefTbl.Type.SelsarexSCDDefs:
                        return new SelsarexSCDDefs();
                    case Tables.SyvenorDefTbl.Type.SelsarexWebProtectionDefs:
                        return new SelsarexWebProtectionDefs();
                    case Tables.SyvenorDefTbl.Type.SelsarexEfaVTDefs:
                        return new SelsarexEfaVTDefs();
                    case Tables.SyvenorDefTbl.Type.SelsarexSRTSPSettingsDefs:
                        return new SelsarexSRTSPSettingsDefs();
                    }
                }

                /// <summary>
                /// The database every lookup, collector and insert in this class and in
                /// HawkingDefDir and HawkingDefReg runs against; set by Create(defType, db).
                /// </summary>
                internal Alvovio.Diag.Framework.Db Db {get;set;}
                /// <summary>
                /// Collector used by CollectBaseDefFolder, GetDefTextFile and
                /// HawkingDefDir.Collect; it must be assigned before any of them run.
                /// </summary>
                internal Alvovio.Diag.Os.FileInfoCollector FileCollect {get;set;}
                /// <summary>
                /// Set by SetDefDir from the Cur line of definfo.dat. While it stays null,
                /// CollectCurrentDefs skips both the current folder and every usage folder.
                /// </summary>
                internal Alvovio.Help.DC.IDirectoryInfo CurDefsDir;
                /// <summary>
                /// Set from the Last line of definfo.dat; in this code it is read only by
                /// HawkingDefDir.GetDefDirType.
                /// </summary>
                internal Alvovio.Help.DC.IDirectoryInfo LastDefsDir;
                /// <summary>
                /// Product tag for collected text files, "Def." plus the type name; for example a
                /// SelsarexIPSDefs instance yields "Def.SelsarexIPSDefs", and HawkingDefDir appends
                /// "." and the folder name to it.
                /// </summary>
                internal string HawkingDefProduct {
                    get {
                        return "Def." + this.Type.ToString();
                    }
                }

                /// <summary>
                /// The base answers false; subclasses override it to locate Dir, as
                /// SelsarexHawkingDef does through IsDefInstalledPEM.
                /// </summary>
                internal virtual bool IsDefInstalled() {
                    return false;
                }

                /// <summary>
                /// The base answers false; a subclass must override it to report the folder.
                /// </summary>
                public virtual bool IsBinHubFolderPresent() {
                    return false;
                }


                /// <summary>
                /// Hook invoked from the HawkingDefReg constructor. The base does nothing, so no
                /// SyvenorDefRegTbl rows are written for a type that does not override it.
                /// </summary>
                virtual internal void CollectDefReg(Alvovio.Diag.Os.HawkingDefReg hawkingDefReg) {}

                /// <summary>
                /// Sets Dir from a directory path held in a registry value, read in the 64-bit
                /// view, and reports whether that folder exists. Dir is a side effect that
                /// CollectBaseDefFolder and IsCollected depend on; any exception gives false.
                /// </summary>
                internal bool IsDefInstalled(
                    string regPath,
                    string regValue
                ) {
                    try {
                        this.Dir = Alvovio.Diag.Os.DirectoryInfo.LookupFromRegistryValue(this.Db, regPath, regValue, Alvovio.Diag.Framework.SystemView.Win64);
                        return Alvovio.Diag.Os.FsObject.IsPresent(this.Dir);
                    } catch (System.Exception) {
                    }
                    return false;
                }


                /// <summary>
                /// Root comes from FromPathExpansionMap in the 64-bit view, and additionalPath is
                /// joined by plain concatenation, so it must begin with a backslash, as
                /// SelsarexHawkingDef's "\Definitions\..." does. The lookup uses the 32-bit view,
                /// and an empty root leaves additionalPath alone as the path.
                /// </summary>
                internal bool IsDefInstalledPEM(
                    string regValue,
                    string additionalPath
                ) {
                    try {
                        string defRootPath = this.FromPathExpansionMap(regValue, Alvovio.Diag.Framework.SystemView.Win64);
                        this.Dir = Alvovio.Diag.Os.DirectoryInfo.LookupByPath(this.Db, defRootPath + additionalPath, Alvovio.Diag.Framework.SystemView.Win32);
                        return Alvovio.Diag.Os.FsObject.IsPresent(this.Dir);
                    } catch (System.Exception) {
                    }
                    return false;
                }


                /// <summary>
                /// True only when ParseUsage and ParseDefInfo both found their file present with
                /// its contents collected, because those are the only places UsageFile and
                /// DefInfoFile are set here.
                /// </summary>
                internal bool IsUsageAndDefInfoPresent() {
                    return Alvovio.Diag.Os.FsObject.IsPresent(this.UsageFile) && Alvovio.Diag.Os.FsObject.IsPresent(this.DefInfoFile);
                }

                /// <summary>
                /// Requires Dir and FileCollect to be set. Gathers every file in Dir, then reads
                /// definfo.dat and usage.dat; their results (CurDefsDir, LastDefsDir, the usage
                /// list) are what CollectCurrentDefs needs.
                /// </summary>
                internal void CollectBaseDefFolder() {
                    this.FileCollect.CollectAllFilesInDirectory(this.Dir.NativePath, Alvovio.Diag.Framework.SystemView.Win32, null);
                    this.ParseDefInfo();
                    this.ParseUsage();
                }


                /// <summary>
                /// Each folder is handed to a fresh HawkingDefDir only when
                /// SyvenorDefDir.IsCollected finds no row for this Type and folder, so repeated
                /// calls do not collect a folder twice. Usage folders are visited only when a
                /// current folder was found.
                /// </summary>
                internal void CollectCurrentDefs(Alvovio.Help.ProgressController progress) {
                    if (this.CurDefsDir != null) {
                        if (!Alvovio.Diag.Os.SyvenorDefDir.IsCollected(this.Db, this.Type, this.CurDefsDir)) {
                            (new Alvovio.Diag.Os.HawkingDefDir(this, this.CatalogOs)).Collect(this.CurDefsDir, Alvovio.Diag.Tables.SyvenorDefDirTbl.Type.Cur, progress);
                        }

                        // A usage folder equal to the current folder, or listed twice, is skipped
                        // once its row has been written by an earlier HawkingDefDir.Collect in
                        // this loop.
                        foreach (Alvovio.Diag.Os.HawkingDefUsage h in this._HawkingDefUsageList) {
                            if (!Alvovio.Diag.Os.SyvenorDefDir.IsCollected(this.Db, this.Type, h.Dir)) {
                                (new Alvovio.Diag.Os.HawkingDefDir(this, this.CatalogOs)).Collect(h.Dir, Alvovio.Diag.Tables.SyvenorDefDirTbl.Type.Usage, progress);
                            }
                        }
                    }
                    // The definition row and the registry rows go in together, and only when no
                    // SyvenorDefTbl row exists for this Type and Dir, so HawkingDefReg.Collect
                    // runs once per definition folder.
                    if (!this.IsCollected()) {
                        this.Write(this.Db);
                        Alvovio.Diag.Os.HawkingDefReg.Collect(this);
                    }
                }

                internal void CollectAllDefs() {
                }


                /// <summary>
                /// Every non-empty line containing '=' goes to SetDefDir. If reading or splitting
                /// the file throws, the remaining lines are skipped silently and DefInfoFile keeps
                /// the value already assigned.
                /// </summary>
                private void ParseDefInfo() {
                    Alvovio.Help.DC.IFileInfo defInfoFile = null;
                    if (this.GetDefTextFile(this.Dir.UID, "definfo.dat", out defInfoFile)) {
                        this.DefInfoFile = defInfoFile;

                        try {
                            foreach (string s in (Alvovio.Diag.Os.TextFileCollector.GetFile(this.Db, this.DefInfoFile.UID, Alvovio.Diag.Framework.FormatType.Native).Split(new string[] {
                                        "\r\n",
                                        "\n"
                                    }, System.StringSplitOptions.RemoveEmptyEntries))) {
                                if (s.Contains("=")) {
                                    this.SetDefDir(s);
                                }
                            }
                        } catch (System.Exception) {
                        }
                    }
                }


                /// <summary>
                /// Collects the named file inside the folder with uid dirUid, tagging it with
                /// HawkingDefProduct, and returns its FileInfo through fileInfo even when the
                /// result is false. The result is true only if the file exists and its contents
                /// were captured.
                /// </summary>
                private bool GetDefTextFile(
                    long dirUid,
                    string fileName,
                    out Alvovio.Help.DC.IFileInfo fileInfo
                ) {
                    Alvovio.Diag.Os.TextFileCollector t = new TextFileCollector(fileName);
                    t.Product = this.HawkingDefProduct;
                    long fileUid = t.Collect(this.Db, this.FileCollect, dirUid);
                    fileInfo = Alvovio.Diag.Os.FileInfo.Lookup(this.Db, fileUid);
                    return Alvovio.Diag.Os.FsObject.IsPresent(fileInfo) && fileInfo.AreContentsCollected;
                }


                /// <summary>
                /// A line "Cur=subdir" sets CurDefsDir to Dir\subdir. A key that is not a
                /// SyvenorDefDirTbl.Type name, or a line with no value after '=', throws and is
                /// skipped. Keys other than Cur and Last are ignored.
                /// </summary>
                private void SetDefDir(string line) {
                    string[] str = line.Split(new char[] {
                                                                                                   '='
                                                                                               });

                    try {
                        Alvovio.Diag.Tables.SyvenorDefDirTbl.Type type = Alvovio.Diag.Framework.SdConvert.GetEnumItem<Alvovio.Diag.Tables.SyvenorDefDirTbl.Type>(str[0]);
                        // Extra '=' signs are dropped, so "Cur=a=b" uses "a". Because Path.Combine
                        // returns its second argument when that argument is rooted, a value like
                        // "D:\x" replaces Dir's path entirely.
                        string dirPath = System.IO.Path.Combine(this.Dir.NativePath, str[1]);

                        if (type == Alvovio.Diag.Tables.SyvenorDefDirTbl.Type.Cur) {
                            this.CurDefsDir = Alvovio.Diag.Os.DirectoryInfo.LookupByPath(this.Db, dirPath, Alvovio.Diag.Framework.SystemView.Win32);
                        } else if (type == Alvovio.Diag.Tables.SyvenorDefDirTbl.Type.Last) {
                            this.LastDefsDir = Alvovio.Diag.Os.DirectoryInfo.LookupByPath(this.Db, dirPath, Alvovio.Diag.Framework.SystemView.Win32);
                        }
                    } catch (System.Exception) {
                    }
                }


                /// <summary>
                /// A header line "[abc]" makes Dir\abc the current usage folder, and each later
                /// key=value line adds one usage entry for it. For example, "[abc]" followed by
                /// "svcA=1" adds (Dir\abc, "svcA"); key=value lines before the first header are
                /// ignored because usageDir is still null.
                /// </summary>
                private void ParseUsage() {
                    Alvovio.Help.DC.IDirectoryInfo usageDir = null;
                    Alvovio.Help.DC.IFileInfo usageFile = null;
                    if (this.GetDefTextFile(this.Dir.UID, "usage.dat", out usageFile)) {
                        this.UsageFile = usageFile;
                        try {
                            foreach (string s in (Alvovio.Diag.Os.TextFileCollector.GetFile(this.Db, this.UsageFile.UID, Alvovio.Diag.Framework.FormatType.Native).Split(new string[] {
                                        "\r\n",
                                        "\n"
                                    }, System.StringSplitOptions.RemoveEmptyEntries))) {
                                if (s.StartsWith("[")) {
                                    // Every '[' and ']' in the line is removed, not just the outer
                                    // pair.
                                    string folderId = s.Replace("[", string.Empty);
                                    folderId = folderId.Replace("]", string.Empty);
                                    usageDir = Alvovio.Diag.Os.DirectoryInfo.LookupByPath(this.Db, System.IO.Path.Combine(this.Dir.NativePath, folderId), Alvovio.Diag.Framework.SystemView.Win32);
                                } else if (s.Contains("=") && (usageDir != null)) {
                                    this.SetUsageDir(usageDir, s);
                                }
                            }
                        } catch (System.Exception) {
                        }
                    }
                }


                /// <summary>
                /// Only the text before the first '=' is kept as the service name, so "svcA=1"
                /// records "svcA"; the value is discarded.
                /// </summary>
                private void SetUsageDir(
                    Alvovio.Help.DC.IDirectoryInfo defDir,
                    string line
                ) {
                    string[] str = line.Split(new char[] {
                                                                                                   '='
                                                                                               });
                    string serviceName = str.Length > 0 ? str[0] : line;
                    this._HawkingDefUsageList.Add(new HawkingDefUsage(this, defDir, serviceName));
                }


                /// <summary>
                /// Queries SyvenorDefTbl for a row matching this Type and Dir's uid; Dir must be
                /// set or this throws.
                /// </summary>
                private bool IsCollected() {
                    using (Alvovio.Diag.Framework.Sql<Alvovio.Diag.Tables.SyvenorDefTbl> sql = new Alvovio.Diag.Framework.Sql<Alvovio.Diag.Tables.SyvenorDefTbl>(this.Db)) {
                        sql.Where.And<int>(Alvovio.Diag.Tables.SyvenorDefTbl.DefTypeI, Alvovio.Diag.Framework.SqlWhere.Operator.EQUAL_TO, (int) this.Type);
                        sql.Where.And<long>(Alvovio.Diag.Tables.SyvenorDefTbl.DirUidFK, Alvovio.Diag.Framework.SqlWhere.Operator.EQUAL_TO, this.Dir.UID);
                        return sql.IsRowsReturned();
                    }
                }
                /// <summary>
                /// Reads regValue from the PathExpansionMap key, then repeatedly replaces the first
                /// %NAME% token with the value of NAME from the same key. For example,
                /// "%ROOT%\Defs" with ROOT set to "C:\P" becomes "C:\P\Defs". If anything throws,
                /// the string built so far is returned, or empty if the first read failed.
                /// </summary>
                protected virtual string FromPathExpansionMap(
                    string regValue,
                    Alvovio.Diag.Framework.SystemView view
                ) {
                    string retVal = string.Empty;
                    string pathExpansion;
                    string regKeyPath = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Alvovio\\Alvovio Endpoint Protection\\CurrentVersion\\Common Client\\PathExpansionMap";

                    try {
                        Alvovio.Diag.Os.StRegValue regVal = Alvovio.Diag.Os.StRegValue.CollectValueOf(this.Db, regKeyPath, regValue, view);
                        retVal = regVal.ExpandedValue;
                        while (retVal.Contains("%")) {
                            int i = 0;
                            int j = 0;
                            i = retVal.IndexOf('%');
                            j = retVal.IndexOf('%', i + 1);
                            // A lone '%' with no closing partner ends the loop, leaving the rest
                            // of the string unexpanded.
                            if (j == -1) {
                                break;
                            }
                            pathExpansion = retVal.Substring(i, j - i + 1);
                            regVal = Alvovio.Diag.Os.StRegValue.CollectValueOf(this.Db, regKeyPath, pathExpansion.Trim(new char[] {
'%'}), view);
                            // Replace swaps every occurrence of the token, so a name used twice is
                            // expanded in one pass.
                            retVal = retVal.Replace(pathExpansion, regVal.ExpandedValue);
                        }
                    } catch (System.Exception) {
                    }
                    return retVal;
                }
                public enum Speed {


                    /// <summary>
                    /// Default.  A quick check of the files definitions to help identify problems with
                    /// definitions.
                    /// </summary>
                    Quick,
                    /// <summary>
                    /// This setting is for a more CPU intensive check of the definitions.
                    /// </summary>
                    ForSupport
                }
            }


            /// <summary>
            /// Records one definition folder. CollectCurrentDefs creates a new instance for each
            /// folder, so the per-name file dictionary never spans folders.
            /// </summary>
            public class HawkingDefDir : Alvovio.Diag.Os.SyvenorDefDir {
                private Alvovio.Diag.Os.HawkingDef _HawkingDef;
                /// <summary>
                /// Whether the folder came from the Cur line or from usage.dat. It selects the
                /// catalog sections and required files, and becomes the folder's stored type.
                /// </summary>
                private Alvovio.Diag.Tables.SyvenorDefDirTbl.Type _DefTypeSource;
                /// <summary>
                /// Keyed by lower-cased file name, so one file reached through a .grd file,
                /// catalog.dat and the directory listing shares a single SyvenorDefFile with
                /// several flags set.
                /// </summary>
                private System.Collections.Generic.Dictionary<string, Alvovio.Diag.Os.SyvenorDefFile> _DefFileList = new System.Collections.Generic.Dictionary<string, Alvovio.Diag.Os.SyvenorDefFile>();
                /// <summary>
                /// Resolved once in the constructor from the catalog type; it selects which
                /// catalog.dat sections are collected and which files are required.
                /// </summary>
                Alvovio.Diag.Framework.SdOs.OsArchitecture _OsArchitecture;
                /// <summary>
                /// Compared against lower-cased catalog.dat lines, so the match ignores case. These
                /// names are never hashed from catalog.dat, but they can still get an entry through
                /// a .grd file or the directory listing.
                /// </summary>
                private System.Collections.Generic.List<string> _ExcludedCatalogDatFileNames = new System.Collections.Generic.List<string>() {
                    "ecbootil.vxd", 
                    "naveng.vxd", 
                    "naveng.exp", 
                    "naveng16.dll", 
                    "navex15.vxd", 
                    "navex15.exp", 
                    "navex16a.dll", 
                    "iron.sig", 
                    "iron.grd"
                };
                /// <summary>
                /// The architecture lookup uses hawkingDef.Db, so the definition's Db must be set
                /// before a folder object is built.
                /// </summary>
                internal HawkingDefDir(Alvovio.Diag.Os.HawkingDef hawkingDef, Alvovio.Diag.Os.SyvenorDef.CatalogType catalogOs)
                    : base() {
                    this._HawkingDef = hawkingDef;
                    _OsArchitecture = SyvenorDef.GetOsArchitecture(this._HawkingDef.Db, catalogOs);
                }
                internal void Collect(
                    Alvovio.Help.DC.IDirectoryInfo defFolder,
                    Alvovio.Diag.Tables.SyvenorDefDirTbl.Type defTypeSource,
                    Alvovio.Help.ProgressController progress
                ) {
                    // The order below matters: files are gathered before the .grd and catalog.dat
                    // lookups read them, and CheckRequiredFiles and WriteFiles need the dictionary
                    // after all three sources have added to it.
                    this._DefTypeSource = defTypeSource;
                    this.DefType = this._HawkingDef.Type;
                    this.Dir = defFolder;
                    this._HawkingDef.FileCollect.CollectAllFilesInDirectory(this.Dir.NativePath, Alvovio.Diag.Framework.SystemView.Win32, null);

                    // Reads the listing back from the database, so it depends on the
                    // CollectAllFilesInDirectory call just above having run.
                    var grdFiles = Alvovio.Diag.Os.FileInfo.LookupAllInDirectory(this._HawkingDef.Db, this.Dir, Alvovio.Diag.Framework.SystemView.Win32);
                    foreach (var grdFile in grdFiles) {
                        // Any file ending in .grd, in any case, is parsed; several .grd files all
                        // feed the same dictionary.
                        if (grdFile.Name.EndsWith(".grd", System.StringComparison.OrdinalIgnoreCase)) {
                            this.ParseVGrd(grdFile.Name, progress);
                        }
                    }

                    // The .grd files are parsed before catalog.dat, so a file listed in both
                    // reuses one SyvenorDefFile with InVGrd and InCat both set. CollectFilesInDir
                    // then adds files found only on disk.
                    this.ParseCatalogDat(progress, this._OsArchitecture, defTypeSource);
                    this.CollectFilesInDir();
                    this.CheckRequiredFiles(_OsArchitecture, defTypeSource);
                    this.WriteFiles();
                    try {
                        // Any failure while deciding the type or writing the folder row is
                        // swallowed, leaving the file rows already written without a folder row.
                        this.Type = this.GetDefDirType(this._DefTypeSource);
                        this.Write(this._HawkingDef.Db);
                    } catch (System.Exception) {
                    }
                }

                [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
                private void ParseVGrd(
                    string vFileName,
                    Alvovio.Help.ProgressController progress
                ) {
                    // A "[File-name]" header names the file, and the following "SHA1=" line hashes
                    // Dir\name and stores the expected value. For example, "[File-a.dat]" then
                    // "SHA1=abc" hashes Dir\a.dat and sets Sha1 to "abc".
                    string vFolderName = string.Empty;
                    Alvovio.Diag.Os.TextFileCollector t = new TextFileCollector(vFileName);
                    t.Product = this._HawkingDef.HawkingDefProduct + "." + this.Dir.Name;

                    long fileUid = t.Collect(this._HawkingDef.Db, this._HawkingDef.FileCollect, this.Dir.UID);
                    var fileInfo = Alvovio.Diag.Os.FileInfo.Lookup(this._HawkingDef.Db, fileUid);
                    if (Alvovio.Diag.Os.FsObject.IsPresent(fileInfo) && fileInfo.AreContentsCollected) {
                        string[] vGrdLines = Alvovio.Diag.Os.TextFileCollector.GetFile(this._HawkingDef.Db, fileUid, Alvovio.Diag.Framework.FormatType.Native).Split(new string[] {
                                                        "\r\n",
                                                        "\n"
                                                    }, System.StringSplitOptions.RemoveEmptyEntries);
                        foreach (string vGrdLine in vGrdLines) {
                            if (vGrdLine.StartsWith("[File")) {
                                vFolderName = vGrdLine.Replace("[File-", "");
                                vFolderName = vFolderName.Replace("]", "");
                            } else if (vGrdLine.StartsWith("SHA1=")) {
                                string filePath = System.IO.Path.Combine(Dir.NativePath, vFolderName);
                                if (progress != null) {
                                    progress.Increment(filePath, false);
                                }
                                fileUid = this._HawkingDef.FileCollect.CollectFileHash(filePath, Alvovio.Diag.Framework.HashType.Sha1, Alvovio.Diag.Framework.SystemView.Win32);
                                fileInfo = Alvovio.Diag.Os.FileInfo.Lookup(this._HawkingDef.Db, fileUid);
                                // The entry is looked up by the hashed file's name, so a file
                                // already seen in another .grd file keeps its first SyvenorDefFile
                                // and gets its Sha1 overwritten.
                                Alvovio.Diag.Os.SyvenorDefFile defFile = GetDefFile(fileInfo);
                                defFile.Sha1 = vGrdLine.Replace("SHA1=", "");
                                defFile.SetSource(vFileName);
                                defFile.InVGrd = true;
                                // Sha1 and InVGrd are assigned before SetSha1Status so the status
                                // is set from this line's expected value.
                                defFile.SetSha1Status(this._HawkingDef.Db);
                            }
                        }
                    }
                }


                [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
                private void ParseCatalogDat(Alvovio.Help.ProgressController progress, Alvovio.Diag.Framework.SdOs.OsArchitecture osArch, Alvovio.Diag.Tables.SyvenorDefDirTbl.Type defTypeSource) {
                    // Only files listed under one of these section headers are hashed; the names
                    // depend on architecture and on whether the folder is current or a usage
                    // folder.
                    System.Collections.Generic.List<string> sectionNames = new Os.CatalogSection(osArch).GetDefSection(defTypeSource);
                    string sectionName = string.Empty;
                    string catName = "catalog.dat";
                    Alvovio.Diag.Os.TextFileCollector t = new TextFileCollector(catName);
                    t.Product = this._HawkingDef.HawkingDefProduct + "." + this.Dir.Name;

                    long fileUid = t.Collect(this._HawkingDef.Db, this._HawkingDef.FileCollect, this.Dir.UID);
                    var fileInfo = Alvovio.Diag.Os.FileInfo.Lookup(this._HawkingDef.Db, fileUid);
                    if (Alvovio.Diag.Os.FsObject.IsPresent(fileInfo) && fileInfo.AreContentsCollected) {
                        string[] catLines = Alvovio.Diag.Os.TextFileCollector.GetFile(this._HawkingDef.Db, fileUid, Alvovio.Diag.Framework.FormatType.Native).Split(new string[] {
                                                        "\r\n",
                                                        "\n"
                                                    }, System.StringSplitOptions.RemoveEmptyEntries);
                        foreach (string fileName in catLines) {

                            // RemoveEmptyEntries drops only empty lines, so this extra check is
                            // what skips lines made only of whitespace.
                            if (fileName.Trim() != "") {

                                if (fileName.StartsWith("[")) {
                                    // The header is stored verbatim, brackets included, and later
                                    // compared with sectionNames by exact, case-sensitive
                                    // equality.
                                    sectionName = fileName;
                                } else {


                                    bool shouldCollect = false;
                                    foreach (string sName in sectionNames) {
                                        if (sectionName.Equals(sName)) {
                                            shouldCollect = true;
                                            break;
                                        }
                                    }

                                    bool notExcluded = true;
                                    foreach (string excludedName in this._ExcludedCatalogDatFileNames) {
                                        if (excludedName.Equals(fileName.ToLower())) {
                                            notExcluded = false;
                                            break;
                                        }
                                    }

                                    if (shouldCollect && notExcluded) {
                                        string filePath = System.IO.Path.Combine(Dir.NativePath, fileName);
                                        if (progress != null) {
                                            progress.Increment(filePath, false);
                                        }
                                        fileUid = this._HawkingDef.FileCollect.CollectFileHash(filePath, Alvovio.Diag.Framework.HashType.Sha1, Alvovio.Diag.Framework.SystemView.Win32);
                                        fileInfo = Alvovio.Diag.Os.FileInfo.Lookup(this._HawkingDef.Db, fileUid);
                                        Alvovio.Diag.Os.SyvenorDefFile defFile = GetDefFile(fileInfo);
                                        // Section names accumulate, so a file listed under two
                                        // collected sections records both.
                                        defFile.Section.Add(sectionName);
                                        defFile.SetSource(catName);
                                        defFile.InCat = true;
                                        defFile.SetSha1Status(this._HawkingDef.Db);
                                    }

                                }
                            }
                        }
                    }
                }


                /// <summary>
                /// Gives every file in the folder an entry, whether or not any .grd file or
                /// catalog.dat named it. InDir is set from whether the file is present on disk.
                /// </summary>
                private void CollectFilesInDir() {
                    foreach (Alvovio.Help.DC.IFileInfo file in
                     this.Dir.GetFiles(Alvovio.Diag.Framework.SystemView.Win32)) {
                        Alvovio.Diag.Os.SyvenorDefFile defFile = this.GetDefFile(file);
                        defFile.InDir = Alvovio.Diag.Os.FsObject.IsPresent(defFile.File);
                        defFile.SetSource("Directory");
                    }
                }
                /// <summary>
                /// Runs over the full merged dictionary, so it must follow all three collection
                /// passes. Its status object joins StatusList, which is written with the folder
                /// row.
                /// </summary>
                private void CheckRequiredFiles(Alvovio.Diag.Framework.SdOs.OsArchitecture osArch, Alvovio.Diag.Tables.SyvenorDefDirTbl.Type defTypeSource) {
                    Alvovio.Diag.Os.SyvenorDefDirStatus defDirStatus = new SyvenorDefDirStatus(osArch, defTypeSource);
                    defDirStatus.CheckRequiredFiles(this._DefFileList);
                    this.StatusList.Add(defDirStatus);
                }
                /// <summary>
                /// Returns the existing entry for the lower-cased name, or creates and stores one
                /// holding this FileInfo. Later sources therefore reuse the first FileInfo seen for
                /// a name rather than replacing it.
                /// </summary>
                private Alvovio.Diag.Os.SyvenorDefFile GetDefFile(Alvovio.Help.DC.IFileInfo file) {
                    Alvovio.Diag.Os.SyvenorDefFile syvenorDefFile = null;
                    try {
                        this._DefFileList.TryGetValue(file.Name.ToLower(), out syvenorDefFile);
                    } catch (System.Exception) {
                    }
                    if (syvenorDefFile == null) {
                        syvenorDefFile = new Alvovio.Diag.Os.SyvenorDefFile();
                        syvenorDefFile.File = file;
                        this._DefFileList.Add(file.Name.ToLower(), syvenorDefFile);
                    }
                    return syvenorDefFile;
                }
                /// <summary>
                /// Writes one row per distinct lower-cased file name, after every flag and status
                /// on the entries has been set.
                /// </summary>
                private void WriteFiles() {
                    foreach (System.Collections.Generic.KeyValuePair<string, Alvovio.Diag.Os.SyvenorDefFile> kvPair in
                     this._DefFileList) {
                        kvPair.Value.Write(this._HawkingDef.Db);
                    }
                }
                /// <summary>
                /// A source type from Cur to Usage inclusive is returned unchanged. Any other value
                /// is resolved by comparing this folder's uid with the definition's current and
                /// then last folder, and falls back to the source type.
                /// </summary>
                private Alvovio.Diag.Tables.SyvenorDefDirTbl.Type GetDefDirType(Alvovio.Diag.Tables.SyvenorDefDirTbl.Type defTypeSource) {
                    if ((defTypeSource >= Alvovio.Diag.Tables.SyvenorDefDirTbl.Type.Cur) &&
                        (defTypeSource <= Alvovio.Diag.Tables.SyvenorDefDirTbl.Type.Usage)) {
                        return defTypeSource;
                    }
                    if (this.Dir.UID == this._HawkingDef.CurDefsDir.UID) {
                        return Alvovio.Diag.Tables.SyvenorDefDirTbl.Type.Cur;
                    }
                    if (this.Dir.UID == this._HawkingDef.LastDefsDir.UID) {
                        return Alvovio.Diag.Tables.SyvenorDefDirTbl.Type.Last;
                    }
                    return defTypeSource;
                }
            }


            /// <summary>
            /// All work happens in the constructor: it builds its collectors and calls back into
            /// the definition's CollectDefReg, which calls CollectFromRegKey. Collect discards the
            /// instance afterwards.
            /// </summary>
            internal class HawkingDefReg {
                private HawkingDef _HawkingDef;
                private RegistryCollector _Reg;
                private FileInfoCollector _Dir;
                internal static void Collect(
                    HawkingDef hawkingDef
                ) {
                    new HawkingDefReg(hawkingDef);
                }
                internal HawkingDefReg(
                    HawkingDef hawkingDef
                ) {
                    this._HawkingDef = hawkingDef;
                    this._Reg = new RegistryCollector(this._HawkingDef.Db, null);
                    this._Dir = new FileInfoCollector(this._HawkingDef.Db);
                    hawkingDef.CollectDefReg(this);
                }
                internal void CollectFromRegKey(
                    string regKeyPath
                ) {
                    try {
                        // Reads every value of the key in the 64-bit view and treats each value as
                        // a directory path, removing quoting before collecting it. The first
                        // exception, including a failed insert, stops the remaining values
                        // silently.
                        long regKeyUid = this._Reg.CollectKeyValues(regKeyPath, Alvovio.Diag.Framework.SystemView.Win64);
                        var regKey = Alvovio.Diag.Os.StRegKey.Lookup(this._HawkingDef.Db, regKeyUid);
                        if (Alvovio.Diag.Os.StRegKey.IsPresent(regKey)) {
                            foreach (var regValue in regKey.GetValues()) {
                                long dirInfoUid = this._Dir.CollectDirectoryInfo(Alvovio.Diag.Framework.WinApi.Path.UnquoteSpaces(regValue.Value), Alvovio.Diag.Framework.SystemView.Win64);
                                var dirInfo = Alvovio.Diag.Os.DirectoryInfo.Lookup(this._HawkingDef.Db, dirInfoUid, null);
                                this.Write(regValue, dirInfo);
                            }
                        }
                    } catch (System.Exception) {
                    }
                }
                /// <summary>
                /// Inserts one SyvenorDefRegTbl row holding the definition type, the value's name
                /// as the product, the folder uid and the registry value uid. A database error
                /// throws, which CollectFromRegKey catches.
                /// </summary>
                private void Write(
                    Alvovio.Diag.Os.StRegValue regValue,
                    Alvovio.Help.DC.IDirectoryInfo dirInfo
                ) {
                    using (Alvovio.Diag.Framework.Sql<Alvovio.Diag.Tables.SyvenorDefRegTbl> sql = new Alvovio.Diag.Framework.Sql<Alvovio.Diag.Tables.SyvenorDefRegTbl>(this._HawkingDef.Db)) {
                        sql.AddField(Alvovio.Diag.Tables.SyvenorDefRegTbl.DefTypeIFK, (int) this._HawkingDef.Type);
                        sql.AddField(Alvovio.Diag.Tables.SyvenorDefRegTbl.Product_LTH, regValue.Name);
                        sql.AddField(Alvovio.Diag.Tables.SyvenorDefRegTbl.DirUidFK, dirInfo.UID);
                        sql.AddField(Alvovio.Diag.Tables.SyvenorDefRegTbl.RegValueIdFK, regValue.UID);
                        sql.Insert(Alvovio.Diag.Framework.DbException.Throw.Exception);
                    }
                }
            }


            /// <summary>
            /// Locates a definition type under root\Definitions\DefinitionsDir and reads its
            /// registry folders from
            /// SOFTWARE\Selsarex\&lt;SiloID&gt;\SharedDefs\&lt;DefinitionsKey&gt;. DefinitionsKey
            /// defaults to the folder name, and a null key reads SharedDefs itself.
            /// </summary>
            internal abstract class SelsarexHawkingDef : Alvovio.Diag.Os.HawkingDef {
                internal override bool IsDefInstalled() {
                    return this.IsDefInstalledPEM("DEFINITIONSROOT", @"\Definitions\" + this.DefinitionsDir);
                }
                internal override void CollectDefReg(Alvovio.Diag.Os.HawkingDefReg hawkingDefReg) {
                    // The SiloID product variable picks the registry subtree; an empty or missing
                    // value changes the key path built below.
                    string siloID = Alvovio.Diag.Tables.SdProdVar.Get<string>(this.Db, "SiloID");
                    string defsKey = this.DefinitionsKey == null ? "" : @"\" + this.DefinitionsKey;
                    hawkingDefReg.CollectFromRegKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\Selsarex" + @"\" + siloID + @"\SharedDefs" + defsKey);
                }
                protected abstract string DefinitionsDir {get;}
                protected virtual string DefinitionsKey { get { return DefinitionsDir; } }
                protected override string FromPathExpansionMap(
                    string regValue,
                    Alvovio.Diag.Framework.SystemView view
                ) {
                    // The path is read from the FsRegMap table in a separately opened database,
                    // keyed as "Selsarex_" plus the value name, not from the registry. A missing
                    // row or a zero DirId gives an empty root.
                    using (Alvovio.Diag.Framework.Db db = Alvovio.Diag.Framework.App.Current.Sdb.OpenDb()) {
                        try {
                            Alvovio.Diag.Tables.FsRegMap map = Alvovio.Diag.Framework.TableRow<Alvovio.Diag.Tables.FsRegMap, Alvovio.Diag.Tables.FsRegMapTbl>.Lookup(db, new Alvovio.Diag.Framework.SqlWhere().And<string>(Alvovio.Diag.Tables.FsRegMapTbl.Name, Alvovio.Diag.Framework.SqlWhere.Operator.EQUAL_TO, "Selsarex_" + regValue));
                            // A found row yields the native path of directory DirId, looked up in
                            // the same separately opened database.
                            if (map != null && map.DirId != 0) {
                                return Alvovio.Diag.Os.DirectoryInfo.Lookup(db, map.DirId, null).NativePath;
                            }
                        } catch {}
                    }
                    return "";
                }
            }
            /// <summary>
            /// Picks its folder from the installed product version. At version 22.7 or higher it
            /// uses SDSDefs and the SDSDefs registry subkey; below that it uses Virusdefs with a
            /// null key, so registry values are read from SharedDefs itself.
            /// </summary>
            internal class SelsarexVirusDefs : SelsarexHawkingDef {
                private const string Defs_Virusdefs = "Virusdefs";
                private const string Defs_SDSDefs = "SDSDefs";
                private string GetDefsDir() {
                    string version = Alvovio.Diag.Tables.SdProdVar.InstalledProductVersion(this.Db, "SiloID");
                    // The version is compared with "22.7" through SdVersion, and the folder name
                    // is worked out again on every access of DefinitionsDir or DefinitionsKey.
                    if (Alvovio.Diag.Framework.SdVersion.IsResultGreaterThanOrEqual(new Alvovio.Diag.Framework.SdVersion(Alvovio.Diag.Framework.SdVersion.Type.Std, version).CompareTo("22.7"))) {
                        return Defs_SDSDefs;
                    } else {
                        return Defs_Virusdefs;
                    }
                }
                private string GetDefsKey() {
                    if (this.DefinitionsDir != Defs_Virusdefs) {
                        return this.DefinitionsDir;
                    } else {
                        return null;
                    }
                }
                protected override string DefinitionsDir { get { return this.GetDefsDir(); } }
                protected override string DefinitionsKey { get { return this.GetDefsKey(); } }
            }
            /// <summary>
            /// Each of the following types only names its folder; DefinitionsKey falls back to that
            /// same name, so the registry subkey matches the folder.
            /// </summary>
            internal class SelsarexAntispamDefs : SelsarexHawkingDef {
                private const string Defs_AntispamDefs = "AntispamDefs";
                protected override string DefinitionsDir { get { return Defs_AntispamDefs; } }
            }
            internal class SelsarexBASHDefs : SelsarexHawkingDef {
                private const string Defs_BASHDefs = "BASHDefs";
                protected override string DefinitionsDir { get { return Defs_BASHDefs; } }
            }
            internal class SelsarexIPSDefs : SelsarexHawkingDef {
                private const string Defs_IPSDefs = "IPSDefs";
                protected override string DefinitionsDir { get { return Defs_IPSDefs; } }
            }
            internal class SelsarexIronRevoDefs : SelsarexHawkingDef {
                private const string Defs_IronRevo = "IronRevo";
                protected override string DefinitionsDir { get { return Defs_IronRevo; } }
            }
            internal class SelsarexIronWhtDefs : SelsarexHawkingDef {
                private const string Defs_IronWht = "IronWht";
                protected override string DefinitionsDir { get { return Defs_IronWht; } }
            }
            internal class SelsarexSCDDefs : SelsarexHawkingDef {
                private const string Defs_SbEngSCD = "SbEngSCD";
                protected override string DefinitionsDir { get { return Defs_SbEngSCD; } }
            }
            internal class SelsarexWebProtectionDefs : SelsarexHawkingDef {
                private const string Defs_WebProtectionDefs = "WebProtectionDefs";
                protected override string DefinitionsDir { get { return Defs_WebProtectionDefs; } }
            }
            internal class SelsarexEfaVTDefs : SelsarexHawkingDef {
                private const string Defs_EfaVTDefs = "EfaVTDefs";
                protected override string DefinitionsDir { get { return Defs_EfaVTDefs; } }
            }
            internal class SelsarexSRTSPSettingsDefs : SelsarexHawkingDef {
                private const string Defs_SRTSPSettingsDefs = "SRTSPSettingsDefs";
                protected override string DefinitionsDir { get { return Defs_SRTSPSettingsDefs; } }
            }
        }
    }
}
