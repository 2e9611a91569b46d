using System;
using System.ComponentModel;

using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.Globals;

namespace Alvovio.Help
{
	/// <summary>
	/// Which kind of customer the program is set up for.
	/// </summary>
	public enum EditionType
	{
		Business,
		Consumer,
	}

	/// <summary>
	/// Start-up of the program: telemetry identity, the SQLite factory for report databases, the
	/// OS's type registrations and the product plug-ins. The program's start-up class derives from
	/// it and runs the collection.
	/// </summary>
	public abstract class StartupManager
	{
		protected readonly CmdLine _cmdline;
		protected BackgroundWorker _bw;
		RegisterTypes _RegisterTypes;

		protected StartupManager(CmdLine cmdline)
		{
			_cmdline = cmdline;
		}

		protected abstract string TelemetryProductName { get; }
		protected abstract string UiDbFileName { get; }
		protected abstract EditionType Edition { get; }
		protected abstract void RegisterProductPlugins();

		/// <summary>
		/// The type registrations of the OS the program runs on.
		/// </summary>
		protected RegisterTypes RegisterTypes
		{
			get
			{
				return _RegisterTypes ?? (_RegisterTypes = OsProperties.Current.CodePlatform == PlatformId.Windows
					? (RegisterTypes)new Alvovio.Diag.Os.RegisterWindowTypes()
					: new RegisterUnixTypes());
			}
		}

		/// <summary>
		/// How this run was started, from its command line.
		/// </summary>
		public RunMode RunMode
		{
			get
			{
				if (_cmdline.IsAnyCmdLineOption(CmdLineOption.relaunch, CmdLineOption.relaunchsafemode))
					return RunMode.Relaunch;
				if (_cmdline.IsCmdLineOption(CmdLineOption.sepwppdebug))
					return RunMode.SepWppDebugCommand;
				if (_cmdline.IsCmdLineOption(CmdLineOption.sepwppdebugdisable))
					return RunMode.SepWppDebugDisableCommand;
				if (SymHelpProperties.Current.IsSilent)
					return _cmdline.IsCmdLineOption(CmdLineOption.DebugState) ? RunMode.DebugCommand : RunMode.Silent;
				if (_cmdline.OpenFilename != null)
					return RunMode.OpenSdb;
				return RunMode.Normal;
			}
		}

		public void Init()
		{
			PingSingleton.Current.Init(TelemetryProductName, new SdMd5().ComputeHash(Environment.MachineName));
			Db.DbFactory = DbFactory.Init(SymHelpProperties.Current.ExecutionDir, OsProperties.Current.CodePlatform);
			// New report databases are copied from the template on every OS.
			SdFactory.Register<ICopyDatabase, CopyDatabase>(TranslationContext.Local);
			// The one set of product plug-ins that PelnoFenucts.Current (and App.ProductPlugins) gives.
			SdFactory.Register<PelnoFenucts, PelnoFenucts>(TranslationContext.Local);
			RegisterTypes.InitialRegister(true);
			RegisterProductPlugins();
		}

		/// <summary>
		/// Opening a saved report: the remaining registrations run in the background.
		/// </summary>
		public virtual void BeginOpenSdb()
		{
			_bw = SdBackgroundWorker.Do(bw => RegisterTypes.BackgroundRegister(true), (SdAction)null, ReportProgress);
		}

		/// <summary>
		/// Relaunched in safe mode: runs the fix written before the reboot under "AutofixInSafemode"
		/// (its id, its type and the row of its data).
		/// </summary>
		public void RunAutofixInSafemode()
		{
			if (!_cmdline.IsCmdLineOption(CmdLineOption.relaunchsafemode))
				return;
			IAutofixInSafemode autofix;
			using (Db db = UserSdb.Current.OpenDb())
			{
				string[] fix = DbVar.Get(db, "AutofixInSafemode", string.Empty).Split('|');
				if (fix.Length != 3)
					return;
				autofix = (IAutofixInSafemode)Activator.CreateInstance(Type.GetType(fix[1], true));
				autofix.AutofixId = fix[0];
				autofix.SetFixData(SdVarClass.Lookup(db, long.Parse(fix[2]), SymHelpProperties.Current.ExecutionDir));
			}
			autofix.Fix();
		}

		public event ProgressChangedEventHandler ProgressChanged;

		protected void ReportProgress(ProgressChangedEventArgs e)
		{
			if (ProgressChanged != null)
				ProgressChanged(this, e);
		}
	}
}
