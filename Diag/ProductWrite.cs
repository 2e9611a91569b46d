/*
 * Abstract base for product plugins that save a product's details, versions and scans into a
 * per-product database and read them back. Load opens the database for Source inside a
 * transaction, then runs CollectProduct, Write and license collection in that order; Reload reads
 * the stored status and version back and then calls ReadProduct. Write saves recognized versions
 * and advisories, writes the product row, takes back its RowId for the scans, and records a status
 * ping. The Version setter keeps a parsed copy that IsInstalled and VersionStatus depend on.
 * Subclasses supply the identity properties and override the empty hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Alvovio.Diag.Database;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Globals = Alvovio.Help.Globals;
using Alvovio.Help.DC;
using Alvovio.Help.Pings;
using Alvovio.Help.ScriptEngine;
using ProductStatus = Alvovio.Diag.Database.ProductStatus;

namespace Alvovio.Diag
{
#pragma warning disable 1591
    public abstract class ProductWrite : IProductPlugin
    {
        /// <summary>
        /// Stored sort choice; the getter turns None into StatusOnly.
        /// </summary>
        private ReportSortMethod _Sortby;
        /// <summary>
        /// Parsed form of Version, kept by the Version setter; null when the string is empty or
        /// fails to parse.
        /// </summary>
        protected SdVersion _InstalledVersion;
        /// <summary>
        /// Set by Init so that its work runs at most once per instance.
        /// </summary>
        private bool _inited;
        private string _Version;

        /// <summary>
        /// Scans are written by Write after the product row, using that row's RowId; FindScan
        /// searches this list.
        /// </summary>
        public List<ProductScan> ScanList { get; private set; }
        /// <summary>
        /// Recreated by Load and Reload for the database they open; MapDir needs it to be set
        /// first.
        /// </summary>
        public IFileInfoCollector FileInfoCollector { get; private set; }

        /// <summary>
        /// Database handle for the current product.
        /// this will be set in the context of Load() or Reload()
        /// </summary>
        public Db Db { get; set; }

        public ReportSortMethod SortBy
        {
            get
            {
                // When no sort has been chosen, reports sort by status only.
                if (_Sortby == ReportSortMethod.None)
                {
                    return ReportSortMethod.StatusOnly;
                }

                return _Sortby;
            }
            set
            {
                _Sortby = value;
            }
        }
        
        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.ProductType, SdProdTbl.Fields.ProductTypeName)]
        public abstract ProductType Type { get; set; }
        
        #region Members

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.IsDisplayed)]
        public abstract bool IsDisplayed { get; set; }
        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.Name)]
        public abstract string Name { get; set; }
        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.ShortName)]
        public abstract string ShortName { get; set; }
        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.Source)]
        public abstract ObjectName Source { get; set; }

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.RowId)]
        public long RowId { get; set; }

        public abstract Assembly Assembly { get; }
        public abstract List<string> ProductFileXml { get; }

        public virtual bool IsACloudProduct
        {
            get { return false; }
        }

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.RVersion, MinDbVersion = "2.1.22")]
        public int? RVersion { get; set; }
        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.RId, MinDbVersion = "2.1.22")]
        public int? RId { get; set; }
        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.Version)]
        public string Version
        {
            get { return _Version; }
            set
            {
                _Version = value;
                // Any exception from parsing leaves _InstalledVersion null while _Version keeps
                // the raw string. For example, "abc" is stored as the Version, yet
                // InstalledVersion is null and IsInstalled is false.
                try
                {
                    if (!String.IsNullOrEmpty(value))
                        _InstalledVersion = new SdVersion(SdVersion.Type.Dotted, value);
                    else
                        _InstalledVersion = null;

                }
                catch(Exception)
                {
                    _InstalledVersion = null;
                }
            }
        }

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.Status, SdProdTbl.Fields.ObsoleteDownVer)]
        public ProductStatus Status { get; set; }

        [FieldProperty(typeof(SdProdTbl), SdProdTbl.Fields.VarClassUID)]
        public long VarClassUID { get; set; }
        #endregion

        #region Derived Members
        public virtual IEnumerable<CategoryType> CategoriesWithAdvancedScanOptions { get { return new CategoryType[0]; } }
        public virtual DebugModel CurrentDebugSettings { get { return null; } }
        public virtual bool HasAdvancedDebugOptions { get { return false; } }
        public virtual bool HasDebugLogging { get { return false;} }
        public virtual SdVersion InstalledVersion { get { return _InstalledVersion; } }
        /// <summary>
        /// Installed needs both the Installed status and a version string that parsed.
        /// </summary>
        public virtual bool IsInstalled { get { return (this.Status == ProductStatus.Installed && _InstalledVersion != null); } }
        public virtual SdProdVersionTbl.VersionStatus? VersionStatus
        {
            get
            {
                if (IsInstalled && _InstalledVersion != null)
                {
                    // The first recognized version that compares equal supplies the status. For
                    // example, an installed 5.1 matching a 5.1 entry returns that entry's status.
                    // With no match the result is Unrecognized, and when not installed it is null.
                    foreach (SdProdVersion rv in RecognizedVersions)
                    {
                        if (this._InstalledVersion.CompareTo(rv.Version) == 0)
                            return rv.Status;
                    }
                    return SdProdVersionTbl.VersionStatus.Unrecognized;
                }

                return null;
            }
        }
        /// <summary>
        /// Falls back to ShortName when Name is null; FamilyName and ShortDisplayName reuse this by
        /// default.
        /// </summary>
        public virtual string DisplayName { get { return Name ?? ShortName; } }
        public virtual string FamilyName { get { return DisplayName; } }
        public virtual string ShortDisplayName { get { return DisplayName; } }

        public IEnumerable<OptionalScript> OptionalScripts { get; set; }
        public virtual IEnumerable<OptionalScript> DefaultOptionalScripts
        {
            get { return null; }
        }

        public virtual IEnumerable<SdProd.ProductShortName> RequiresProduct 
        { get { return new List<SdProd.ProductShortName>(); } }

        public virtual void DisplayUiExt(UiDotNetType dotNet, IEnumerable<CategoryType> categories)
        {
 
        }

        public virtual System.Collections.Generic.IEnumerable<IAdvancedScanOptionsUi> CreateAdvancedScanOptionsUi()
        {
            return null;
        }
        public virtual IAdvancedDebugOptionsUi CreateAdvancedDebugOptionsUi()
        {
            return null;
        }
        /// <summary>
        /// Loads the named assembly from the application's execution directory, finds the type by
        /// full name and builds it with its parameterless constructor. It returns null when the
        /// type is absent or when loading, construction or the cast throws.
        /// </summary>
        protected T CreateUi<T>(string assemblyname, string fqtype) where T : class
        {
            Type ut = null;
            T retval=null;

            try
            {
                Assembly a = Alvovio.Diag.Framework.VerifiedAssembly.LoadFrom(System.IO.Path.Combine(App.Current.ExecutionDir, assemblyname));
                ut = a.GetType(fqtype);
                if (null != ut)
                    retval = (T)Activator.CreateInstance(ut);
            }
            catch { return null; }

            return retval;
        }

        /// <summary>
        /// Same as the overload above, but passes parameters to the matching constructor; a failed
        /// constructor match also yields null.
        /// </summary>
        protected T CreateUi<T>(string assemblyname, string fqtype, params object[] parameters) where T : class         
        {
            Type ut = null;
            T retval = null;

            try
            {
                Assembly a = Alvovio.Diag.Framework.VerifiedAssembly.LoadFrom(System.IO.Path.Combine(App.Current.ExecutionDir, assemblyname));
                ut = a.GetType(fqtype);
                if (null != ut)
                    retval = (T)Activator.CreateInstance(ut, parameters);
            }
            catch { return null; }

            return retval;
        }

        public virtual void ScanDone(UiDotNetType dotNet, IEnumerable<CategoryType> categories)
        {
            
        }

        /// <summary>
        /// Builds a new instance of the first type in Extensions assignable to T on each call. When
        /// none match it returns default(T), which is null for reference types.
        /// </summary>
        public virtual T GetExtension<T>()
        {
            foreach(Type t in Extensions)
            {
                if (typeof(T).IsAssignableFrom(t))
                    return (T)Activator.CreateInstance(t);
            }
            return default(T);
        }

        #endregion
        /// <summary>
        /// Status starts as Unknown, so IsInstalled and VersionStatus report not installed until a
        /// status is loaded or set.
        /// </summary>
        public ProductWrite()
        {
            ScanList = new List<ProductScan>();
            this.Status = ProductStatus.Unknown;
            this.RVersion = null;
            this.RId = null;
        }

        public void Init(ObjectName source)
        {
            // The flag is set before OnInit runs, so an Init that throws is not retried on a later
            // call.
            if (_inited)
                return;

            _inited = true;

            try
            {
                OnInit();
                // Default scripts are taken after OnInit and then adjusted from the command line.
                // Any exception is reported to the user, not thrown.
                OptionalScripts = DefaultOptionalScripts;
                if (OptionalScripts != null)
                {
                    OptionalScript.SetFromCommandline(OptionalScripts);
                }
            }

			catch (Exception ex)
			{
				ex.ReportToUser();
			}
        }

        public virtual void OnInit()
        {           
      
        }

        public virtual void CollectProduct()
        {

        }

        public virtual void ReadProduct()
        {

        }

        public virtual void Load(ObjectName source)
        {
            // Without a current script database nothing is collected, and Db is left null.
            if (BrileRo.Current == null || BrileRo.Current.Sdb == null)
            {
                Db = null;
                return;
            }

            // The handle is assigned to the Db property so the hooks and Write can use it while
            // the using block keeps it open.
            using (Db = BrileRo.Current.Sdb.OpenDb(Source))
            {
                this.FileInfoCollector = SdFactory.CreateArgs<IFileInfoCollector>(TranslationContext.CacheDb, Db);

                Sql.TransactionBegin(Db);
                try
                {
					// CollectProduct runs before Write so the collected values are the ones saved.
					// A failure in any step is reported, and the rest of the steps are skipped.
					CollectProduct();
                    Write();
                    FindLicenses();
                }
				catch (Exception ex)
				{
                    ex.ReportToUser();
                }
                finally
                {
                    // The transaction is ended even when a step throws.
                    Sql.TransactionEnd(Db);
                }
            }

            // Cleared after disposal so that later calls find no stale handle.
            Db = null;
        }

        /// <summary>
        /// This method goes in for collecting license info
        /// and is called from Load method in ProductWrite
        /// This is not required when user selects a "Saved Report"
        /// </summary>
        private void FindLicenses()
        {
            // Only subclasses that implement ILicensedProduct collect licenses, using the Db that
            // Load has open.
            ILicensedProduct ltp = this as ILicensedProduct;
            if (ltp != null)
            {
                ltp.CollectLicenses(this.Db);
            }
        }

        public virtual void Reload(ObjectName source)
        {
            using (Db = BrileRo.Current.Sdb.OpenDb(Source))
            {
                this.FileInfoCollector = SdFactory.CreateArgs<IFileInfoCollector>(TranslationContext.CacheDb, Db);

                Sql.TransactionBegin(Db);
                try
                {
                    try
                    {
                        SdProd p;

                        // If the lookup or its fields fail, the current Status and Version stay
                        // unchanged and ReadProduct still runs.
                        p = SdProd.Lookup(Db, ShortName);
                        Status = p.Status;
                        // Assigning through the property re-parses _InstalledVersion as well.
                        Version = p.Version;
                    }
                    catch
                    { }

					ReadProduct();
                }

                catch (DbException) { }
                finally
                {
                    Sql.TransactionEnd(Db);
                }
            }

            Db = null;

        }

        /// <summary>
        /// Collects the directory to get its id, then writes a file-type link under this product's
        /// ShortName. Both steps need the collector and Db, which exist only during Load or Reload.
        /// </summary>
        public void MapDir(SystemView view, string dir, string name)
        {
            long dirid = this.FileInfoCollector.CollectDirectoryInfo(dir, view);
            new FsRegMap(name, dirid, FsRegMapTbl.LinkType.File, view, this.ShortName).Write(Db);
        }

        public ProductScan FindScan(string scanTitle)
        {
            // Exact string match on Title; returns null when no scan matches.
            return ScanList.Find(p => p.Title.Equals(scanTitle));
        }

        /// <summary>
        /// Empty by default; both VersionStatus and Write read it, and each read builds a new
        /// collection.
        /// </summary>
        protected virtual ICollection<SdProdVersion> RecognizedVersions
        {
            get
            {
                return new SdProdVersion[0];
            }
        }

        protected virtual ICollection<SdSecurityAdvisory> SecurityAdvisories
        {
            get
            {
                return new SdSecurityAdvisory[0];
            }
        }

        protected void Write()
        {
            // Each write is attempted separately, and a failure is ignored so the remaining
            // versions are still written.
            foreach (SdProdVersion _version in RecognizedVersions)
            {
                try
                {
                    _version.Write(Db);
                }
                catch { }
            }

            foreach (var _version in SecurityAdvisories)
            {
                try
                {
                    _version.Write(Db);
                }
                catch { }
            }

            ProductFromXml.Parse(this);

			// The row is built from the current property values, so CollectProduct and the XML
			// parse must have set them before this point.
			SdProd p = new SdProd()
			{
				RowId = this.RowId,
				IsDisplayed = this.IsDisplayed,
				Name = this.Name,
				ShortName = this.ShortName,
				Status = this.Status,
                ProductType = this.Type,
                Version = this.Version,
                RVersion = this.RVersion,
                RId = this.RId,
                VarClassUID = this.VarClassUID,
                Source = this.Source
			};
            p.Write(Db);
            // The RowId assigned by the write is kept so the scans below link to this row.
            this.RowId = p.RowId;

            // Copies matching values from this product into a status object; the product type is
            // then set explicitly before the ping is queued.
            Alvovio.Diag.Reporting.ProductStatus status = JsonPing.Copy<Alvovio.Diag.Reporting.ProductStatus, ProductWrite>(this);
            status.ProdType = this.Type;
            ProductStatusPings.Current.Add(status);

            foreach (ProductScan scan in ScanList)
            {
                scan.Write(this.Db, this.RowId, this.ShortName);
            }

            if (this.Type == ProductType.NativeProduct)
            {
                // The latest version is the first recognized one whose status is Current. When
                // there is none, the log line carries an error text and an empty SFDC field.
                SdProdVersion latestVersion = RecognizedVersions.Where(v => v.Status == SdProdVersionTbl.VersionStatus.Current).Select(v => v).FirstOrDefault();
                new CmdLogEntry(new ObjectName(), SdCmdLogTbl.EntryType.PlatformAndVersion, string.Format("Platform: {0}, Product: {1}, Latest Dotted: {2}, SFDC: {3}",
                    Globals.OsProperties.Current.CodePlatform, LtStringEx.Translate(Name), latestVersion == null ? "ERROR: None of the product's versions have a status of Current." : latestVersion.VersionString, latestVersion == null ? "" : latestVersion.SfdcVersion)).Write(Db);
            }
        }

        public virtual ProductBrand Brand { get { return ProductBrand.Alvovio; } }

        /// <summary>
        /// Empty by default, so GetExtension returns default(T) unless a subclass lists types.
        /// </summary>
        public virtual IEnumerable<Type> Extensions { get { return new Type[]{ }; } }

        public virtual ProductDataCollectionType DataCollectionDefault
        {
            get
            {
                return ProductDataCollectionType.None;
            }
        }

        /// <summary>
        /// This method is called from the Rescan code or from the saved reports.
        /// </summary>
        public virtual void OnSavedReportOpened()
        {
        }

        /// <summary>
        /// Called before analyze gets a change to do its thing
        /// </summary>
        public virtual void OnScanCompleted(Set<CategoryType> categories)
        {
        }
    }
#pragma warning restore 1591
}
