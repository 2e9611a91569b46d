using System;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Help.UI;

namespace Alvovio.Diag.QuavoTiaTools
{
    /// <summary>
    /// The task the agent tools can run in the progress window.
    /// </summary>
    internal enum TaskType
    {
        CreateRestorePoint
    }

    /// <summary>
    /// View model of the progress window (ProcessOutput): the title, the status and output of the
    /// work, one button that cancels while it runs and closes after, and a restart button. The
    /// work starts when the window is loaded; Cleanup runs when it closes.
    /// </summary>
    public abstract class ProcessVMBase : WindowViewModel<ProcessOutput>, IWindowViewModel
    {
        public static readonly string StatusRunningText = "ProcessOutput_Status_Running_LT";
        public static readonly string StatusFinishedText = "ProcessOutput_Status_Finished_LT";
        public static readonly string StatusCancelText = "ProcessOutput_Status_Cancelled_LT";
        public static readonly string ButtonCancelText = "Cancel_LT";
        public static readonly string ButtonCloseText = "Close_LT";

        private readonly bool _enableRestart;
        private string _errorOutput = string.Empty;
        private string _statusText;
        private string _buttonText;

        protected ProcessVMBase(LtString title, bool enableRestart)
        {
            Title = title;
            _enableRestart = enableRestart;
            _statusText = StatusRunningText;
            _buttonText = ButtonCancelText;
            Loaded += (s, e) => InitializeModel();
            Closed += (s, e) => Cleanup();
        }

        public LtString Title { get; set; }

        public string StatusText
        {
            get { return _statusText; }
            set { _statusText = value; OnPropertyChanged("StatusText"); }
        }

        public string ButtonText
        {
            get { return _buttonText; }
            set { _buttonText = value; OnPropertyChanged("ButtonText"); }
        }

        public string ErrorOutput
        {
            get { return _errorOutput; }
            set
            {
                _errorOutput = value ?? string.Empty;
                OnPropertyChanged("ErrorOutput");
                OnPropertyChanged("IsError");
            }
        }

        public abstract string StandardOutput { get; }
        public abstract bool IsError { get; }
        public abstract bool IsRunning { get; }

        public virtual bool IsRestartRequired
        {
            get { return _enableRestart; }
        }

        public ICommand ButtonCommand
        {
            get { return new RelayCommand(o => ExecuteButtonCommand()); }
        }

        public ICommand RestartCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    // The reboot is enabled before the shutdown, which carries it out.
                    AppUi.Current.EnableReboot(AppUi.RebootType.Custom, true);
                    AppUi.Current.Shutdown();
                });
            }
        }

        protected abstract void InitializeModel();
        protected abstract void ExecuteButtonCommand();

        protected virtual void Cleanup()
        {
        }
    }
}
