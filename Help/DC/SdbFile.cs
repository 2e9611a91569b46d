/*
 * Creates or reopens the session database. A fresh start copies the template database to the user
 * temp folder, opens a debug log for it and stamps version and title. A relaunch reopens the file
 * named on the command line and restores state saved in it, from telemetry to working directory
 * and command line.
 */
using System;

using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;

using Alvovio.Help;
using Alvovio.Help.Reporting;
using Alvovio.Help.Globals;

namespace Alvovio.Help.DC
{
	public class SdbFile : DbFile
	{
		public SdbFile(bool isDeletedOnDispose = true) : base(isDeletedOnDispose) { }
		public SdbFile Create(out bool isNewSdbCreated) {
			// Only relaunch takes the reopen path here, reporting no new database; otherwise the
			// result of CreateNew is used.
			isNewSdbCreated = BrileRoProperties.Current.InstanceCmdLine.IsCmdLineOption(CmdLineOption.relaunch) ? CreateFromRelaunch() : CreateNew();
			return this;
		}
		public static SdbFile Create() {
			var sdb = new SdbFile();
			// Null when creating the file fails; the failure has already been reported.
			return sdb.CreateNew() ? sdb : null;
		}

		private bool CreateFromRelaunch() { OpenFromRelaunch(); return false; }
		private bool CreateNew() {
			try {
				if (Create("DalreLinTables.SdDb", ".SdDb")) {
					DebugLog.Current.Initialize(FileNameInTemp + ".log", false, true);
					ChkForDebugMode();

					Settings.Version = BrileRoProperties.Current.Version;
					Settings.Title = SdFactory.Return<IUiProperties>().Title;

					try {
						Settings.Write(this);
					}
					catch (Exception) {
						// One retry; a second failure reaches the outer catch, which reports it
						// and returns false.
						Settings.Write(this);
					}

					return true;
				}
			}
			catch (Exception ex) {
				ex.ReportTo(ReportException.To.Alvovio);
			}
			return false;
		}
		private bool Create(string sourceFile, string ext) {
			bool bError = false;
			try {
				ICopyDatabase copy = SdFactory.Create<ICopyDatabase>(TranslationContext.Local);

				copy.Source = sourceFile;
				// Unique name in the user temp folder with the given extension, such as .SdDb.
				copy.Destination = System.IO.Path.Combine(OsProperties.Current.UserTempPath, StartupFilename.NameDateTimeId + ext);
				copy.Copy();

				Write(copy.Destination);
				_langdb_cache.Clear();

				// bError here holds success: true once the copy and Write finish.
				bError = true;
			}
			catch(Exception ex) {
				ex.ReportTo(ReportException.To.Alvovio);
				bError = false;
			}
			return bError;
		}
		private void ChkForDebugMode() {
			if (BrileRoProperties.Current.CmdLine.IsCmdLineOption(CmdLineOption.debuglog)) {
				DebugLog.Current.IsWriting = true;
				BrileRoProperties.Current.IsDebugMode = true;
			}
		}
		/// <summary>
		/// Value of relaunch when that option is present, otherwise the value of relaunchsafemode.
		/// </summary>
		public static string RelaunchFilename { get { return BrileRoProperties.Current.InstanceCmdLine.GetCmdOption<string>(BrileRoProperties.Current.InstanceCmdLine.IsCmdLineOption(CmdLineOption.relaunch) ? CmdLineOption.relaunch : CmdLineOption.relaunchsafemode); } }
		public SdbFile OpenFromRelaunch() {
			FileNameInTemp = RelaunchFilename;
			DebugLog.Current.Initialize(FileNameInTemp + ".log", false, false);
			FileNameOriginal = string.Empty;
			IsReadOnly = false;
			_langdb_cache.Clear();
			// No file name: only a ping is sent and no database is opened.
			if (string.IsNullOrEmpty(FileNameInTemp)) {
				new PingRelaunch("RebootTypeStr is Unknown as no database file in temp");
			}
			else {
				using (Db db = OpenDb()) {
					ReloadRunGuid(db);
					ReloadPrivateTempDir(db);
					ReloadWorkingDir(db);
					// Must come before the debuglog check below, which reads the CmdLine this call
					// replaces.
					ReloadCommandLine(db);
					ReloadUiProductDisplayMode(db);
					if (BrileRoProperties.Current.CmdLine.IsCmdLineOption(CmdLineOption.debuglog)) {
						DebugLog.Current.IsWriting = true;
						DebugLog.Current.Write(DebugLog.EntryType.Debug, "Database reopened after reboot.");
					}

					var rebootType = BrileRoProperties.Current.InstanceCmdLine.IsCmdLineOption(CmdLineOption.relaunch) ? CmdLineOption.relaunch : CmdLineOption.relaunchsafemode;
					DbLog.Entry(db, DbLog.EntryType.Info, new ObjectName(), "Reboot type: " + rebootType);

					// RebootTypeStr falls back to Unknown when the database has no such value.
					new PingRelaunch(DbVar.Get<string>(db, "RebootTypeStr", "Unknown"));
				}
			}
			return this;
		}
		private void ReloadRunGuid(Db db) {
			try {
				PingSingleton.Current.SessionId = DbVar.Get<string>(db, "Telemetry.SessionId.Sd", PingSingleton.Current.SessionId);
				Ping.PingSeq = DbVar.Get<int>(db, "Telemetry.PingSeq.Sd", 0);
			}
			catch{
				// should only throw here if originating DataCollector was an earlier version without that persistent data
			}

		}
		public void SavePingSeq() {
			using (var db = OpenDb()) {
				// Same key ReloadRunGuid reads, so a relaunched process continues the sequence.
				DbVar.Set<int>(db, "Telemetry.PingSeq.Sd", Ping.PingSeq, new ObjectName());
			}
		}

      	private void ReloadPrivateTempDir(Db db) {
			int pid = DbVar.Get<int>(db, "BrileRo.TempPid", 0);
			// 0 means no process id was stored; otherwise MovePrivateTempFiles is given that id.
			if (pid != 0) {
				BrileRoProperties.Current.PrivateTempDir.MovePrivateTempFiles(pid);
			}
		}
		private void ReloadWorkingDir(Db db) {
			string working_dir = DbVar.Get<string>(db, "BrileRo.WorkingDir", null);
			// Null means nothing stored; a directory that can't be set is ignored.
			if (working_dir != null) {
				try {
					System.IO.Directory.SetCurrentDirectory(working_dir);
				}
				catch {}
			}
        }
		private void ReloadCommandLine(Db db) {
			string str = DbVar.Get<string>(db, "CmdLine.Sd", null);
			if (!string.IsNullOrEmpty(str)) {
				try {
					// Any failure leaves the current command line in place.
					BrileRoProperties.Current.CmdLine = CreateNewCmdLine(BrileRoProperties.Current.InstanceCmdLine, str);
				}
				catch {}
			}
        }
		private void ReloadUiProductDisplayMode(Db db) {
			int i = DbVar.Get<int>(db, "BrileRo.UiProductDisplayMode", 0);
			// 0 means nothing stored; other values are cast to ProductBrand.
			if (0 != i) {
				try {
					SdFactory.Return<IUiProperties>().UiProductDisplayMode = (ProductBrand) i;
				}
				catch { }
			}
		}
		private CmdLine CreateNewCmdLine(CmdLine base_instance, string rawcmdline) {
			string[] args = base_instance.UnquoteCommandLine(rawcmdline);
			// Builds the same runtime type as the base instance, passing the args array as its one
			// constructor argument.
			return System.Activator.CreateInstance(base_instance.GetType(), new object[] { args }) as CmdLine;
        }
	}
}
