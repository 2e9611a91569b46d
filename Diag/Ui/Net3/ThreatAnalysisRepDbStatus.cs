/*
 * Keeps one shared record of whether the reputation database is reachable and checks it on a
 * BackgroundWorker. UpdateStatus sets the status to Testing and starts a worker unless a test is
 * already running. The worker calls SmrScanBase.UpdateIsRepDbAvailable2 and stores Available or
 * NotAvailable. The completion handler then clears the worker field and raises the change notice.
 * One lock guards the instance creation, the status and the worker field.
 */
using System.ComponentModel;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Smr;

namespace Alvovio.Diag.Ui.Net3
{
    public class ThreatAnalysisRepDbStatus : NotifyPropertyChanged
    {
        private static readonly object _mutex = new object();

        private static ThreatAnalysisRepDbStatus _Current = null;
        public static ThreatAnalysisRepDbStatus Current
        {
            get
            {
                lock (_mutex)
                {
                    // Creating the instance inside the lock means concurrent first calls all
                    // receive the same instance.
                    if (_Current == null) _Current = new ThreatAnalysisRepDbStatus();
                    return _Current;
                }
            }
        }

        public enum Status
        {
            /// <summary>
            /// NotTested is zero, the default that RepDbStatus holds before UpdateStatus first
            /// runs.
            /// </summary>
            NotTested = 0,
            Testing = 1,
            Available = 2,
            NotAvailable = 3,
        }

        public Status RepDbStatus { get; private set; }

        public ThreatAnalysisRepDbStatus()
        {
        }

        private BackgroundWorker _bw;

        public void UpdateStatus()
        {
            lock (_mutex)
            {
                // While a test is running, further calls start no second worker.
                if (RepDbStatus != Status.Testing)
                {
                    RepDbStatus = Status.Testing;

                    _bw = new BackgroundWorker { WorkerSupportsCancellation = true };
                    _bw.DoWork += CheckRepDb;
                    _bw.RunWorkerCompleted += RepDbCheckComplete;
                    _bw.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Cancel the background thread, if any (ignore errors)
        /// </summary>
        public void Cancel()
        {
            try
            {
                // When no worker exists, any exception from this call is ignored.
                _bw.CancelAsync();
            }
            catch
            {
                // ignore
            }
        }

        private void CheckRepDb(object sender, DoWorkEventArgs e)
        {
            var isAvailable = SmrScanBase.UpdateIsRepDbAvailable2(sender as BackgroundWorker);

            // A cancelled check is reported as not available, whatever the check returned.
            if (((BackgroundWorker)sender).CancellationPending)
                isAvailable = false;

            // Update, show status
            lock (_mutex)
                if (isAvailable)
                    RepDbStatus = Status.Available;
                else
                    RepDbStatus = Status.NotAvailable;
        }
        private void RepDbCheckComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // Clears the field only if it still refers to the worker that just finished.
            lock (_mutex) if (_bw == sender) _bw = null;
            // The notice is raised here and not in DoWork. BackgroundWorker raises
            // RunWorkerCompleted through the synchronization context of the thread that started
            // it.
            OnPropertyChanged(nameof(RepDbStatus));
        }
    }
}
