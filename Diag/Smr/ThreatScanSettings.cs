/*
 * Holds one process-wide set of threat scan options and progress flags, reached through Current.
 * Read replaces that instance with the one stored in the database, and Write stores the current
 * one back. ConfigureFromCmdLine changes selections only on a fresh run, so stored or finished
 * settings win over the command line. ToSmrConfiguration turns the options into an
 * SmrConfiguration for the scanner. OnScanCompleted moves selected areas to completed once a scan
 * ends. The static constructor hooks HasThreatScanRun into App so other code can ask whether the
 * scan finished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Globals;
using Path = System.IO.Path;
using Process = Alvovio.Diag.Framework.WinApi.Process;

namespace Alvovio.Diag.Smr
{
	public class ThreatScanSettings
	{
		/// <summary>
		/// Set only by Read on the instance it loads, and it stops ConfigureFromCmdLine from
		/// overriding stored choices.
		/// </summary>
		bool IsReadFromDb;
		/// <summary>
		/// Read may swap this for a loaded instance, so code should reach it through Current
		/// instead of holding a reference across a Read.
		/// </summary>
		static ThreatScanSettings _Instance = new ThreatScanSettings();

		public bool DisableRepDbCheck { get; set; }

		static ThreatScanSettings()
		{
			// Runs once, before the class is first used, so App can query scan progress without
			// referring to this type.
			App.HasThreatScanRun = HasThreatScanRun;
		}

		static bool HasThreatScanRun(out bool bScannedSystemFiles)
		{
			// The out value is true only after OnScanCompleted has moved a Selected system-file
			// scan to Completed.
			bScannedSystemFiles = (Current.ScanSystemFiles == State.Completed);
			return Current.ScanLPCompleted;
		}
 
		/// <summary>
		/// Defaults treat the reputation database and scanner as available until a scan says
		/// otherwise. They select system files and product data, and leave program files and
		/// rootkit scanning off.
		/// </summary>
		public ThreatScanSettings()
		{
			UserTokens = new List<SmrUserToken>();
			CustomFiles = new List<CustomItem>();
			Proxy = new SmrProxySettings();

			WasRepDbAvailable = true;
			WasRepDbAvailableDuringScan = true;
			WasSmrAvailable = true;
			ScanSystemFiles = State.Selected;
			CollectProductData = State.Selected;
			DisableRepDbCheck = false;
			ScanUserProfiles = true;
		}

		/// <summary>
		/// The copy is shallow: CustomFiles, UserTokens and Proxy are shared with the source, so
		/// adding an item to the copy's list changes the original too. IsReadFromDb and
		/// DisableRepDbCheck are not copied and start false.
		/// </summary>
		private ThreatScanSettings(ThreatScanSettings that)
		{
			CollectProductData = that.CollectProductData;
			CustomFiles = that.CustomFiles;
			Proxy = that.Proxy;
			ScanCustomFiles = that.ScanCustomFiles;
			ScanForRootkits = that.ScanForRootkits;
			ScanLPCompleted = that.ScanLPCompleted;
			ScanProgramFiles = that.ScanProgramFiles;
			ScanSystemFiles = that.ScanSystemFiles;
			ScanUserProfiles = that.ScanUserProfiles;
			UseRootkitResults = that.UseRootkitResults;
			UserTokens = that.UserTokens;
			WasRepDbAvailable = that.WasRepDbAvailable;
			WasRepDbAvailableDuringScan = that.WasRepDbAvailableDuringScan;
			WasSmrAvailable = that.WasSmrAvailable;
			BootLogUID = that.BootLogUID;
		}

		// Use this when trying to avoid a reboot.
		internal ThreatScanSettings CloneNoReboot()
		{
			// With ScanForRootkits false, WillReboot is always false for the copy.
			return new ThreatScanSettings(this) { ScanForRootkits = false };
		}

		public static ThreatScanSettings Current
		{
			get
			{
				return _Instance;
			}
		}

		public static void Read(Db db)
		{
			// Any exception from the lookup or assignment is swallowed, and the existing instance
			// stays in use with IsReadFromDb unchanged.
			try
			{
				// When an original settings file is in use, the current Proxy settings are kept instead of the stored ones.

				DbThreatScanSettings dbSettings = DbThreatScanSettings.Lookup(db, SymHelpProperties.Current.ExecutionDir);

				if (!string.IsNullOrEmpty(App.Current.Sdb.FileNameOriginal))
				{
					if (null != _Instance)
					{
						dbSettings.Settings.Proxy = _Instance.Proxy;
					}
					else
					{
						dbSettings.Settings.Proxy = new SmrProxySettings();
					}
				}

				// References taken earlier from Current keep the old object and do not see the
				// loaded values.
				_Instance = dbSettings.Settings;
				_Instance.IsReadFromDb = true;
			}
			catch
			{
			}
		}

		public static void Write(Db db)
		{
			// Stores whatever instance Current holds at the moment of the call.
			new DbThreatScanSettings() { Settings = ThreatScanSettings.Current }.Write(db);
		}

		public bool ScanLPCompleted { get; set; }

		public bool WasRepDbAvailable { get; set; }
		public bool WasRepDbAvailableDuringScan { get; set; }
		public bool WasSmrAvailable { get; set; }

		public bool ScanForRootkits { get; set; }
		public bool UseRootkitResults { get; set; }
		public bool ScanUserProfiles { get; set; }

		public List<SmrUserToken> UserTokens { get; set; }

		public State ScanSystemFiles { get; set; }
		public State CollectProductData { get; set; }
		public State ScanProgramFiles { get; set; }
		public bool ScanCustomFiles { get; set; }

		public List<CustomItem> CustomFiles { get; set; }
		public SmrProxySettings Proxy { get; set; }

		// We may want to do something differently depending on whether or not scan will reboot.
		public bool WillReboot { get { return !ScanLPCompleted && ScanForRootkits && !UseRootkitResults; } }
		public long BootLogUID { get; set; }

		/// <summary>
		/// Explicit user tokens take priority over ScanUserProfiles. With any token present, the
		/// process token is added first as a scan user, then one user per token, and ScanAllUsers
		/// is left unset. Preboot rootkit results take priority over asking for detection on the
		/// next boot.
		/// </summary>
		public SmrConfiguration ToSmrConfiguration(string machine_id)
		{
			SmrConfiguration cfg = new SmrConfiguration(machine_id);

			cfg.ExcludeClass3Signed = false;

			if (UserTokens.Count > 0)
			{
				using (Process.ProcessToken hPT = Process.OpenTokenForImpersonation())
				{
					SmrUser system = new SmrUser();
					system.SetUser(hPT.Handle);

					cfg.ScanAsUsers.Add(system);
				}

				foreach (SmrUserToken u in UserTokens)
				{
					try
					{
						SmrUser su = new SmrUser();
						su.SetUser(u.Token);

						cfg.ScanAsUsers.Add(su);
					}
					catch (Exception e)
					{
						// One failing token aborts the whole conversion, and the wrapping
						// exception names that user.
						throw new Exception("Error adding user " + u.Username, e);
					}
				}
			}
			else if (ScanUserProfiles)
			{
				cfg.ScanAllUsers = true;
			}

			if (UseRootkitResults)
			{
				cfg.RootkitDetectionMode = RootkitDetectionMode.Preboot;
			}
			else if (ScanForRootkits)
			{
				cfg.RootkitDetectionMode = RootkitDetectionMode.ResultsForNextBoot;
			}


			if (Proxy.UseAuthentication)
			{
				cfg.ProxyAuthorizationPassword = Proxy.Password;
				cfg.ProxyAuthorizationUsername = Proxy.UserName;
			}

			if (Proxy.Type == SmrProxySettings.ProxyType.Explicit)
			{
				// Example: Address myproxy with Port 8080 gives myproxy:8080, and a zero port
				// leaves just the address.
				global::System.Text.StringBuilder server_str = new global::System.Text.StringBuilder(Proxy.Address);
				if (Proxy.Port != 0)
				{
					server_str.Append(":" + Proxy.Port.ToString());
				}
				cfg.ProxyServer = server_str.ToString();
			}
			else
			{
				// For any non-explicit type, an autoconfig URL and auto-detection may both be set.
				if (Proxy.UseAutoconfigUrl)
				{
					cfg.ProxyAutoConfigureURL = Proxy.AutoconfigUrl;
				}

				if(Proxy.Type == SmrProxySettings.ProxyType.AutoDetect)
				{
					cfg.ProxyAutoDetect = true;
				}
			}

			return cfg;
		}

		/// <summary>
		/// Flags only ever move forward here: Selected becomes Completed, while NotSelected and
		/// NoChanges stay as they are.
		/// </summary>
		internal void OnScanCompleted()
		{
			ScanLPCompleted = true;
			// The availability flags only ever go from true to false. Example: true &= false gives
			// false, and a later call with IsRepDbAvailable true cannot restore it.
			WasRepDbAvailable &= SmrScanBase.IsRepDbAvailable;
			WasRepDbAvailableDuringScan &= WasRepDbAvailable;

			if (ScanSystemFiles == State.Selected)
			{
				ScanSystemFiles = State.Completed;
			}

			if (CollectProductData == State.Selected)
			{
				CollectProductData = State.Completed;
			}

			if (ScanProgramFiles == State.Selected)
			{
				ScanProgramFiles = State.Completed;
			}

			if (CustomFiles != null)
			{
				foreach (CustomItem i in CustomFiles)
				{
					i.Scanned = true;
				}
			}
		}

		public void ConfigureFromCmdLine()
		{
			// Skipped once a scan has completed or the settings came from the database.
			if (!ScanLPCompleted && !IsReadFromDb)
			{
				bool softwareOptionsNoChoice = App.Current.CmdLine.IsCmdLineOption(CmdLineOption.DiagSoftwareOptionsNoChoice);
				bool allFilesWithoutBoot = App.Current.CmdLine.IsCmdLineOption(CmdLineOption.DiagAllFilesWithoutBoot);
				bool SDWebScanAnon = App.Current.CmdLine.IsCmdLineOption(CmdLineOption.DiagSDWebScanAnon);
				bool softwareOptions = App.Current.CmdLine.IsCmdLineOption(CmdLineOption.DiagSoftwareOptions);

				if (softwareOptions || softwareOptionsNoChoice || SDWebScanAnon)
				{
					// When DiagSDWebScanAnon is the only one of the three switches given, it acts
					// as if DiagAllFilesWithoutBoot were set.
					if (SDWebScanAnon && !softwareOptionsNoChoice && !softwareOptions)
					{
						allFilesWithoutBoot = true;
					}

					// Example: DiagSoftwareOptions with DiagAllFilesWithoutBoot deselects both
					// areas, and DiagSoftwareOptions alone selects them.
					State state = allFilesWithoutBoot ? State.NotSelected : State.Selected;
					CollectProductData = state;
					ScanSystemFiles = state;
				}
			}
		}

		/// <summary>
		/// Unlike the constructor defaults, this turns everything off. It empties the existing
		/// lists in place, so clones that share them see them empty too. IsReadFromDb and Proxy are
		/// left untouched.
		/// </summary>
		public void Clear()
		{
			CollectProductData = State.NotSelected;
			CustomFiles.Clear();
			DisableRepDbCheck = false;
			ScanCustomFiles = false;
			ScanForRootkits = false;
			ScanLPCompleted = false;
			ScanProgramFiles = State.NotSelected;
			ScanSystemFiles = State.NotSelected;
			ScanUserProfiles = false;
			UseRootkitResults = false;
			UserTokens.Clear();
			WasRepDbAvailable = false;
			WasRepDbAvailableDuringScan = false;
			WasSmrAvailable = false;
			BootLogUID = 0;
		}

		[Serializable]
		public class CustomItem
		{
			public enum ItemType
			{
				File,
				Directory,
			}

			public string NativePath { get; set; }

			public bool IncludeSubfolders { get; set; }

			public bool Scanned { get; set; }

			/// <summary>
			/// Example: a directory C:\Data with subfolders becomes C:\Data\*, then C:\Data\**\*. A
			/// file C:\Data\a.txt with subfolders gives C:\Data\**\a.txt, and without subfolders
			/// the path is returned unchanged.
			/// </summary>
			public string WildcardedPath
			{
				get
				{
					string path = NativePath;

					if (Type == ItemType.Directory)
					{
						path = Path.Combine(path, "*");
					}

					if (IncludeSubfolders)
					{
						string dir = Path.GetDirectoryName(path);
						string file = Path.GetFileName(path);

						return Path.Combine(Path.Combine(dir, "**"), file);
					}
					else
					{
						return path;
					}
				}
			}

			public string DisplayPath
			{
				get
				{
					return NativePath;
				}
			}

			public ItemType Type { get; set; }

			public string IconPath { get; set; }

			public CustomItem()
			{
			}
		}

		/// <summary>
		/// The numeric values matter, because the default for a field is NotSelected (0).
		/// </summary>
		public enum State
		{
			NotSelected = 0,
			Selected = 1,
			Completed = 2,
			NoChanges = 3,
		}
	}
}
