/*
 * Saves the report on a BackgroundWorker while the Saving window shows progress. The worker starts
 * when the view loads and receives the window's progress bar. AppUi.Current.Save reports through a
 * callback that returns false once cancellation is requested. A successful save clears the
 * database dirty flag and pings the written file's size. The window is closed after success,
 * failure or cancellation alike.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Controls;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Help.DC;
using Alvovio.Help;
using Alvovio.Diag.Ui;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    public class SavingViewModel:WindowViewModel<Saving>
    {

        public LtString Title { get; set; } = UiNames.ThisApp;
        public LtStringEx ActionText { get; set; } = "SavingFileDots_LT";
        public string SourceFile_Text { get; set; } 
        public string DestFile_Text { get; set; }
        public LtString SourceTitleStr { get; set; } = "SourceTitle_LT";
        public LtString DestTitleStr { get; set; } = "DestTitle_LT";
        public LtString CancelStr { get; set; } = "Cancel_LT";

        public string SourceFile { get; set; }
        public string DestFile { get; set; }
        public CustomerInfo CustomerInfo { get; set; }

        BackgroundWorker _BgWorker = new BackgroundWorker();

        public SavingViewModel()
        {
            this.Loaded += SavingViewModel_Loaded;
            // Must be enabled before Cancel calls CancelAsync, which throws
            // InvalidOperationException otherwise.
            _BgWorker.WorkerSupportsCancellation = true;
            _BgWorker.WorkerReportsProgress = true;
            _BgWorker.DoWork += RunBackgroundThread;
            _BgWorker.ProgressChanged += _BgWorker_ProgressChanged;
            _BgWorker.RunWorkerCompleted += m_bgWorker_RunWorkerCompleted;
        }

        private void SavingViewModel_Loaded(object sender, object eventArgs)
        {
            SourceFile_Text = SourceFile;
            DestFile_Text = DestFile;
            this.OnPropertyChanged("SourceFile_Text");
            this.OnPropertyChanged("DestFile_Text");
            this.OnPropertyChanged("ActionText");
            _BgWorker.RunWorkerAsync(this.View.MyProgressBar);
        }


        void RunBackgroundThread(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            try
            {
                AppUi.Current.Save(this.SourceFile, this.DestFile, this.CustomerInfo,
                    (pos, range) =>
                    {
                        // Runs on the worker thread. Returning false asks Save to stop early.
                        BulletMessageBoxVM.UpdateProgressBar(pos, range, e.Argument as ProgressBar);
                        return !worker.CancellationPending;
                    });

                // Marks the run as cancelled so the completed handler skips the success steps.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                }
            }
            catch (System.Exception ex)
            {
                // The message is shown from the worker thread, and rethrowing sets e.Error for the
                // completed handler.
                LtMessageBox.Show(LtString.Format("SaveException_LT", ex.Message));
                throw;
            }
        }

        private delegate void Action();
        private void m_bgWorker_RunWorkerCompleted(object sender,
                                                   RunWorkerCompletedEventArgs e)
        {
            bool close_window = true;
            WasCanceled = e.Cancelled;
            if (!e.Cancelled)
            {
                if (e.Error != null)
                {
                    LtStringEx.Translate(LtString.Format("SavingViewModel_ErrOccur_LT", e.Error.Message));
                }
                else
                {
                    // Reached only when the run was neither cancelled nor failed.
                    Diag.Framework.App.Current.Sdb.IsDirty = false;

                    try
                    {
                        FileInfo info = new FileInfo(DestFile);

                        // A failure reading the written file's size is ignored, so the save still
                        // counts as successful.
                        new SdbzSize().SendPing(info.Length);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }

            if (close_window && this.Control != null)
            {
                (this.Control as Saving).Close();
            }
        }

        /// <summary>
        /// A string UserState replaces the destination text. A double UserState is a fraction
        /// scaled to 1000 steps, so 0.25 becomes 250 of 1000.
        /// </summary>
        void _BgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            string s = e.UserState as string;

            if (s != null)
            {
                DestFile_Text = s;
                this.OnPropertyChanged("DestFile_Text");
            }

            double? p = e.UserState as double?; // Comes in as percentage 0.0 to 1.0

            if (p.HasValue)
            {
                BulletMessageBoxVM.UpdateProgressBar((ulong)(p * 1000), 1000, this.View.MyProgressBar);
            }
        }

        /// <summary>
        /// Copied from e.Cancelled and set only once the worker has completed.
        /// </summary>
        public Boolean WasCanceled { get; private set; } = false;

        internal void Cancel()
        {
            _BgWorker.CancelAsync();
        }
    }
}
