/*
 * Downloads a removal tool to a given path on a background worker while a progress window is shown
 * on the UI thread. Download first deletes any existing file, and if that fails it shows a
 * message, sets Error and signals completion. Otherwise it starts the worker and opens the window.
 * Progress from the downloader and from the worker is marshalled to the UI thread and dropped
 * while the window does not yet exist. Closing the window or choosing Cancel calls CancelAsync on
 * the worker. The end of the download is signalled through DownloadCompleted.
 */
using Alvovio.Diag.Factory;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui;
using Alvovio.Help;
using System;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;

namespace Alvovio.Diag.Products
{
    class RemovalTool
    {
        private readonly string _DestFile;
        private BackgroundWorker _BackgroundWorker;

        /// <summary>
        /// Written on the worker thread by Downloader, or by Download when the old file cannot be
        /// deleted.
        /// </summary>
        public Help.WebDownload.Status Status { get; private set; }

        TCustomMessageProgressBox _CustomMessageProgressBox;

        public System.EventHandler DownloadCompleted;

        /// <summary>
        /// Set to true just before the worker starts; nothing in this class sets it back to false.
        /// </summary>
        public bool IsProgressedDisplayed { get; private set; }

        internal RemovalTool(string file)
        {
            _DestFile = file;
        }

        public void OnWindowClosing(object sender, EventArgs e)
        {
            _BackgroundWorker.CancelAsync();
        }

        private string __Cancel;

        /// <summary>
        /// Holds the answer returned by the window. Assigning "Cancel_LT" cancels the worker, so a
        /// store of that value also has this side effect.
        /// </summary>
        private string _Cancel
        {
            get
            {
                return (__Cancel);
            }
            set
            {
                __Cancel = value;
                if (__Cancel == "Cancel_LT")
                {
                    _BackgroundWorker.CancelAsync();
                }
            }
        }
        internal void Download()
        {
            // An existing file is removed first. If deletion fails, nothing is downloaded and
            // completion is raised with Error status.
            if (File.Exists(_DestFile))
            {
                try
                {
                    File.Delete(_DestFile);
                }
                catch (Exception)
                {
                    LtMessageBox.Show(LtString.Format("AutofixUnableToDeleteSelsarexRemoval_LT", _DestFile), null);
                    Status = Help.WebDownload.Status.Error;
                    OnCompleted();
                    return;
                }
            }
            IsProgressedDisplayed = true;
            // The worker starts before the window exists, so progress callbacks that arrive while
            // _CustomMessageProgressBox is still null are skipped.
            _BackgroundWorker = SdBackgroundWorker.Do(Downloader, OnCompleted, ProgressChanged);
            DisplayMesg();
        }

        private void OnCompleted()
        {
            if (DownloadCompleted != null) { DownloadCompleted(this, null); }
        }

        void Downloader(BackgroundWorker bw)
        {
            // The URL comes from application settings, with a built-in default. The worker is
            // handed to the downloader together with the destination path.
            WebDownload downloader = new WebDownload(Alvovio.Help.Settings.ApplicationSettings.Get("SelsarexRemovalToolUrl", "https://updates.example/upgrade/RnR/NRnR.exe"), _DestFile) { BackgroundWorker = bw };
            downloader.Progress += Progress;
            Status = downloader.DownLoad();
        }

        void Progress(object sender, WebDownloadProgress webDownloadProgress)
        {

            // Percent is shown against a maximum of 100. The null check skips updates that arrive
            // before DisplayMesg has created the window.
            SdFactory.Return<Help.Globals.IUiProperties>().InvokeUiThread(() => { if (_CustomMessageProgressBox != null) { _CustomMessageProgressBox.ProgressChanged(webDownloadProgress.Percent, 100); } }, false);
        }

        void DisplayMesg()
        {
            SdFactory.Return<Help.Globals.IUiProperties>().InvokeUiThread
            (
               () =>
               {
                   _CustomMessageProgressBox = SdFactory.Create<TCustomMessageProgressBox>(TranslationContext.This);
                   _CustomMessageProgressBox.ShowProgressBar();
                   _CustomMessageProgressBox.Closing += this.OnWindowClosing;
                   // The button text returned by Show goes through the _Cancel setter, which
                   // cancels the worker when the answer is "Cancel_LT".
                   _Cancel = _CustomMessageProgressBox.Show("DownloadSelsarexRemovalAndReinstall_LT", UiNames.ThisApp, "Cancel_LT");
               }, false
           );
        }

        void ProgressChanged(ProgressChangedEventArgs e)
        {
            // Worker progress uses the single-argument ProgressChanged overload, separate from the
            // downloader's percent callback above.
            SdFactory.Return<Help.Globals.IUiProperties>().InvokeUiThread(() => { if (_CustomMessageProgressBox != null) { _CustomMessageProgressBox.ProgressChanged(e.ProgressPercentage); } }, false);
        }

        internal void Close()
        {
            // Requires DisplayMesg to have created the window, since the lambda calls CloseWindow
            // on _CustomMessageProgressBox directly.
            SdFactory.Return<Help.Globals.IUiProperties>().InvokeUiThread(() => _CustomMessageProgressBox.CloseWindow(), false);
        }
    }
}
