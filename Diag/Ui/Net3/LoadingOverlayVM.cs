/*
 * Overlay view model that runs a work delegate on a background worker, closes itself when the work
 * finishes, and maps the worker's progress reports onto bindable progress, text and
 * indeterminate-mode properties. Leaving the overlay asks the worker to cancel.
 */
using System;
using Alvovio.Diag.Framework;
using System.ComponentModel;
using Linker = System.Action<System.ComponentModel.BackgroundWorker>;
using ObjectT = System.Object;

namespace Alvovio.Diag.Ui.Net3
{
    public class LoadingOverlayVM : OverlayViewModel<LoadingOverlay>
    {
        BackgroundWorker _worker;

        public LoadingOverlayVM(Linker work) {
            // With a null delegate no worker starts, this class never closes the overlay, and
            // ConfirmExit has nothing to cancel.
            if (work != null) {
                _worker = SdBackgroundWorker.Do(work, () => Close(this), ProgressChanged);
            }
        }

        /// <summary>
        /// Example: ReportProgress(40, "Copying") sets Progress to 40 and ProgressText to
        /// "Copying"; ReportProgress(0, false) sets Progress to 0 and switches IsIndeterminate off.
        /// A null UserState changes only Progress.
        /// </summary>
        public void ProgressChanged(ProgressChangedEventArgs e) {
            Progress = e.ProgressPercentage;
            if (e.UserState != null) {
                if (e.UserState is bool) {
                    IsIndeterminate = (bool)e.UserState;
                } else {
                    ProgressText = e.UserState.ToString();
                }
            }
        }

        public override bool ConfirmExit()
        {
            if (_worker != null)
            {
                // Only a request: the work must check CancellationPending to stop, while exit is
                // allowed at once.
                _worker.CancelAsync();
            }
            return true;
        }

        // Anything below this point is just boilerplate 
        #region Members

        string _Label;
        public string Label {
            get { return _Label; }
            set {
                _Label = value;
                OnPropertyChanged("Label");
            }
        }

        string _ProgressText;
        public string ProgressText {
            get { return _ProgressText; }
            set {
                _ProgressText = value;
                OnPropertyChanged("ProgressText");
            }
        }

        double _Progress;
        public double Progress {
            get { return _Progress; }
            set {
                _Progress = value;
                OnPropertyChanged("Progress");
            }
        }

        bool _IsIndeterminate = true;
        public bool IsIndeterminate {
            get { return _IsIndeterminate; }
            set {
                _IsIndeterminate = value;
                OnPropertyChanged("IsIndeterminate");
            }
        }
        #endregion
    }
}
