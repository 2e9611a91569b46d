/*
 * Downloads one file into a temp directory and, by default, launches it once it passes an issuer
 * check, then reports the outcome as a work-performed event. Download removes any old copy, starts
 * Downloader on a background worker and opens a progress box on the UI thread. Both WebDownload
 * progress and worker progress are passed to that box on the UI thread. When the download returns,
 * Downloader closes the box and then either runs ExecuteCurrentFile or publishes a cancelled or
 * failure event. The box's Cancel button and its Closing event both cancel through the worker
 * attached to the current WebDownload.
 */
using System;
using System.ComponentModel;
using System.IO;
using Alvovio.Diag.Factory;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Products.Events;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Ui;
using Alvovio.Help;
using Alvovio.Help.Globals;
using WinApi = Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Diag.Products
{
    public class DownloadAndExecute
    {
        /// <summary>
        /// Full local path: the chosen temp directory combined with the file name given to the
        /// constructor.
        /// </summary>
        private readonly string _DestFile;
        private readonly string _DownloadLocation;
        private readonly string _CmdParams;
        private readonly string _md5;
        private readonly bool _useCmd;
        private readonly string _certificateIssuer;
        private BackgroundWorker _BackgroundWorker;
        private WebDownload _dl;
        private TCustomMessageProgressBox _CustomMessageProgressBox;
        public EventHandler DownloadCompleted;
        /// <summary>
        /// Backing field for _Cancel; it holds the button text returned by the progress box.
        /// </summary>
        private string __Cancel;

        public delegate bool CustomSetupDelegate();

        public WebDownload.Status Status { get; private set; }
        public LtString ProcessTitle { get; set; }
        public bool IsProgressedDisplayed { get; private set; }
        public CustomSetupDelegate CustomSetup { get; set; }
        public bool ExecuteAfterDownload { get; set; }
        public bool RunElevated { get; set; }
        /// <summary>
        /// Set only when the download completes, so it stays null after a failed or cancelled
        /// download.
        /// </summary>
        public string DestinationFile { get; private set; }

        /// <summary>
        /// Receives the result of the progress box's Show call. When that result is Cancel_LT and a
        /// download with a worker exists, cancellation is requested on that worker.
        /// </summary>
        private string _Cancel
        {
            get { return __Cancel; }
            set
            {
                __Cancel = value;
                if (__Cancel == "Cancel_LT" && _dl != null && _dl.BackgroundWorker != null)
                {
                    _dl.BackgroundWorker.CancelAsync();
                }
            }
        }

        private bool UsePrivateTemp { get; set; }

        private string getDownloadDir()
        {
            if (UsePrivateTemp)
            {
                return App.Current.PrivateTempDir;
            }
            return App.UserTempPath;
        }

        public DownloadAndExecute(string processTitle, string downloadLocation, string fileName, string cmdParams, bool runElevated = false, bool useCmd = false, bool usePrivateTemp = false)
        {
            // Must be set before _DestFile is built, because getDownloadDir reads it to choose
            // between the private and the user temp directory.
            UsePrivateTemp = usePrivateTemp;
            ProcessTitle = (LtString)processTitle;
            _DownloadLocation = downloadLocation;
            _DestFile = Path.Combine(getDownloadDir(), fileName);
            _CmdParams = cmdParams;
            _md5 = null;
            _useCmd = useCmd;
            // Every constructor chains here, so launching after download is on unless a caller
            // clears it before calling Download.
            ExecuteAfterDownload = true;
            RunElevated = runElevated;
        }

        public DownloadAndExecute(string processTitle, string downloadLocation, string fileName, string cmdParams, string issuer, bool runElevated = false, bool useCmd = false, bool usePrivateTemp = false)
            : this(processTitle, downloadLocation, fileName, cmdParams, runElevated, useCmd, usePrivateTemp)
        {
            _certificateIssuer = issuer;
        }

        /// <summary>
        /// Chains with elevation, cmd and private temp all off. The hash is passed on to
        /// WebDownload, while _certificateIssuer is left unset.
        /// </summary>
        internal DownloadAndExecute(string processTitle, string downloadLocation, string fileName, string cmdParams, string md5)
            : this(processTitle, downloadLocation, fileName, cmdParams, false, false, false)
        {
            _md5 = md5;
        }

        /// <summary>
        /// Attached to the progress box's Closing event, so closing the box cancels a running
        /// download the same way the Cancel button does.
        /// </summary>
        public void OnWindowClosing(object sender, EventArgs e)
        {
            if (_dl != null && _dl.BackgroundWorker != null)
            {
                _dl.BackgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Returns true once the download has started, not when it finishes; the result arrives
        /// later through Status and the published event.
        /// </summary>
        public bool Download()
        {
            // Any existing file at the target path is removed first. If it cannot be deleted, the
            // user is told, Status becomes Failed, a failure event is sent and nothing is
            // downloaded.
            if (File.Exists(_DestFile))
            {
                try
                {
                    File.Delete(_DestFile);
                }
                catch (Exception)
                {
                    LtMessageBox.Show(LtString.Format("AutofixUnableToDeleteTool_LT", _DestFile), null);
                    Status = WebDownload.Status.Failed;
                    WorkPerformedEventPublisher.SendEvent(this, new WorkPerformedEventArgs(ProcessTitle, (LtString)"AgentTool_User_Error_LT", AutofixResult.Type.Failure));
                    return false;
                }
            }

            IsProgressedDisplayed = true;
            // Downloader runs on the worker with an empty completion action, and ProgressChanged
            // forwards the worker's progress to the box.
            _BackgroundWorker = SdBackgroundWorker.Do(Downloader, new SdAction(() => { }), ProgressChanged);
            DisplayMesg();
            return true;
        }

        private void OnCompleted()
        {
            try
            {
                ExecuteCurrentFile();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on the background worker. The md5 handed to WebDownload is null unless the internal
        /// constructor was used. The box is closed as soon as DownLoad returns, whatever the
        /// status. A completed download with ExecuteAfterDownload turned off publishes no event
        /// here.
        /// </summary>
        private void Downloader(BackgroundWorker bw)
        {
            _dl = new WebDownload(_DownloadLocation, _DestFile, _md5) { BackgroundWorker = bw };
            _dl.Progress += Progress;
            Status = _dl.DownLoad();
            Close();

            if (Status == WebDownload.Status.Completed)
            {
                DestinationFile = _DestFile;
                if (ExecuteAfterDownload)
                {
                    ExecuteCurrentFile();
                }
            }
            else if (Status == WebDownload.Status.Cancelled)
            {
                WorkPerformedEventPublisher.SendEvent(this, new WorkPerformedEventArgs(ProcessTitle, (LtString)"AgentTool_User_Cancelled_LT", AutofixResult.Type.Cancelled));
            }
            else
            {
                WorkPerformedEventPublisher.SendEvent(this, new WorkPerformedEventArgs(ProcessTitle, (LtString)"AgentTool_User_Error_LT", AutofixResult.Type.Failure));
            }
        }

        private void ExecuteCurrentFile()
        {
            bool launchFailed = false;
            try
            {
                // Launching goes ahead when no CustomSetup is set or when it returns true. The
                // file must then pass the issuer check against _certificateIssuer; otherwise it
                // counts as a failed launch.
                if (CustomSetup == null || CustomSetup())
                {
                    if (DllVerify.VerifyIssuer(_DestFile, _certificateIssuer) != DllVerify.VerifyResult.Valid)
                    {
                        launchFailed = true;
                    }
                    else
                    {
                        // Without RunElevated, the child process is launched with NotElevated.
                        var flags = RunElevated ? WinApi.Process.LaunchFlags.None : WinApi.Process.LaunchFlags.NotElevated;
                        if (_useCmd)
                        {
                            // With _useCmd, the file runs inside the system cmd.exe with /k, which
                            // keeps the console open after the tool exits. It starts in the file's
                            // own directory, and the path is quoted so that spaces survive.
                            string cmdPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "cmd.exe");
                            string arguments = string.Format("/k {0} {1}", WinApi.FileSystem.QuoteForCommandLine(_DestFile), _CmdParams);
                            string workingDir = Path.GetDirectoryName(_DestFile);
                            WinApi.Process.LaunchChildProcess(cmdPath, arguments, flags, workingDir, null, SystemView.Native, null);
                        }
                        else
                        {
                            WinApi.Process.LaunchChildProcess(_DestFile, _CmdParams, flags, null, null, SystemView.Native, null);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from setup, verification or launch is reported as a failed launch
                // rather than thrown back to the worker.
                launchFailed = true;
            }

            // Each call publishes exactly one event: either the unable-to-launch text with the
            // file path, or the success text.
            WorkPerformedEventArgs args;
            if (launchFailed)
            {
                args = new WorkPerformedEventArgs(ProcessTitle, (LtString)LtString.Format("DownloadAndExecuteUnableToLaunch_LT", _DestFile), AutofixResult.Type.Failure);
            }
            else
            {
                args = new WorkPerformedEventArgs(ProcessTitle, (LtString)"AgentTool_User_Process_Success_LT", AutofixResult.Type.Success);
            }
            WorkPerformedEventPublisher.SendEvent(this, args);
        }

        /// <summary>
        /// WebDownload reports a percent, so it is shown against a maximum of 100, on the UI
        /// thread.
        /// </summary>
        private void Progress(object sender, WebDownloadProgress webDownloadProgress)
        {
            SdFactory.Return<IUiProperties>().InvokeUiThread(new SdAction(() =>
            {
                _CustomMessageProgressBox.ProgressChanged(webDownloadProgress.Percent, 100);
            }), false);
        }

        /// <summary>
        /// Runs on the UI thread. The button text that Show returns goes into _Cancel, whose setter
        /// starts cancellation when the text is Cancel_LT.
        /// </summary>
        private void DisplayMesg()
        {
            SdFactory.Return<IUiProperties>().InvokeUiThread(new SdAction(() =>
            {
                _CustomMessageProgressBox = SdFactory.Create<TCustomMessageProgressBox>(TranslationContext.Default);
                _CustomMessageProgressBox.ShowProgressBar();
                _CustomMessageProgressBox.Closing += OnWindowClosing;
                _Cancel = _CustomMessageProgressBox.Show(LtString.Format("SysInternalsDownloading_LT", ProcessTitle), UiNames.ThisApp, new[] { "Cancel_LT" });
            }), false);
        }

        private void ProgressChanged(ProgressChangedEventArgs e)
        {
            SdFactory.Return<IUiProperties>().InvokeUiThread(new SdAction(() =>
            {
                _CustomMessageProgressBox.ProgressChanged(e.ProgressPercentage);
            }), false);
        }

        /// <summary>
        /// Called by Downloader after DownLoad returns and before any launch.
        /// </summary>
        internal void Close()
        {
            SdFactory.Return<IUiProperties>().InvokeUiThread(new SdAction(() =>
            {
                _CustomMessageProgressBox.CloseWindow();
            }), false);
        }
    }
}
