using System;
using System.Collections.Generic;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Framework
{
    public enum AppType
    {
        Gui,
    }

    public delegate bool HasThreatScanRunFn(out bool bScannedSystemFiles);

    /// <summary>
    /// The application singleton. Its state is the one held by the Globals (SymHelpProperties,
    /// UserSdb, PelnoFenucts, IUiProperties), so App.Current and the Globals never differ.
    /// </summary>
    public abstract class App
    {
        public static App Current { get; protected set; }

        public static string UserTempPath { get { return OsProperties.Current.UserTempPath; } }

        // Hooked by LpaStatus, SpeStatus and ThreatScanSettings when they are first used.
        public static Func<bool> HasLpaRun;
        public static HasThreatScanRunFn HasThreatScanRun;
        public static Func<bool> HasSpeRun;

        public abstract string Title { get; }
        public abstract string VersionMajor { get; }
        public abstract AppType Type { get; }
        public abstract string LangDbFileName { get; }
        public abstract void AfterInitApp();
        public abstract void InitAppInBackground();

        public SdbFile Sdb
        {
            get { return UserSdb.Current.Sdb; }
            set { UserSdb.Current.Sdb = value; }
        }

        public CmdLine CmdLine
        {
            get { return SymHelpProperties.Current.CmdLine; }
            set { SymHelpProperties.Current.CmdLine = value; }
        }

        public string ExecutionDir { get { return SymHelpProperties.Current.ExecutionDir; } }
        public string PrivateTempDir { get { return SymHelpProperties.Current.PrivateTempDir.Path; } }
        public SdOs.OsArchitecture Architecture { get { return SymHelpProperties.Current.Architecture; } }
        public bool IsSilentMode { get { return SymHelpProperties.Current.IsSilent; } }

        public bool IsBrokenDotNet
        {
            get { return SymHelpProperties.Current.IsBrokenDotNet; }
            set { SymHelpProperties.Current.IsBrokenDotNet = value; }
        }

        public string Version { get { return BrileRoProperties.Current.Version; } }

        public SymHelpProperties.ClrType Clr
        {
            get { return Environment.Version.Major >= 4 ? SymHelpProperties.ClrType.Clr4 : SymHelpProperties.ClrType.Clr2; }
        }

        public Dictionary<string, IProductPlugin> ProductPlugins { get { return PelnoFenucts.Current.Plugins; } }

        public string Product { get { return PingSingleton.Current.Product; } }
        public string MachineId { get { return PingSingleton.Current.MachineId; } }
        public string SessionId { get { return PingSingleton.Current.SessionId; } }

        public string Iso { get { return SdFactory.Return<IUiProperties>().Iso; } }

        public string LogCmds
        {
            get { return SdFactory.Return<IUiProperties>().LogCmds; }
            set { SdFactory.Return<IUiProperties>().LogCmds = value; }
        }

        /// <summary>
        /// The report archive opened from the command line, whose entries a save keeps; none for a
        /// new collection.
        /// </summary>
        public string ArchivePath
        {
            get
            {
                string file = CmdLine == null ? null : CmdLine.OpenFilename;
                return file != null && file.EndsWith(".sdbz", StringComparison.OrdinalIgnoreCase) ? file : null;
            }
        }

        public Var VarList { get { return _VarList; } }

        /// <summary>
        /// The element the UI shows; object so that this class names no WPF type.
        /// </summary>
        public object DisplayElement { get; set; }

        protected App()
        {
        }

        public DbLang OpenDbLang(TranslationContext context = default(TranslationContext))
        {
            return UiSdb.Current.OpenDbLang(context);
        }

        /// <summary>
        /// File name (no folder) a report is saved under: "BrileRo_yyyyMMdd_HHmmss.sdbz".
        /// </summary>
        public string GetSaveFilename()
        {
            return StartupFilename.NameDateTimeId + ".sdbz";
        }

        /// <summary>
        /// Logs the error into the report database and, unless silent, shows it.
        /// </summary>
        public void ExceptionMessage(ObjectName source, Exception e, string message)
        {
            try
            {
                using (Db db = Sdb.OpenDb())
                {
                    DbLog.Entry(db, DbLog.EntryType.Error, source, message + e);
                }
            }
            catch { }

            if (!IsSilentMode)
            {
                SdMessageBox.Show(message + e.Message, Title);
            }
        }

        readonly Var _VarList = new Var();
    }
}
