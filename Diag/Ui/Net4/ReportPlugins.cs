using System.Configuration;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net4
{
	/// <summary>
	/// Represents a report plugin i.e. report name and whether it is enabled
	/// </summary>
	public class ReportPlugin
	{
		/// <summary>
		/// File name
		/// </summary>
		public string File { get; set; }

		/// <summary>
		/// Is enabled
		/// </summary>
		public bool IsEnabled { get; set; }

		/// <summary>
		/// Location type report or custom
		/// </summary>
		public LocationType Location { get; set; }

		/// <summary>
		/// Location type value
		/// </summary>
		public enum LocationType
		{
			/// <summary>
			/// A client supplied report by the gardetec tool
			/// </summary>
			Report,

			/// <summary>
			/// A report supplied externally
			/// </summary>
			Custom
		};

		/// <summary>
		/// Initializes a new instance of the ReportPlugin class
		/// </summary>
		public ReportPlugin()
		{
		}

		/// <summary>
		/// Initializes a new instance of the ReportPlugin class
		/// </summary>
		/// <param name="file">The file</param>
		/// <param name="location">The location type</param>
		/// <param name="isEnabled">Whether the report is enabled</param>
		public ReportPlugin(string file, LocationType location, bool isEnabled)
		{
			File = file;
			Location = location;
			IsEnabled = isEnabled;
		}
	}

	/// <summary>
	/// Attempt to make a version of the UserSettings that can be used by a .Net 4
	/// application but realise it will not work with Sd.Diag.
	/// </summary>
	public class UserSettings : ApplicationSettingsBase
	{
		/// <summary>
		/// Folder for reports
		/// </summary>
		private const string FolderReport = "Reports";

		/// <summary>
		/// Folder for reports
		/// </summary>
		private const string FolderCustom = "ReportsCustom";

		/// <summary>
		/// Whether plugin output has been added
		/// </summary>
		private bool _PluginViewsAdded;

		/// <summary>
		/// Gets or sets list of plugins 
		/// </summary>
		[UserScopedSetting]
		public List<ReportPlugin> ReportPlugins
		{
			get
			{
				return (List<ReportPlugin>)this["ReportPlugins"];
			}
			set
			{
				this["ReportPlugins"] = value;
			}
		}

		/// <summary>
		/// Gets user data folder (the one that stores the settings!)
		/// </summary>
		public string UserDataFolder
		{
			get
			{
				// Folder of the per-user roaming and local config file; the report folders sit
				// beside it.
				return Path.GetDirectoryName(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath);
			}
		}

		/// <summary>
		/// Gets the reports folder
		/// </summary>
		public string UserDataReportsFolder
		{
			get
			{
				return Path.Combine(UserDataFolder, FolderReport);
			}
		}

		/// <summary>
		/// Gets the reports folder
		/// </summary>
		public string UserDataReportsCustomFolder
		{
			get
			{
				return Path.Combine(UserDataFolder, FolderCustom);
			}
		}

		/// <summary>
		/// Gets a value indicating whether any have changed and hence an apply should be enabled
		/// </summary>
		public bool HasChanged
		{
			get;
			private set;
		}

		/// <summary>
		/// Used to indicate when all plugins have been created and hence creation of script sharp
		/// can close things down.
		/// </summary>
		private ManualResetEvent _PluginsFinished = new ManualResetEvent(false);

		/// <summary>
		/// All the plugin views that once created need to be written to database at the right time
		/// </summary>
		private List<SdvView> _PluginViews = new List<SdvView>();

		/// <summary>
		/// Initializes a new instance of the UserSettings class
		/// </summary>
		public UserSettings()
		{
			HasChanged = false;
			// Any setting change, including setting ReportPlugins, marks the settings as changed
			// until a load or save clears the flag.
			PropertyChanged += UserSettings_PropertyChanged;
		}

		/// <summary>
		/// Changes to any property and hence indicates changes have been made
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			HasChanged = true;
		}

		/// <summary>
		/// Load the settings
		/// </summary>
		public void LoadSettings()
		{
			if (ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).HasFile)
			{
				// After reloading, CreateSettings still runs and replaces the plugin list with a
				// fresh one from the report folders, keeping each known plugin's enabled state.
				Reload();
				HasChanged = false;
				// Check reports have not been added which are missing from user settings
				CreateSettings();
			}
			else
			{
				CreateSettings();
			}
		}

		/// <summary>
		/// Create the settings
		/// </summary>
		private void CreateSettings()
		{
			var previousPlugins = ReportPlugins;
			ReportPlugins = new List<ReportPlugin>();

			// Shipped reports are copied into the user folder first, so the scan below sees them.
			SdFile.CopyFolderAll(Path.Combine(App.Current.ExecutionDir, FolderReport), Path.Combine(UserDataFolder, FolderReport));
			CreatePlugins(Path.Combine(UserDataFolder, FolderReport), ReportPlugin.LocationType.Report);

			SdFile.CopyFolderAll(Path.Combine(App.Current.ExecutionDir, FolderCustom), Path.Combine(UserDataFolder, FolderCustom));
			CreatePlugins(Path.Combine(UserDataFolder, FolderCustom), ReportPlugin.LocationType.Custom);

			if (previousPlugins != null)
			{
				foreach (var plugin in ReportPlugins)
				{
					var previous = previousPlugins.Find(p => p != null && p.File == plugin.File && p.Location == plugin.Location);
					if (previous != null)
					{
						plugin.IsEnabled = previous.IsEnabled;
					}
				}
			}

			Save();
			// Cleared after Save because assigning ReportPlugins above set the flag.
			HasChanged = false;
		}

		/// <summary>
		/// List of the known gardetec views which can be ignored when scanning report folder for plugins
		/// </summary>
		private static List<string> GardetecRptFiles = new List<string> { "be_adv_template.rpt", "be_caseForm.rpt", "serverummary.rpt" };

		/// <summary>
		/// Creates the report plugins from any reports in the folder
		/// </summary>
		/// <param name="pluginFolder">The plugin folder</param>
		/// <param name="reportType">Report or custom</param>
		private void CreatePlugins(string pluginFolder, ReportPlugin.LocationType reportType)
		{
			foreach (var file in Directory.GetFiles(pluginFolder, "*.rpt"))
			{
				string name = Path.GetFileName(file);
				// Names are compared in lower case against the ignore list, so these files are
				// skipped whatever their casing.
				if (name != null && GardetecRptFiles.Contains(name.ToLower()))
				{
					continue;
				}

				ReportPlugins.Add(new ReportPlugin(name, reportType, true));
			}
		}

		/// <summary>
		/// Run all the plugins inside a dedicated thread; takes the conditions from settings
		/// and ignores those that are disabled.
		/// </summary>
		public void RunPlugins()
		{
			// The event is reset before the background work starts so waiters block until this run
			// has finished.
			PluginsFinished.Reset();
			_PluginViewsAdded = false;
			_PluginViews.Clear();
			SdBackgroundWorker.Do(
				() =>
				{
					try
					{
						var reportsFolder = Path.Combine(UserDataFolder, FolderReport);
						var customFolder = Path.Combine(UserDataFolder, FolderCustom);

						foreach (var reportPlugin in ReportPlugins)
						{
							if (reportPlugin.IsEnabled)
							{
								try
								{
									// One failing plugin does not stop the rest.
									RunPlugin(Path.Combine(reportPlugin.Location == ReportPlugin.LocationType.Report ? reportsFolder : customFolder, reportPlugin.File));
								}
								catch (System.Exception)
								{
									// Ignore exception just move onto next plugin
								}
							}
						}
					}
					finally
					{
						// Set in finally so waiters are always released, even if the loop throws.
						PluginsFinished.Set();
					}
				});
		}

		/// <summary>
		/// Gets a ManualResetEvent when all plugins have finished running
		/// </summary>
		public ManualResetEvent PluginsFinished
		{
			get
			{
				return _PluginsFinished;
			}
		}

		/// <summary>
		/// Adds the views from any plugins that have been run
		/// </summary>
		public void AddPluginViews()
		{
			// Views are written at most once per run; RunPlugins clears the flag and the list.
			if (!_PluginViewsAdded)
			{
				_PluginViewsAdded = true;
				using (var db = App.Current.Sdb.OpenDb())
				{
					// All views are written inside one transaction that is ended even if a write
					// throws.
					db.TransactionBegin();
					try
					{
						foreach (var pluginView in _PluginViews)
						{
							pluginView.Write(db);
						}
					}
					finally
					{
						db.TransactionEnd();
					}
				}
			}
		}

		/// <summary>
		/// Run a single plugin
		/// </summary>
		/// <param name="file">The plugin file name and path to run</param>
		private void RunPlugin(string file)
		{
			var plugin = Ui.Net3.Report.Plugin.Read(file);
			var ss = new ScriptSharp();
			ss.Code = plugin.Condition.Code;
			try
			{
				var res = ss.Run();
				// Views are added only when the script returns a boolean true; any other result
				// type is ignored.
				if (typeof(bool).Equals(res.GetType()))
				{
					if ((bool)res)
					{
						_PluginViews.AddRange(plugin.Views);
					}
				}
			}
			catch (System.Exception ex)
			{
				// Script errors are reported here and do not reach the caller, so the loop goes on
				// with the next plugin.
				ex.ReportToUser(string.Format("Exception running plugin {0} script with file name and path = {1}", Path.GetFileName(file), file), true);
			}
		}
	}
}
