/*
 * Command-line switches, each with an explicit number from 0 to 91, so a member's value doesn't
 * depend on its position; obsolete members stay declared and keep their numbers.
 */
using System;

namespace Alvovio.Help
{
	public enum CmdLineOption
	{
		/// <summary>
		/// 0 is the enum default, so an unset CmdLineOption reads as ActualCmdLine.
		/// </summary>
		ActualCmdLine = 0,
		allerror = 1,
		allmissing = 2,
		allok = 3,
		allwarning = 4,
		/// <summary>
		/// Obsolete with false only warns, so existing callers still compile.
		/// </summary>
		[Obsolete("Use healthchk, but do not remove.", false)]
		bestchk = 5,
		dbstat = 6,
		debug = 7,
		/// <summary>
		/// SdbFile checks this on the current command line to turn on debug log writing and debug
		/// mode.
		/// </summary>
		debuglog = 8,
		[Obsolete("Use debug, but do not remove.", false)]
		deepdata = 9,
		dest = 10,
		disable = 11,
		enable = 12,
		enforcedb = 13,
		[Obsolete("Use debug, but do not remove.", false)]
		forsupport = 14,
		/// <summary>
		/// Obsolete with true: any reference fails to compile, while 15 stays taken.
		/// </summary>
		[Obsolete("use httpup as only https is now supported, but do not remove.", true)]
		ftpup = 15,
		garvisdb = 16,
		grouppolicy = 17,
		healthchk = 18,
		httpup = 19,
		iso = 20,
		jdbc = 21,
		lang = 22,
		logcmds = 23,
		logkbs = 24,
		[Obsolete("Use ts, but do not remove.", false)]
		lpa = 25,
		mode = 26,
		net2 = 27,
		nogrouppolicy = 28,
		nops = 29,
		notimeout = 30,
		noup = 31,
		open = 32,
		prechk = 33,
		/// <summary>
		/// relaunch and relaunchsafemode carry the database file that SdbFile reopens after a
		/// restart.
		/// </summary>
		relaunch = 34,
		relaunchsafemode = 35,
		s = 36,
		sepwpp = 37,
		[Obsolete("Use ts, but do not remove.", false)]
		spe = 38,
		sqltimeout = 39,
		teldebug = 40,
		tempdir = 41,
		wizno = 42,
		[Obsolete("Use debug, but do not remove.", false)]
		wizprod = 43,
		x = 44,
		wow64 = 45,
		dirs = 46,
		user = 47,
		pass = 48,
		alldata = 49,
		logs = 50,
		prod = 51,
		ts = 52,
		nosys = 53,
		smrdebug = 54,
		evt = 55,
		scan = 56,
		agent = 57,
		limiteddata = 58,
		corrupt = 59,
		ps = 60,
		sepwppdebug = 61,
		sepwppdebugdisable = 62,
		collectpolicyviolator = 63,
		Quite = 64,
		QuietQuick = 65,
		ReportFolder = 66,
		ZEvt = 67,
		AutoDetect = 68,
		DiagnosticFile = 69,
		ReadEvtLogsManual = 70,
		ScanProdsActive = 71,
		LstProds = 72,
		DebugState = 73,
		Help = 74,
		DebugClean = 75,
		ReloadPlugINs = 76,
		Run_Winsys = 77,
		DiagSoftwareOptions = 78,
		DiagSoftwareOptionsNoChoice = 79,
		DiagAllFilesWithoutBoot = 80,
		DiagSDWebScanAnon = 81,
		AllTools = 82,
		ProcessRunningGUI = 83,
		noncp = 84,
		problemReporter = 85,
		instband = 86,
		plugin = 87,
		askqueue = 88,
		AUTODETECTED_MODE = 89,
		EnableDebug = 90,
		AgentTools = 91,
	}
}
