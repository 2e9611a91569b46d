using System;
using Alvovio.Diag.Framework;

namespace Alvovio.Help.Globals
{
	/// <summary>
	/// Process-wide settings of the help library; the program creates one instance at start-up,
	/// which becomes Current.
	/// </summary>
	public class SymHelpProperties
	{
		public enum ClrType
		{
			Clr2 = 2,
			Clr4 = 4,
		}

		public enum WppLoggingTraceLevel
		{
			Normal = 0,
			Verbose,
			High,
		}

		public enum WppLoggingMode
		{
			SINGLE = 0,
			MULTI,
		}

		public static SymHelpProperties Current { get; set; }

		public string ExecutionDir { get; set; }
		/// <summary>
		/// The command line this process was started with; CmdLine may be replaced by the one
		/// saved in a reopened database.
		/// </summary>
		public CmdLine InstanceCmdLine { get; set; }
		public CmdLine CmdLine { get; set; }
		public SdOs.OsArchitecture Architecture { get; set; }
		public PrivateTempDir PrivateTempDir { get; set; }
		public WppLoggingTraceLevel DebugLoggingTraceLevel { get; set; }
		public WppLoggingMode DebugLoggingMode { get; set; }
		public bool RecentLogsOnly { get; set; }
		public bool IsAgentDataAvailable { get; set; }
		public bool IsCtuDataAvailable { get; set; }
		public bool IsSilent { get; set; }
		public bool IsBrokenDotNet { get; set; }

		public SymHelpProperties(CmdLine cmdLine)
		{
			ExecutionDir = VerifiedAssembly.ExecutionDir;
			InstanceCmdLine = CmdLine = cmdLine;
			Architecture = Environment.Is64BitOperatingSystem ? SdOs.OsArchitecture.Win64 : SdOs.OsArchitecture.Win32;
			PrivateTempDir = new PrivateTempDir();
			Current = this;
		}
	}
}
