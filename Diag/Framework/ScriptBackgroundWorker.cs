using System;
using System.ComponentModel;

namespace Alvovio.Diag.Framework
{
    public delegate void SdAction();

    /// <summary>
    /// Background worker of a scan: besides the total cancel of BackgroundWorker it can cancel only
    /// the command now running, so the script goes on with its next command.
    /// </summary>
    public class ScriptBackgroundWorker : BackgroundWorker
    {
        private volatile bool _CommandCancel;

        /// <summary>
        /// Cancel only the command now running.
        /// </summary>
        public void CancelCurrentCommandAsync()
        {
            _CommandCancel = true;
        }

        public void ResetCommandCancellation()
        {
            _CommandCancel = false;
        }

        public bool TotalCancellationPending
        {
            get { return CancellationPending; }
        }

        /// <summary>
        /// True when the current command or the whole scan is canceled.
        /// </summary>
        public bool CommandCancellationPending
        {
            get { return _CommandCancel || CancellationPending; }
        }

        public void CheckForCancel()
        {
            if (CommandCancellationPending)
                throw new OperationCanceledException();
        }

        public static ScriptBackgroundWorker Do(Action<ScriptBackgroundWorker> work, SdAction when_complete = null, Action<ProgressChangedEventArgs> progress = null)
        {
            var worker = new ScriptBackgroundWorker();
            ExtensionMethods.Do(worker, work, when_complete, progress);
            return worker;
        }

        public static ScriptBackgroundWorker Do<T>(SdBackgroundWorker.WorkFn<ScriptBackgroundWorker, T> work, Action<RunWorkerCompletedEventArgs> when_complete, Action<ProgressChangedEventArgs> progress = null)
        {
            var worker = new ScriptBackgroundWorker();
            return ExtensionMethods.Do(worker, work, when_complete, progress);
        }
    }
}
