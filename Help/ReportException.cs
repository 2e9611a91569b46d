/*
 * ReportException sends one exception to each destination whose bit is set in a To value: a vendor
 * report through ExceptionCaught, a command-log entry in a database, the debug log, and a dialog
 * or console message for the user. A caller builds it with the exception, the flags and the parent
 * method, may set Db and Info, and then calls Report. Report visits the destinations in a fixed
 * order: vendor, database, log, user. Db and Info are read only while those steps run.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.Globals;

namespace Alvovio.Help
{
	/// <summary>
	/// Reports an exception to any combination of the vendor, the database, the debug log and the user.
	/// </summary>
	public class ReportException
	{
		private readonly Exception _Ex;
		private readonly To _To;
		private readonly ObjectName _ParentMethod;

		internal Db Db { get; set; }

		internal string Info { get; set; }

		internal ReportException(Exception ex, To to, ObjectName parentMethod)
		{
			_Ex = ex;
			_To = to;
			_ParentMethod = parentMethod;
		}

		internal void Report()
		{
			if ((_To & To.Alvovio) == To.Alvovio)
			{
				ToAlvovio();
			}
			if ((_To & To.Db) == To.Db)
			{
				ToDb();
			}
			// All is 255, so any bit above the low byte has no writer of its own and lands here.
			// For example, Az is 1024, and 1024 & ~255 is 1024, which is non-zero, so the debug
			// log gets it.
			if ((_To & To.Log) == To.Log || (_To & ~To.All) != 0)
			{
				ToLog();
			}
			if ((_To & To.User) == To.User)
			{
				ToUser();
			}
		}

		private void ToAlvovio()
		{
			new ExceptionCaught(_ParentMethod, _Ex, Info).Send();
		}

		private void ToDb()
		{
			// Uses the caller's Db when one is set; otherwise it opens the user database for this
			// single write and disposes it. Any failure is swallowed, so the log and user steps
			// that follow in Report still run.
			try
			{
				if (null != Db)
				{
					ToDb(Db);
				}
				else
				{
					using (Db db = UserSdb.Current.OpenDb())
					{
						ToDb(db);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		private void ToDb(Db db)
		{
			// Exception marks an entry whose exception also went to the vendor; Exception2 marks
			// one that did not.
			var entryType = (_To & To.Alvovio) == To.Alvovio
				? SdCmdLogTbl.EntryType.Exception
				: SdCmdLogTbl.EntryType.Exception2;
			new CmdLogEntry(_ParentMethod, entryType, GetExceptionAsStr()).Write(db);
		}

		private void ToLog()
		{
			DebugLog.Current.Write(DebugLog.EntryType.Exception, GetExceptionAsStr());
		}

		private void ToUser()
		{
			// Silent mode shows nothing. If the language database cannot be opened, the English
			// fallback texts below are used.
			if (BrileRoProperties.Current.IsSilent)
			{
				return;
			}
			// Attempt to translate related strings.  If that fails, use English.
			string queryCopyExceptionToClipboard;
			string errorCopyingException;
			try
			{
				using (DbLang ui = UiSdb.Current.OpenDbLang(TranslationContext.Local))
				{
					queryCopyExceptionToClipboard = LtStringEx.Translate("QueryCopyExceptionToClipboard_LT", ui);
					errorCopyingException = LtStringEx.Translate("ErrorCopyingException_LT", ui);
				}
			}
			catch
			{
				queryCopyExceptionToClipboard = "Do you want to copy this information to the clipboard?";
				errorCopyingException = "Unable to copy text to clipboard.  Please take a screenshot instead.";
			}

			var displayMesg = new StringBuilder();
			// The shown text is the user message and a blank line, then the truncated exception,
			// then the clipboard question after two newlines.
			displayMesg.AppendLine(string.Format("{0}{1}", GetUserMesg(), Environment.NewLine));
			displayMesg.AppendLine(CreateExceptionForDisplay());
			displayMesg.AppendFormat("{0}{1}{2}", Environment.NewLine, Environment.NewLine, queryCopyExceptionToClipboard);

			if (OsProperties.Current.IsUnixType)
			{
				DisplayToUserConsole(displayMesg.ToString());
			}
			else
			{
				DisplayToUserWindows(displayMesg.ToString(), errorCopyingException);
			}
		}

		private string CreateExceptionForDisplay()
		{
			// Limits the text to 20 lines, then 4000 characters. With a 30-line trace the loop
			// stops at the 20th newline and the text is cut there with '…'. With 5 lines, IndexOf
			// returns -1 and no line cut happens.
			string mesg = _Ex.ToString();
			// Truncate the exception message.
			int idx = 0;
			const int maxLines = 20;
			for (int i = 0; i < maxLines; ++i)
			{
				idx = mesg.IndexOf('\n', idx + 1);
				if (idx < 0)
				{
					break;
				}
			}
			if (idx > 0)
			{
				mesg = mesg.Substring(0, idx) + '…';
			}
			const int maxLen = 4000;
			if (mesg.Length > maxLen)
			{
				mesg = mesg.Substring(0, maxLen) + '…';
			}
			return mesg;
		}

		private string GetExceptionAsStr()
		{
			var text = new StringBuilder();
			if (!string.IsNullOrEmpty(Info))
			{
				// Info is passed as a format string with no arguments, so braces in it must be
				// doubled or Format throws.
				text.AppendLine(string.Format(Info, new object[0]));
			}
			text.AppendLine(_Ex.ToString());
			return text.ToString();
		}

		private string GetUserMesg()
		{
			bool reported = (_To & To.Alvovio) == To.Alvovio;
			string userMesg;
			try
			{
				using (DbLang ui = UiSdb.Current.OpenDbLang(TranslationContext.Local))
				{
					// The wording depends on whether the To.Alvovio flag is set.
					userMesg = LtStringEx.Translate(reported ? "UnexpectedErrorReported_LT" : "UnexpectedError_LT", ui);
				}
			}
			catch
			{
				userMesg = reported
					? "An unexpected error has occurred which has been reported to Alvovio."
					: "An unexpected error has occured.";
			}
			return userMesg;
		}

		private void DisplayToUserConsole(string displayMesg)
		{
			Console.WriteLine(displayMesg);
		}

		private void DisplayToUserWindows(string displayMesg, string errorMesg)
		{
			// Yes copies the full, untruncated exception text, not the shortened text shown in the
			// dialog.
			if (SdMessageBox.Show(displayMesg, (string)null, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				try
				{
					SdClipboard.SetData(DataFormats.StringFormat, _Ex.ToString());
				}
				catch (Exception)
				{
					SdMessageBox.Show(errorMesg, (string)null, MessageBoxButtons.OK);
				}
			}
		}

		/// <summary>
		/// Destinations an exception can be reported to.
		/// </summary>
		[Flags]
		public enum To
		{
			/// <summary>
			/// Flag values; AlvovioAndUser, AlvovioAndDb and All are combinations of the single
			/// bits.
			/// </summary>
			Alvovio = 1,
			User = 2,
			AlvovioAndUser = 3,
			Db = 4,
			AlvovioAndDb = 5,
			Log = 8,
			/// <summary>
			/// Together, AlvovioAndDb and the other combined values cover only the four low bits,
			/// which are the ones that have writers.
			/// </summary>
			All = 255,

			// Other names callers use for the destinations above.
			UserAndAlvovio = AlvovioAndUser, DebugLogAndDb = Log | Db,
			Database = Db, DBStored = Db, LocalDb = Db,
			Debug = Log, DeveloperLog = Log, Logs = Log,
			Dialog = User, MessageBoxStackTrace = User,

			// Destinations of their own, which the program has no writer for: Report keeps them
			// in the debug log.
			Both = 1 << 8, App = 1 << 9, Az = 1 << 10, BugReportEmail = 1 << 11, DARWIN = 1 << 12,
			MethodSupport = 1 << 13, TechSupport = 1 << 14, ServerLegacy = 1 << 15, SymDiag = 1 << 16,
			Sdr = 1 << 17, ReportAndForget = 1 << 18, Customer = 1 << 19, Document = 1 << 20,
			Console = 1 << 21, DcLog = 1 << 22, Developer = 1 << 23, Diag = 1 << 24, Newline = 1 << 25,
			EventLog = 1 << 26, EventLogAndFile = 1 << 27,
		}
	}
}
