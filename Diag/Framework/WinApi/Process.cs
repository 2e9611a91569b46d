using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;

namespace Alvovio.Diag.Framework.WinApi
{
	/// <summary>
	/// Starting child processes, and process token helpers (user name, privileges, impersonation).
	/// </summary>
	public static class Process
	{
		[Flags]
		public enum LaunchFlags
		{
			None = 0,
			/// <summary>No console window is created for the child.</summary>
			NoWindow = 0x1,
			CreateNoWindow = NoWindow,
			/// <summary>The child's first window starts hidden.</summary>
			NoStartupWindow = 0x2,
			NoDisplay = NoWindow | NoStartupWindow,
			/// <summary>Started through the shell (file associations, URLs).</summary>
			UseShellExecute = 0x4,
			Shell = UseShellExecute,
			/// <summary>The call returns only when the child has exited.</summary>
			WaitForChildProcessToTerminate = 0x8,
			/// <summary>The call returns at once; the child runs on after the caller.</summary>
			WaitForParentProcess = 0x10,
			/// <summary>The child does not ask for elevation of its own (it runs as the invoker).</summary>
			NotElevated = 0x20,
			/// <summary>Marks a launch made on behalf of the diagnostic tool itself.</summary>
			ParentIsDiagnostic = 0x40,
		}

		/// <summary>
		/// Starts a program. View Native starts it with WOW64 file-system redirection off; worker
		/// (when given) cancels the wait for the child. Returns the started process (null when the
		/// shell handed the launch to a running process).
		/// </summary>
		public static System.Diagnostics.Process LaunchChildProcess(string exe_path, string arguments, LaunchFlags flags, string working_dir = null,
			StringDictionary environment = null, SystemView view = SystemView.Default, BackgroundWorker worker = null)
		{
			ProcessStartInfo si = new ProcessStartInfo(exe_path, arguments ?? "");
			si.UseShellExecute = (flags & LaunchFlags.UseShellExecute) != 0;
			si.CreateNoWindow = (flags & LaunchFlags.NoWindow) != 0;
			if ((flags & LaunchFlags.NoStartupWindow) != 0) {
				si.WindowStyle = ProcessWindowStyle.Hidden;
			}
			if (working_dir != null) {
				si.WorkingDirectory = working_dir;
			}
			if (!si.UseShellExecute) {
				if (environment != null) {
					foreach (string key in environment.Keys) {
						si.EnvironmentVariables[key] = environment[key];
					}
				}
				if ((flags & LaunchFlags.NotElevated) != 0) {
					si.EnvironmentVariables["__COMPAT_LAYER"] = "RunAsInvoker";
				}
			}
			System.Diagnostics.Process p;
			using (new DisableWow64(view == SystemView.Native && Environment.OSVersion.Platform == PlatformID.Win32NT)) {
				p = System.Diagnostics.Process.Start(si);
			}
			if (p != null && (flags & LaunchFlags.WaitForChildProcessToTerminate) != 0) {
				while (!p.WaitForExit(500)) {
					if (worker != null && worker.CancellationPending) {
						throw new OperationCanceledException();
					}
				}
			}
			return p;
		}

		/// <summary>
		/// Runs a program to its end and returns what it wrote to standard output (and error).
		/// With pollParent the worker is polled while waiting, and a cancel kills the child.
		/// </summary>
		public static string LaunchAndCaptureOutput(string exe_path, string[] arguments, LaunchFlags flags, BackgroundWorker worker = null, bool pollParent = false)
		{
			StringBuilder args = new StringBuilder();
			foreach (string a in arguments ?? new string[0]) {
				if (args.Length > 0) {
					args.Append(' ');
				}
				args.Append(FileSystem.QuoteForCommandLine(a));
			}
			ProcessStartInfo si = new ProcessStartInfo(exe_path, args.ToString());
			// Output can only be captured from a process started without the shell.
			si.UseShellExecute = false;
			si.CreateNoWindow = (flags & (LaunchFlags.NoWindow | LaunchFlags.UseShellExecute)) != 0;
			si.RedirectStandardOutput = true;
			si.RedirectStandardError = true;
			StringBuilder output = new StringBuilder();
			using (System.Diagnostics.Process p = new System.Diagnostics.Process()) {
				p.StartInfo = si;
				p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
				p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
				p.Start();
				p.BeginOutputReadLine();
				p.BeginErrorReadLine();
				while (!p.WaitForExit(500)) {
					if (pollParent && worker != null && worker.CancellationPending) {
						p.Kill();
						throw new OperationCanceledException();
					}
				}
				p.WaitForExit();
			}
			return output.ToString();
		}

		/// <summary>Opens a file or URL with its associated program.</summary>
		public static void LaunchFileOrURL(string file_or_url)
		{
			System.Diagnostics.Process.Start(new ProcessStartInfo(file_or_url) { UseShellExecute = true });
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern bool IsWow64Process(IntPtr hProcess, out bool wow64);

		/// <summary>True for a 32-bit process on 64-bit Windows.</summary>
		public static bool IsWow64Process(System.Diagnostics.Process process)
		{
			bool wow64;
			try {
				if (!IsWow64Process(process.Handle, out wow64)) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
			}
			catch (EntryPointNotFoundException) {
				return false;
			}
			return wow64;
		}

		#region Tokens

		const int TOKEN_QUERY = 0x0008;
		const int TOKEN_DUPLICATE = 0x0002;
		const int TOKEN_IMPERSONATE = 0x0004;
		const int TOKEN_ADJUST_PRIVILEGES = 0x0020;
		const int PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;
		const int SE_PRIVILEGE_ENABLED = 0x2;

		[DllImport("advapi32.dll", SetLastError = true)]
		static extern bool OpenProcessToken(IntPtr process, int access, out IntPtr token);

		[DllImport("advapi32.dll", SetLastError = true)]
		static extern bool DuplicateTokenEx(IntPtr token, int access, IntPtr attributes, int impersonation_level, int token_type, out IntPtr new_token);

		[DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		static extern bool LookupPrivilegeValue(string system, string name, out long luid);

		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		struct TOKEN_PRIVILEGES
		{
			public int PrivilegeCount;
			public long Luid;
			public int Attributes;
		}

		[DllImport("advapi32.dll", SetLastError = true)]
		static extern bool AdjustTokenPrivileges(IntPtr token, bool disable_all, ref TOKEN_PRIVILEGES state, int length, IntPtr previous, IntPtr return_length);

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern IntPtr OpenProcess(int access, bool inherit, int pid);

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern bool CloseHandle(IntPtr handle);

		/// <summary>DOMAIN\user of the account a process runs as.</summary>
		public static string GetProcessUserName(IntPtr process_handle)
		{
			IntPtr token;
			if (!OpenProcessToken(process_handle, TOKEN_QUERY, out token)) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			try {
				using (WindowsIdentity id = new WindowsIdentity(token)) {
					return id.Name;
				}
			}
			finally {
				CloseHandle(token);
			}
		}

		public static string GetProcessUserName(int process_id)
		{
			IntPtr h = OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, false, process_id);
			if (h == IntPtr.Zero) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			try {
				return GetProcessUserName(h);
			}
			finally {
				CloseHandle(h);
			}
		}

		public enum TokenPrivilege
		{
			SystemTime,
			Shutdown,
		}

		static string PrivilegeName(TokenPrivilege privilege)
		{
			switch (privilege) {
			case TokenPrivilege.SystemTime: return "SeSystemtimePrivilege";
			case TokenPrivilege.Shutdown: return "SeShutdownPrivilege";
			}
			throw new ArgumentException("privilege");
		}

		/// <summary>Enables a privilege in this process's token; false when the token does not hold it.</summary>
		public static bool AddTokenPrivilege(TokenPrivilege privilege)
		{
			IntPtr token;
			if (!OpenProcessToken(System.Diagnostics.Process.GetCurrentProcess().Handle, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, out token)) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			try {
				TOKEN_PRIVILEGES tp = new TOKEN_PRIVILEGES { PrivilegeCount = 1, Attributes = SE_PRIVILEGE_ENABLED };
				if (!LookupPrivilegeValue(null, PrivilegeName(privilege), out tp.Luid)) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
				// AdjustTokenPrivileges succeeds also when it could not assign the privilege; only
				// the last error tells (ERROR_NOT_ALL_ASSIGNED).
				bool ok = AdjustTokenPrivileges(token, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero);
				return ok && Marshal.GetLastWin32Error() == 0;
			}
			finally {
				CloseHandle(token);
			}
		}

		/// <summary>A token handle, closed on Dispose.</summary>
		public class ProcessToken : IDisposable
		{
			public IntPtr Handle { get; private set; }

			internal ProcessToken(IntPtr handle)
			{
				Handle = handle;
			}

			public void Dispose()
			{
				if (Handle != IntPtr.Zero) {
					CloseHandle(Handle);
					Handle = IntPtr.Zero;
				}
			}
		}

		/// <summary>An impersonation copy of this process's own token.</summary>
		public static ProcessToken OpenTokenForImpersonation()
		{
			IntPtr token, dup;
			if (!OpenProcessToken(System.Diagnostics.Process.GetCurrentProcess().Handle, TOKEN_QUERY | TOKEN_DUPLICATE | TOKEN_IMPERSONATE, out token)) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			try {
				// SecurityImpersonation (2), TokenImpersonation (2)
				if (!DuplicateTokenEx(token, TOKEN_QUERY | TOKEN_IMPERSONATE | TOKEN_DUPLICATE, IntPtr.Zero, 2, 2, out dup)) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
			}
			finally {
				CloseHandle(token);
			}
			return new ProcessToken(dup);
		}

		#endregion
	}
}
