using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Help
{
	/// <summary>
	/// An action of the debug page (start an app, delete a folder ...): Run takes the action and
	/// keeps its outcome in RunStatus.
	/// </summary>
	public abstract class DebugActionItem : IDebugActionItem
	{
		protected DebugActionItem(DebugActionRebootType rebootType)
		{
			RebootType = rebootType;
			RunStatus = SdCmdTbl.Status.HasNotRun;
		}

		public DebugActionRebootType RebootType { get; private set; }
		public virtual bool ConfirmationRequired { get { return false; } }
		public virtual bool StopOnFailure { get { return false; } }
		public abstract string Name { get; }
		public abstract string StatusText { get; }

		/// <summary>
		/// Ok after a successful run, Canceled when the run was cancelled, NoData before any run,
		/// else Error.
		/// </summary>
		public SdRptTbl.StatusType Status
		{
			get
			{
				if (RunStatus == SdCmdTbl.Status.RanOk)
					return SdRptTbl.StatusType.Ok;
				if (RunStatus == SdCmdTbl.Status.RunningCanceled)
					return SdRptTbl.StatusType.Canceled;
				return RunStatus == SdCmdTbl.Status.HasNotRun ? SdRptTbl.StatusType.NoData : SdRptTbl.StatusType.Error;
			}
		}

		public SdCmdTbl.Status RunStatus { get; protected set; }

		public virtual bool IsNameDynamic { get { return false; } }
		public event EventHandler NameUpdated;

		protected void OnNameUpdated()
		{
			if (NameUpdated != null)
				NameUpdated(this, EventArgs.Empty);
		}

		public SdCmdTbl.Status Run(SdAction update_status_callback, ScriptBackgroundWorker bw)
		{
			RunStatus = SdCmdTbl.Status.Running;
			if (update_status_callback != null)
				update_status_callback();
			// An action reached after the run was cancelled is not taken.
			RunStatus = bw != null && bw.CancellationPending ? SdCmdTbl.Status.RunningCanceled : OnTakeAction(bw);
			if (update_status_callback != null)
				update_status_callback();
			return RunStatus;
		}

		protected abstract SdCmdTbl.Status OnTakeAction(ScriptBackgroundWorker bw);

		public string UserInfoMessage { get; set; }
		public string UserInfoMessageLinkText { get; set; }
	}
}
