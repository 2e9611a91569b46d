/*
 * Runs the threat-analysis scan. It opens the SMR engine and, while the engine searches, gathers
 * load-point evidence (services, processes, registry values, folders and custom paths). It then
 * merges the engine's findings with the collected file IDs, hashes and signature-checks each file,
 * queries file reputation, runs LP tests and saves everything to the database. A lazily created
 * singleton holds the open SMR, an _initialized flag that stops CreateSmr from rebuilding it, and
 * two program maps that remediation reads later. Scan fixes the order of these steps, and most
 * collectors rethrow OperationCanceledException while they log and skip other failures. The static
 * CompleteReport re-queries reputation and reruns LP tests on rows saved by an earlier scan,
 * inside one transaction that is rolled back on failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Factory;
using Alvovio.Help;
using Alvovio.Help.Globals;
using Alvovio.Help.DC;
using Alvovio.Help.DC.OS.Files.Win;
using Alvovio.Diag.Framework.Win.SMR;

namespace Alvovio.Diag.Smr
{
	/// <summary>
	/// Scan flow specialised from SmrScanBase: it overrides ScanType, OkResult, Scan, OnCancel and
	/// OnScanDone and uses the base members Smr, SmrConfiguration, RebootRequired, WaitForSmr and
	/// the progress helpers.
	/// </summary>
	public class ThreatScan : SmrScanBase
	{
		#region constructor & nested classes

		/// <summary>
		/// Hides the base member with this class's own map from FileInfo UID to the engine program
		/// found at that file; CollectFileHashes adds or overwrites entries and nothing in this
		/// class clears it.
		/// </summary>
		public new Dictionary<long, SmrProgram> SmrProgramMap  { get { return _SmrProgramMap; } }
		private Dictionary<long, SmrProgram> _SmrProgramMap = new Dictionary<long, SmrProgram>();

		/// <summary>
		/// Holds engine programs that have no collected file, keyed by (program type, target text);
		/// only programs whose Target is non-null are stored, and a later program with the same key
		/// replaces the earlier one.
		/// </summary>
		public new Dictionary<KeyValuePair<ProgramType, string>, SmrProgram> SmrNonFileProgramMap  { get { return _SmrNonFileProgramMap; } }
		private Dictionary<KeyValuePair<ProgramType, string>, SmrProgram> _SmrNonFileProgramMap = new Dictionary<KeyValuePair<ProgramType, string>, SmrProgram>();


		/// <summary>
		/// Gets the current instance.
		/// </summary>
		public static ThreatScan Current
		{
			// Created on first access and reused afterwards, so the open SMR, _initialized and
			// both program maps persist from one scan to the next within the process.
			get
			{
				if (_Instance == null)
				{
					_Instance = new ThreatScan();
				}
				return _Instance;
			}
		}
		
		#region Fields

		private static ThreatScan _Instance = null;
		/// <summary>
		/// Set by the private CreateSmr overload; while true, the public CreateSmr returns false
		/// without opening a new engine; CreateRestoreSmr and OnCancel clear it.
		/// </summary>
		private bool _initialized = false;
		
		#endregion
		#region Properties
		
		/// <summary>
		/// Used as the default scan type in SendStartPing, which replaces it with "RootkitScanPrep"
		/// when rootkits are scanned but their results are not yet used.
		/// </summary>
		protected override string ScanType
		{
			get { return "ThreatScan"; }
		}
		

		/// <summary>
		/// Per-file record carried through collection, hashing, reputation and LP tests; UID is the
		/// FileInfo row id, or 0 in CompleteReport when a saved LP row has no file. Fields are
		/// filled in stages: hashes and signature by CollectFileHash, Program and
		/// ReputationResponse for engine files, LP fields by ToThreatScanItem.
		/// </summary>
		public class Item
		{
			public Item(long uid, ProgramType type) { UID = uid; Type = type; }
			public long UID;
			public string NativePath;
			public string MD5;
			public string SHA256;
			public SigStatusType sigStatus;
			public ProgramType Type;
			public SmrFileRep ReputationQuery;
			public SmrReputation ReputationResponse;
			public SmrProgram Program;
			public int LPScore;
			public SmrLpFileTbl.StatusType LPStatus;
			public SmrLpFileTbl.StatusSourceType LPStatusSource;
		}
		
		#endregion
		#endregion

		#region instance methods
		
		#region ISmrScan

		/// <summary>
		/// Creates the SMR instance.
		/// </summary>
		/// <returns>
		/// True if a reboot is required.
		/// </returns>
		public override bool CreateSmr(string machineId)
		{
			//don't create it twice
			if (_initialized)
				return false;

			// Goes to the private overload with the global settings; that overload disposes any
			// open engine before building the new one.
			return CreateSmr(ThreatScanSettings.Current, machineId);
		}

		/// <summary>
		/// Creates the Smr making the settings passed in if different from global settings.
		/// </summary>
		/// <param name="settings"></param>
		/// <param name="machineId"></param>
		/// <returns></returns>
		private bool CreateSmr(ThreatScanSettings settings, string machineId)
		{
			//if one's already open, close it first
			DisposeSmr();

			// The configuration is stored on the base property first so the engine and later
			// callers see the same one.
			SmrConfiguration = settings.ToSmrConfiguration(machineId);
			Smr = new Alvovio.Diag.Framework.Win.SMR.Smr(SmrConfiguration);

			//mark this as initialized to prevent future recreations
			_initialized = true;

			// True means the engine cannot scan until the machine restarts; RunSmr turns this into
			// RebootRequired.
			return Smr.RebootRequired;
		}

		/// <summary>
		/// Only rebuilds the SMR if a reboot is required. That mean the original
		/// SMR scan was done with full options. This is a convenience to call
		/// restore. A restore can only take place if an SMR is open. When performing a 
		/// restore then if a reboot is required the ThreatScan can not be performed
		/// so the SMR should be opened with a no reboot setting.
		/// </summary>
		/// <remarks>
		/// If an SMR is open through the public interface then the caller is responsible for closing it.
		/// This request will not open it - instead it will just not do anything.
		/// </remarks>
		public void CreateRestoreSmr()
		{
			// An engine opened earlier through CreateSmr is left as it is; per the remarks its
			// caller must close it.
			if (_initialized)
                return;
            // Opens with a reboot-free copy of the settings, then clears the flag. A later
            // CreateSmr(machineId) therefore is not blocked and, through DisposeSmr, replaces this
            // restore engine.
            CreateSmr(ThreatScanSettings.Current.CloneNoReboot(), App.Current.MachineId);
            _initialized = false;
		}
		
		/// <summary>
		/// If the load-point scan never completed, clearing the flag lets the next scan build a
		/// fresh engine instead of reusing this one.
		/// </summary>
		protected override void OnCancel()
		{
			if ( !ThreatScanSettings.Current.ScanLPCompleted )
			{
				//next time scan the registry as is
				_initialized = false;
			}
		}
		
		#endregion

		/// <summary>
		/// Plain list of Items. The same UID may be added several times, for example a file that is
		/// both a process and a module; CollectFileHashes removes the repeats.
		/// </summary>
		class FileIdList : List<Item> {}

		#region collection of supporting lp evidence
		
		/// <summary>
		/// Runs inside the delegate given to RunParallelWithSmr, so it executes while the engine
		/// searches. It adds file IDs to fileids and registry findings to lpa, and it takes no
		/// results from the engine.
		/// </summary>
		void CollectNonSmrDependentItems(Db db, FileIdList fileids, LpaData lpa)
		{
			// Hosts/autorun, suspect temp files and the boot log are gathered only while load
			// points still need scanning; the steps from services onward run on every scan.
			bool gCollectLp			= !ThreatScanSettings.Current.ScanLPCompleted;
			bool gScanSystemFiles	= ThreatScanSettings.Current.ScanSystemFiles == ThreatScanSettings.State.Selected;

			if (gCollectLp)
			{
				IncrementOverallProgress();
				CollectHostsAndAutoruns(db);
				if ( gScanSystemFiles )
				{
					CollectSuspectTempFiles(db);
				}
				if (ThreatScanSettings.Current.UseRootkitResults)
				{
					IncrementOverallProgress();
					CollectNtbtLog(db);
				}				
			}

			// Services, processes and folder files are added to fileids for later hashing;
			// registry values go straight into lpa instead.
			CollectServices(db, fileids);

			IncrementOverallProgress();
			CollectProcesses(db, fileids);

			IncrementOverallProgress();
			CollectRegValues(db, lpa);

			IncrementOverallProgress();
			CollectAdditionalFiles(db, fileids);

			IncrementOverallProgress();

			// The Image File Execution Options keys and the PowerShell policy are only stored for
			// viewing and the archive; they add no Items.
			CollectRegImgFileExecOpts();

			CollectPowershellExecutionPolicy(db);
		}

		/// <summary>
		/// Runs "cmd.exe /C powershell Get-ExecutionPolicy -list" and saves its output as
		/// PSExePolicyDetails.txt on the share, under the Misc Files archive folder and the
		/// PsExePolicy view.
		/// </summary>
		private void CollectPowershellExecutionPolicy(Db db)
		{
			Log(db, "Collecting powershell execution policy");
			ResetProgress(Alvovio.Help.ProgressModeType.Determinable, "CollectingPSExePolicy_LT", 10000);
			ScExternalCmd sc = new ScExternalCmd();
			sc.ExeName = "cmd.exe";
			// %windir% is resolved because ExpandBy is EnvVariable.
			sc.ExePath = @"%windir%\system32";
			sc.ExpandBy = ExpandBy.EnvVariable;					// allow env substitution
			sc.RunUnrestricted = true;						    // ensures output goes to a file
			sc.OutputFilename = "PSExePolicyDetails.txt";
			sc.FileDestination = ScExternalCmd.CollectionDestType.Share;
			
			sc.ExeOptions = " /C powershell Get-ExecutionPolicy -list";		
			sc.SystemView = SystemView.Bit32;
			sc.DirInArchive = "Misc Files";
			sc.ViewPath = "ThreatAnalysis_LT\\PsExePolicy_LT";

			// Wrapping the single command in ScExternalCmds ties it to the scan's
			// BackgroundWorker.
			ScExternalCmds ccc = new ScExternalCmds {
					Commands = {sc}, 
					BackgroundWorker = _Bw
			};

			ccc.DirectCmd(new ObjectName(this), "CollectingPSExePolicy_LT");
 
			// A cancel requested while the command ran stops the scan here.
			CheckForCancel();
		}

		/// <summary>
		/// Reports the engine failure and, unless the app runs silently, asks whether to continue;
		/// declining throws OperationCanceledException. On continuing, rootkit and user-profile
		/// scanning are switched off and WasSmrAvailable is cleared, so the rest of the scan and
		/// later reports treat the engine as absent.
		/// </summary>
		void HandleSmrFailure(string message, Exception ex, bool wppLogs)
		{
			ex.ReportToAlvovio();

			if (!App.Current.IsSilentMode)
			{
				try
				{
					DisplayMesgToUser(message, wppLogs);
				}
				catch (OperationCanceledException)
				{
					// A cancel from the dialog must go out unchanged; the catch-all below would
					// otherwise turn it into a second prompt.
					throw;
				}
				catch
				{
					//if we can't display a new dialog, then display a simpler one
					string message2 = LtStringEx.Translate("SmrUnavailable_LT");
					string caption = LtStringEx.Translate(UiNames.ThisApp);
					// Fallback Yes/No prompt: any answer other than Yes cancels the scan.
					if (SdMessageBox.Show(message2, caption, MessageBoxButtons.YesNo) != DialogResult.Yes)
						throw new OperationCanceledException();
				}
			}

			// Reached only when the user chose to continue or no prompt was shown.
			if (ThreatScanSettings.Current != null)
			{
				ThreatScanSettings.Current.ScanForRootkits = false;
				ThreatScanSettings.Current.ScanUserProfiles = false;
				ThreatScanSettings.Current.WasSmrAvailable = false;
			}
		}

		/// <summary>
		/// Display a message to the user on the UI thread.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="wppLogs"></param>
		void DisplayMesgToUser(string text, bool wppLogs)
		{
			// Both flags are set inside the UI-thread delegate and read after InvokeUiThread
			// returns, so the exception is thrown on the calling thread rather than on the UI
			// thread.
			bool cancel		= false;
			bool sendWpp	= false;

			SdFactory.Return<Alvovio.Help.Globals.IUiProperties>().InvokeUiThread(delegate
			{
				TCustomMessageBox msgBox = SdFactory.Create<TCustomMessageBox>();

				// "Send WPP logs" is offered only when wppLogs is true.
				string[] actions = wppLogs ? new string[3] { "ContinueScan_LT", "Cancel_LT", "SendWpp_LT" } : new string[2] { "ContinueScan_LT", "Cancel_LT" };

				string action = msgBox.Show(text, UiNames.ThisApp, actions);

				// Any answer other than continue or send, including Cancel, cancels the scan.
				if (action == "SendWpp_LT")
				{
					sendWpp = true;
				}
				else if (action != "ContinueScan_LT")
				{
					cancel = true;
				}
			}, true);

			if (cancel)
				throw new OperationCanceledException();

			if (sendWpp)
			{
				// After uploading the logs the method calls itself with wppLogs false to confirm.
				// That second dialog offers only continue or cancel, so the recursion stops after
				// one level.
				new SmrFtpWpp().Create(this).Ftp();
				DisplayMesgToUser("SmrUnavailableWppSent_LT", false);
			}
		}

		/// <summary>
		/// Drives the whole scan. Any failure other than cancellation is logged and reported, then
		/// swallowed so SendSmrStatus still runs; a required reboot returns early and skips it.
		/// </summary>
		protected override void Scan()
		{
			// send the scan "start" ping message
			SendStartPing();

			using (new ErrorSuppressor())
			{
				using (Db db = App.Current.Sdb.OpenDb())
				{
					try
					{
						bool gCollectLp				= !ThreatScanSettings.Current.ScanLPCompleted;
						bool gScanSystemFiles		= ThreatScanSettings.Current.ScanSystemFiles == ThreatScanSettings.State.Selected;

						// Phase count for the overall progress bar: with load points pending and
						// system files selected it is 6+2+2 = 10; with neither it is 6.
						int gPhases = 6 + (gCollectLp ? 2 : 0) + (gScanSystemFiles ? 2 : 0);
						Log(db, "Starting scan");
						ResetOverallProgress(ProgressModeType.Determinable, "ScanningYourComputerDots_LT", gPhases);
						// A non-breaking space is shown as the item-count text in place of a
						// number.
						SetOverallProgressItemCountStr("\u00A0");

						LpaData lpa = new LpaData();
						FileIdList fileids = new FileIdList();

						SmrProgramList programs = null;

						// process the SMR results first so we can show rootkit results
						if (gCollectLp && Alvovio.Help.Globals.OsProperties.Current.IsUserAnAdmin())
						{
							// A rootkit preparation run (ScanForRootkits set, UseRootkitResults
							// not set) skips the reputation test; DisableRepDbCheck also skips it.
							if (ThreatScanSettings.Current.UseRootkitResults || !ThreatScanSettings.Current.ScanForRootkits)
							{
								if ( !ThreatScanSettings.Current.DisableRepDbCheck )
								{
                                    TestRepDb(db);
                                }
							}

							// The return value is not needed; the outcome shows through
							// RebootRequired and the Smr property.
							RunSmr(db);

							//	if a reboot is required, return without doing anything
							if (RebootRequired)
							{
								Current.DisposeSmr();
								return;
							}
						}
						else if (!Alvovio.Help.Globals.OsProperties.Current.IsUserAnAdmin() && !Alvovio.Help.Globals.SymHelpProperties.Current.IsSilent)
						{
							string message = LtString.Format("SmrUnavailableNonAdmin_LT", "Alvovio Diagnostic Tool", "Alvovio Diagnostic Tool");
							DisplayMesgToUser(message, false);
						}

						CheckForCancel();

						try
						{
							// Evidence collection runs beside the engine's background search
							// started in RunSmr. WaitForSmr sits in finally so the engine is
							// joined even when collection throws.
							RunParallelWithSmr(delegate()
							{
								//collect other evidence that comes from scripts that don't depend on the SMR
								CollectNonSmrDependentItems(db, fileids, lpa);
							});
						}
						finally
						{
							try
							{
								// If WaitForSmr throws a non-cancel error, programs stays null,
								// CreateProgramMap then returns an empty map, and the scan goes on
								// with collected files only.
								programs = WaitForSmr();
							}
							catch (OperationCanceledException)
							{
								// A cancel closes the engine before it leaves the scan.
								Current.DisposeSmr();
								throw;
							}
							catch (Exception ex)
							{
								ex.ReportTo(ReportException.To.Alvovio,db);
								// Other engine errors are reported and the user is asked whether
								// to go on without engine results.
								HandleSmrFailure("SmrUnavailable_LT", ex, false);
							}
						}
						CheckForCancel();

						// remove system file list items we've already tested
						fileids.RemoveAll(delegate(Item file) { return LpaData.TestedFiles.Contains(file.UID); });

						// collect files w/ hashes
						CollectFileHashes(db, fileids, programs, lpa);
						IncrementOverallProgress();

						// rep API does not provide ability to cancel connection, but at least check for cancel
						if ( SmrScanBase.IsRepDbAvailable )
						{
							Log(db, "Testing file reputation");
							try
							{
								new SmrLpRep(_Progress).Collect(ThreatScanSettings.Current.Proxy.GetProxyConfig(), lpa.Files, false);
								CheckForCancel();
							}
							catch (OperationCanceledException)
							{
								throw;
							}
							catch (Exception ex)
							{
								Log(db, "Error getting file reputation: " + ex.Message);
								SmrScanBase.IsRepDbAvailable = false;
							}
						}
						else
						{
							Log(db, "Skipping reputation check - no connection to server");
						}
						IncrementOverallProgress();

						// run LP tests
						Log(db, "Running LP tests on file items");
						// Test results are added to lpa before the save, so they are stored
						// together with the files.
						lpa.AddTests(new SmrLpTest(_Progress).Test(lpa.Files));
						CheckForCancel();
						IncrementOverallProgress();

						// write "SmrReport" database table
						Log(db, "Saving SMR report");
						// Everything gathered in lpa is written in one step, using the background
						// worker for progress and cancel.
						lpa.Save(db, _Bw);
						IncrementOverallProgress();

						new LpaRegistry(_Progress).CollectRegistrySideEffects(db);

						// store scan results for remediation
						SmrProgramList = programs;

						// SMR Definition info
						if (Smr != null)
						{
							new SpeStatus().Save(db, true, Smr.DefStatus, Smr.GetDefinitions(""));

							// Reputation reachable gives Completed with Ok; unreachable gives
							// Attention with Error.
							LpaStatus.StatusType overallStatus = SmrScanBase.IsRepDbAvailable ? LpaStatus.StatusType.Completed : LpaStatus.StatusType.Attention;
							RepOnlineStatus repStatus = overallStatus == LpaStatus.StatusType.Completed ? RepOnlineStatus.Ok : RepOnlineStatus.Error;
							new LpaStatus().Save(db, overallStatus, repStatus);

							//Get the SMR version
							GetSmrVersion.CollectSmrDllVersion();
						}
					}
					catch (OperationCanceledException)
					{
						// Cancellation is logged and rethrown; any other exception below is logged
						// and reported but not rethrown.
						Log(db, "Scan canceled");
						throw;
					}
					catch (Exception ex)
					{
						Log(db, "Scan failed with exception: " + ex.Message + ex.StackTrace);
						ex.ReportToAlvovio("Threat Analysis Scan failed with exception:", "ThreatScan", ExceptionReportType.CaughtException);
					}
				}
			}

			SendSmrStatus();
		}


		protected override FinalResultType OkResult
		{
			get { return FinalResultType.ScanCompleted; }
		}

		protected override void OnScanDone(bool canceled)
		{
			// A scan that ran to its end marks the selected areas done, so a later run does not
			// repeat them.
			if (!canceled && !RebootRequired)
				ThreatScanSettings.Current.OnScanCompleted();
		}

		#endregion

		#region Output Collection related functions
		/// <summary>
		/// Each part catches its own non-cancel errors, so a failure reading hosts still lets
		/// autorun.inf collection run.
		/// </summary>
		private void CollectHostsAndAutoruns(Db db)
		{
			Log(db, "Collecting hosts and autorun.inf files");
			try
			{
				// The collection happens in the constructor; no further call is made on the
				// object.
				new CollectFiles();
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Log(db, "Error Collecting contents of System32\\drivers\\etc\\hosts " + ex.Message);
			}
			CheckForCancel();

			// Written directly rather than through Log, so an error writing this entry is not
			// swallowed.
			new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.Info, "Threat scan: function CollectAutoRuns()").Write(db);

			try
			{
				CollectAutoRuns(db);
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Log(db, "Error Collecting contents of %drive%:\\autorun.inf for all drives: " + ex.Message);
			}
			CheckForCancel();
		}


		/// <summary>
		/// Builds one ScFiles request with patterns for the temp folders, Downloads and Temporary
		/// Internet Files, runs it once, and logs any non-cancel error instead of throwing.
		/// </summary>
		private void CollectSuspectTempFiles(Db db)
		{
			try
			{
				ScFiles sf = new ScFiles{Name = "SmrSuspectTempFiles", BackgroundWorker = _Bw };
				sf.Groups.Add("SmrSuspectTempFiles");
				ViewBinaryFileList view = new ViewBinaryFileList{ Path = @"ThreatAnalysis_LT\Files_LT\UntestedTempFiles_LT"};
				sf.Views.Add(view);
				view.Groups.Add("SmrSuspectTempFiles");

				// The base list covers scripts and Office/PDF documents; the Downloads list is a
				// copy of it with "js" added.
				var execFileExtensions = new Set<string> { "ps1", "doc", "docx", "xls", "xlsx", "ppt", "pptx", "pdf" };
				var userDirFileExtensions = new Set<string>(execFileExtensions) { "js" };

				List<ScFile> l = new List<ScFile>();

				var tempPaths = new Set<string>();

				// Reads both "temp" and "tmp" for every EnvironmentVariableTarget scope (process,
				// user, machine); unset variables give null and are skipped in the loop below.
				foreach (var v in new[] { "temp", "tmp" })
				{
					foreach (EnvironmentVariableTarget tv in Enum.GetValues(typeof(EnvironmentVariableTarget)))
					{
						tempPaths.Add(Environment.GetEnvironmentVariable(v, tv));
					}
				}

				foreach (string path in tempPaths)
				{
					if (string.IsNullOrEmpty(path))
						continue;

					// Each temp folder gets two patterns: a recursive match on the listed
					// extensions, and a recursive "*.js" match that leaves out "Temporary Internet
					// Files". TrimEnd keeps "C:\Temp\" from becoming "C:\Temp\\**\*".
					l.Add(new ScFile
						{
							Path = path.TrimEnd('\\') + @"\**\*",
							ExpandBy = ExpandBy.Path,
							FileExtensions = execFileExtensions,
							SystemView = SystemView.Bit64
						});

					l.Add(new ScFile
						{
							Path = path.TrimEnd('\\') + @"\**\*.js",
							ExpandBy = ExpandBy.Path,
							SystemView = SystemView.Bit64,
							ExcludeSubdir = "Temporary Internet Files"
						});
				}
				// These paths still contain variables, so they use EnvVariableList expansion; the
				// temp paths above are already resolved and use Path.
				l.Add(new ScFile
					{
						Path = @"%UserProfile%\Downloads\**\*",
						ExpandBy = ExpandBy.EnvVariableList,
						FileExtensions = userDirFileExtensions,
						SystemView = SystemView.Bit64
					});
				l.Add(new ScFile
					{
						Path = @"%localappdata%\Microsoft\Windows\Temporary Internet Files\**\*",
						ExpandBy = ExpandBy.EnvVariableList,
						FileExtensions = execFileExtensions,
						SystemView = SystemView.Bit64
					});


				foreach (ScFile sc in l)
				{
					sf.Items.Add(sc);
				}
				sf.DirectCmd(new ObjectName(), "SmrSuspectTempFiles");
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Log(db, "Error Collecting Suspect Temp Files: " + ex.Message);
			}
			CheckForCancel();
		}


		/// <summary>
		/// The same Image File Execution Options key is read in the 64-bit and the 32-bit registry
		/// views, each shown under its own view path.
		/// </summary>
		private void CollectRegImgFileExecOpts()
		{
			string KeyImgFileExecOpts = @"HKLM\SOFTWARE\Microsoft\Windows NT\CurrentVersion\Image File Execution Options";

			ScRegKeys collector = new ScRegKeys{Name = "SmrRegImgFileExecOpts", BackgroundWorker = _Bw};

			ViewRegKey registryview = new ViewRegKey{ Path = @"ThreatAnalysis_LT\Registry_LT\ImageFileExecutionOptions32_LT" };
			ScRegKey registry = new ScRegKey { SystemView = SystemView.Bit64, Collect = ScRegKey.CollectType.AllValues, ExpandBy = ExpandBy.Path, Key = KeyImgFileExecOpts };
			registry.Views.Add(registryview);

			registryview = new ViewRegKey { Path = @"ThreatAnalysis_LT\Registry_LT\ImageFileExecutionOptions_LT" };

			ScRegKey registry2 = new ScRegKey { SystemView = SystemView.Bit32, Collect = ScRegKey.CollectType.AllValues, ExpandBy = ExpandBy.Path, Key = KeyImgFileExecOpts };
			registry2.Views.Add(registryview);

			collector.Keys.Add(registry);
			collector.Keys.Add(registry2);
			collector.DirectCmd(new ObjectName(), "SmrRegImgFileExecOpts");

			CheckForCancel();
		}


		/// <summary>
		/// Stores the collected UID of ntbtlog.txt in BootLogUID. Unlike the other collectors, it
		/// shows the error to the user and rethrows, which stops the rest of
		/// CollectNonSmrDependentItems.
		/// </summary>
		private void CollectNtbtLog(Db db) 
		{
			try
			{
				TextFileCollector textFile = new TextFileCollector(System.IO.Path.Combine(WinFolder.Lookup(db).Windows, @"ntbtlog.txt"), SystemView.Bit32);
				ThreatScanSettings.Current.BootLogUID = textFile.Collect(db);
			}
			catch (Exception ex)
			{
				ex.ReportToUser();
				throw;
			}
		}
		#endregion
		#region OutPut Compliation related functions
		/// <summary>
		/// Used to record the settings used by this scan so agents monitoring
		/// the server can compute stats for each value of options.
		/// </summary>
		void SendStartPing()
		{
			List<KeyValuePair<string, object>> options = new List<KeyValuePair<string, object>>();

			ThreatScanSettings settings = ThreatScanSettings.Current;

			// NoChanges when load points were already completed, Selected when they will be
			// scanned now.
			ThreatScanSettings.State loadpoints = settings.ScanLPCompleted ? ThreatScanSettings.State.NoChanges : ThreatScanSettings.State.Selected;
			options.Add(new KeyValuePair<string, object>("ScanLoadPoints", loadpoints));
			if (settings.ScanSystemFiles != ThreatScanSettings.State.NotSelected)
				options.Add(new KeyValuePair<string, object>("ScanSystemFiles", settings.ScanSystemFiles));
			if (settings.ScanProgramFiles != ThreatScanSettings.State.NotSelected)
				options.Add(new KeyValuePair<string, object>("ScanProgramFiles", settings.ScanProgramFiles));
			if (settings.ScanForRootkits)
			{
				loadpoints = settings.ScanLPCompleted ? ThreatScanSettings.State.NoChanges : ThreatScanSettings.State.Selected;
				options.Add(new KeyValuePair<string, object>("ScanRootkit", loadpoints));
			}
			if (settings.ScanCustomFiles)
			{
				// The "*Scanned" counters count items whose Scanned flag is false, meaning they
				// are still pending. For example, 3 files with 1 already scanned give
				// CustomFiles=2 and TotalCustomFiles=3.
				int customFiles = 0, customDirs = 0, customFilesScanned = 0, customDirsScanned = 0;

				foreach (ThreatScanSettings.CustomItem item in settings.CustomFiles)
				{
					if (item.Type == ThreatScanSettings.CustomItem.ItemType.Directory)
					{
						++customDirs;
						if (!item.Scanned)
							++customDirsScanned;
					}
					else
					{
						++customFiles;
						if (!item.Scanned)
							++customFilesScanned;
					}
				}

				options.Add(new KeyValuePair<string, object>("CustomFiles", customFilesScanned));
				options.Add(new KeyValuePair<string, object>("CustomDirs", customDirsScanned));
				options.Add(new KeyValuePair<string, object>("TotalCustomFiles", customFiles));
				options.Add(new KeyValuePair<string, object>("TotalCustomDirs", customDirs));
			}
			if (settings.ScanUserProfiles)
			{
				loadpoints = settings.ScanLPCompleted ? ThreatScanSettings.State.NoChanges : ThreatScanSettings.State.Selected;
				// A token count of 0 is reported as "All".
				string profiles = settings.UserTokens.Count.ToString();
				if (profiles == "0")
					profiles = "All";
				options.Add(new KeyValuePair<string, object>("ScanUserProfiles", profiles));
			}

			string scanType = ScanType;
			if (settings.ScanForRootkits && !settings.UseRootkitResults)
				scanType = "RootkitScanPrep";
			// The ping carries the scan type, a new scan GUID and the option pairs.
			var p = new PingStart(scanType, NewScanGuid(), options.ToArray());
		}

		/// <summary>
		/// Inside one transaction, reads every drive in the FsDrive table except CDFS ones,
		/// collects each drive's autorun.inf and marks the drive Attention when the file is
		/// present, OK otherwise. All rows are written together at the end.
		/// </summary>
		private void CollectAutoRuns(Db db)
		{
			Sql.TransactionBegin(db);
			try
			{
				FileInfoCollector objInfoCollector	= new FileInfoCollector(db)	{ ProgressController = _Progress, DisplayProgress = true };

				// use drive-type of hard-disk & removable
				SqlWhere sqlscope		= new SqlWhere();
				sqlscope.And(FsDriveTbl.FormatI, SqlWhere.Operator.NotEquals, (int)FsDrive.DriveFormat.CdFs);

				List<FsDrive> d			= TableRow<FsDrive, FsDriveTbl>.LookupList(db, sqlscope);

				ResetProgress(Alvovio.Help.ProgressModeType.Determinable, "CollectingDriveAuotrun_LT", d.Count);
				CheckForCancel();

				AutoRuns autoruns		= new AutoRuns();

				foreach (FsDrive drive in d)
				{
					AutoRun auto = new AutoRun();
					auto.Drive = drive.Name;
					auto.DriveType = drive.DriveTypeStr;

					TextFileCollector textFile = new TextFileCollector(System.IO.Path.Combine(drive.Name, "autorun.inf"), SystemView.Bit32);
					textFile.Groups = new List<string> { "LpaAutorun" };
					auto.FileId = textFile.Collect(db, objInfoCollector);

					// Collect returns a FileInfo id even for an absent file, so presence is
					// decided by IsPresent on that row.
					if (FsObject.IsPresent(FileInfo.Lookup(db, auto.FileId)))
					{
						auto.Status = SdRptTbl.StatusType.Attention;
						auto.Message = "autorun.inf is present";
					}
					else
					{
						auto.Status = SdRptTbl.StatusType.OK;
						auto.Message = "autorun.inf is not present";
					}

					autoruns.AutoRunList.Add(auto);
					CheckForCancel();
				}

				autoruns.Write(db);

			}
			finally
			{
				Sql.TransactionEnd(db);
			}
		}

		/// <summary>
		/// Any logging failure other than cancellation is ignored, so logging can never stop the
		/// scan.
		/// </summary>
		private void Log(Db db, string message)
		{
			try
			{
				new CmdLogEntry(new ObjectName(), SdCmdLogTbl.EntryType.Info, "Threat scan: " + message).Write(db);
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Shows an indeterminate progress state while the reputation server is probed. A probe
		/// error is wrapped in SmrScanException, which leaves Scan through its outer catch and ends
		/// the scan.
		/// </summary>
		private void TestRepDb(Db db)
		{
			ResetProgress(Alvovio.Help.ProgressModeType.Indeterminate, "TestingRepConnection_LT", 1);

			try
			{
				SmrScanBase.UpdateIsRepDbAvailable2(null);
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new SmrScanException("ErrorWhileTestingRepDbStatus_LT", ex);
			}

			if (SmrScanBase.IsRepDbAvailable)
			{
				Log(db, "Reputation database is available");
			}
			else
			{
				Log(db, "Reputation database is unavailable");
			}
			CheckForCancel();
		}

		/// <summary>
		/// Returns false when skipped, when a reboot is needed, or when the engine could not be
		/// created; returns true once the background search has started.
		/// </summary>
		private bool RunSmr(Db db) 
		{
			if (ThreatScanSettings.Current == null || ThreatScanSettings.Current.ScanLPCompleted)
				return false;

			Log(db, "Creating SMR instance");
			ResetProgress(Alvovio.Help.ProgressModeType.Indeterminate, "CheckingUpdatedDefs_LT", 1);

			try
			{
				// This configuration is built only to log the rootkit mode; CreateSmr builds its
				// own from the same settings.
				SmrConfiguration config = ThreatScanSettings.Current.ToSmrConfiguration(App.Current.MachineId);
				if (config == null)
					Log(db, "Rootkit detection mode: is unknown as SmrConfiguration is null");
				else
					Log(db, "Rootkit detection mode: " + config.RootkitDetectionMode);


				// If _initialized is already true, CreateSmr returns false and the existing engine
				// is reused for CheckForUpdates and the search.
				if (CreateSmr(App.Current.MachineId))
				{
					RebootRequired = true;
					Log(db, "Reboot required for rootkit scan");
					return false;		// reboot required
				}
				Smr.CheckForUpdates();
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception ex)
			{
				// The EnableSmrWpp database value (default true) decides whether the failure
				// dialog offers to send WPP logs.
				bool enableSmrWpp = DbVar.Get<bool>(db, "EnableSmrWpp", true);
				
				HandleSmrFailure("SmrUnavailableSendWpp_LT", ex, enableSmrWpp);
				return false;
			}



			CheckForCancel();



			ResetProgress(Alvovio.Help.ProgressModeType.Indeterminate, "ScanningCommonLoadPoints_LT", 300);

			Log(db, "Finding suspicious programs");
			try
			{
				// Failures starting the background search are reported, then rethrown as
				// SmrScanException, which ends the scan through Scan's outer catch.
				FindSuspiciousProgramsInBackground();
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception ex)
			{
				ex.ReportTo( ReportException.To.Alvovio, db );
				throw new SmrScanException("SmrScanFailed_LT", ex);
			}
			CheckForCancel();


			return true;
		}

		/// <summary>
		/// Runs the service collector, then reads back every Service row, typing drivers as
		/// LpDriver and all others as LpService.
		/// </summary>
		private void CollectServices(Db db, FileIdList fileids)
		{
			Log(db, "Collecting services");

			ScServicesAll ss = new ScServicesAll(this._Bw);
			ss.DirectCmd( new ObjectName() );
			CheckForCancel();

			foreach (Service rec in TableRow<Service, ServiceTbl>.LookupList(db))
			{
				ProgramType type = rec.ServiceTypeBasic == ServiceTbl.ServiceTypeBasic.Driver ? ProgramType.LpDriver : ProgramType.LpService;
				fileids.Add(new Item(rec.FileId, type));
			}
			CheckForCancel();
		}

		/// <summary>
		/// Processes and their loaded modules are both typed LpProcess; a module shared by several
		/// processes is added once per row.
		/// </summary>
		private void CollectProcesses(Db db, FileIdList fileids)
		{
			Log(db, "Collecting processes");

			ScriptCmd processCollector = new Alvovio.Diag.Os.ScProcessAll();
			processCollector.BackgroundWorker = this._Bw;
			processCollector.DirectCmd(new ObjectName());

			CheckForCancel();

			foreach (Alvovio.Diag.Tables.Process rec in TableRow<Alvovio.Diag.Tables.Process, ProcessTbl>.LookupList(db))
			{
				fileids.Add(new Item(rec.FileId, ProgramType.LpProcess));
			}
			CheckForCancel();

			foreach (Alvovio.Diag.Tables.ProcessModule rec in TableRow<Alvovio.Diag.Tables.ProcessModule, ProcessModuleTbl>.LookupList(db))
			{
				fileids.Add(new Item(rec.FileId, ProgramType.LpProcess));
			}
			CheckForCancel();
		}

		/// <summary>
		/// Service ImagePath values are read only when system files are selected, in the 32-bit
		/// view and also in the 64-bit view on a 64-bit OS. Engine messages are then turned into
		/// registry findings in lpa.
		/// </summary>
		private void CollectRegValues(Db db, LpaData lpa)
		{
			Log(db, "Collecting registry values");

			ResetProgress(ProgressModeType.Indeterminate, "CollectingRegValues_LT", 10000);

			var rc = new RegistryCollector(db, _Bw)
			{
				ProgressController = this._Progress,
				DisplayProgress = RegistryCollector.ProgressType.ControllerOnly,
				BackgroundWorker = this._Bw
			};

			if (ThreatScanSettings.Current.ScanSystemFiles == ThreatScanSettings.State.Selected)
			{
				CollectServiceRegValues(db, rc, lpa, SystemView.Bit32);
				CheckForCancel();

				if (App.Current.Architecture == SdOs.OsArchitecture.Bit64)
				{
					CollectServiceRegValues(db, rc, lpa, SystemView.Bit64);
					CheckForCancel();
				}
			}

			new LpaRegistry(_Progress).Collect(_SmrMessageList, lpa);
			CheckForCancel();
		}

		/// <summary>
		/// Reads ImagePath under every service subkey and adds each (service key name, image path)
		/// pair to lpa. If the subkey enumeration fails, the method returns early; a single bad
		/// value is logged and skipped.
		/// </summary>
		private void CollectServiceRegValues(Db db, RegistryCollector collector, LpaData lpa, SystemView view)
		{
			// LocalMachine HKLM\System\CurrentControlSet\Services ImagePath
			List<long> list;
			try
			{
				collector.CollectValueForSubkeys(@"HKLM\System\CurrentControlSet\Services", "ImagePath", view, out list);
			}
			catch (Exception ex)
			{
				ex.ReportTo( ReportException.To.Alvovio, db );
				CheckForCancel();
				return;
			}

			foreach (long uid in list)
			{
				try
				{
					StRegValue valuerecord = StRegValue.Lookup(db, uid);
					if (valuerecord != null && valuerecord.Value != null)
					{
						StRegKey keyrecord = StRegKey.Lookup( db, valuerecord.ParentUID );
						if (keyrecord != null)
						{
							lpa.AddService(keyrecord.Name, valuerecord.Value);
						}
					}
				}
				catch (OperationCanceledException)
				{
					throw;
				}
				catch (Exception ex)
				{
					Log(db, "Error parsing service from registry value ID " + uid + ": " + ex.Message);
				}
				CheckForCancel();
			}
		}

		/// <summary>
		/// If the Windows folder lookup fails, only custom items are collected. System folders are
		/// scanned flat, while Desktop, Startup, user temp and Program Files are scanned
		/// recursively.
		/// </summary>
		private void CollectAdditionalFiles(Db db, FileIdList fileids)
		{
			ResetProgress(ProgressModeType.Indeterminate, "CollectingDirectoryFiles_LT", 1000);

			WinFolder winFolders;
			if (WinFolder.TryLookup(db, out winFolders))
			{
				if (ThreatScanSettings.Current.ScanSystemFiles == ThreatScanSettings.State.Selected)
				{
					CollectDir(db, winFolders.Windows, fileids);
					CollectDir(db, winFolders.System, fileids);

					if ( !string.IsNullOrEmpty( winFolders.System))
					{ 
					    // Subfolders are combined only when System is known; Path.Combine("",
					    // "drivers") would give the relative path "drivers", which CollectDir
					    // would not skip.
					    CollectDir(db, System.IO.Path.Combine(winFolders.System, "drivers"), fileids);
						CollectDir(db, System.IO.Path.Combine(winFolders.System, @"spool\PRINTERS"), fileids);
					}
					
					if ( App.Current.Architecture == SdOs.OsArchitecture.Bit64)
					{
						CollectDir(db, winFolders.SystemX86, fileids);
						if ( !string.IsNullOrEmpty( winFolders.SystemX86))
						{
							CollectDir(db, System.IO.Path.Combine(winFolders.SystemX86, "drivers"), fileids);
						}
					}

					CollectDir(db, winFolders.Desktop, fileids, true);
					CollectDir(db, winFolders.DesktopCommon, fileids, true);
					CollectDir(db, winFolders.Startup, fileids, true);
					CollectDir(db, winFolders.StartupCommon, fileids, true);
					CollectRecycler(db, winFolders.SystemDrive, fileids);
					CollectDir(db, OsProperties.Current.UserTempPath, fileids, true);
				}
				if (ThreatScanSettings.Current.ScanProgramFiles == ThreatScanSettings.State.Selected)
				{
					CollectDir(db, winFolders.ProgramFiles, fileids, true);
					if (App.Current.Architecture == SdOs.OsArchitecture.Bit64)
					{
						CollectDir(db, winFolders.ProgramFilesX86, fileids, true);
					}
				}
			}
			if (ThreatScanSettings.Current.ScanCustomFiles)
			{
				CollectCustomItems(db, fileids);
			}

		}

		/// <summary>
		/// Adds one EnvVariableList pattern for each custom item not yet scanned, plus EnvVariable
		/// and Default patterns when the path contains '%'. It runs the collector once, then turns
		/// every UID each pattern found into a CustomFile Item.
		/// </summary>
		private void CollectCustomItems(Db db, FileIdList fileids)
		{
			Log(db, "Finding custom-specified files");

			if (ThreatScanSettings.Current.CustomFiles == null)
				return;

			// Must collect as these were customer input.
			ScFiles fileCollector = new ScFiles{BackgroundWorker = _Bw, CollectExecutableOnly = true };

			foreach (ThreatScanSettings.CustomItem item in ThreatScanSettings.Current.CustomFiles)
			{
				if (item.Scanned) continue;

				try
				{
					string path = item.WildcardedPath;

					fileCollector.Items.Add(new ScFile { ExpandBy = ExpandBy.EnvVariableList, SystemView = SystemView.Bit32, Path = item.WildcardedPath });
					if (item.WildcardedPath.Contains("%")) {
					fileCollector.Items.Add(new ScFile { ExpandBy = ExpandBy.EnvVariable, SystemView = SystemView.Bit32, Path = item.WildcardedPath });
					fileCollector.Items.Add(new ScFile { ExpandBy = ExpandBy.Default, SystemView = SystemView.Bit32, Path = item.WildcardedPath });
					}
				}
				catch (OperationCanceledException)
				{
					throw;
				}
				catch (Exception ex)
				{
					Log(db, "Error collecting custom item " + item.NativePath + ": " + ex.Message);
				}
			}
			try
			{
				// SerialNum gives each run a distinct command name.
				fileCollector.DirectCmd(new ObjectName(), "ThreatScan." + SerialNum());
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch
			{
			}

			foreach (ScFile file in fileCollector.Items)
			{
				if (file.ItemUIDs.Count == 0)
				{
					Log(db, "Found no files for custom path: " + file.Path);
					continue;
				}

				foreach (long ss in file.ItemUIDs)
				{
					fileids.Add(new Item(ss, ProgramType.CustomFile));
				}
			}
		}

		/// <summary>
		/// Reads SmrSerial, adds one and stores it back, using a separate DB session for each step.
		/// For example, a stored 4 returns 5 and stores 5. A failed read counts from 0 and returns
		/// 1; a failed write still returns the new value.
		/// </summary>
		internal static int SerialNum()
		{
			int serial = 0;
			try
			{
				using (Db db = App.Current.Sdb.OpenDb())
				{
					serial = DbVar.Get<int>(db, "SmrSerial", 0);
				}
			}
			catch
			{
				serial = 0;
			}

			serial++;

			try
			{
				using (Db db = App.Current.Sdb.OpenDb())
				{
					DbVar.Set<int>(db, "SmrSerial", serial, new ObjectName());
				}
			}
			catch
			{
			}
			return serial;
		}

		/// <summary>
		/// Checks the RECYCLED, Recycler and $Recycle.Bin folders on the system drive; each folder
		/// ChkRecycler returns is scanned flat.
		/// </summary>
		private void CollectRecycler(Db db, string drivepath, FileIdList fileids) 
		{
			if (string.IsNullOrEmpty(drivepath))
				return;
			// The trailing backslash makes "C:" combine to "C:\RECYCLED" rather than the
			// drive-relative "C:RECYCLED".
			if (!drivepath.EndsWith("\\")) 
				drivepath += "\\";

			List<string> dirs = new ChkRecycler().CollectDirs(System.IO.Path.Combine(drivepath, "RECYCLED"));
			dirs.AddRange(new ChkRecycler().CollectDirs(System.IO.Path.Combine(drivepath, "Recycler")));
			dirs.AddRange(new ChkRecycler().CollectDirs(System.IO.Path.Combine(drivepath, "$Recycle.Bin")));

			foreach (string dir in dirs)
				CollectDir(db, dir, fileids);
		}

		/// <summary>
		/// Each folder gets its own transaction and executables-only collector; an error is logged
		/// so the next folder is still scanned, while cancellation is rethrown.
		/// </summary>
		private void CollectDir(Db db, string native_path, FileIdList fileids, bool recurse = false)
		{
			if ( string.IsNullOrEmpty( native_path ) ) return;

			Log(db, "Finding files in directory: " + native_path);

			FileInfoCollector collector		= new FileInfoCollector(db) { ProgressController = _Progress, DisplayProgress = true, CollectOnlyExecutables = true, BackgroundWorker = _Bw };

			Sql.TransactionBegin(db);

			try
			{
				ScanDirectory(db, collector, native_path, fileids, recurse);
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Log(db, "Error scanning directory " + native_path + ": " + ex.Message);
			}
			finally
			{
				Sql.TransactionEnd(db);
			}
		}

		/// <summary>
		/// Chooses a tree or single-folder collection and adds each UID found as CustomFile,
		/// whatever folder it came from.
		/// </summary>
		private void ScanDirectory(Db db, FileInfoCollector collector, string native_path, FileIdList fileids, bool recurse)
		{
			List<long> files = new List<long>();
			if (recurse)
			{
				collector.CollectDirectoryTree(native_path, SystemView.Bit32, files);
			}
			else
			{
				collector.CollectAllFilesInDirectory(native_path, SystemView.Bit32, files);
			}
			CheckForCancel();

			foreach (long uid in files)
			{
				fileids.Add(new Item(uid, ProgramType.CustomFile));
			}
			CheckForCancel();
		}
		#endregion
		#region file collection related functions
		/// <summary>
		/// Maps engine programs to file UIDs and sends programs without a file straight into lpa.
		/// It removes repeated collected Items, hashes them on a 4-thread pool and writes the
		/// results back. Engine files are then hashed one by one through their SMR target, all
		/// inside one transaction.
		/// </summary>
		private void CollectFileHashes(Db db, FileIdList files, Alvovio.Diag.Framework.Win.SMR.SmrProgramList programs, LpaData lpa)
		{
			Log(db, "Finding files indicated by SMR engine");

			FileInfoCollector fileCollector	= new FileInfoCollector(db) { BackgroundWorker = _Bw, DisplayProgress = true, ProgressController = _Progress };

			List<SmrProgram> programs_without_files = new List<SmrProgram>();
			Dictionary<long, SmrProgram> programsMap = CreateProgramMap(db, programs, fileCollector, programs_without_files);
			lpa.AddPrograms(programs_without_files);


			FileIdList allfiles = new FileIdList();
			Set<long> allfilesMap = new Set<long>();

			// Engine files come first: a UID the engine reported is handled by the program
			// overload and never queued as an Item.
			foreach (KeyValuePair<long, SmrProgram> kvp in programsMap)
			{
				allfilesMap.Add(kvp.Key);
				SmrProgramMap[kvp.Key] = kvp.Value;
			}

			// Only the first Item for each UID is kept; for example, a process that is also a
			// service is hashed once, under the first type added.
			foreach (Item file in files)
			{
				if (allfilesMap.Contains(file.UID)) continue;

				allfilesMap.Add(file.UID);
				allfiles.Add(file);
			}

			// Add SMR programs to the dictionary.
			foreach (SmrProgram program in programs_without_files)
			{
				if (program.Target != null)
					SmrNonFileProgramMap[new KeyValuePair<ProgramType, string>(program.Type, program.Target)] = program;
			}
			CheckForCancel();

			// Example: 3 engine files and 10 unique Items give a progress range of 13.
			int allfilescount = programsMap.Count + allfiles.Count;  // programs & files are distinct lists that we'll be collecting hashes from (for display count)
			ResetProgress(Alvovio.Help.ProgressModeType.Determinable, "CollectingDirectoryFileHashes_LT", allfilescount);

			Log(db, "Collecting file signatures and hashes");

			SymThreadPool pool = new SymThreadPool(4);

			Sql.TransactionBegin(db);
			try
			{
				foreach (Item file in allfiles)
				{
					CollectFileHash(db, file, fileCollector, lpa, pool);
					CheckForCancel();
				}

				// Polls every 500 ms until the pool reports it has finished, so a cancel is
				// noticed while workers are still hashing.
				while (!pool.Wait(500))
				{
					CheckForCancel();
				}

				// Results are written on this thread after all workers have finished, inside the
				// open transaction.
				foreach (Item file in allfiles)
				{
					fileCollector.UpdateCollectFile(file.UID, file.MD5, file.SHA256, file.sigStatus);
					CheckForCancel();
				}

				foreach (KeyValuePair<long, SmrProgram> kvp in programsMap)
				{
					CollectFileHash(db, kvp.Key, kvp.Value, fileCollector, lpa, allfiles);
					CheckForCancel();
				}
			}
			catch (OperationCanceledException)
			{
				// On cancel, pending work is stopped and the pool is drained with an unlimited
				// wait before the transaction ends.
				pool.Cancel();
				pool.Wait(-1);

				throw;
			}
			finally
			{
				Sql.TransactionEnd(db);
			}
		}

		/// <summary>
		/// Copies the stored hash and signature into the Item first. For files that exist, it
		/// queues a worker to recompute them and adds the same Item object to lpa right away, so
		/// the worker's results land on the object lpa holds. Missing files and UIDs without a
		/// FileInfo row are left out of lpa.
		/// </summary>
		private void CollectFileHash(Db db, Item file, FileInfoCollector collector, LpaData lpa, SymThreadPool pool)
		{
			try
			{
				IFileInfo info = FileInfo.Lookup(db, file.UID);
				if (info != null)
				{
					file.NativePath = info.NativePath;
					file.MD5		= info.MD5;
					file.SHA256		= info.SHA256;
					file.sigStatus	= info.SigStatus;

					if (info.Exists)
					{
						try
						{
							pool.Begin(delegate(SymThreadPool p)
										{
											collector.CollectSigAndHash(info, true, false);

											file.sigStatus	= info.SigStatus;
											file.MD5		= info.MD5;
											file.SHA256		= info.SHA256;
											IncrementProgress(info.NativePath, false);
										});

							lpa.AddFile(file);
						}
						catch (OperationCanceledException)
						{
							throw;
						}
						catch (Exception ex)
						{
							Log(db, "Error collecting hashes for file " + info.NativePath + ": " + ex.Message);
						}
					}
				}
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Log(db, "Error collecting hashes for file with UID " + file.UID + ": " + ex.Message);
			}
		}

		/// <summary>
		/// Builds an Item for a file the engine found. The signature check is skipped for Module
		/// programs, a failed check records Error, hashes come from the engine's file target, and
		/// reputation is fetched best-effort.
		/// </summary>
		private void CollectFileHash(Db db, long file_uid, SmrProgram program, FileInfoCollector collector, LpaData lpa, FileIdList list)
		{
			try
			{
				SmrFileTarget file = program.AsFileTarget();
				if (file != null)
				{
					IncrementProgress(program.Target, false);

					SigStatusType sigStatus = SigStatusType.Unknown;
					try
					{
						if (program.Reason == SmrReason.Module)
						{
							sigStatus = SigStatusType.SkippedFile;
						}
						else
						{
							sigStatus = VerifySig.CheckFile(program.Target, SystemView.Bit32);
						}
					}
					catch
					{
						sigStatus = SigStatusType.Error;
					}

					string md5sum	= ConvertHash(db, HashAlgorithm.MD5, file);
					string sha256	= ConvertHash(db, HashAlgorithm.SHA256, file);

					collector.UpdateCollectFile(file_uid, md5sum, sha256, sigStatus);

					Item lpfile = new Item(file_uid, program.Type)
									{ NativePath = program.Target, MD5 = md5sum, SHA256 = sha256, sigStatus = sigStatus, Program = program };

					try
					{
						SmrFileTarget f = program.AsFileTarget();
						if (f != null)
						{
							lpfile.ReputationResponse = f.GetReputationInformation();
						}
					}
					catch
					{
					}

					lpa.AddFile(lpfile);
				}
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Log(db, "Error collecting hashes for file " + program.Target + ": " + ex.Message);
			}
		}

		/// <summary>
		/// Keeps programs that pass IsOkay. Those with a file target that the collector records
		/// (UID not 0) go into the result; the rest go to programs_without_files. A later program
		/// with the same UID replaces an earlier one.
		/// </summary>
		private Dictionary<long, SmrProgram> CreateProgramMap(Db db, SmrProgramList programs, FileInfoCollector collector, List<SmrProgram> programs_without_files)
		{
			Dictionary<long, SmrProgram> results = new Dictionary<long, SmrProgram>();

			if (programs != null)
			{
				Sql.TransactionBegin(db);
				try
				{
					foreach (SmrProgram program in programs)
					{
						CheckForCancel();

						IncrementProgress(program.Target,false);
						try
						{
							if (IsOkay(program))
							{

								SmrFileTarget target = null;
								try
								{
									target = program.AsFileTarget();
								}
								catch
								{
								}
								if (target != null)
								{
									string propername = System.IO.Path.GetFileName(program.Target);
									long uid = collector.CollectFileInfo(program.Target, SystemView.Bit32);
									if (uid != 0)
									{
										results[uid] = program;
									}
									else
									{
										programs_without_files.Add(program);
									}
								}
								else
								{
									programs_without_files.Add(program);
								}
							}
						}
						catch (OperationCanceledException)
						{
							Sql.TransactionEnd(db);
							throw;
						}
						catch (Exception ex)
						{
							Log(db, "Error enumerating SMR file " + program.Target + ": " + ex.Message);
						}
					}
				}
				finally
				{
					Sql.TransactionEnd(db);
				}
			}

			return results;
		}

		/// <summary>
		/// IE registry settings and IE add-ins whose target ends in ".lnk" are dropped entirely;
		/// they reach neither the map nor the list of programs without files.
		/// </summary>
		private bool IsOkay(SmrProgram program)
		{
			if (program.Type == ProgramType.IERegistrySettings)
			{
				return false;
			}
			if (program.Type == ProgramType.IEOptionalAddin && program.Target.EndsWith(".lnk"))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Turns the hash bytes into hex without dashes; BitConverter uses uppercase, so {0xAB,
		/// 0x01} becomes "AB01". A failure is reported and gives an empty string.
		/// </summary>
		private static string ConvertHash(Db db, HashAlgorithm hashAlgo, SmrFileTarget file)
		{
			try
			{
				return BitConverter.ToString(file.GetFileHash(hashAlgo)).Replace("-", "");
			}
			catch (Exception ex)
			{
				ex.ReportTo( ReportException.To.Alvovio, db );
			}
			return string.Empty;
		}

        #region WPP

		/// <summary>
		/// One logger is shared across the process; null means none is running.
		/// </summary>
		private static SmrWppLogger _smrlogger = null;

		/// <summary>
		/// Starts a logger only when the sepwpp command-line option is present and none is running;
		/// any error leaves it null.
		/// </summary>
		public static void BeginSmrWpp(String op)
		{
			if (_smrlogger == null)
			{
				try
				{
					if (App.Current.CmdLine.IsCmdLineOption(CmdLineOption.sepwpp))
					{
						_smrlogger = new SmrWppLogger(op);
						_smrlogger.Enable();
					}
				}
				catch
				{
					_smrlogger = null;
				}
			}
		}

		/// <summary>
		/// Stops and collects the logger, ignoring errors, then resets the field so a later
		/// BeginSmrWpp can start again.
		/// </summary>
		public static void EndSmrWpp()
		{
			try
			{
				if (_smrlogger != null)
				{
				    _smrlogger.Disable();
					_smrlogger.Collect(true);
				}
			}
			catch
			{
			}

			_smrlogger = null;
		}
		#endregion
        #endregion
        #endregion

        #region static methods
		/// <summary>
		/// Rebuilds an Item from a saved LP row. When FileId is non-zero and found in the preloaded
		/// map, the signature and hashes come from that FileInfo; otherwise the signature stays
		/// Unknown and no hashes are set.
		/// </summary>
		static ThreatScan.Item ToThreatScanItem(SmrLpFile lpitem, Dictionary<long, IFileInfo> files)
		{
			var item = new ThreatScan.Item(lpitem.FileId, ProgramType.CustomFile);

			item.NativePath = lpitem.FileName;
			item.Program = null;
			item.LPScore = lpitem.Score;
			item.LPStatus = lpitem.Status;
			item.LPStatusSource = SmrLpFileTbl.StatusSourceType.None;
			item.sigStatus = SigStatusType.Unknown;

			if (lpitem.FileId != 0)
			{
				IFileInfo file = null;
                string name = item.NativePath;
				if (files.TryGetValue(lpitem.FileId, out file))
				{
					item.NativePath = name;
					item.sigStatus  = file.SigStatus;
					item.MD5		= file.MD5;
					item.SHA256     = file.SHA256;
				}
			}
			return item;
		}

		/// <summary>
		/// Begins a supplemental scan of missing data from the embedded server. Results are saved to SmrLpFile,SmrLpType,Reputation tables.
		/// </summary>
		/// <returns>Returns true if scan was successfully completed else false</returns>
		public static bool CompleteReport(BackgroundWorker bw)
		{
			List<SmrLpFile> results = new List<SmrLpFile>();
			Dictionary<long, IFileInfo> files = new Dictionary<long, IFileInfo>();

			using (Db db = App.Current.Sdb.OpenDb())
			{
				results = new List<SmrLpFile>(SmrLpFile.LookupList(db));
				foreach (IFileInfo fileInfo in FileInfo.LookupReferenced(db, SmrLpFileTbl.FileIdFK))
				{
					files[fileInfo.UID] = fileInfo;
				}
			}

			List<ThreatScan.Item> list = results.ConvertAll(item => ToThreatScanItem(item, files));
			SmrLpRep lprep		= new SmrLpRep(null){ BackgroundWorker = bw };

			lprep.Collect(ThreatScanSettings.Current.Proxy.GetProxyConfig(), list, false);
			// Set only once Collect has returned without throwing; an exception from Collect
			// leaves this method before the transaction starts.
			ThreatScanSettings.Current.WasRepDbAvailable = true;

			using (Db db = App.Current.Sdb.OpenDb())
			{
				Sql.TransactionBegin(db);

				try
				{
					ThreatScanSettings.Write(db);

					Dictionary<long, int> scores = new Dictionary<long, int>();

					new Sql<SmrLpTestTbl>(db).Delete();
					SmrLpTest lptncoll = new SmrLpTest(null);
					foreach (Diag.Tables.SmrLpTest lptest in lptncoll.Test(list))
					{
						lptest.Write(db);

						// Sums test scores per file: tests scoring 5, 0 and 3 for one file give 8.
						// The first test is stored even when it scores 0; later zero scores are
						// skipped.
						if (scores.ContainsKey(lptest.FileId))
						{
							// skip 0 value tests to save a few table writes
							if (lptest.Score != 0)
								scores[lptest.FileId] += lptest.Score;
						}
						else
						{
							scores[lptest.FileId] = lptest.Score;
						}
					}

					foreach (ThreatScan.Item item in list)
					{
						// Only Items that received a reputation response get a reputation row and
						// an updated LP row.
						if (item.ReputationResponse != null)
						{
							SmrReputation response		= item.ReputationResponse;
							var rep						= SmrFileRep.Reputation(response.Reputation, response.FirstSeen);
							var prev					= SmrFileRep.Prevelance(response.PrevalenceBand);

							long rep_id					= new SmrRep(item.UID, rep, response.FirstSeen, prev, response.Reputation).Write(db);

							int score					= 0;
							// A UID of 0 or a file with no tests gets score 0.
							if (item.UID == 0 || !scores.TryGetValue(item.UID, out score))
							{
								score = 0;
							}

							SmrLpFile.Update(db, item.UID, rep_id, score, item.LPStatus, item.LPStatusSource);
						}
					}
				
					Sql.TransactionEnd(db);
				}
				catch
				{
					// Any error rolls back the whole transaction, including the deleted tests and
					// the settings write, and returns false.
					Sql.TransactionRollBack(db);
					return false;
				}
			}
			return true;
		}
		#endregion
	}
}
