/*
 * Reads the plugin list for the current platform from plugins.config in the execution directory
 * and drives application startup around it. StartupSymHelp first preloads product plugins to work
 * out which brands are installed. It then, on a background worker, creates or reopens the data
 * database, runs OS-specific setup and loads every configured plugin type, logging each step to
 * the database log. AppPlugins reads the configuration once and keeps those Plugin objects, so a
 * plugin instance created during preload is reused when the plugins are loaded. The ConfigFile
 * classes map the XML section onto platforms, plugin DLLs and the interface/type pairs inside each
 * DLL.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using SP_H = Alvovio.Help.DC;
using SP_G = Alvovio.Help.Globals;
using SP_D = Alvovio.Diag;
using SP_FX = Alvovio.Diag.Framework;

using SP_DC = Alvovio.Help.DC;

namespace Alvovio.Help
{
    /// <summary>
    /// Turns the plugin configuration into live plugin instances. Preload creates and registers the
    /// product plugins and sets InstalledBrands. Load then initializes and loads every plugin type.
    /// Both methods work on the same cached Plugin elements.
    /// </summary>
    public class AppPlugins
    {
        /// <summary>
        /// Shared progress reporter. Load resets it and LoadPluginTypes advances it once per plugin
        /// type.
        /// </summary>
        private readonly SP_FX.Progress _Progress;
        /// <summary>
        /// Maps a bare file name to its full path, ignoring case. It is filled once in the
        /// constructor from the top level of the execution directory, and GetFileSystemName
        /// resolves DLL names through it.
        /// </summary>
        private readonly Dictionary<string, string> _Files;
        /// <summary>
        /// Built on first access and then cached, so the product plugins are instantiated only once
        /// per AppPlugins.
        /// </summary>
        private IEnumerable<IProductPlugin> _IProductPlugins { get { __IProductPlugins = __IProductPlugins ?? GetIProductPlugins(); return __IProductPlugins; } }
        private IEnumerable<IProductPlugin> __IProductPlugins = null;
        public ProductBrand InstalledBrands { get; private set; }
        /// <summary>
        /// Reads the configuration on first access and keeps the result. Preload and Load therefore
        /// see the same PluginType elements, and instances stored on them carry over from one to
        /// the other.
        /// </summary>
        private List<ConfigFile.Plugin> _Plugins { get { __Plugins = __Plugins ?? new ConfigFile.Config(SP_G.SymHelpProperties.Current.ExecutionDir, SP_G.OsProperties.Current.CodePlatform).Read(); return __Plugins; } }
        private List<ConfigFile.Plugin> __Plugins = null;
        /// <summary>
        /// Records whether each product plugin reported itself installed at preload time.
        /// </summary>
        private readonly Dictionary<IProductPlugin, bool> _InstalledProductPlugins = new Dictionary<IProductPlugin, bool>();
        public AppPlugins(SP_FX.Progress progress)
        {
            _Progress = progress;

            _Files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Directory.GetFiles without a search option lists only files directly in the folder,
            // not in subfolders.
            foreach (var path in Directory.GetFiles(SP_G.SymHelpProperties.Current.ExecutionDir))
            {
                // these come out as full path
                var file = Path.GetFileName(path);
                if (!string.IsNullOrEmpty(file))
                {
                    _Files[file] = path; // set it as full path
                }
            }
        }

        /// <summary>
        /// Any exception from preloading is reported rather than thrown. InstalledBrands is
        /// assigned only at the end of PreloadProductPlugins, so a failure partway leaves it at its
        /// default. The method returns this, so construction and preload can be chained.
        /// </summary>
        public AppPlugins Preload()
        {
            try
            {
                PreloadProductPlugins();
            }
            catch (Exception e)
            {
                e.ReportToAlvovio();
            }
            return this;
        }

        /// <summary>
        /// Keeps one database connection open for the whole run and logs the time each DLL takes.
        /// Exceptions for a single type are caught in LoadPluginTypes, so the catch here only
        /// covers failures around that loop. Such a failure skips the remaining DLLs, but status
        /// pings and debug settings still run.
        /// </summary>
        public void Load(BackgroundWorker bw = null)
        {
            var source = new SP_FX.ObjectName();

            using (var db = SP_G.UserSdb.Current.OpenDb())
            {
                SP_FX.DbLog.Entry(db, SP_FX.DbLog.EntryType.Info, source, "Loading plugins");
                try
                {
                    // The progress total is the number of plugin types plus one. For example, DLLs
                    // with 3 and 2 types give 6. The five per-type increments happen in
                    // LoadPluginTypes and the last one comes after the loop.
                    _Progress.Reset(ProgressModeType.ProcessCount, string.Empty, PluginTypeCount() + 1);
                    foreach (var plugin in _Plugins)
                    {
                        var sw = Stopwatch.StartNew();
                        LoadPluginTypes(plugin, db);
                        sw.Stop();
                        SP_FX.DbLog.Entry(db, SP_FX.DbLog.EntryType.Info, source, string.Format("Plugin {0} processed in {1} secs.", plugin.Dll, sw.Elapsed.TotalSeconds));
                    }
                    _Progress.Increment();
                }
                catch (Exception e)
                {
                    SP_FX.DbLog.Entry(db, SP_FX.DbLog.EntryType.Error, source, e.ToString());
                    e.ReportToAlvovio();
                }
                // Product status pings are sent whether or not loading succeeded.
                DC.ProductStatusPings.Current.Send();

                SP_FX.DbLog.Entry(db, SP_FX.DbLog.EntryType.Info, source, "Loading plugins Done");
                if (SP_G.SymHelpProperties.Current.InstanceCmdLine.IsCmdLineOption(CmdLineOption.DebugClean) || SP_G.SymHelpProperties.Current.InstanceCmdLine.IsCmdLineOption(CmdLineOption.debug))
                {
                    SetDebugStates(db);
                }
            }
        }

        /// <summary>
        /// Applies the command-line debug choice to each registered product that supports debug
        /// logging. When both options are given, the clean branch wins because it is tested first.
        /// A failure on one product is logged and reported, and the next product is still handled.
        /// </summary>
        private void SetDebugStates(Diag.Framework.Db db)
        {
            var clean = SP_G.SymHelpProperties.Current.InstanceCmdLine.IsCmdLineOption(CmdLineOption.DebugClean);
            var debug = SP_G.SymHelpProperties.Current.InstanceCmdLine.IsCmdLineOption(CmdLineOption.debug);

            var shortname = new List<string>();
            foreach (var plugin in SP_G.PelnoFenucts.Current.Plugins.Values)
            {
                try
                {
                    if (plugin.HasDebugLogging)
                    {
                        shortname.Add(plugin.ShortName);
                        var model = plugin.CurrentDebugSettings;
                        if (model != null)
                        {
                            if (clean)
                            {
                                model.DisableDebug();
                                model.Commit(false);
                                SP_FX.DbLog.Entry(db, SP_FX.DbLog.EntryType.Info, new SP_FX.ObjectName(), "Disabled cmdline debug for product: " + plugin.ShortName);
                            }
                            else if (debug)
                            {
                                // Debug is disabled before the defaults are enabled, so the
                                // product ends with exactly the default debug settings rather than
                                // defaults added to whatever was set before.
                                model.DisableDebug();
                                model.EnableDefaultDebug();
                                model.Commit(false);
                                SP_FX.DbLog.Entry(db, SP_FX.DbLog.EntryType.Info, new SP_FX.ObjectName(), "Enabled cmdline debug for product: " + plugin.ShortName);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    SP_FX.DbLog.Entry(db, SP_FX.DbLog.EntryType.Error, new SP_FX.ObjectName(), e.ToString());
                    e.ReportToAlvovio();
                }
            }

            // The ping reports the debug activity when the debug option is set, and the clean
            // activity otherwise.
            var uiActivityType = SP_G.SymHelpProperties.Current.InstanceCmdLine.IsCmdLineOption(CmdLineOption.debug)
                ? UiActivityType.CmdlineDebugAllProducts
                : UiActivityType.CmdlineDebugCleangAllProducts;
            new Pings.JsonPing<UiAction>(new UiAction { Activity = uiActivityType, Mode = default(UiModeType) }).Send();
        }

        /// <summary>
        /// Initializes and registers every product plugin that has a nonzero brand, then combines
        /// the brand flags of the installed ones. Init errors are ignored. A duplicate ShortName
        /// makes Dictionary.Add throw; that is reported and the plugin is still counted. Brands
        /// named with the prod option replace the installed set only if at least one name matched.
        /// Example: A (brand 1) is installed, B (brand 2) is not, and the option is "B". The
        /// installed set is 1, the command-line set is 2, and InstalledBrands becomes 2.
        /// </summary>
        private void PreloadProductPlugins()
        {
            var cmdlineList = GetCmdLineList();

            ProductBrand installedBrands = 0;
            ProductBrand cmdlineInstalledBrands = 0;

            foreach (var plugin in _IProductPlugins)
            {
                if (plugin.Brand != 0)
                {
                    try { plugin.Init(new Diag.Framework.ObjectName()); }
                    catch { }
                    try {
                        SP_G.PelnoFenucts.Current.Plugins.Add(plugin.ShortName, plugin);
                    }
                    catch (Exception e) { e.ReportTo(ReportException.To.Alvovio, "PelnoFenucts.Current already has product: " + plugin.ShortName); }
                    var installed = plugin.IsInstalled;
                    _InstalledProductPlugins.Add(plugin, installed);
                    if (installed) { installedBrands |= plugin.Brand; }

                    foreach (var cmdline in cmdlineList)
                    {
                        if (cmdline.Equals(plugin.ShortName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            cmdlineInstalledBrands |= plugin.Brand;
                            break;
                        }
                    }
                }
            }

            if (cmdlineInstalledBrands != 0) { installedBrands = cmdlineInstalledBrands; }

            InstalledBrands = installedBrands;
        }

        /// <summary>
        /// Creates an instance for every type declared with Interface exactly "IProductPlugin", an
        /// ordinal comparison, in any configured DLL. Assigning type.IPlugin marks the element as
        /// created, so LoadPluginTypes skips creating it again. A type that fails to create is
        /// reported and stays uncreated, and LoadPluginTypes will then try to create it as a plain
        /// IPlugin.
        /// </summary>
        private IEnumerable<IProductPlugin> GetIProductPlugins()
        {
            var list = new List<IProductPlugin>();
            foreach (var plugin in _Plugins.FindAll(p => p.PluginTypeList().Exists(p1 => p1.Interface == "IProductPlugin")))
            {
                var filesystemname = GetFileSystemName(plugin.Dll);
                foreach (var type in plugin.PluginTypeList().FindAll(p => p.Interface == "IProductPlugin"))
                {
                    if (!type.IsCreated)
                    {
                        try
                        {
                            type.IPlugin = Factory.ObjectFactory.CreateFromFile<IProductPlugin>(filesystemname, type.Type);
                            list.Add((IProductPlugin)type.IPlugin);
                        }
                        catch (Exception e)
                        {
                            e.ReportToAlvovio(string.Format("{0} file: {1}", new SP_FX.ObjectName(), plugin.Dll));
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Sums the declared types across all DLLs, skipping null entries. The result sizes the
        /// progress bar in Load.
        /// </summary>
        private int PluginTypeCount()
        {
            var ret = 0;
            foreach (var plugin in _Plugins)
            {
                if (plugin != null) { ret += plugin.PluginTypes.Count; }
            }

            return ret;
        }

        /// <summary>
        /// Reads the prod option from CmdLine and splits its value on commas without trimming.
        /// "A,B" gives A and B, but "A, B" gives " B", which will not match a ShortName. When the
        /// option is absent or empty, the list is empty.
        /// </summary>
        private List<string> GetCmdLineList()
        {
            var cmdline = SP_G.SymHelpProperties.Current.CmdLine;
            var cmdlineList = new List<string>();
            if (!cmdline.IsCmdLineOption(CmdLineOption.prod))
            {
                return cmdlineList;
            }

            var opt = cmdline.GetCmdOption<string>(CmdLineOption.prod);
            if (!string.IsNullOrEmpty(opt))
            {
                cmdlineList.AddRange(opt.Split(new[] { ',' }));
            }
            return cmdlineList;
        }

        /// <summary>
        /// Runs Init and then Load, or Reload when the ReloadPlugINs option is set, on each type of
        /// one DLL. The method name is chosen once per DLL. Progress advances before any checks, so
        /// skipped or failing types still count toward the total.
        /// </summary>
        private void LoadPluginTypes(ConfigFile.Plugin plugin, Diag.Framework.Db db)
        {
            var source = new SP_FX.ObjectName(this);
            var filesystemname = GetFileSystemName(plugin.Dll);
            var methodName = SP_G.SymHelpProperties.Current.InstanceCmdLine.IsCmdLineOption(CmdLineOption.ReloadPlugINs) ? "Reload" : "Load";
            foreach (var pluginType in plugin.PluginTypeList())
            {
                _Progress.Increment();
                var actionStr = string.Format("from {0}, type {1} running method {2}(ObjectName source).", plugin.Dll, pluginType.Type, methodName);

                try
                {
                    // A return here, or on the missing-file case below, ends this DLL's remaining
                    // types. Load then continues with the next DLL.
                    if (SP_G.SymHelpProperties.Current.IsBrokenDotNet || SP_D.SdFactory.Return<SP_G.IUiProperties>().IsClosing)
                    {
                        // if UI is closing we are running relaunch or restart, if running
                        // we will do this outside of background worker then.
                        // don't expect to ever shutdown in the middle of running a plugin
                        return;
                    }

                    // Types already created during preload keep their existing instance instead of
                    // being created a second time.
                    if (!pluginType.IsCreated) { pluginType.IPlugin = Factory.ObjectFactory.CreateFromFile<IPlugin>(filesystemname, pluginType.Type); }

                    var actionTaken = "Not loading as not installed";
                    if (RunInit(pluginType))
                    {
                        actionTaken = "Loading as installed";
                        pluginType.IPlugin.Init(source);
                        if (methodName == "Load") { pluginType.IPlugin.Load(source); }
                        else { pluginType.IPlugin.Reload(source); }
                    }

                    // Logs whether the type was loaded, together with the DLL, type and method
                    // name.
                    SP_FX.DbLog.Entry(db, SP_FX.DbLog.EntryType.Info, source, actionTaken + " " + actionStr);
                }
                catch (SP_FX.DbException e)
                {
                    // A database exception for a file that is not present ends this DLL without
                    // logging. Every other exception is logged and reported, and the loop goes on
                    // to the next type.
                    if (e.IsFileNotPresent())
                    {
                        return; // ignore it
                    }
                    else
                    {
                        LogException(e, db, source, actionStr);
                    }
                }
                catch (Exception e)
                {
                    LogException(e, db, source, actionStr);
                }
            }
        }

        /// <summary>
        /// Writes the failure to the database log with the action text, then reports it with the
        /// same text as context.
        /// </summary>
        private void LogException(Exception ex, SP_FX.Db db, SP_FX.ObjectName source, string actionStr)
        {
            SP_FX.DbLog.Entry(db, SP_FX.DbLog.EntryType.Error, source, actionStr + " " + ex);
            ExtensionMethods.ReportToAlvovio(ex, actionStr);
        }

        /// <summary>
        /// Decides whether a type gets Init and Load/Reload. It returns true for every type.
        /// </summary>
        private bool RunInit(ConfigFile.PluginType pluginType)
        {
            return true;
        }

        /// <summary>
        /// Resolves a configured DLL name to a full path in the execution directory. Example:
        /// "sub\X.dll" gives "X.dll", which is looked up in _Files. If no such file exists, or the
        /// name has no file part, the configured string is returned unchanged.
        /// </summary>
        private string GetFileSystemName(string plugin)
        {
            var file = Path.GetFileName(plugin);
            if (string.IsNullOrEmpty(file))
            {
                return plugin;
            }

            return _Files.ContainsKey(file) ? _Files[file] : plugin;
        }
    }

    /// <summary>
    /// Startup sequence for the tool. There are two background paths: a fresh data collection into
    /// a new database, and reopening the database after a relaunch. BeginOpenSdb opens an existing
    /// database without collecting data.
    /// </summary>
    public class StartupSymHelp : StartupManager
    {
        /// <summary>
        /// The UpdateFileUrl setting replaces the address.
        /// </summary>
        private static string UPDATE_FILE_URL
        {
            get { return Alvovio.Help.Settings.ApplicationSettings.Get("UpdateFileUrl", "https://support.example/content/dam/Enterprise%20Support/SymHelp/sdupdate.dat?"); }
        }

        /// <summary>
        /// Set by RegisterProductPlugins. That method must run before DoPluginDataCollection or
        /// DoReOpenSdb, which both call Load on it.
        /// </summary>
        private AppPlugins _AppPlugins;

        /// <summary>
        /// Both are one-time events. BeginReOpenSdb and BeginOpenSdb fire the initial-collection
        /// event as well, so its listeners run on every startup path.
        /// </summary>
        private SP_FX.OneTimeEvent _InitialDataCollectionCompleted = new SP_FX.OneTimeEvent();
        private SP_FX.OneTimeEvent _ReOpenSdbCompleted = new SP_FX.OneTimeEvent();

        public StartupSymHelp(CmdLine cmdline) : base(cmdline) { }

        #region StartupManager overrides
        protected override string TelemetryProductName
        {
            get { return "supporttool"; }
        }

        protected override string UiDbFileName
        {
            get { return "SdLang.SdDb"; }
        }

        protected override EditionType Edition
        {
            get 
            {
                return Settings.ApplicationSettings.IsConsumerMode() ? EditionType.Consumer : EditionType.Business; 
            }
        }
        
        /// <summary>
        /// Preloads the product plugins and passes the combined installed-brand flags to the UI as
        /// its product display mode.
        /// </summary>
        protected override void RegisterProductPlugins()
        {
            _AppPlugins = new AppPlugins(new SP_FX.Progress()).Preload();
            SP_D.SdFactory.Return<SP_G.IUiProperties>().UiProductDisplayMode = _AppPlugins.InstalledBrands;
        }
        #endregion

        /// <summary>
        /// Runs the collection on a background worker. The completion callback fires
        /// InitialDataCollectionCompleted.
        /// </summary>
        public void BeginInitialDataCollection()
        {
            _bw = SP_FX.SdBackgroundWorker.Do(DoInitialDataCollection, () => InitialDataCollectionCompleted.Fire(this, EventArgs.Empty), ReportProgress);
        }
        /// <summary>
        /// The update check starts before the database is created, so it can run while data is
        /// collected. If the database cannot be created, nothing is collected and no update is
        /// applied. When called directly without a worker, the method fires the completion event
        /// itself; with a worker, the callback in BeginInitialDataCollection does so.
        /// </summary>
        public void DoInitialDataCollection(BackgroundWorker bw = null)
        {
            var patcher = BeginDbUpdateCheck();
            if (CreateNewSdb())
            {
                DoOsSpecificDataCollection();
                DoPluginDataCollection(bw);
                ApplyDbUpdate(patcher, 15000);
            }

            if (bw == null) InitialDataCollectionCompleted.Fire(this, EventArgs.Empty);
        }

        private SP_DC.InitialDataPatcher BeginDbUpdateCheck()
        {
            var patcher = Alvovio.Diag.SdFactory.Create<SP_DC.InitialDataPatcher>();
            var disableUpdate = _cmdline.IsCmdLineOption(CmdLineOption.noup);
            patcher.BeginUpdateCheck(UPDATE_FILE_URL, disableUpdate);
            return patcher;
        }

        /// <summary>
        /// Waits up to 15 seconds for the update check. If it finishes, the update is applied
        /// through a fresh database connection. An exception while applying is swallowed, and
        /// startup continues.
        /// </summary>
        private void ApplyDbUpdate(SP_DC.InitialDataPatcher patcher, int timeout_ms)
        {
            if (patcher.WaitForUpdateCheckToFinish(15000))
            {
                try
                {
                    using (var db = SP_G.UserSdb.Current.OpenDb())
                    {
                        patcher.ApplyUpdate(db);
                    }
                }
                catch
                {
                    patcher = null;
                }
            }
        }

        /// <summary>
        /// Creates a new data database and stores it on the shared UserSdb. Types are registered
        /// only when creation succeeded. The returned flag tells DoInitialDataCollection whether to
        /// collect data.
        /// </summary>
        private bool CreateNewSdb()
        {
            SP_G.UserSdb.Current.Sdb = SP_H.SdbFile.Create();
            if (SP_G.UserSdb.Current.Sdb == null) { return false; }

            RegisterTypes.BackgroundRegister(true);
            return true;
        }

        /// <summary>
        /// The OS-specific startup hook runs only if the factory can supply one. The views creator
        /// is loaded by type name from this assembly's own file.
        /// </summary>
        private void DoOsSpecificDataCollection()
        {
            Alvovio.Help.Startup.IStartupForOs istartup;
            if (Alvovio.Diag.SdFactory.TryCreate<Alvovio.Help.Startup.IStartupForOs>(out istartup)) 
                istartup.BackgroundInit();
            Factory.ObjectFactory.CreateFromFile<Alvovio.Help.Startup.ICreateSdbViews>(typeof(StartupSymHelp).Assembly.Location, @"Alvovio.Diag.SdbViews").Create();
        }

        private void DoPluginDataCollection(BackgroundWorker bw)
        {
            _AppPlugins.Load(bw);
        }

        public Alvovio.Diag.Framework.OneTimeEvent InitialDataCollectionCompleted
        {
            get { return _InitialDataCollectionCompleted; }
        }
        /// <summary>
        /// On completion, fires the initial-collection event first and then the reopen event.
        /// </summary>
        public void BeginReOpenSdb()
        {
            _bw = Alvovio.Diag.Framework.SdBackgroundWorker.Do(DoReOpenSdb, () => { InitialDataCollectionCompleted.Fire(this, EventArgs.Empty); ReOpenSdbCompleted.Fire(this, EventArgs.Empty); }, ReportProgress);
        }

        /// <summary>
        /// Reopens the database from the relaunch state, registers types, runs the OS hook and
        /// reloads plugins. Unlike the fresh path, it does no update check or view creation. With a
        /// worker, progress is reported at 50 after the open, and cancellation is checked between
        /// steps.
        /// </summary>
        public void DoReOpenSdb(BackgroundWorker bw = null)
        {
            SP_G.UserSdb.Current.Sdb = new SP_H.SdbFile(true).OpenFromRelaunch();

            if (bw != null) { bw.CheckForCancel(); bw.ReportProgress(50, false); }

            RegisterTypes.BackgroundRegister(true);

            if (bw != null) bw.CheckForCancel();

            Alvovio.Help.Startup.IStartupForOs istartup;
            if (Alvovio.Diag.SdFactory.TryCreate<Alvovio.Help.Startup.IStartupForOs>(out istartup))
                istartup.BackgroundInit();
            _AppPlugins.Load(bw);
        }

        public Alvovio.Diag.Framework.OneTimeEvent ReOpenSdbCompleted
        {
            get { return _ReOpenSdbCompleted; }
        }

        /// <summary>
        /// Signals that initial collection is complete before anything is opened. It then puts a
        /// new SdbFile(true) on UserSdb before the base class opens it.
        /// </summary>
        public override void BeginOpenSdb()
        {
            InitialDataCollectionCompleted.Fire(this, EventArgs.Empty);
            SP_G.UserSdb.Current.Sdb = new SP_H.SdbFile(true);
            base.BeginOpenSdb();
        }
    }
}

namespace Alvovio.Help.ConfigFile
{
    /// <summary>
    /// Reads the platform section from plugins.config in a given directory.
    /// </summary>
    public class Config
    {
        private readonly string _ConfigPath;
        private readonly SP_G.PlatformId _PlatformId;

        public Config(string configPath, SP_G.PlatformId platformId)
        {
            _ConfigPath = configPath;
            _PlatformId = platformId;
        }

        /// <summary>
        /// Collects the plugins of every platform whose PlatformIds list contains the current
        /// platform id's name. For example, ids "Win32,Win64" match a current id of Win64. If the
        /// section is missing, the list is empty. A DLL listed under two matching platforms appears
        /// twice.
        /// </summary>
        public List<Plugin> Read()
        {
            var plugins = new List<Plugin>();
            var section = GetPlatformSection();
            if (section == null)
            {
                return plugins;
            }

            foreach (Platform platform in section.Platforms)
            {
                if (platform != null && platform.PlatformIds.Contains(_PlatformId.ToString()))
                {
                    foreach (Plugin plugin in platform.Plugins)
                    {
                        plugins.Add(plugin);
                    }
                }
            }

            return plugins;
        }

        /// <summary>
        /// Opens the mapped configuration file. The section is cast with "as", so a section of
        /// another type yields null, just like a missing one.
        /// </summary>
        private PlatformSection GetPlatformSection()
        {
            var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(_ConfigPath, "plugins.config") };
            var configuration = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            return configuration.GetSection("PlatformSection") as PlatformSection;
        }
    }

    /// <summary>
    /// Parses configuration text into enum T, ignoring case, so "multi" becomes Multi. A null value
    /// falls back to the enum's first declared name. An unknown name makes Enum.Parse throw.
    /// </summary>
    public class CaseInsensitiveEnumConfigConverter<T> : ConfigurationConverterBase
    {
        public override object ConvertFrom(
                        System.ComponentModel.ITypeDescriptorContext ctx,
                        System.Globalization.CultureInfo ci, object data)
        {
            data = data ?? Enum.GetNames(typeof(T))[0];
            return Enum.Parse(typeof(T), (string)data, ignoreCase: true);
        }
    }

    /// <summary>
    /// Collection of Platform elements keyed by Name. As a BasicMap, the entries appear directly as
    /// &lt;Platform&gt; elements, without add/remove tags.
    /// </summary>
    [ConfigurationCollection(typeof(Platform), CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public class Platforms : ConfigurationElementCollection
    {
        /// <summary>
        /// Empty shared property set, so the collection declares no attributes of its own.
        /// </summary>
        static readonly ConfigurationPropertyCollection _Properties = new ConfigurationPropertyCollection();
        protected override ConfigurationPropertyCollection Properties
        {
            get { return _Properties; }
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "Platform"; }
        }

        public Platform this[int index]
        {
            get { return (Platform)BaseGet(index); }
            // Removes any element at the index before inserting the new one, so assigning replaces
            // the entry instead of shifting it down.
            set
            {
                if (BaseGet(index) != null) { BaseRemoveAt(index); }

                BaseAdd(index, value);
            }
        }

        new public Platform this[string name]
        {
            get { return (Platform)BaseGet(name); }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new Platform();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((Platform)element).Name;
        }
    }

    /// <summary>
    /// One platform entry: a unique name, the platform ids it applies to, and its plugin DLLs.
    /// </summary>
    public class Platform : ConfigurationElement
    {
        [ConfigurationProperty("Name", IsRequired = true)]
        public string Name
        {
            get { return (string)this["Name"]; }
            set { this["Name"] = value; }
        }

        /// <summary>
        /// Written as comma-separated ids in a single attribute and converted into a collection.
        /// </summary>
        [ConfigurationProperty("PlatformIds", IsRequired = true)]
        [TypeConverter(typeof(CommaDelimitedStringCollectionConverter))]
        public CommaDelimitedStringCollection PlatformIds
        {
            get { return (CommaDelimitedStringCollection)this["PlatformIds"]; }
            set { this["PlatformIds"] = value; }
        }

        [ConfigurationProperty("Plugins", IsRequired = true)]
        public Plugins Plugins
        {
            get { return (Plugins)this["Plugins"]; }
            set { this["Plugins"] = value; }
        }

    }

    public class PlatformSection : ConfigurationSection
    {
        [ConfigurationProperty("Platforms", IsRequired = true)]
        public Platforms Platforms
        {
            get { return (Platforms)this["Platforms"]; }
            set { this["Platforms"] = value; }
        }

    }


    /// <summary>
    /// Collection of plugin DLLs keyed by Dll, so a DLL name can occur only once per platform.
    /// </summary>
    [ConfigurationCollection(typeof(Plugin), CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public class Plugins : ConfigurationElementCollection
    {
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "Plugin"; }
        }

        public Plugin this[int index]
        {
            get { return (Plugin)BaseGet(index); }
            // Like the Platforms indexer, this replaces the element at the index rather than
            // inserting before it.
            set
            {
                if (BaseGet(index) != null) BaseRemoveAt(index);

                BaseAdd(index, value);
            }
        }

        new public Plugin this[string name]
        {
            get { return (Plugin)BaseGet(name); }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new Plugin();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((Plugin)element).Dll;
        }
    }

    /// <summary>
    /// One plugin DLL entry and the interface/type pairs it provides.
    /// </summary>
    public class Plugin : ConfigurationElement
    {
        [ConfigurationProperty("Dll", IsRequired = true)]
        public string Dll
        {
            get { return (string)this["Dll"]; }
            set { this["Dll"] = value; }
        }

        [ConfigurationProperty("PluginTypes", IsRequired = false)]
        public PluginTypes PluginTypes
        {
            get { return (PluginTypes)this["PluginTypes"]; }
            set { this["PluginTypes"] = value; }
        }

        /// <summary>
        /// Returns a new list on each call, but the elements in it are the configuration's own
        /// PluginType objects. Instances stored on them are therefore kept across calls.
        /// </summary>
        public List<PluginType> PluginTypeList()
        {
            var list = new List<PluginType>();
            if (PluginTypes != null)
            {
                foreach (object pluginType in PluginTypes)
                {
                    list.Add((PluginType)pluginType);
                }
            }
            return list;
        }

        public enum ThreadingType
        {
            Single,
            Multi
        }
    }

    /// <summary>
    /// Collection of plugin types keyed by Interface followed by Type. For example, "IPlugin" and
    /// "Ns.X" give the key "IPluginNs.X".
    /// </summary>
    [ConfigurationCollection(typeof(PluginType), CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public class PluginTypes : ConfigurationElementCollection
    {
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "PluginType"; }
        }

        public PluginType this[int index]
        {
            get { return (PluginType)BaseGet(index); }
            set
            {
                if (BaseGet(index) != null) BaseRemoveAt(index);

                BaseAdd(index, value);
            }
        }

        new public PluginType this[string name]
        {
            get { return (PluginType)BaseGet(name); }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new PluginType();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((PluginType)element).Key;
        }
    }

    /// <summary>
    /// One interface/type pair from the configuration. It also holds the runtime plugin instance
    /// created for it.
    /// </summary>
    public class PluginType : ConfigurationElement
    {
        public string Key { get { return Interface + Type; } }

        [ConfigurationProperty("Interface", IsRequired = true)]
        public string Interface
        {
            get { return (string)this["Interface"]; }
            set { this["Interface"] = value; }
        }

        [ConfigurationProperty("Type", IsRequired = true)]
        public string Type
        {
            get { return (string)this["Type"]; }
            set { this["Type"] = value; }
        }

        IPlugin _IPlugin;
        public bool IsCreated { get; private set; }
        /// <summary>
        /// Setting the instance, even to null, marks the element as created. Nothing resets the
        /// flag, so each type is created at most once per configuration read.
        /// </summary>
        public IPlugin IPlugin
        {
            get { return _IPlugin; }
            set
            {
                _IPlugin = value;
                IsCreated = true;
            }
        }
    }
}
