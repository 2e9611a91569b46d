using Alvovio.Help;
using Alvovio.Help.Globals;
using Alvovio.Diag.Framework;
using Alvovio.Diag;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Values are numbered explicitly; keep each number unchanged.
	/// </summary>
	public enum FinalResultType
	{
		NoReport = 0,
		ReportLp = 1,
        ReportLpSave = 2,
		ReportSpe = 3,
		RebootRootKit = 4,
		RebootRemove = 5,
		Canceled = 6,
        SmrException = 7,
        Report = 8,
        ReportThreatAnalysis = 9,
        ReportSEPAnalysis = 10,

		/// <summary>The threat page was closed (SMRUiScanViewModel.Close).</summary>
		Exit = 11,
		/// <summary>Added to a result when the scan changed the programs it found (set to be removed).</summary>
		Modified = 16,

		// Other names callers use.
		Undefined = NoReport,
		OK = Report, Ok = Report, Complete = Report, ScanCompleted = Report,
		Cancel = Canceled, Interrupted = Canceled,
		Exception = SmrException, NotOkFaulted = SmrException,
		Reboot = RebootRemove, PendingReboot = RebootRemove, NotOkRebootRequired = RebootRemove,
		TripwireRemainsAfterRootkitScan = RebootRootKit,
	}
}
