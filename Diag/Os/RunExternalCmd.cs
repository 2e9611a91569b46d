using System;
using System.Diagnostics;
using System.IO;
using System.Security.Permissions;
using System.Text;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Os
{
	/// <summary>
	/// Utility class to execute external programs for the command tab.
	/// The common thing between all these will be passing a fullAppPath for
	/// the exe file.
	/// </summary>
	public class RunExternalCmd
	{
		/// <summary>
		///   Executes the external tool command and wait for the command to finish.
		/// </summary>
		/// <remarks>
		/// The timeout limits how long to wait for the command to finish.
		/// The default of false for dotNetClass will use the non-managed version, which requires setting
		/// the parameter to true if dotNetClass execution is desired.
		/// </remarks>
		///
		/// <param name="fullExeFilePath">
		///   Full Path Executable File Name
		/// </param>
		///
		/// <param name="fullFilePathDump">
		///   Path to the output dump file used as the exe argument.
		/// </param>
		///
		/// <param name="exeArgs">
		///   Arguments to be used with the exe execution
		/// </param>
		///
		/// <param name="view">
		///   View passed in to set the system view
		/// </param>
		///
		/// <param name="timeout">
		///   The timeout for how long the command should run
		/// </param>
		///
		/// <param name="dotNetClass">
		///   dotNetClass
		///       flag to determine whether to use managed or unmanaged code
		/// </param>
		///
		/// <param name="useOutputFileNameInExeArgument">
		///   useOutputFileNameInExeArgument
		///       flag to determine whether using output file as exe argument
		/// </param>
		///
		/// <param name="bw">
		/// The script background worker.
		/// </param>
		[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
		public static bool ExecuteApp(string fullExeFilePath, string fullFilePathDump, string exeArgs, SystemView view = SystemView.Native, int timeout = 300000, Alvovio.Diag.Framework.ScriptBackgroundWorker bw = null, bool dotNetClass = false, bool useOutputFileNameInExeArgument = false)
		{
			// A missing executable path is treated as "not finished" without reporting anything.
			if (string.IsNullOrEmpty(fullExeFilePath))
				return false;

			bool processFinished = false;

			try
			{
				// The managed branch captures stdout and stderr into memory and writes them to the
				// dump file; the other branch hands the dump path to the child on its command
				// line.
				if (dotNetClass)
				{
					StringBuilder output = new StringBuilder();
					System.Diagnostics.Process process = new System.Diagnostics.Process();
					process.StartInfo.CreateNoWindow = true;
					process.StartInfo.RedirectStandardOutput = true;
					process.StartInfo.RedirectStandardError = true;
					// Both streams append to one buffer, so the dump interleaves output and error
					// lines in arrival order; the lock keeps the two event threads from appending at once.
					process.OutputDataReceived += (sender, args) => { lock (output) output.AppendLine(args.Data); };
					process.ErrorDataReceived += (sender, args) => { lock (output) output.AppendLine(args.Data); };
					process.StartInfo.UseShellExecute = false;
					// Quotes are stripped as in the other branch; the launcher quotes the path itself.
					process.StartInfo.FileName = fullExeFilePath.Replace("\"", "");
					if (useOutputFileNameInExeArgument)
						process.StartInfo.Arguments = exeArgs + fullFilePathDump;
					else
						process.StartInfo.Arguments = exeArgs;

					try
					{
						process.Start();
					}
					catch (Exception)
					{
					}
					// Async reads must begin after Start; if Start failed above, these calls throw
					// and land in the general handler below.
					process.BeginOutputReadLine();
					process.BeginErrorReadLine();

					// Polls once per second so cancellation is noticed within about a second; this
					// loop has no timeout of its own.
					while (process.WaitForExit(1000) == false)
						if (bw != null && bw.CommandCancellationPending)
						{
							// The child is killed before the cancel exception so it does not
							// outlive the script.
							process.Kill();
							throw new OperationCanceledException();
						}
					// The timed wait can return before the last output lines are handed over; the
					// untimed one waits for them.
					process.WaitForExit();

					try
					{
						// When the dump path was passed as an argument the tool writes the file
						// itself, so captured output is not written here.
						if (!useOutputFileNameInExeArgument)
							File.WriteAllText(fullFilePathDump.Replace("\\", "\\\\").Replace("\"", ""), output.ToString());
					}
					catch (Exception)
					{
					}

					// The process has already exited by this point, so this returns almost at
					// once.
					processFinished = process.WaitForExit(timeout);
				}
				else
				{
					var flags = Framework.WinApi.Process.LaunchFlags.WaitForChildProcessToTerminate;
					// Quotes are stripped from the executable path only; the argument string is
					// passed as given.
					System.Diagnostics.Process process = Framework.WinApi.Process.LaunchChildProcess(fullExeFilePath.Replace("\"", ""), exeArgs + fullFilePathDump, flags, null, null, view);
					if (process != null)
					{
						processFinished = process.WaitForExit(timeout);
					}
				}
			}
			catch(OperationCanceledException)
			{
				// Cancellation is rethrown so the caller's worker can stop; all other failures are
				// reported and swallowed.
				throw;
			}
			catch (Exception ex)
			{
				string stackInfo = string.Format(
					"FullExeFilePath: '{0}', " +
					"FullFilePathDump: '{1}', " +
					"ExeArgs: '{2}', " +
					"View: '{3}', " +
					"Caller: '{4}'",
					fullExeFilePath.IfNullOrEmpty(string.Empty),
					fullFilePathDump.IfNullOrEmpty(string.Empty),
					exeArgs.IfNullOrEmpty(string.Empty),
					view,
					ObjectName.ParentMethodsAsString);

				ex.ReportTo(ReportException.To.ReportAndForget, stackInfo);
			}

			// False means the command was not started, failed, or did not finish within the
			// timeout.
			return processFinished;
		}

		/// <summary>
		/// Variant that always launches without a window and returns true once the process has
		/// exited, regardless of the timeout argument.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
		public static bool ExecuteApp_S(string fullExeFilePath, string fullFilePathDump, string exeArgs, SystemView view = SystemView.Native, int timeout = 300000, Alvovio.Diag.Framework.ScriptBackgroundWorker bw = null)
		{
			if (string.IsNullOrEmpty(fullExeFilePath))
				return false;

			new SecurityPermission(PermissionState.None).Assert();

			string sCmdLine = exeArgs + fullFilePathDump;
			string exepath = fullExeFilePath.Replace("\"", "");
			DebugLog.Current.Write(DebugLog.EntryType.Info,
								   "ExecuteApp_S() - exepath: " + exepath +
								   " | sCmdLine: " + sCmdLine +
								   " | ExeArgs: " + exeArgs);
			try
			{
                const Framework.WinApi.Process.LaunchFlags flags = Framework.WinApi.Process.LaunchFlags.NoStartupWindow | Framework.WinApi.Process.LaunchFlags.WaitForChildProcessToTerminate;
				System.Diagnostics.Process p = Framework.WinApi.Process.LaunchChildProcess(exepath, sCmdLine, flags, null, null, view);
				if (p != null)
				{
					// Waits with no upper bound; only cancellation can end this loop early.
					while (p.WaitForExit(1000) == false)
                        if (bw != null && bw.CommandCancellationPending)
						{
							p.Kill();
                            throw new OperationCanceledException();
						}
				}
				// True is also returned when the launch gives back no process.
				return true;
			}
			catch(OperationCanceledException)
			{
				throw;
			}
			catch (Exception ex)
			{
				string stackInfo = string.Format(
					"FullExeFilePath: '{0}', " +
					"FullFilePathDump: '{1}', " +
					"ExeArgs: '{2}', " +
					"View: '{3}', " +
					"Caller: '{4}'",
					fullExeFilePath.IfNullOrEmpty(string.Empty),
					fullFilePathDump.IfNullOrEmpty(string.Empty),
					exeArgs.IfNullOrEmpty(string.Empty),
					view,
					ObjectName.ParentMethodsAsString);

				ex.ReportTo(ReportException.To.ReportAndForget, stackInfo);
        // Failures are reported but not rethrown, so the caller sees only false.
        return false;
			}
		}
	}
}
