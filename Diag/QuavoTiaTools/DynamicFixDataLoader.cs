/*
 * Bundles helpers for a support tool: loading a downloaded JSON list of dynamic fix entries,
 * preparing a reboot into Safe Mode with networking that brings a dialog back, running network
 * repair commands, and downloading and starting a remote session launcher from a PIN code.
 * DynamicFixDataLoader chains a temp folder lookup, a web download and a JSON parse, and falls
 * back to an empty list when any step throws. SafemodeDialog installs a service, writes an autofix
 * record and a desktop shortcut, then asks for the reboot. SafemodeDialogAutofix shows the dialog
 * named by its stored TargetDialog value. LMIActionHandler runs queued actions in order and
 * reports each through ActionCompleted, while LMIHandler runs a connection check and then the
 * download, stopping once its status becomes eError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Newtonsoft.Json;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Os.ServiceInstaller;
using static Alvovio.Diag.Os.WmiBcd;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Help;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.QuavoTiaTools
{
	/// <summary>
	/// Callers of GetDynamicFixData get either the parsed list or an empty list when the temp
	/// folder lookup, download, file open or parse throws. A JSON body of null would come back as
	/// null, because DeserializeObject returns null for it.
	/// </summary>
	internal static class DynamicFixDataLoader
	{
		private const string DynamicFixesDataFile = "MAT_DynamicFixes.json";
		/// <summary>
		/// The file name is appended to this value with no separator, so a configured location must
		/// end with a slash; with the default value the request goes to that folder plus
		/// MAT_DynamicFixes.json.
		/// </summary>
		private static readonly string DynamicFixesDataFileLocation = Alvovio.Help.Settings.ApplicationSettings.Get("DynamicFixesDataFileLocation", "https://downloads.example/premium_services/support/");

		public static IEnumerable<DynamicFixData> GetDynamicFixData()
		{
			return LoadDynamicFixesData();
		}

		/// <summary>
		/// Download the fix data file from the location specified.
		/// </summary>
		private static IEnumerable<DynamicFixData> LoadDynamicFixesData()
		{
			try
			{
				string tempDownloadLocation = GetTempDownloadLocation();
				// A null or empty folder skips the download entirely and falls through to the
				// empty list below.
				if (!string.IsNullOrEmpty(tempDownloadLocation))
				{
					// DownloadFixData logs its own errors and still returns a path; if that path
					// is empty or holds no file, OpenText throws and the catch below turns this
					// into an empty list.
					using (var reader = File.OpenText(DownloadFixData(DynamicFixesDataFile, tempDownloadLocation)))
					{
						return JsonConvert.DeserializeObject<IEnumerable<DynamicFixData>>(reader.ReadToEnd());
					}
				}
			}
			catch (Exception installerError)
			{
				LoggingHelper.LogNATEntry(installerError.Message, SdCmdLogTbl.EntryType.Error);
			}

			return new List<DynamicFixData>();
		}

		/// <summary>
		/// Downloads the fix data JSON file from the location specified to the target path.
		/// </summary>
		/// <param name="fileName">The name of the file to download from the specified URL path.</param>
		/// <param name="downloadLocation">The destination folder where the file will be downloaded.</param>
		/// <returns>A <see cref="string"/> representing the downloaded file path.</returns>
		private static string DownloadFixData(string fileName, string downloadLocation)
		{
			var tempFile = string.Empty;

			try
			{
				using (var webClient = new System.Net.WebClient())
				{
					var url = DynamicFixesDataFileLocation + fileName;

					// The path is built before DownloadFile runs, so it is returned even when the
					// download throws.
					tempFile = downloadLocation + "\\" + fileName;
					webClient.DownloadFile(url, tempFile);
				}
			}
			catch (Exception installerError)
			{
				LoggingHelper.LogNATEntry(installerError.Message, SdCmdLogTbl.EntryType.Error);
			}

			// The result is empty only when an exception came before the path was assigned.
			return tempFile;
		}

		/// <summary>
		/// Get the user's temp directory to where the fix data file will downloaded to.
		/// </summary>
		private static string GetTempDownloadLocation()
		{
			string tempDownloadLocation = null;

			try
			{
				// Attempt to retrieve the os temporary folder path
				var tempFiles = new TempFiles();
				tempDownloadLocation = tempFiles.GetUsersTempFolderPath();

				// TempFiles may yield null or empty; in that case the local application data
				// folder is used instead.
				if (string.IsNullOrEmpty(tempDownloadLocation))
				{
					tempDownloadLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				}
			}
			catch (Exception installerError)
			{
				// If either lookup throws, the result stays null, which LoadDynamicFixesData
				// treats as "skip the download".
				LoggingHelper.LogNATEntry(installerError.Message, SdCmdLogTbl.EntryType.Error);
			}

			return tempDownloadLocation;
		}
	}

	/// <summary>
	/// The steps run in a fixed order: service install, autofix record, desktop shortcut, reboot
	/// request. A failed install returns before anything else is written.
	/// </summary>
	internal class SafemodeDialog
	{
		public SafemodeDialogTarget TargetDialog { get; set; }

		public void DoFix()
		{
			var service = new SymHelpSvc();
			// The service parameters carry BootMode.Safe and the execution folder; on failure the
			// user sees a message and no autofix record is left behind.
			if (!service.Install(Parameters.CreateFromSymHelp(true, SymHelpProperties.Current.ExecutionDir, BootMode.Safe)))
			{
				LtMessageBox.Show("UnableToConfigureSystemForReboot_Service_Not_Installed_LT");
				return;
			}

			// Autofix to run in SafeMode
			using (Db hostdb = UserSdb.Current.OpenDb())
			{
				// The target is copied into the stored data so that
				// SafemodeDialogAutofix.ShowDialog can compare it with SafemodeDialogTarget.LMI
				// when the fix runs.
				var autofixData = new SafemodeDialogAutofixData { TargetDialog = this.TargetDialog };
				var safemodeDialogAutofix = new AutofixInSafemode<SafemodeDialogAutofixData, SafemodeDialogAutofix>
				{
					DataForFix = autofixData,
					AutoFix = new SafemodeDialogAutofix
					{
						AutofixId = "Autofix_LMIConnect",
						AutofixResult = new AutofixResult().SafeMode(true)
					}
				};
				safemodeDialogAutofix.Write(hostdb);
			}

			// Create shortcut as helps to remember to return to the tool.
			CreateShortcut();

			// Boot in SafeMode with Network.
			if (AppUi.Current.EnableReboot(AppUi.RebootType.SafeModeWithNetwork, true))
			{
				AppUi.Current.Shutdown();
			}
			else
			{
				var log = new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.Info, "UnableToConfigureSystemForReboot_LT");

				// Schedules the msconfig.exe task in a new thread to make it non-blocking.
				ThreadPool.QueueUserWorkItem(o => new ProcessWrapper(@"%System%\msconfig.exe").Run());

				// When the reboot cannot be configured, msconfig starts on a pool thread so this
				// message box is not held up by it; the autofix record and shortcut written above
				// stay in place.
				LtMessageBox.Show("UnableToConfigureSystemForReboot_Enable_Reboot_Failed_LT");
			}
		}

		/// <summary>
		/// Create the remote support connection shortcut on the user's desktop.
		/// </summary>
		private void CreateShortcut()
		{
		    // Both the shortcut file name and its URL are translated strings for the current
		    // application language, read through one language database handle.
		    using (var dbLang = App.Current.OpenDbLang(TranslationContext.Ui))
		    {
		        var shortcutName = string.Format("{0}.url", new LtString("LMI_CONNECT_SHORTCUT_NAME_LT").SetTranslation(App.Current.Iso, dbLang, DbLang.Ignore.None));
		        var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), shortcutName);
		        // File.Delete does not throw when the file is missing, and the writer below opens
		        // with append set to false, so a previous shortcut is always replaced.
		        File.Delete(filePath);

		        using (var writer = new StreamWriter(filePath, false, Encoding.UTF8))
		        {
		            // Writes the INI layout of a Windows .url file: the section header, then URL,
		            // IconIndex and IconFile keys.
		            writer.WriteLine("[InternetShortcut]");
		            writer.WriteLine(string.Format("URL={0}", new LtString("LMI_CONNECT_SHORTCUT_URL_LT").SetTranslation(App.Current.Iso, dbLang, DbLang.Ignore.None)));
		            writer.WriteLine("IconIndex=0");
		            // The icon comes from the running executable's own file, so the shortcut shows
		            // the tool's icon.
		            writer.WriteLine(string.Format("IconFile={0}", Assembly.GetEntryAssembly().Location));
		        }
		    }
		}
	}

	/// <summary>
	/// Holds the dialog choice stored with the autofix record; the Dll override supplies a fixed
	/// name to the DbVarClass base.
	/// </summary>
	public class SafemodeDialogAutofixData : Alvovio.Diag.Tables.DbVarClass<SafemodeDialogAutofixData>
	{
		protected override string Dll { get { return "NAT.dll"; } }

		public SafemodeDialogTarget TargetDialog { get; set; }
	}

	public class SafemodeDialogAutofix : Alvovio.Help.AutofixInSafemode<SafemodeDialogAutofixData>
	{
		public override void Fix()
		{
			try
			{
				// The dialog runs on its own thread set to a single-threaded apartment, which
				// Windows UI windows require.
				var thread = new Thread(() => ShowDialog());
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
				// Success is recorded as soon as the thread starts, without waiting for the dialog
				// to close, so the result only reflects that the launch began.
				AutofixResult = new AutofixResult().Succeeded("AgentTool_User_Success_LT");
			}
			catch (Exception exception)
			{
				// Only exceptions thrown while creating or starting the thread reach this handler.
				LoggingHelper.LogNATEntry(exception.Message, SdCmdLogTbl.EntryType.Error);
				AutofixResult = new AutofixResult().Error("AgentTool_User_Error_LT");
				LtMessageBox.Show(LtString.Format("SafeModeAutofixFailed_LT", exception.Message));
			}
		}

		private void ShowDialog()
		{
			// Only the LMI target is handled; any other value returns without showing anything.
			if (this.FixData.TargetDialog == SafemodeDialogTarget.LMI)
			{
				var options = new Dictionary<string, object>();
				// The SafeMode option is passed to the view model factory so the created view
				// knows it runs in Safe Mode.
				options.Add("SafeMode", true);

				using (var lmiConnectionView = ViewModelFactory.CreateViewModel<LMIConnectionVM>(options) as LMIConnectionVM)
				{
					lmiConnectionView.ShowDialog();
				}
			}
		}
	}

	/// <summary>
	/// CompletedAction and FailedAction are set independently. CleanHosts, ResetDns,
	/// StopNetworkFilter and ClearProxy set exactly one of them, but ResetFirewall and FlushDns can
	/// set both (exit code 0 with stderr text) or neither (exit code 0 with no output), so handlers
	/// should test each field.
	/// </summary>
	internal class LMIActionEventArgs : System.EventArgs
	{
		public LMIAction CompletedAction { get; set; }
		public LMIAction FailedAction { get; set; }
		public string Message { get; set; }

		public enum LMIAction
		{
			/// <summary>
			/// None is the default value, so any field an action does not set reads as None.
			/// </summary>
			None = 0,
			ResetFirewall,
			CleanHosts,
			ResetDns,
			FlushDns,
			StopNetworkFilter,
			ClearProxy
		}
	}

	/// <summary>
	/// Each public property returns a delegate that calls the matching private method, so callers
	/// build a list of them and hand it to Execute. Every action except WinsockReset raises
	/// ActionCompleted exactly once; WinsockReset logs instead and may shut the application down.
	/// </summary>
	internal class LMIActionHandler
	{
		/// <summary>
		/// {0} is the connection name and {1} the server address; index=1 places the server first
		/// in the list. The XP template is used when the Windows major version is 5.
		/// </summary>
		private const string AddDnsServerCommandTemplate = "interface ipv4 add dnsserver \"{0}\" {1} index=1";
		private const string AddDnsServerCommandTemplateXP = "interface ip add dns \"{0}\" {1} index=1";

		/// <summary>
		/// ResetDns adds these addresses one after another in list order.
		/// </summary>
		private static List<string> SymantedDnsServerList = new List<string> { "203.0.113.10", "203.0.113.11" };

		public System.Action<LMIActionHandler> FirewallResetAction
		{
			get { return (LMIActionHandler handler) => { handler.ResetFirewall(); }; }
		}
		public System.Action<LMIActionHandler> CleanHostsAction
		{
			get { return (LMIActionHandler handler) => { handler.CleanHosts(); }; }
		}
		public System.Action<LMIActionHandler> ResetDnsAction
		{
			get { return (LMIActionHandler handler) => { handler.ResetDns(); }; }
		}
		public System.Action<LMIActionHandler> FlushDnsAction
		{
			get { return (LMIActionHandler handler) => { handler.FlushDns(); }; }
		}
		public System.Action<LMIActionHandler> StopNetworkFilterAction
		{
			get { return (LMIActionHandler handler) => { handler.StopNetworkFilter(); }; }
		}
		public System.Action<LMIActionHandler> ClearProxyAction
		{
			get { return (LMIActionHandler handler) => { handler.ClearProxy(); }; }
		}
		public System.Action<LMIActionHandler> WinsockResetAction
		{
			get { return (LMIActionHandler handler) => { handler.WinsockReset(); }; }
		}

		/// <summary>
		/// Actions run in list order on the calling thread. An exception that escapes an action
		/// stops the loop; CleanHosts, ResetDns and ClearProxy catch their own errors, while the
		/// process-based actions do not.
		/// </summary>
		public void Execute(List<Action<LMIActionHandler>> actions)
		{
			foreach (var action in actions)
			{
				action.Invoke(this);
			}
		}

		public event EventHandler<LMIActionEventArgs> ActionCompleted;

		private void OnActionCompleted(LMIActionEventArgs e)
		{
			// With no subscribers, the result of the action is silently dropped.
			if (ActionCompleted != null)
			{
				ActionCompleted(this, e);
			}
		}

		private void ResetFirewall()
		{
			SendPing(UiActivityType.LmiResetFirewall);
			// Major version 5 uses the older "firewall reset" command; every later version uses
			// "advfirewall reset".
			var process = new ProcessWrapper(@"%System%\netsh.exe", AgentScripts.GetWindowsMajorVersion() == 5 ? "firewall reset" : "advfirewall reset");
			var exitCode = process.Run();
			var args = new LMIActionEventArgs
			{
				CompletedAction = exitCode == 0 && !string.IsNullOrEmpty(process.StandardOutput) ? LMIActionEventArgs.LMIAction.ResetFirewall : LMIActionEventArgs.LMIAction.None,
				FailedAction = exitCode != 0 || !string.IsNullOrEmpty(process.StandardError) ? LMIActionEventArgs.LMIAction.ResetFirewall : LMIActionEventArgs.LMIAction.None,
				Message = "LMI_ResetFirewall"
			};
			OnActionCompleted(args);
		}

		private void CleanHosts()
		{
			SendPing(UiActivityType.LmiCleanHosts);
			var args = new LMIActionEventArgs { Message = "LMI_CleanHosts" };
			try
			{
				// A false return and an exception both count as failure; an exception also appends
				// its text, giving for example "LMI_CleanHosts: <message>".
				if (AgentScripts.ResetHostsFile())
				{
					args.CompletedAction = LMIActionEventArgs.LMIAction.CleanHosts;
				}
				else
				{
					args.FailedAction = LMIActionEventArgs.LMIAction.CleanHosts;
				}
			}
			catch (Exception error)
			{
				LoggingHelper.LogNATEntry(error.Message, SdCmdLogTbl.EntryType.Error);
				args.FailedAction = LMIActionEventArgs.LMIAction.CleanHosts;
				args.Message = args.Message + ": " + error.Message;
			}
			OnActionCompleted(args);
		}

		private void ResetDns()
		{
			SendPing(UiActivityType.LmiResetDns);
			var args = new LMIActionEventArgs { Message = "LMI_ResetDns" };
			// The connection name is looked up once and reused for both server commands.
			var connectionName = GetConnectionName();
			var commandTemplate = AgentScripts.GetWindowsMajorVersion() == 5 ? AddDnsServerCommandTemplateXP : AddDnsServerCommandTemplate;
			try
			{
				foreach (var dnsServer in SymantedDnsServerList)
				{
					var process = new ProcessWrapper(@"%System%\netsh.exe", string.Format(commandTemplate, connectionName, dnsServer));
					var exitCode = process.Run();
					if (exitCode != 0)
					{
						// The first nonzero exit aborts the loop, so the second server is not
						// added; for example, exit code 1 on the first server produces the message
						// "LMI_ResetDns: netsh exited with code 1.".
						throw new InvalidOperationException(string.Format("netsh exited with code {0}.", exitCode));
					}
				}
				args.CompletedAction = LMIActionEventArgs.LMIAction.ResetDns;
			}
			catch (Exception error)
			{
				LoggingHelper.LogNATEntry(error.Message, SdCmdLogTbl.EntryType.Error);
				args.FailedAction = LMIActionEventArgs.LMIAction.ResetDns;
				args.Message = args.Message + ": " + error.Message;
			}
			OnActionCompleted(args);
		}

		private void FlushDns()
		{
			SendPing(UiActivityType.LmiFlushDns);
			var process = new ProcessWrapper(@"%System%\ipconfig.exe", "/flushdns");
			var exitCode = process.Run();
			var args = new LMIActionEventArgs
			{
				CompletedAction = exitCode == 0 && !string.IsNullOrEmpty(process.StandardOutput) ? LMIActionEventArgs.LMIAction.FlushDns : LMIActionEventArgs.LMIAction.None,
				FailedAction = exitCode != 0 || !string.IsNullOrEmpty(process.StandardError) ? LMIActionEventArgs.LMIAction.FlushDns : LMIActionEventArgs.LMIAction.None,
				Message = "LMI_FlushDns"
			};
			OnActionCompleted(args);
		}

		private void StopNetworkFilter()
		{
			SendPing(UiActivityType.LmiStopNetworkFilter);
			// Only the exit code decides the result here; the command's output is not inspected.
			var process = new ProcessWrapper(@"%System%\sc.exe", "stop symnets");
			var exitCode = process.Run();
			var args = new LMIActionEventArgs
			{
				CompletedAction = exitCode == 0 ? LMIActionEventArgs.LMIAction.StopNetworkFilter : LMIActionEventArgs.LMIAction.None,
				FailedAction = exitCode == 0 ? LMIActionEventArgs.LMIAction.None : LMIActionEventArgs.LMIAction.StopNetworkFilter,
				Message = "LMI_StopNetworkFilter"
			};
			OnActionCompleted(args);
		}

		private void ClearProxy()
		{
			SendPing(UiActivityType.LmiClearProxy);
			var args = new LMIActionEventArgs { Message = "LMI_ClearProxy" };
			try
			{
				// The key is opened writable; if it is missing, the action fails with an
				// explanatory message instead of throwing.
				using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Internet Settings", true))
				{
					if (key != null)
					{
						// On version 5 the ProxyServer value is deleted (false means no error if
						// it is absent); on later versions ProxyEnable is set to 0 and the server
						// value stays in place.
						if (AgentScripts.GetWindowsMajorVersion() == 5)
						{
							key.DeleteValue("ProxyServer", false);
						}
						else
						{
							key.SetValue("ProxyEnable", 0, RegistryValueKind.DWord);
						}
						args.CompletedAction = LMIActionEventArgs.LMIAction.ClearProxy;
					}
					else
					{
						args.FailedAction = LMIActionEventArgs.LMIAction.ClearProxy;
						args.Message = string.Concat(args.Message, ": ", "Internet settings registry key not found.");
					}
				}
			}
			catch (Exception error)
			{
				LoggingHelper.LogNATEntry(error.Message, SdCmdLogTbl.EntryType.Error);
				args.FailedAction = LMIActionEventArgs.LMIAction.ClearProxy;
				args.Message = args.Message + ": " + error.Message;
			}
			OnActionCompleted(args);
		}

		private void WinsockReset()
		{
			SendPing(UiActivityType.LmiWinsockReset);
			var process = new ProcessWrapper(@"%System%\netsh.exe", "winsock reset");
			process.Run();
			// Any standard output is taken as success whatever the exit code, and the handler then
			// asks for a Safe Mode with networking reboot and shuts the application down.
			if (!string.IsNullOrEmpty(process.StandardOutput))
			{
				new SdCmdLog(new ObjectName(this), SdCmdLogTbl.EntryType.Success, "LMI_WinsockReset");
				AppUi.Current.EnableReboot(AppUi.RebootType.SafeModeWithNetwork, true);
				AppUi.Current.Shutdown();
				return;
			}

			// When there is no output, an Info entry is written to the database instead; no
			// ActionCompleted event is raised in either branch.
			using (Db db = App.Current.Sdb.OpenDb())
			{
				new SdCmdLog(new ObjectName(this), SdCmdLogTbl.EntryType.Info, "LMI_WinsockReset").Write(db);
			}
		}

		private static void SendPing(UiActivityType activityType)
		{
			// The enum member's name is the text sent with the ping.
			SelsarexTelemetry.SendUiPing(activityType.ToString());
		}

		private static string GetConnectionName()
		{
			var process = new ProcessWrapper(@"%System%\netsh.exe", "interface show interface");
			process.Run();
			// Contains is case sensitive; any occurrence of "Ethernet" in the netsh listing
			// selects that name, and otherwise the older "Local Area Connection" name is used.
			if (!process.StandardOutput.Contains("Ethernet"))
			{
				return "Local Area Connection";
			}
			return "Ethernet";
		}
	}

	/// <summary>
	/// PercentageCompleted is only set by the two-argument constructor; the one-argument
	/// constructor leaves it at 0.
	/// </summary>
	public class ProgressEventArgs : System.EventArgs
	{
		public Progress Status { get; private set; }

		public ProgressEventArgs(Progress status)
		{
			Status = status;
		}

		public ProgressEventArgs(Progress status, int percentagecompleted) :
			this(status)
		{
			PercentageCompleted = percentagecompleted;
		}

		public int PercentageCompleted { get; private set; }

		public enum Progress
		{
			ePromptForPinCode,
			eError,
			eInvalidPin,
			eCheckingConnection,
			eStartDownloading,
			eDownloading,
			eCompleted,
			StartupScanning,
			StartupScanFinish
		}
	}

	/// <summary>
	/// The constructor opens a database handle, which is kept for the object's lifetime and closed
	/// only by the finalizer. Run stores the PIN and then runs the connection check and the
	/// download in that order. Status changes go through SendProgressStatus, which updates
	/// ProgressStatus and raises OnProgressStatus on the UI thread.
	/// </summary>
	internal class LMIHandler
	{
		public delegate void ProgressStatusUpdate(object sender, ProgressEventArgs e);
		public event ProgressStatusUpdate OnProgressStatus;

		private static readonly string sLMISERVER = Alvovio.Help.Settings.ApplicationSettings.Get("LMIServer", "secure.logmeinrescue.com");
		private const string sLMI_URL_FORMAT = "https://{0}/R?i=2&Code={1}";
		private Db Db;

		public ProgressEventArgs.Progress ProgressStatus
		{
			get
			{
				return m_eProgress;
			}
			// The setter only stores the value; it raises no event, so callers that must notify
			// listeners use SendProgressStatus.
			internal set
			{
				if (m_eProgress != value)
				{
					m_eProgress = value;
				}
			}
		}

		private ProgressEventArgs.Progress m_eProgress;
		private string m_sPinCode;
		/// <summary>
		/// Order matters: the connection check runs before the download, and Run reads the status
		/// after each step.
		/// </summary>
		private List<Action<LMIHandler>> m_lConnect = new List<Action<LMIHandler>>
		{
			new Action<LMIHandler>(lmi => lmi.RunConnectionCheck()),
			new Action<LMIHandler>(lmi => lmi.DownloadAndRun())
		};

		public LMIHandler()
		{
			Db = ScGlobal.Sdb.OpenDb();
			ProgressStatus = ProgressEventArgs.Progress.ePromptForPinCode;
		}

		~LMIHandler()
		{
			if (Db != null)
				Db.Close();
		}

		public void Run(string sPinCode)
		{
			m_sPinCode = sPinCode;
			foreach (Action<LMIHandler> item in m_lConnect)
			{
				item.Invoke(this);
				// Only eError stops the sequence; eInvalidPin does not, but it can only come from
				// the last step.
				if (ProgressEventArgs.Progress.eError == ProgressStatus)
				{
					return;
				}
			}
		}

		public void RunConnectionCheck()
		{
			SendProgressStatus(new ProgressEventArgs(ProgressEventArgs.Progress.eCheckingConnection));
			var objectName = new ObjectName();
			// The interface, route and address tables are read from Db only after ScNics.DirectCmd
			// has run.
			new ScNics().DirectCmd(objectName, null);
			var iProutes = TableRow<IPRoute, IPRouteTbl>.LookupList(Db);
			var nics = TableRow<Nic, NicTbl>.LookupList(Db);
			var nicips = TableRow<NicIp, NicIpTbl>.LookupList(Db);
			var nicipaddresses = TableRow<NicIpAddress, NicIpAddressTbl>.LookupList(Db);

			foreach (var nic in nics)
			{
				if (OperationalStatus.Up == nic.Status)
				{
					var nicip = nic.IsDynamicDnsEnabled;
				}
			}

			// This step only sets eCheckingConnection, so Run moves on to DownloadAndRun unless
			// something here throws.
			Thread.Sleep(1000);
		}

		private void SendProgressStatus(ProgressEventArgs pea)
		{
			ProgressStatus = pea.Status;
			// The status is stored before the event is dispatched, so Run sees the new value right
			// away even though the event itself is raised on the UI thread.
			SdFactory.Return<IUiProperties>().InvokeUiThread(new SdAction(() => OnProgressStatus(this, pea)), false);
		}

		/// <summary>
		/// Tries to launch in a child process.
		/// </summary>
		/// <param name="path">The path of the file.</param>
		/// <returns><c>true</c> if it returns successfully; otherwise, <c>false</c>.</returns>
		private bool TryLaunchChildProcess(string path)
		{
			try
			{
				// The returned handle is disposed at once and the method does not wait for the
				// child process; only an exception during launch counts as failure.
				using (Framework.WinApi.Process.LaunchChildProcess(path, null, Framework.WinApi.Process.LaunchFlags.CreateNoWindow))
				{
					return true;
				}
			}
			catch (Exception launchError)
			{
				LoggingHelper.LogNATEntry(launchError.Message, SdCmdLogTbl.EntryType.Error);
				return false;
			}
		}

		public void DownloadAndRun()
		{
			SendProgressStatus(new ProgressEventArgs(ProgressEventArgs.Progress.eStartDownloading, 0));
			String sURL = String.Format(sLMI_URL_FORMAT, sLMISERVER, m_sPinCode);
			string path = System.IO.Path.GetTempPath();
			if (path == null || !Directory.Exists(path))
			{
				ProgressStatus = ProgressEventArgs.Progress.eError;
				OnProgressStatus(this, new ProgressEventArgs(ProgressStatus));
			}
			// The "N" format gives 32 hex digits with no hyphens, so each run writes launchlmi.exe
			// into its own new folder.
			path = System.IO.Path.Combine(path, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			path = System.IO.Path.Combine(path, "launchlmi.exe");

			WebDownload downloader = new WebDownload(sURL, path);
			downloader.ContentType = "Application";
			// Download progress is forwarded as eDownloading events carrying the percentage.
			downloader.Progress += DownloadProgressStatus;
			var downloadStatus = downloader.DownLoad();

			// Statuses other than Success and Failed send no progress event.
			switch (downloadStatus)
			{
				case WebDownload.Status.Success:
					if (File.Exists(path) && TryLaunchChildProcess(path))
						SendProgressStatus(new ProgressEventArgs(ProgressEventArgs.Progress.eCompleted));
					else
						SendProgressStatus(new ProgressEventArgs(ProgressEventArgs.Progress.eError));
					break;

				case WebDownload.Status.Failed:
					// The exact type is compared, so only a NotSupportedException itself means an
					// invalid PIN; subclasses and every other exception report eError.
					if (downloader.Exception.GetType() == typeof(NotSupportedException))
					{
						SendProgressStatus(new ProgressEventArgs(ProgressEventArgs.Progress.eInvalidPin));
						return;
					}
					else
					{
						SendProgressStatus(new ProgressEventArgs(ProgressEventArgs.Progress.eError));
					}
					break;
			}
		}

		private void DownloadProgressStatus(object sender, WebDownloadProgress webDownloadProgress)
		{
			// The percentage from the download becomes PercentageCompleted; SendProgressStatus is
			// itself marshalled to the UI thread from here.
			SdFactory.Return<IUiProperties>().InvokeUiThread(new SdAction(() => SendProgressStatus(new ProgressEventArgs(ProgressEventArgs.Progress.eDownloading, webDownloadProgress.Percent))), false);
		}
	}

	/// <summary>
	/// The one-argument constructor sets ErrorMessage to an empty string; the two-argument one
	/// stores whatever it is given, including null.
	/// </summary>
	internal class SFDCProgressEventArgs : System.EventArgs
	{
		public Progress _Status { get; private set; }
		public string ErrorMessage { get; private set; }

		public SFDCProgressEventArgs(Progress status)
		{
			_Status = status;
			ErrorMessage = String.Empty;
		}

		public SFDCProgressEventArgs(Progress status, string errorMessage)
		{
			_Status = status;
			ErrorMessage = errorMessage;
		}

		public enum Progress
		{
			eValidated,
			eError,
			eUploading,
			eUploadCompleted,
			eUploadingError,
			eUploadingUnauthorized,
			eConnected,
			eComplete
		}
	}

	/// <summary>
	/// Carries a single ID string.
	/// </summary>
	internal class SessionValidationResponse
	{
		public string ID { get; set; }
	}
}
