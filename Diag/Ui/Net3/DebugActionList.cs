/*
 * Wraps debug actions for display and defines the concrete actions of a debug run: turning product
 * debug settings on or back, starting a reboot, running a setup step after the reboot, and
 * clearing that reboot. DebugActionListItem passes an action's properties through to bindings and
 * raises change notices when the action reports progress or a new name. Each concrete action hands
 * a reboot type to the base constructor and returns RanOk or RanError from OnTakeAction. The
 * settings and reboot actions take their result from a host interface, while the setup and cancel
 * actions report RanOk whenever their call returns.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The debug actions that the reproduce step runs, each wrapped for display and run order.
    /// </summary>
    public static class DebugActionList
    {
        /// <summary>
        /// One action of the list: its name and status for the page, and when it runs around a
        /// reboot.
        /// </summary>
        public class DebugActionListItem : NotifyPropertyChanged
        {
            public DebugActionListItem(IDebugActionItem action)
            {
                Item = action;
                // The handler puts a reference to this wrapper in the action's event, so the
                // wrapper stays alive as long as the action does; only Name is raised here, since
                // Run raises the status properties.
                action.NameUpdated += (s, e) => OnPropertyChanged("Name");
            }

            public IDebugActionItem Item { get; private set; }

            public string Name { get { return Item.Name; } }
            public string StatusText { get { return Item.StatusText; } }
            public SdRptTbl.StatusType Status { get { return Item.Status; } }
            public bool HasNotRun { get { return Item.RunStatus == SdCmdTbl.Status.HasNotRun; } }
            public bool IsRunning { get { return Item.RunStatus == SdCmdTbl.Status.Running; } }
            /// <summary>
            /// A type test, so a RebootDebugAction or any subclass of it counts as the reboot.
            /// </summary>
            public bool IsReboot { get { return Item is RebootDebugAction; } }
            public bool IsStopOnFailure { get { return Item.StopOnFailure; } }
            public bool NeedsRunPostReboot { get { return Item.IsPostReboot(); } }
            public string UserInfoMessage { get { return Item.UserInfoMessage; } }

            public void Run(ScriptBackgroundWorker bw)
            {
                // The callback raises the four properties that depend on the run state, so
                // bindings refresh on each progress report; Name, UserInfoMessage and the reboot
                // flags are not raised here.
                Item.Run(() =>
                {
                    OnPropertyChanged("Status");
                    OnPropertyChanged("StatusText");
                    OnPropertyChanged("IsRunning");
                    OnPropertyChanged("HasNotRun");
                }, bw);
            }
        }
    }

    /// <summary>
    /// Turns the selected products' debug settings on (or back to what they were).
    /// </summary>
    public class ConfigureSystemDebugAction : DebugActionItem
    {
        public interface IControlDebug
        {
            bool EnableDebug();
            bool DisableDebug();
        }

        private readonly IControlDebug _Control;
        private readonly bool _Enable;

        /// <summary>
        /// Enabling passes ExecutePreReboot and restoring passes NoActionOnReboot, so one class
        /// serves both directions, differing only in reboot type and control call.
        /// </summary>
        public ConfigureSystemDebugAction(IControlDebug control, bool enable)
            : base(enable ? DebugActionRebootType.ExecutePreReboot : DebugActionRebootType.NoActionOnReboot)
        {
            _Control = control;
            _Enable = enable;
        }

        /// <summary>
        /// A failure here ends DebugActionPageVM's run loop before the later actions are taken.
        /// </summary>
        public override bool StopOnFailure { get { return true; } }

        public override string Name
        {
            get { return _Enable ? "EnableDebugSettings_LT" : "RestoreDebugSettings_LT"; }
        }

        public override string StatusText
        {
            get { return Status.ToString(); }
        }

        protected override SdCmdTbl.Status OnTakeAction(ScriptBackgroundWorker bw)
        {
            // The control's bool maps straight to the status: EnableDebug returning false gives
            // RanError.
            bool ok = _Enable ? _Control.EnableDebug() : _Control.DisableDebug();
            return ok ? SdCmdTbl.Status.RanOk : SdCmdTbl.Status.RanError;
        }
    }

    /// <summary>
    /// Sets the reboot that the debug settings need; the page shuts down after it.
    /// </summary>
    public class RebootDebugAction : DebugActionItem
    {
        public interface IDebugReboot
        {
            bool IsRebootedForDebug { get; }
            bool BeginReboot();
        }

        private readonly IDebugReboot _Host;

        public RebootDebugAction(IDebugReboot host)
            : base(DebugActionRebootType.ExecutePreReboot)
        {
            _Host = host;
        }

        /// <summary>
        /// Of the actions here, only this one overrides ConfirmationRequired to true.
        /// </summary>
        public override bool ConfirmationRequired { get { return true; } }
        public override bool StopOnFailure { get { return true; } }
        public override string Name { get { return "RebootComputer_LT"; } }
        public override string StatusText { get { return Status.ToString(); } }

        protected override SdCmdTbl.Status OnTakeAction(ScriptBackgroundWorker bw)
        {
            // BeginReboot's result alone decides the status; IsRebootedForDebug is not read by
            // this class.
            return _Host.BeginReboot() ? SdCmdTbl.Status.RanOk : SdCmdTbl.Status.RanError;
        }
    }

    /// <summary>
    /// After the reboot for debug, runs the given setup (the scan settings are saved again).
    /// </summary>
    public class DebugRebootSetupAction : DebugActionItem
    {
        private readonly Action _Setup;

        public DebugRebootSetupAction(Action setup)
            : base(DebugActionRebootType.ExecutePostReboot)
        {
            _Setup = setup;
        }

        public override string Name { get { return "PrepareScanAfterReboot_LT"; } }
        public override string StatusText { get { return Status.ToString(); } }

        protected override SdCmdTbl.Status OnTakeAction(ScriptBackgroundWorker bw)
        {
            // If the delegate throws, the method returns no status.
            _Setup();
            return SdCmdTbl.Status.RanOk;
        }
    }

    /// <summary>
    /// Clears the reboot that was set for debug logging.
    /// </summary>
    public class DebugRebootCancelAction : DebugActionItem
    {
        public DebugRebootCancelAction()
            : base(DebugActionRebootType.NoActionOnReboot)
        {
        }

        public override string Name { get { return "CancelDebugReboot_LT"; } }
        public override string StatusText { get { return Status.ToString(); } }

        protected override SdCmdTbl.Status OnTakeAction(ScriptBackgroundWorker bw)
        {
            // Works through the global AppUi.Current instead of a host interface, which is why the
            // constructor takes no arguments.
            AppUi.Current.ClearReboot();
            return SdCmdTbl.Status.RanOk;
        }
    }
}
