namespace Alvovio.Diag.QuavoTiaTools
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Alvovio.Diag.Framework;
    using static Alvovio.Diag.Framework.Language;
    using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
    using Alvovio.Diag.Products.Events;
    using Alvovio.Diag.Reporting;
    using Alvovio.Diag.Ui.Net3;
    using Alvovio.Diag.Tables;
    using Alvovio.Help;
    using Alvovio.Help.Globals;
    using Alvovio.Help.UI;

    /// <summary>
    /// Interaction logic for ProcessOutput.xaml
    /// </summary>
    public partial class ProcessOutput : Window
    {
        /// <summary>
        /// the view model
        /// </summary>
        private ProcessVMBase ViewModel { get { return DataContext as ProcessVMBase; } }

        /// <summary>
        /// Initializes a new instance of the ProcessOutput class
        /// </summary>
        public ProcessOutput()
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }

    /// <summary>
    /// View Model for the ProcessOutput window
    /// </summary>
    [Localize]
    public class ProcessOutputVM: ProcessVMBase
    {
        // process engine of this view model
        private ProcessEngine _engine;

        // the process instance
        internal ProcessWrapper Process { get; set; }

        /// <summary>
        /// Initializes a new instance of the ProcessOutputVM class
        /// </summary>
        /// <param name="process"></param>
        /// <param name="title"></param>
        /// <param name="enableRestart"></param>
        /// <param name="engine"></param>
        internal ProcessOutputVM(ProcessWrapper process, LtString title, bool enableRestart = false, ProcessEngine engine = null)
            : base(title, enableRestart)
        {
            // A supplied engine is used as given, and its Process is not set from the process
            // argument.
            if (engine == null)
                _engine = new ProcessEngine() { Process = process };
            else
                _engine = engine;
            
            Process = process;
        }

        /// <summary>
        /// the standard output of the process
        /// </summary>
        public override string StandardOutput
        {
            get { return _engine.StandardOutput; }
        }

        /// <summary>
        /// indicate if process is completed with error 
        /// </summary>
        public override bool IsError
        {
            // Error text of two characters or fewer, such as a lone line break, does not count as
            // an error.
            get { return !string.IsNullOrEmpty(ErrorOutput) && ErrorOutput.Length > 2; }
        }

        /// <summary>
        /// indicate if the process is finished or not
        /// </summary>
        public override bool IsRunning
        {
            get { return !_engine.IsFinished; }
        }

        /// <summary>
        /// indicate if the restart button should be enabled or not
        /// </summary>
        public override bool IsRestartRequired
        {
            // Restart is only offered once the engine has finished, even when the base allows it.
            get { return base.IsRestartRequired && _engine.IsFinished; }
        }

        /// <summary>
        /// gracefully close the window when Close is called
        /// </summary>
        protected override void ExecuteButtonCommand()
        {
            // Cancelling only a running engine avoids a cancel call after it has finished; the
            // window closes either way.
            if (!_engine.IsFinished)
            {
                StatusText = ProcessVMBase.StatusCancelText;
                _engine.Cancel();
            }
            
            base.CloseWindow();
        }

        /// <summary>
        /// initializes model. Attach to the process class handlers and publish data to UI
        /// </summary>
        protected override void InitializeModel()
        {
            // Handlers are attached before Initialize so events raised while it starts are not
            // missed.
            _engine.OutputDataChanged += new EventHandler(_engine_OutputDataChanged);
            _engine.ErrorDataChanged += new EventHandler(_engine_ErrorDataChanged);
            _engine.Finished += new EventHandler(_engine_Finished);

            try
            {
                _engine.Initialize();
            }
            catch (Exception ex)
            {
                // A start failure is shown as error output with its stack trace rather than
                // thrown, so the window stays open.
                ErrorOutput = string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace);
                LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.ERROR);
            }
        }

        /// <summary>
        /// publish termination data when process is finished
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _engine_Finished(object sender, EventArgs e)
        {
            StatusText = ProcessVMBase.StatusFinishedText;
            OnPropertyChanged("StatusText");
            ButtonText = ProcessVMBase.ButtonCloseText;
            OnPropertyChanged("ButtonText");
            OnPropertyChanged("IsRunning");
            OnPropertyChanged("IsRestartRequired");

            // The result starts as success and turns to fail only when error output has more than
            // line breaks.
            var prodData = new WorkPerformedEventArgs(Title, AutofixResult.Type.Success);
           
            // IsNullOrEmpty here is an extension called on the property value.
            if(!StandardOutput.IsNullOrEmpty())
                prodData.AddOutput(StandardOutput);

            // if ErrorOutput has any data - process has finished with error
            if(!ErrorOutput.Trim(new[] { '\r', '\n' }).IsNullOrEmpty())
            {
                prodData.Result = AutofixResult.Type.Fail;
                prodData.AddOutput(ErrorOutput);
            }

            // The event is sent before the window closes so listeners get the result whatever the
            // dialog returns.
            WorkPerformedEventPublisher.SendEvent(this, prodData);

            // Finished may be raised off the UI thread, so the dialog result and close are
            // marshalled to it.
            SdFactory.Return<IUiProperties>().InvokeUiThread(
                new SdAction(() =>
                    {
                        // DialogResult is true only for success, which tells the opener whether
                        // the process failed.
                        View.DialogResult = prodData.Result == AutofixResult.Type.Success;
                        base.CloseWindow();
                    }), false);
        }

        /// <summary>
        /// publish error stream when changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _engine_ErrorDataChanged(object sender, EventArgs e)
        {
            ErrorOutput = _engine.ErrorOutput;  
        }

        /// <summary>
        /// publish output stream when changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _engine_OutputDataChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("StandardOutput");  
        }

        /// <summary>
        /// detach handlers from the process 
        /// </summary>
        protected override void Cleanup()
        {
            // Each new EventHandler over the same method equals the one attached, so the removal
            // works.
            _engine.ErrorDataChanged -= new EventHandler(_engine_ErrorDataChanged);
            _engine.OutputDataChanged -= new EventHandler(_engine_OutputDataChanged);
            _engine.Finished -= new EventHandler(_engine_Finished);

            // Handlers are removed before disposal so no event reaches this view model during or
            // after it.
            _engine.Dispose();
        }
    }
}
