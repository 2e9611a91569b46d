using System;
using System.Linq;

namespace Alvovio.Diag.Tables
{
	/// <summary>
	/// Table to hold diag commands log entries
	/// </summary>
	public class SdCmdLogTbl : Framework.Table
	{
		/// <summary>
		/// The table name is the single source for every Field built below and for ToString, so
		/// renaming it renames the table in all generated SQL.
		/// </summary>
		private const string _tableName = "SdCmdLogTbl";
		/// <summary>
		/// This hides object.ToString with a static member, so it only applies when called on the
		/// type, not on an instance.
		/// </summary>
		public static string ToString() { return _tableName; }
		public Fields Columns { get; private set; }

		//Fields
		public static Framework.Field CmdIdFk { get { return new Framework.Field(_tableName, Fields.CmdIdFk); } }
		/// <summary>
		/// Each access builds a new Field bound to this table name. Nothing is cached, so the
		/// property is cheap to read but yields a fresh object each time.
		/// </summary>
		public static Framework.Field Time_LTH { get { return new Framework.Field(_tableName, Fields.Time_LTH); } }
		public static Framework.Field EntryTypeI { get { return new Framework.Field(_tableName, Fields.EntryTypeI); } }
		public static Framework.Field EntryType_LTH { get { return new Framework.Field(_tableName, Fields.EntryType_LTH); } }
		public static Framework.Field Entry_LTH { get { return new Framework.Field(_tableName, Fields.Entry_LTH); } }
		public static Framework.Field Source_LTH { get { return new Framework.Field(_tableName, Fields.Source_LTH); } }

		/// <summary>
		/// Type of the entry
		/// </summary>
		public enum EntryType
		{
			/// <summary>
			/// The numbers in these comments are the implicit enum values, and they are what gets
			/// stored in EntryTypeI. Append new members at the end, because inserting or reordering
			/// one changes the meaning of rows already stored.
			/// </summary>
			DbError,					// 0
			CmdDebug,                   // 1
			CmdStart,					// 2
			CmdDone,                    // 3
			CmdDup,						// 4
			CmdError,					// 5
			/// <summary>
			/// The obsolete member is an error to use but still holds value 6, which keeps every
			/// later member at its stored number. Removing it would shift all the later values down
			/// by one.
			/// </summary>
			[System.Obsolete("Use CmdExceptionReported or CmdExceptionNotReported to indicate if the exception was reported to Alvovio using the Exception.ToAlvovio() method",true)]
			CmdException,				// 6
			CmdInfo,					// 7
			CmdSetToNotRun,				// 8 - RunAllCmds is used to set an already run cmd to go run again.  When this happens this is logged.
			DataNotCollected,			// 9
			ScriptFileLoad,				// 10
			ScriptFileDone,             // 11
			ScriptFileNotLoaded,        // 12
			CmdStatusDoNotSave,         // 13
			ScriptFileDup,				// 14
			ScanCanceled,				// 15
			FixStart,					// 16
			FixException,				// 17
			FixError,					// 18
			FixDone,					// 19
			CmdExceptionReported,		// 20 
			CmdExceptionNotReported,	// 21
			CmdNotRunByOs,				// 22 used when Support checks the OS
			FindingOk,					// 23
			FindingNoData,				// 24
			FindingFailedHigh,			// 25
			FindingFailedMedium,		// 26
			FindingFailedLow,			// 27
			CtuError,					// 28 DalreLin failed to use the CSH server
			LogAlvovioProduct,			// 29 when a Alvovio product is installed it is noted in this entry
			NATError,					// 30 
			ScanStart,					// 31 time of scan start
			ScanStop,					// 32 time when diag stopped the scan. Normally the same as ScanDone
			ScanExceptionSwallowed,		// 33 an exception is called that does not cause diag to immediately stop running but it still might cause issues in the results. 
			OptionalCmds,				// 34 used to show what optional commands where available for a run. They have not been run
			OptionalCmdRun,				// 35 identifies a command that is optional, that was run.  Use to show what optional files are present.
			OptionalCmdNotRun,			// 36 identifies a command that is optional, that was NOT run. Use to show what optional files are NOT present.
			OptionalCmdNotUsed,			// 37 indicated an optional commands was available for a run but it was not run and for some reason couldn't run.  Reason is in the entry.
			OptionalCmdWithAnEntry,		// 38 if an optional command generated an log entry {soc_laptop_media_shlddatadir will log about its internal puid}

			// Other spellings the collectors use, each the entry type it stands for.
			Debug = CmdDebug, Verbose = CmdDebug, Diagnostic = CmdDebug, PlatformAndVersion = CmdDebug,
			CmdStarting = CmdStart, StartPostBg = CmdStart, cmd = CmdStart,
			CompleteStatus = CmdDone, end = CmdDone, success = CmdDone, Success = CmdDone, FStatus = CmdDone,
			DuplicateCmd = CmdDup,
			Error = CmdError, ERROR = CmdError, Error1 = CmdError, Error_2 = CmdError, ERROR_GENERAL = CmdError,
			GENERAL = CmdError, failure = CmdError, ErrorMessage = CmdError, PropertyError = CmdError,
			SdLogError = CmdError, TestError = CmdError, ScriptError = CmdError, FileError = CmdError,
			Exception = CmdExceptionNotReported, Exception2 = CmdExceptionNotReported,
			ExceptionFault = CmdExceptionNotReported, CaughtException = CmdExceptionNotReported,
			UnhandledException = CmdExceptionNotReported, InfoExcept = CmdExceptionNotReported,
			CaughtExceptionNotReportedToAlvovio = CmdExceptionNotReported,
			CaughtExceptionReportedToAlvovio = CmdExceptionReported,
			Info = CmdInfo, Information = CmdInfo, Informational = CmdInfo, Warning = CmdInfo, Warn = CmdInfo,
			ScriptWarn = CmdInfo, Caution = CmdInfo, User = CmdInfo, Unintended = CmdInfo, Qry1 = CmdInfo,
			REMarkerMissing = CmdInfo,
			AutoFileNotFound = DataNotCollected,
			XAML_START = ScriptFileLoad,
			XAML_END = ScriptFileDone, LoadingScriptCompleted = ScriptFileDone,
			XAML_LOAD_FAIL = ScriptFileNotLoaded, XAML_CANT_RUN = ScriptFileNotLoaded, XAML_EXCEPTION = ScriptFileNotLoaded,
			LoadXamlException = ScriptFileNotLoaded, LoadingDeleteFile = ScriptFileNotLoaded,
			XAML_DUPLICATE = ScriptFileDup,
			HidingReport = CmdStatusDoNotSave,
			AutofixFailure = FixError,
			NotApplicable = CmdNotRunByOs, WrongPlatform = CmdNotRunByOs,
			SCAN_EXCEPTION = ScanExceptionSwallowed,
			DEBUG_SCAN_DONE = ScanStop,
			OptionalCmdInserted = OptionalCmdRun,
			OptionalCmdIgnored = OptionalCmdNotUsed, OptionalCmdNotRegistered = OptionalCmdNotUsed,
			AddingOptionalScriptError = OptionalCmdWithAnEntry,
			FindingHigh = FindingFailedHigh, FindingMedium = FindingFailedMedium, FindingLow = FindingFailedLow,
			Trace = Debug, eStackTrace = Exception,
		}

		/// <summary>
		/// fields in the table.  This is the means to access them in sql statments, when there is no class 
		/// available to easily do it.
		/// </summary>
		public enum Fields
		{
			/// <summary>
			/// Member order fixes the column ordinals, starting at 0. CmdIdFk holds SdCmd.RowId and
			/// is indexed for lookups by command.
			/// </summary>
			[Framework.FieldEnum(Framework.FieldType.Int64, Framework.FieldIndex.Plain)]CmdIdFk = 0,
			[Framework.FieldEnum(Framework.FieldType.DateTime)]Time_LTH,
			/// <summary>
			/// EntryTypeI stores the integer form of EntryType. EntryType_LTH holds its text form.
			/// </summary>
			[Framework.FieldEnum(Framework.FieldType.Integer)]EntryTypeI,
			[Framework.FieldEnum(Framework.FieldType.Text)]EntryType_LTH,
			[Framework.FieldEnum(Framework.FieldType.Text)]Entry_LTH,
			[Framework.FieldEnum(Framework.FieldType.Text)]Source_LTH,
		}
	}

	/// <summary>
	/// A row in SdCmdTbl, one per command run. Log entries in SdCmdLogTbl point at it through
	/// CmdIdFk.
	/// </summary>
	public class SdCmd : Framework.TableRow<SdCmd, SdCmdTbl>
	{
		/// <summary>
		/// ID for the row in the database
		/// </summary>
		[Framework.FieldProperty(typeof(SdCmdTbl), SdCmdTbl.Fields.RowId)]
		public long RowId { get; set; }

		/// <summary>
		/// time the command started
		/// </summary>
		[Framework.FieldProperty(typeof(SdCmdTbl), SdCmdTbl.Fields.StartTime_LTH)]
		public DateTime StartTime { get; set; }

		/// <summary>
		/// time the command ended
		/// </summary>
		[Framework.FieldProperty(typeof(SdCmdTbl), SdCmdTbl.Fields.EndTime_LTH)]
		public DateTime EndTime { get; set; }

		/// <summary>
		/// status of the run for the command
		/// </summary>
		[Framework.FieldProperty(typeof(SdCmdTbl), SdCmdTbl.Fields.RunStatusI, SdCmdTbl.Fields.RunStatus_LTH)]
		public SdCmdTbl.Status RunStatus { get; set; }

		/// <summary>
		/// the source of the command
		/// </summary>
		[Framework.FieldProperty(typeof(SdCmdTbl), SdCmdTbl.Fields.Source_LTH)]
		public Framework.ObjectName Source { get; set; }

		/// <summary>
		/// helper method that writes the row and adds a log entry
		/// </summary>
		/// <param name="db">database to write to</param>
		/// <param name="source">source of the command</param>
		/// <param name="runStatus">status of the run</param>
		/// <param name="logEntry">text of the log entry</param>
		public static void Write(Framework.Db db, Framework.ObjectName source, Tables.SdCmdTbl.Status runStatus, string logEntry)
		{
			// The command row is written first so that RowId is set before the log entry is linked
			// to it. Reversing the two steps would store a CmdIdFk of 0.
			SdCmd cmd = new Tables.SdCmd();
			cmd.StartTime = DateTime.Now;
			// This records a zero-length run: both times are the same instant, and the log entry
			// reuses it as well.
			cmd.EndTime = cmd.StartTime;
			cmd.RunStatus = runStatus;
			cmd.Source = source;
			cmd.Write(db);

			SdCmdLog log = new SdCmdLog();
			log.CmdIdFk = cmd.RowId;
			log.Time = cmd.StartTime;
			// Any status other than RanOk is logged as CmdError, even HasNotRun or Running.
			log.EntryType = Convert(runStatus);
			log.Entry = logEntry;
			log.Source = source;
			log.Write(db);
		}

		/// <summary>
		/// Used to determine if the given command ever ran ok
		/// </summary>
		/// <param name="source">source used to identify diag command (string versus ObjectName)</param>
		public static bool WasRunOk(Framework.Db db, string source)
		{
			// This is an ordinal, case-sensitive comparison against ObjectName.ToString(), made
			// over every row loaded into memory. It returns true if any single run was RanOk,
			// however many failed.
			if(LookupList(db).Where(cmd => cmd.Source.ToString().Equals(source) && cmd.RunStatus == SdCmdTbl.Status.RanOk ).Count() > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// convert status from sd command status to diag command status
		/// </summary>
		/// <param name="runStatus">command status</param>
		private static SdCmdLogTbl.EntryType Convert(SdCmdTbl.Status runStatus)
		{
			// This maps onto exactly two entry types. A status that is not an error and not RanOk
			// is still treated as an error here.
			if (runStatus == SdCmdTbl.Status.RanOk)
			{
				return Tables.SdCmdLogTbl.EntryType.CmdDone;
			}
			else
			{
				return Tables.SdCmdLogTbl.EntryType.CmdError;
			}
		}
	}
}
