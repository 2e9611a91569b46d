/*
 * Action item contract used by autofix: Run takes a status callback and a background worker and
 * returns a command status, while NameUpdated signals a changed name when IsNameDynamic.
 */
using System;

using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;

namespace Alvovio.Help
{
	[Flags]
	public enum DebugActionRebootType
	{
		NoActionOnReboot,
		ExecutePreReboot,
		ExecutePostReboot,
		/// <summary>
		/// 3, which is ExecutePreReboot|ExecutePostReboot.
		/// </summary>
		ExecutePreAndPostReboot,

		// Other names callers use.
		No = NoActionOnReboot,
		/// <summary>
		/// Optional is also 0, the same as No.
		/// </summary>
		Optional = NoActionOnReboot,
		Warm = ExecutePreReboot,
	}

	public interface IDebugActionItem
	{
		DebugActionRebootType RebootType { get; }
		bool ConfirmationRequired { get; }
		bool StopOnFailure { get; }
		string Name { get; }
		string StatusText { get; }
		SdRptTbl.StatusType Status { get; }
		SdCmdTbl.Status RunStatus { get; }

		bool IsNameDynamic { get; }
		event EventHandler NameUpdated;

		SdCmdTbl.Status Run(SdAction update_status_callback, ScriptBackgroundWorker bw);

		string UserInfoMessage { get; set; }
		string UserInfoMessageLinkText { get; set; }
	}

}
