using System.Collections.Generic;

namespace Alvovio.Diag.Tables
{
    /// <summary>
	/// Table to represent dalrelin executed commands 
	/// </summary>
	public class SdCmdTbl : Framework.Table
	{
		/// <summary>
		/// This name is the table the SdCmd rows are stored in.
		/// </summary>
		private const string _tableName = "SdCmdTbl";
		public static string ToString() { return _tableName; }
		public Fields Columns { get; private set; }

		//Fields
		public static Framework.Field RowId { get { return new Framework.Field(_tableName, Fields.RowId); } }
		public static Framework.Field StartTime_LTH { get { return new Framework.Field(_tableName, Fields.StartTime_LTH); } }
		public static Framework.Field EndTime_LTH { get { return new Framework.Field(_tableName, Fields.EndTime_LTH); } }
		public static Framework.Field RunStatusI { get { return new Framework.Field(_tableName, Fields.RunStatusI); } }
		public static Framework.Field RunStatus_LTH { get { return new Framework.Field(_tableName, Fields.RunStatus_LTH); } }
		public static Framework.Field Source_LTH { get { return new Framework.Field(_tableName, Fields.Source_LTH); } }

		/// <summary>
		/// fields in the table.  This is the means to access them in sql statments, when there is no class 
		/// available to easily do it.
		/// </summary>
		public enum Fields
		{
            /// <summary>
            /// RowId is the primary key that SdCmdLogTbl.CmdIdFk refers to. RunStatusI and
            /// Source_LTH are indexed for lookups by status and by source.
            /// </summary>
            [Framework.FieldEnum(Framework.FieldType.PrimaryKey)]RowId = 0,
            [Framework.FieldEnum(Framework.FieldType.DateTime)]StartTime_LTH,
            [Framework.FieldEnum(Framework.FieldType.DateTime)]EndTime_LTH,
            [Framework.FieldEnum(Framework.FieldType.Integer, Framework.FieldIndex.Plain)]RunStatusI,
            [Framework.FieldEnum(Framework.FieldType.Text)]RunStatus_LTH,
            [Framework.FieldEnum(Framework.FieldType.Text, Framework.FieldIndex.Plain)]Source_LTH,
		}

		/// <summary>
		/// list of possible status
		/// </summary>
		public enum Status
		{
			/// <summary>
			/// The values in the comments are the stored integers in RunStatusI. Add new members
			/// only at the end.
			/// </summary>
			HasNotRun,                             // 0
			CantRun,                               // 1
			Running,                               // 2
			RunningCanceled,                       // 3
			RanOk,                                 // 4
			RanError,                              // 5
			RanErrorNotPresent,                    // 6
			/// <summary>
			/// This member is kept so that value 7 stays reserved and the later statuses keep their
			/// stored numbers.
			/// </summary>
			[System.Obsolete("Use RanErrorExceptionReported or RanErrorExceptionNotReported to indicate if the exception was reported to Alvovio using the Exception.ToAlvovio() method",true)]
			RanErrorException,                     // 7
			RanErrorTimeout,                       // 8
			RanErrorNotEnoughInfo,                 // 9
			DuplicateCmd,                          // 10 this is on when the cmd was not run and was duplicated in some fashion. the cmd name is in the CmdLog
			CantRunNoName,                         // 11
			RanErrorExceptionReported,             // 12 Exception occured and it was reported to Alvovio usings ToAlvovio()
			RanErrorExceptionNotReported,          // 13 Exception occured and it was NOT reported to Alvovio
			Deleted,                               // 14 Command was removed from cmd table because we are no longer running in OSE mode
			CantRunByOs,                           // 15 This is used for the support checks when checking the OS
			RunningInBackground,                   // 16 The command was actually launch for execution but there was no need for execution monitoring

			// Other spellings the collectors use, each the status it stands for.
			Ready = HasNotRun, Pending = HasNotRun, Unknown = HasNotRun,
			Collect = HasNotRun, CollectCmdWorking = Running,
			Ok = RanOk, OK = RanOk, Success = RanOk, SUCCESS = RanOk, Successful = RanOk, Succeeded = RanOk,
			Complete = RanOk, Completed = RanOk, COMPLETED = RanOk, Done = RanOk, Pass = RanOk,
			Passed_WithNoResult = RanOk, ProgramFinished = RanOk, Collected = RanOk, Fixable = RanOk,
			Canceled = RunningCanceled, Cancelled = RunningCanceled, Aborted = RunningCanceled,
			STOPPED = RunningCanceled, Exit = RunningCanceled,
			Error = RanError, Failed = RanError, CommandFailure = RanError, GENERAL_ERROR = RanError,
			ProcessCommandError = RanError, UnknownError = RanError, OK_Error = RanError,
			LoadXamlFailed = RanError, ParameterMissing = RanError,
			Exception = RanErrorExceptionNotReported, SCAN_EXCEPTION = RanErrorExceptionNotReported,
			NotFound = RanErrorNotPresent, NoDataEmsg = RanErrorNotPresent,
			TimedOut = RanErrorTimeout,
			Incomplete = RanErrorNotEnoughInfo, InComplete = RanErrorNotEnoughInfo, Partial = RanErrorNotEnoughInfo,
			FilesSkipped = RanErrorNotEnoughInfo, Warning = RanErrorNotEnoughInfo,
			Duplicate = DuplicateCmd,
			NotApplicable = CantRun, NotSupported = CantRun, Unsupported = CantRun, Incompatible = CantRun,
			Skip = CantRun,
			WrongPlatforms = CantRunByOs,
			None = HasNotRun, TO_DO = HasNotRun, RUNNING = Running, Executed = RanOk, ERROR = RanError,
			InternalError = RanErrorExceptionNotReported,
		}

		/// <summary>
		/// helper method that picks which status to keep from an old and a new status
		/// </summary>
		/// <param name="oldStatus">status currently held</param>
		/// <param name="newStatus">status to merge in</param>
		/// <returns>the status to keep</returns>
		public static Tables.SdCmdTbl.Status UpdateStatus(Tables.SdCmdTbl.Status oldStatus, Tables.SdCmdTbl.Status newStatus)
		{
			// The merge is order-sensitive only between two errors: the newer error wins. For
			// example, old RanErrorTimeout plus new RanError gives RanError, but old RanError plus
			// new RanOk stays RanError. A non-error always replaces a non-error, so Running
			// followed by RanOk gives RanOk.
			if (oldStatus == newStatus)
			{
				// equal status means no change - too important to skip this one line and get it wrong
				return oldStatus;
			}
			else if (IsError(newStatus))
			{
				// any type of error trumps any other type, including ok
				return newStatus;
			}
			else if (IsError(oldStatus))
			{
				// old status was an error so return that one
				return oldStatus;
			}
			else
			{
				// old status was ok or not run and new status was not an error, so use new
				return newStatus;
			}
		}

		/// <summary>
		/// static list of error status values
		/// </summary>
		private static List<SdCmdTbl.Status> _ErrorStatuses = new List<SdCmdTbl.Status>() { 
			SdCmdTbl.Status.RanError, 
			SdCmdTbl.Status.RanErrorNotPresent, 
			SdCmdTbl.Status.RanErrorTimeout, 
			SdCmdTbl.Status.RanErrorNotEnoughInfo, 
			SdCmdTbl.Status.CantRunNoName, 
			SdCmdTbl.Status.RanErrorExceptionReported, 
			SdCmdTbl.Status.RanErrorExceptionNotReported, };

		/// <summary>
		/// checks if a passed in status is an error state
		/// </summary>
		/// <param name="status">status to check if an error</param>
		/// <returns>true if an error</returns>
		public static bool IsError(Tables.SdCmdTbl.Status status)
		{
			// Statuses not in the list count as non-errors when merging. These include CantRun,
			// CantRunByOs, RunningCanceled, DuplicateCmd and Deleted.
			return _ErrorStatuses.Contains(status);
		}
	}
}
