/*
 * Application singleton for the GUI diagnostic tool: its static instance is built when the type
 * initialises, and the constructor registers it as App.Current. It reads the shared command line
 * to decide whether the UI is shown, whether files are extracted, and to start silent collection
 * through RunSilent. It keeps a reboot status saved in the report database. It also resolves the
 * report save folder from an existing command-line folder, then a per-user registry value, then
 * the current directory.
 */
using System.Windows.Forms;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using RegKey = Alvovio.Diag.Framework.Win.RegKey;
using Alvovio.Diag.Reporting;
using System.IO;
using System;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag
{
    public sealed class BrileRo : App
	{
        #region Properties
        
        public override string Title
        {
            get { return TitleName; }
        }

        public override string VersionMajor
        {
            get { return MajorVersion; }
        }

        public override AppType Type
        {
            get { return AppType.Gui; }
        }

        public override string LangDbFileName
        {
            get { return "SdLang.SdDb"; }
        }
        
        public StatusReboot Reboot { get; private set; }

		#endregion
		
		#region Singleton Implementation
		public static BrileRo Current
		{
			get { return _Instance; }
		}
		#endregion
		
		#region Constructor
		/// <summary>
		/// Throws InvalidOperationException if App.Current is already set, so the static _Instance
		/// must be the only instance created.
		/// </summary>
		internal BrileRo() : base()
		{
			if(App.Current != null)
				throw new InvalidOperationException("Initializing second App singleton!  The BrileRo class should not be used in shared/viewer code.");			
			App.Current = this;
		}
		#endregion
			
		#region Public Methods
		
        public override void AfterInitApp()
        {
            if (!Globals.OsProperties.Current.IsUserAnAdmin())
            {
				SdMessageBox.Show(
					LtStringEx.Translate("NotifyNotAnAdmin_LT", null, null), 
					LtStringEx.Translate(UiNames.ThisApp, null, null), 
					MessageBoxButtons.OK);
            }
        }
        
        public override void InitAppInBackground()
        {
        }

        public void SetReboot(StatusReboot reboot)
        {
            // An unchanged status causes no database write; Reboot is assigned only after the
            // database opens, so a failed open leaves it unchanged.
            if (Reboot != reboot)
            {
                using (Db db = Sdb.OpenDb())
                {
                    Reboot = reboot;
                    new DbVar(db).Set(_RebootStr, Reboot, new ObjectName(this));
                }
            }
        }
		
		public bool IsExtractFiles()
		{
			// True only when the x option is present and it carries non-empty command data.
			return App.Current.CmdLine.IsCmdLineOption(CmdLineOption.x) && App.Current.CmdLine.CommandData.Length != 0;
		}
		
		public bool IsUiDisplayed()
		{
			// The UI shows unless Quite, QuietQuick or ReportFolder is on the command line.
			if (!(App.Current.CmdLine.IsCmdLineOption(CmdLineOption.Quite) || 
				App.Current.CmdLine.IsCmdLineOption(CmdLineOption.QuietQuick) || 
				App.Current.CmdLine.IsCmdLineOption(CmdLineOption.ReportFolder)))
				return true;

			// Reached only with at least one of those three options; background init runs just
			// when ReportFolder is present without either quiet option.
			if (!(App.Current.CmdLine.IsCmdLineOption(CmdLineOption.Quite) || 
				App.Current.CmdLine.IsCmdLineOption(CmdLineOption.QuietQuick)))
				Current.InitAppInBackground();

			return false;
		}
		
		public void CollectDataSilent()
		{
			// The RunSilent constructor configures and runs the scans, then waits until the script
			// engine reports done; true makes it pump Windows messages while waiting.
			new RunSilent(true);
		}

        public enum StatusReboot
        {
            No,
            InProgress
        }
		#endregion
		
		#region Private Methods

		public static string DefaultSaveFolder
		{
			get
			{
				string folder = null;
				// _DestCmdLineOverrides starts true and the setter clears it, so after a save
				// location is set the evt folder is no longer consulted.
				if (_DestCmdLineOverrides && UseDestCmdLine(out folder))
					return folder;

				try
				{
					using (RegKey k = RegKey.Open(RegHive.CurrentUser, @"Software\Alvovio\BrileRo", SystemView.System64Bit))
					{
						RegValue regValue;
                        
						// The cast to object makes this a reference null check, bypassing any
						// overloaded operator on RegKey.
						if ((object)k != null && 
						    k.TryGetValue(@"SaveLocation", out regValue)) {
						     
							folder = regValue.StringValue;

							// A stored location that is empty or no longer exists falls through to
							// the current directory, as do registry errors.
							if (!string.IsNullOrEmpty(folder) && 
							    Directory.Exists(folder))
							    
								return folder;
						}
					}
				}
				catch { }

				return Directory.GetCurrentDirectory();
			}

			set
			{
				// The override is cleared even if the registry write below fails.
				_DestCmdLineOverrides = false;
				try
				{
                    using (WritableRegKey k0 = WritableRegKey.CreateKey(RegHive.CurrentUser, @"Software\Alvovio", SystemView.System64Bit))
					using (WritableRegKey k = k0.CreateSubkey("BrileRo"))
						k.SetValue(@"SaveLocation", value);
				}
				catch { }
			}
		}

		private static bool UseDestCmdLine(out string dir)
		{
			dir = null;
			// dir stays null and false is returned when evt is absent or its value is not an
			// existing directory.
			if (!App.Current.CmdLine.IsCmdLineOption(CmdLineOption.evt))
				return false;
			
			var cmdData = App.Current.CmdLine.GetCmdOption<string>(CmdLineOption.evt);
			if (!string.IsNullOrEmpty(cmdData) && 
			    Directory.Exists(cmdData)) {
			    
				dir = cmdData;
				return true;
			}
			return false;
		}
		
		public bool IsExtractEvtFiles()
		{
			return App.Current.CmdLine.IsCmdLineOption(CmdLineOption.ZEvt);
		}
		#endregion

        #region Private Variables
        static bool _DestCmdLineOverrides = true;
		private const string UPDATE_FILE_URL = "http://updates.example/techsupp/home_homeoffice/products/sep/sdupdate.dat";
        internal const string TitleName = "Alvovio Diagnostic Tool";
        internal const string MajorVersion = "2.1";
        private static readonly BrileRo _Instance = new BrileRo();
        private const string _RebootStr = "Sd.Reboot";
        #endregion
	}
}
