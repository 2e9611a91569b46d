using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The window that hosts a DebugActionPage: it holds the actions and goes on when they are done.
    /// </summary>
    public interface IHostDebugActionPage
    {
        bool IsDebugSelected { get; }
        bool IsRebootedForDebug { get; }
        bool IsScanCanceledWhileDebugEnabled { get; set; }
        List<IDebugActionItem> DebugActions { get; set; }
        bool EnumerateDisableDebugActions();
        void NextPage();
    }

    /// <summary>
    /// A page shown by an options or repair window.
    /// </summary>
    public interface IScanOptionsPage
    {
        object Page { get; }
        void OnShow();
    }

    /// <summary>
    /// Runs the host's debug actions one after the other on a worker. An action that fails and
    /// stops on failure ends the run with Retry shown; otherwise the host goes on (NextPage).
    /// </summary>
    public class DebugActionPageVM : UserControlViewModel<DebugActionPage>, IScanOptionsPage
    {
        private readonly IHostDebugActionPage _Host;
        private readonly bool _IsEnabling;
        private ScriptBackgroundWorker _Worker;
        private bool _IsRunning;
        private bool _IsRetryVisible;
        private string _CancelButText = "Cancel_LT";
        private string _SystemChangesFailed;
        private SdRptTbl.StatusType _Status = SdRptTbl.StatusType.NoData;

        public DebugActionPageVM(IHostDebugActionPage host, bool is_enabling)
        {
            _Host = host;
            _IsEnabling = is_enabling;
        }

        public object Page { get { return View; } }

        /// <summary>
        /// A new list on each read, so the list shown is redrawn with the statuses of each change.
        /// </summary>
        public IEnumerable<IDebugActionItem> Actions { get { return _Host.DebugActions == null ? null : new List<IDebugActionItem>(_Host.DebugActions); } }

        public bool IsRunning
        {
            get { return _IsRunning; }
            private set { _IsRunning = value; OnPropertyChanged("IsRunning"); }
        }

        public bool IsRetryVisible
        {
            get { return _IsRetryVisible; }
            set { _IsRetryVisible = value; OnPropertyChanged("IsRetryVisible"); OnPropertyChanged("RetryVisibility"); }
        }

        public Visibility RetryVisibility { get { return IsRetryVisible ? Visibility.Visible : Visibility.Collapsed; } }

        public string CancelButText
        {
            get { return _CancelButText; }
            set { _CancelButText = value; OnPropertyChanged("CancelButText"); }
        }

        public string SystemChangesFailed
        {
            get { return _SystemChangesFailed; }
            set { _SystemChangesFailed = value; OnPropertyChanged("SystemChangesFailed"); }
        }

        public bool IsSystemChangesFailedDetailsVisible { get; set; }
        public bool IsSystemChangesFailedDetailsLinkVisible { get; set; }

        public SdRptTbl.StatusType Status
        {
            get { return _Status; }
            set { _Status = value; OnPropertyChanged("Status"); }
        }

        public ICommand RetryCmd { get { return new RelayCommand(o => OnShow()); } }

        /// <summary>
        /// While running, Cancel stops the run; afterwards it lets the host finish.
        /// </summary>
        public ICommand CancelCmd
        {
            get
            {
                return new RelayCommand(o =>
                {
                    if (IsRunning)
                        StopWaiting();
                    else
                        _Host.NextPage();
                });
            }
        }

        public void OnShow()
        {
            IsRetryVisible = false;
            SystemChangesFailed = null;
            var queue = new Queue<IDebugActionItem>(_Host.DebugActions ?? new List<IDebugActionItem>());
            IsRunning = true;
            _Worker = ScriptBackgroundWorker.Do<bool>(bw =>
            {
                // After a cancel the remaining actions are marked cancelled, not taken.
                while (queue.Count > 0)
                {
                    var action = queue.Dequeue();
                    // Passed actions are not run again on Retry.
                    if (action.Status == SdRptTbl.StatusType.Ok)
                        continue;
                    action.Run(() => OnPropertyChanged("Actions"), bw);
                    if (action.Status != SdRptTbl.StatusType.Ok && action.StopOnFailure)
                        return false;
                }
                return !bw.CancellationPending;
            }, e =>
            {
                IsRunning = false;
                _Worker = null;
                if (!e.Cancelled && e.Error == null && (bool)e.Result)
                {
                    _Host.NextPage();
                }
                else
                {
                    Status = SdRptTbl.StatusType.Error;
                    SystemChangesFailed = "SystemChangesFailed_LT";
                    IsRetryVisible = true;
                }
            });
        }

        /// <summary>
        /// Asks the running actions to stop; true when nothing is left running.
        /// </summary>
        public bool StopWaiting()
        {
            var worker = _Worker;
            if (worker == null)
                return true;
            worker.CancelAsync();
            return !worker.IsBusy;
        }
    }

    /// <summary>
    /// The repair page of the autofix host.
    /// </summary>
    public class AutofixDebugActionPageVM : DebugActionPageVM
    {
        public AutofixDebugActionPageVM(IHostDebugActionPage host, bool is_enabling)
            : base(host, is_enabling)
        {
        }
    }
}
