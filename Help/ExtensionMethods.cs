using System;
using System.Windows.Forms;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.Globals;

namespace Alvovio.Help
{
	/// <summary>
	/// Static helper classes for the SD-specific framework.
	/// </summary>
	public static class ExtensionMethods
	{
		/// <summary>
		/// Every overload captures ObjectName.ParentMethod itself, so the reported origin is the
		/// method that called ReportTo, not a helper in between.
		/// </summary>
		public static void ReportTo(this Exception ex, ReportException.To to)
		{
			new ReportException(ex, to, ObjectName.ParentMethod).Report();
		}

		public static void ReportTo(this Exception ex, ReportException.To to, string info)
		{
			new ReportException(ex, to, ObjectName.ParentMethod) { Info = info }.Report();
		}

		/// <summary>
		/// Passing a Db always adds To.Db to the destinations, so the given connection is written
		/// to even when the caller's flags leave it out.
		/// </summary>
		public static void ReportTo(this Exception ex, ReportException.To to, Db db)
		{
			new ReportException(ex, to | ReportException.To.Db, ObjectName.ParentMethod) { Db = db }.Report();
		}

		public static void ReportTo(this Exception ex, ReportException.To to, Db db, string info)
		{
			new ReportException(ex, to | ReportException.To.Db, ObjectName.ParentMethod) { Db = db, Info = info }.Report();
		}

		[Obsolete("use ReportTo(To.Db) or ReportTo(To.Db, db)", true)]
		public static void ReportToDb(this Exception ex, Db db)
		{
			// A null db silently skips the entry; nothing is reported anywhere else.
			if (null != db) 
			{
				new CmdLogEntry(ObjectName.ParentMethod, SdCmdLogTbl.EntryType.Exception2, ex.ToString()).Write(db);
			}
		}

		public static void ReportToDb(this Exception ex, Db db, string info)
		{
			if (null != db) 
			{
				// Info is joined straight onto the exception text with no separator, so callers
				// must supply their own trailing space or newline.
				new CmdLogEntry(ObjectName.ParentMethod, SdCmdLogTbl.EntryType.Exception2, info + ex.ToString()).Write(db);
			}
		}

		/// <summary>
		/// The text of an _LT id in the UI's language, from the given or the program's language database.
		/// </summary>
		public static string Translate(this string ltid)
		{
			return LtStringEx.Translate(ltid);
		}

		public static string Translate(this string ltid, DbLang db)
		{
			return LtStringEx.Translate(ltid, db);
		}

		public static string Translate(this string ltid, string iso, DbLang db)
		{
			return LtStringEx.Translate(ltid, iso, db);
		}

		public static string Translate(this LtString ltString)
		{
			return LtStringEx.Translate(ltString.Id);
		}

		/// <summary>
		/// The id's text, or fallback when the language database has none (LtString.FormatOption).
		/// </summary>
		public static string FormatOption(this string ltid, string fallback)
		{
			return LtString.FormatOption(ltid, fallback);
		}

		public static void ReportToAlvovio(this Exception ex)
		{
			new ExceptionCaught(ObjectName.ParentMethod, ex).Send();
		}

		/// <summary>
		/// Entries written here use EntryType.Exception, which marks that the error was also sent
		/// to the vendor; the ReportToDb overloads use Exception2 for local-only entries.
		/// </summary>
		public static void ReportToAlvovio(this Exception ex, Db db)
		{
			new ExceptionCaught(ObjectName.ParentMethod, ex).Send();
			if (null != db) 
			{
				new CmdLogEntry(ObjectName.ParentMethod, SdCmdLogTbl.EntryType.Exception, ex.ToString()).Write(db);
			}
		}

		public static void ReportToAlvovio(this Exception ex, string info)
		{
			new ExceptionCaught(ObjectName.ParentMethod, ex, info).Send();
		}

		public static void ReportToAlvovio(this Exception ex, Db db, string info)
		{
			new ExceptionCaught(ObjectName.ParentMethod, ex, info).Send();
			if (null != db) 
			{
				new CmdLogEntry(ObjectName.ParentMethod, SdCmdLogTbl.EntryType.Exception, info + ex.ToString()).Write(db);
			}
		}

		/// <summary>
		/// Only ExceptionCaught and UncaughtException send anything; any other ping_type only shows
		/// the user, and nothing at all when showUser is false.
		/// </summary>
		public static void ReportToAlvovio(this Exception ex, string message, string handler_name, ExceptionReportType ping_type, bool showUser = true)
		{
			switch (ping_type)
			{
				case ExceptionReportType.ExceptionCaught:
					new ExceptionCaught(ObjectName.ParentMethod, ex).Send();
					break;
				case ExceptionReportType.UncaughtException:
					new UnCaughtException(ex, handler_name).Send();
					break;
				default:
					break;
			}
			if (showUser) ReportToUser(ex, message, true);
		}

		/// <summary>
		/// Logs the message and stack trace, plus one level of inner exception, then shows a
		/// shortened copy unless the tool runs silently.
		/// </summary>
		public static void ReportToUser(this Exception ex, string message = null, bool allow_copy = true)
		{
			var mesg = ex.Message + "\n" + ex.StackTrace;
			if (ex.InnerException != null)
			{
				mesg += "\n" + ex.InnerException.Message + "\n" + ex.InnerException.StackTrace;
			}
			string fullExMesg = mesg;

			// A failing debug log must not stop the user from seeing the error, so its exceptions
			// are swallowed.
			try
			{
				DebugLog.Current.WriteAlways(DebugLog.EntryType.Exception, mesg);
			}
			catch { }

			if ( ! BrileRoProperties.Current.IsSilent)
			{
				// Truncate the exception message.
				int idx = 0;
				const int maxLines = 20;
				// Walks to the twentieth newline; idx ends at that newline, or at -1 when the text
				// has fewer than twenty lines, in which case it is kept whole.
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
				// The length cap applies after the line cap, so a few very long lines are also
				// cut, e.g. 6000 characters on two lines become 4000 plus the ellipsis.
				const int maxLen = 4000;
				if (mesg.Length > maxLen)
				{
					mesg = mesg.Substring(0, maxLen) + '…';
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
						// The caller's message is used as a translation key; if translation
						// throws, the untranslated message is kept as given.
						message = LtStringEx.Translate(message, ui);
					}
				}
				catch
				{
					queryCopyExceptionToClipboard = "Do you want to copy this information to the clipboard?";
					errorCopyingException = "Unable to copy text to clipboard.  Please take a screenshot instead.";
				}
				// A null or empty message adds no leading blank lines.
				message = (string.IsNullOrEmpty(message)) ? "" : message + "\n\n";
				string displayMesg = message + mesg;
				if (allow_copy) displayMesg += "\n\n" + queryCopyExceptionToClipboard;

				if (OsProperties.Current.IsUnixType)
				{
					// The clipboard receives the untruncated text, while the dialog shows the
					// shortened one.
					DisplayToUserConsole(displayMesg, message + fullExMesg, errorCopyingException);
				}
				else
				{
					DisplayToUserWindows(displayMesg, message + fullExMesg, errorCopyingException, allow_copy);
				}
			}
		}

		private static void DisplayToUserConsole(string displayMesg, string fullExMesg, string errorMesg)
		{
			Console.WriteLine(displayMesg);
		}

		/// <summary>
		/// Yes copies the full text to the clipboard; with allow_copy false only OK is offered, so
		/// nothing is copied.
		/// </summary>
		private static void DisplayToUserWindows(string displayMesg, string fullExMesg, string errorMesg, bool allow_copy = true)
		{
			var buttons = allow_copy ? MessageBoxButtons.YesNo : MessageBoxButtons.OK;

			if (SdMessageBox.Show(displayMesg, UiNames.AppNameWithVersion, buttons) == DialogResult.Yes)
			{
				try
				{
					SdClipboard.SetData(DataFormats.StringFormat, UiNames.AppNameWithVersion + Environment.NewLine + fullExMesg);
				}
				catch (Exception)
				{
					SdMessageBox.Show(errorMesg, UiNames.AppNameWithVersion, MessageBoxButtons.OK);
				}
			}
		}

		/// <summary>
		/// Indicates whether the specified item executes a debug option pre-reboot.
		/// </summary>
		public static bool IsPreReboot(this IDebugActionItem item)
		{
			return (item.RebootType & DebugActionRebootType.ExecutePreReboot) == DebugActionRebootType.ExecutePreReboot;
		}

		/// <summary>
		/// Indicates whether the specified item executes a debug option post-reboot.
		/// </summary>
		public static bool IsPostReboot(this IDebugActionItem item)
		{
			return (item.RebootType & DebugActionRebootType.ExecutePostReboot) == DebugActionRebootType.ExecutePostReboot;
		}

		/// <summary>
		/// Indicates whether the specified run mode is a relaunch of the application.
		/// </summary>
		public static bool IsRelaunched(this RunMode mode)
		{
			return mode == RunMode.RelaunchedElevated || mode == RunMode.RelaunchedAsUser;
		}

		/// <summary>
		/// Indicates whether the specified run mode needs a temporary folder.
		/// </summary>
		public static bool RequiresTempFolder(this RunMode mode)
		{
			// Relies on the declared order of RunMode values; every member declared between Normal
			// and Cleanup is included.
			return mode >= RunMode.Normal && mode <= RunMode.Cleanup;
		}

		/// <summary>
		/// Indicates whether the specified run mode needs the product plugins.
		/// </summary>
		public static bool RequiresProductPlugins(this RunMode mode)
		{
			// Also relies on RunMode declaration order for the Normal to CommandLine range.
			return (mode >= RunMode.Normal && mode <= RunMode.CommandLine)
				|| mode == RunMode.Collect
				|| mode == RunMode.Restore;
		}

		/// <summary>
		/// Indicates whether the specified run mode needs the installed products to be detected.
		/// </summary>
		public static bool RequiresProductDetection(this RunMode mode)
		{
			return mode == RunMode.Normal || mode == RunMode.Silent || mode == RunMode.DebugCommand;
		}

		/// <summary>
		/// Indicates whether the specified brand is a single-product brand.
		/// </summary>
		public static bool IsSingle(this ProductBrand brand)
		{
			return brand == ProductBrand.SelsarexConsumer || brand == ProductBrand.AlvovioEnterprise;
		}
	}
}
