/*
 * Runs a chain of ProcessWrapper instances one after another on thread-pool threads and gathers
 * their standard and error text into two growing strings, raising change events as they update.
 * Initialize starts the first process and a one-second timer that polls the running process for
 * output. When a process raises Finished, its final output is folded into the consolidated text,
 * and the engine moves to Process.Next, or to null after Cancel, then runs it. When no process
 * remains, the engine marks itself finished, stops the timer and raises Finished.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Timers;
using Alvovio.Help;

namespace Alvovio.Diag.QuavoTiaTools
{
    internal class ProcessEngine : IDisposable
    {
        /// <summary>
        /// Polls the current process every 1000 ms between start and OnFinished, so output appears
        /// while a process is still running.
        /// </summary>
        private Timer _outputCheckTimer;
        private bool _disposed;
        private string _out;
        private string _error;
        private bool _isFinished;

        public ProcessEngine()
        {
            _outputCheckTimer = new Timer(1000);
            _outputCheckTimer.Elapsed += _outputCheckTimer_Elapsed;
            _disposed = false;
            _out = string.Empty;
            _error = string.Empty;
        }

        public event EventHandler OutputDataChanged;

        public event EventHandler ErrorDataChanged;

        public event EventHandler Finished;

        /// <summary>
        /// Text from processes that have already finished. Each poll rebuilds the public text as
        /// this prefix plus the current process's output, so repeated polls replace rather than
        /// duplicate it.
        /// </summary>
        private string ConsolidatedStandardOutput { get; set; }

        private string ConsolidatedErrorOutput { get; set; }

        private bool IsCanceled { get; set; }

        public ProcessWrapper Process { get; set;  }

        public string StandardOutput
        {
            get
            {
                return _out;
            }
            private set
            {
                // Raises OutputDataChanged only when the text actually differs, so unchanged polls
                // stay silent.
                if (_out != null && !_out.Equals(value))
                {
                    _out = value;

                    OnOutputDataChanged();
                }
            }
        }

        public string ErrorOutput
        {
            get
            {
                return _error;
            }
            private set
            {
                if (_error != null && !_error.Equals(value))
                {
                    _error = value;

                    OnErrorDataChanged();
                }
            }
        }

        public bool IsFinished
        {
            get
            {
                return _isFinished;
            }
        }

        /// <summary>
        /// Requires Process to be set first, otherwise it throws; the first run is queued before
        /// the timer starts.
        /// </summary>
        public void Initialize()
        {
            if (Process == null)
            {
                throw new InvalidOperationException();
            }

            Execute();

            _outputCheckTimer.Start();
        }

        public void Cancel()
        {
            // Stop runs on the pool without blocking the caller; IsCanceled then makes
            // Process_Finished end the chain instead of moving to Next.
            System.Threading.ThreadPool.QueueUserWorkItem((state) => Process.Stop());

            IsCanceled = true;
        }

        private void Execute()
        {
            if (this.Process == null)
            {
                this.OnFinished();

                return;
            }

            Process.Finished += Process_Finished;

            System.Threading.ThreadPool.QueueUserWorkItem((state) => Process.Run());
        }

        private void Process_Finished(object sender, EventArgs e)
        {
            // The order matters: a last read of the finishing process, then a snapshot that
            // becomes the prefix for the next one, then the switch to Next.
            UpdateOutputData();

            UpdatedConsolidatedOutput();

            // Detached so this wrapper can't call back again once the engine has moved past it.
            Process.Finished -= Process_Finished;

            this.Process = this.IsCanceled ? null : Process.Next;

            Execute();
        }

        private void OnFinished()
        {
            this._isFinished = true;

            _outputCheckTimer.Stop();

            if (Finished != null)
            {
                Finished.Invoke(this, new EventArgs());
            }
        }

        void _outputCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!IsFinished && Process != null)
            {
                UpdateOutputData();
            }
        }

        private void UpdatedConsolidatedOutput()
        {
            this.ConsolidatedStandardOutput = this.StandardOutput;
            this.ConsolidatedErrorOutput = this.ErrorOutput;
        }

        private void UpdateOutputData()
        {
            if (Process == null)
            {
                return;
            }

            // A separator line follows a process's text only when another process comes after it.
            var isSeparatorRequired = this.Process.Next != null;

            // Exit code 0 with output is appended to standard text. Exit code -1 with no output at
            // all gets a translated message built from the program and its arguments. Every other
            // case, including exit 0 with null output, goes to error text and clears the standard
            // text.
            if (Process.ExitCode == 0 && Process.StandardOutput != null)
            {
                this.StandardOutput = this.GetFormatedMessage(this.ConsolidatedStandardOutput, Process.StandardOutput, isSeparatorRequired);
            }
            else if (Process.ExitCode == -1 && string.IsNullOrEmpty(Process.StandardOutput) && string.IsNullOrEmpty(Process.StandardError))
            {
                var errorMessage = string.Format(LtStringEx.Translate("NetworkTools_FileNotFound_LT"), Process.Program, string.IsNullOrEmpty(Process.Arguments) ? "No arguments" : Process.Arguments);

                this.ErrorOutput = this.GetFormatedMessage(this.ConsolidatedErrorOutput, errorMessage, isSeparatorRequired);
            }          
            else
            {
                // Uses stderr, or stdout when stderr is empty, appended after earlier error text.
                var errorMessage = this.ConsolidatedErrorOutput + (string.IsNullOrEmpty(Process.StandardError) ? Process.StandardOutput : Process.StandardError);

                this.ErrorOutput = this.GetFormatedMessage(this.ConsolidatedStandardOutput, errorMessage, isSeparatorRequired);

                this.StandardOutput = string.Empty;
            }
        }

        private string GetFormatedMessage(string consolidatedOutputMessage, string outputMessage, bool isSeparatorRequired = true)
        {
            // Example with a separator: consolidated "A\n" and output "B" give "A\nB\n" followed
            // by the dashed line and a newline. Empty output returns the prefix unchanged.
            if (outputMessage.IsNullOrEmpty())
            {
                return consolidatedOutputMessage;
            }

            if (!isSeparatorRequired)
            {
                return consolidatedOutputMessage + outputMessage;
            }

            StringBuilder stringBuilder = new StringBuilder(consolidatedOutputMessage);

            stringBuilder.Append(outputMessage);

            if (!outputMessage.EndsWith(Environment.NewLine))
            {
                stringBuilder.AppendLine();
            }

            stringBuilder.AppendLine("-----------------------------------------------");

            return stringBuilder.ToString();
        }

        private void OnOutputDataChanged()
        {
            if (this.OutputDataChanged != null)
            {
                this.OutputDataChanged.Invoke(this, new EventArgs());
            }
        }

        private void OnErrorDataChanged()
        {
            if (this.ErrorDataChanged != null)
            {
                this.ErrorDataChanged.Invoke(this, new EventArgs());
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs its cleanup only once; it detaches the poll handler before disposing the timer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                this._outputCheckTimer.Elapsed -= _outputCheckTimer_Elapsed;

                this._outputCheckTimer.Dispose();
            }

            _disposed = true;
        }
    }
}
