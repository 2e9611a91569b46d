/*
 * Runs one delegate in the background for a process-style window and reports its integer result.
 * The factory sets Task and Parameters. InitializeModel passes ExecuteTask and ProcessResult to
 * SdBackgroundWorker.Do. ExecuteTask stores the worker and the converted return value, and
 * ProcessResult turns that value into output text and a WorkPerformed event. IsFinished is the
 * shared flag: cancelling from the button or on unload sets it first, so a later ProcessResult
 * skips its report.
 */
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Products.Events;
using System;
using System.ComponentModel;

namespace Alvovio.Diag.QuavoTiaTools
{
    [Localize]
    class TaskVM : ProcessVMBase
    {
        private BackgroundWorker _worker;
        /// <summary>
        /// Starts at -1 and keeps that value if the task throws, so only a real return of 0 counts
        /// as success.
        /// </summary>
        private int _result;
        LtString taskCompleted;
        LtString taskFailed;
        private static readonly string TaskCompletedText   = @"LRT_TASK_COMPLETED_LT";
        private static readonly string TaskFailedText      = @"LRT_TASK_FAILED_LT";
        private static readonly string TaskCancelledText   = @"LRT_TASK_CANCELLED_LT";
        private string _output;

        public TaskVM(LtString title, bool enableRestart = false)
            : base(title, enableRestart)
        {
            _result = -1;
            taskCompleted = new LtString(TaskCompletedText);
            taskFailed = new LtString(TaskFailedText);

            // Both result texts are translated once here, and the using block disposes the
            // language database opened for the Tools context.
            using (DbLang dbLang = App.Current.OpenDbLang(TranslationContext.Tools))
            {
                taskCompleted.SetTranslation(App.Current.Iso, dbLang, DbLang.Ignore.Nothing);
                taskFailed.SetTranslation(App.Current.Iso, dbLang, DbLang.Ignore.Nothing);
            }
            Unloaded += TaskVM_Unloaded;
         
        }

        public override bool IsError
        {
            get { return (!String.IsNullOrEmpty(ErrorOutput)); }
        }

        public override string StandardOutput
        {
            get
            {
                return _output;
            }
            
        }

        public override bool IsRunning
        {
            get { return (!IsFinished); }
        }

        private bool IsFinished { get; set; }

        public Delegate Task { get; set; }
        public object[] Parameters { get; set; }
        
        protected override void InitializeModel()
        {
            SdBackgroundWorker.Do(ExecuteTask, ProcessResult, null);
        }

        protected override void ExecuteButtonCommand()
        {
            if (IsRunning)
            {
                CancelTask();
            }
            CloseWindow();
        }

        private void CancelTask()
        {
            // Set first so that ProcessResult, if it still runs afterwards, finds the task
            // finished and publishes no second event.
            IsFinished = true;
            if (_worker != null)
            {
                // CancelAsync only requests cancellation, and the cancelled status is shown only
                // when ExecuteTask has stored a worker.
                _worker.CancelAsync();
                StatusText = TaskCancelledText;
            }
            ButtonText = ButtonCloseText;
            OnPropertyChanged("IsRunning");
            WorkPerformedEventArgs args = new WorkPerformedEventArgs(Title, @"AgentTool_User_Cancelled_LT", AutofixResult.Type.Stopped);
            WorkPerformedEventPublisher.SendEvent(this, args);
        }

        private void ExecuteTask(BackgroundWorker bw)
        {
            _worker = bw;
            try
            {   
                   // The delegate is invoked through reflection, so exceptions thrown by the task
                   // arrive wrapped in a TargetInvocationException; its return value must convert
                   // to Int32, such as the restore-point task's boxed 0 or 1.
                   _result = Convert.ToInt32(Task.Method.Invoke(Task.Target, Parameters));  
            }
            catch (Exception ex)
            {
                // Appending the inner message keeps the task's own error text, which the
                // reflection wrapper's message does not carry; a non-empty ErrorOutput is what
                // makes IsError true.
                ErrorOutput = ex.Message + (ex.InnerException != null ? Environment.NewLine + ex.InnerException.Message : string.Empty);
                OnPropertyChanged("IsError");
                LoggingHelper.LogNATEntry(ex.Message, Diag.Tables.SdCmdLogTbl.EntryType.Error);
            }

        }

        private void ProcessResult()
        {
            if (!IsFinished)
            {
                IsFinished = true;
                StatusText = StatusFinishedText;

                AutofixResult.Type resultType = AutofixResult.Type.Ok;
                // Example: a return of 0 gives the completed text with Ok; a return of 1, or the
                // -1 left after an exception, gives the failed text with Nok_KB.
                if (_result == 0)
                {
                    _output = taskCompleted.Text;
                }
                else
                {
                    _output = taskFailed.Text;
                    resultType = AutofixResult.Type.Nok_KB;
                }

                var args = new WorkPerformedEventArgs(Title, _output, resultType);
                WorkPerformedEventPublisher.SendEvent(this, args);

                OnPropertyChanged("StandardOutput");              
                OnPropertyChanged("IsRunning");
            }
            
            ButtonText = ButtonCloseText;
        }

        private void TaskVM_Unloaded(object sender, object eventArgs)
        {
            // Unloading while the task still runs counts as a cancel and publishes the Stopped
            // event.
            if (!IsFinished)
            {
                CancelTask();
            }

            // If the view unloads before ExecuteTask runs, _worker is still null.
            if (_worker != null)
            {
                _worker.Dispose();
            }

            Unloaded -= TaskVM_Unloaded;
        }      
    }
}
