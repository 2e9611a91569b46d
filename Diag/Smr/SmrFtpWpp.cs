/*
 * Runs a traced SMR creation and then uploads the resulting trace files to support, showing
 * progress in a message box. Create opens the box on the UI thread, turns on the SmrWppLogger
 * around ThreatScan.CreateSmr and keeps any exception. Ftp then uploads each matching trace file
 * through SupportFtpUploader, sending a ping for each one, and closes the box. Create must run
 * first, because only DisplayMesg assigns the progress box that Ftp, ShowMessage, ProgressChanged
 * and Close all use.
 */
using System;
using System.ComponentModel;
using System.IO;
using Alvovio.Diag.Factory;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Smr;
using Alvovio.Help;
using Alvovio.Help.Pings;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Smr
{
    internal class SmrFtpWpp
    {
        TCustomMessageProgressBox _TCustomMessageProgressBox;
        string _Cancel;
        /// <summary>
        /// The uploader is given this worker, and the worker's ProgressChanged events are forwarded
        /// to the box's progress bar. WorkerReportsProgress is set in the constructor so that those
        /// reports are raised.
        /// </summary>
        BackgroundWorker _BackgroundWorker = new BackgroundWorker();
        SupportFtpUploader _SupportFtpUploader;
        public SmrWppLogger SmrWppLogger = new SmrWppLogger("Init", null);
        Exception _Exception;

        internal SmrFtpWpp()
        {
            _BackgroundWorker.WorkerReportsProgress = true;
            _BackgroundWorker.ProgressChanged += (_BackgroundWorker_ProgressChanged);
        }

        internal SmrFtpWpp Create(ThreatScan threatScan)
        {
            DisplayMesg();
            SmrWppLogger.Enable();
            try
            {
                threatScan.CreateSmr(App.Current.MachineId);
            }
            catch (Exception e)
            {
                // The exception is kept rather than rethrown, so Create still returns, and its
                // message is sent with each file's upload ping.
                _Exception = e;
            }
            finally
            {
                SmrWppLogger.Disable();
            }

            return this;
        }

        internal void Ftp()
        {
            _SupportFtpUploader = new SupportFtpUploader(_BackgroundWorker);
 
            SdFactory.Return<Globals.IUiProperties>().InvokeUiThread(() => _TCustomMessageProgressBox.ShowProgressBar(), false);

            // Only traces from the logger named "Init" are picked. The first failed upload stops
            // the loop, and the box is closed either way.
            var files =  Directory.GetFiles(SmrWppLogger.OutputDirectory, "SmrTrace_Init*.etl");

            foreach (var file in files )
            {
                if(!Ftp(file))
                {
                    break;
                }
            }
            Close();
        }

        void DisplayMesg()
        {
            SdFactory.Return<Globals.IUiProperties>().InvokeUiThread(() =>
            {
                _TCustomMessageProgressBox = SdFactory.Create<TCustomMessageProgressBox>(default(TranslationContext));
                _Cancel = _TCustomMessageProgressBox.Show("CreateSmrWpp_LT", UiNames.ThisApp, new string[] { "Cancel_LT" });
            }, false);
        }
        
        void ShowMessage(string text)
        {
            SdFactory.Return<Globals.IUiProperties>().InvokeUiThread(() => _TCustomMessageProgressBox.UpdateText(text), false);
        }

        bool Ftp(string file)
        {
 
            var name = Path.GetFileName(file);
            new JsonPing<SmrWppError>(new SmrWppError{File = name, Exception = _Exception == null ? "Null exception" : _Exception.Message}).Send();
        
            ShowMessage(LtString.Format("UploadSmrWpp_LT", name));
            ProgressChanged(0);
            return _SupportFtpUploader.UploadFileToSupport(file, null, null, false) == UploadStatus.Success;
        }

        void _BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressChanged(e.ProgressPercentage);

        }
        void ProgressChanged(int percent)
        {
            SdFactory.Return<Globals.IUiProperties>().InvokeUiThread(() => _TCustomMessageProgressBox.ProgressChanged(percent), false);
        }

        internal void Close()
        {
            SdFactory.Return<Globals.IUiProperties>().InvokeUiThread(() => _TCustomMessageProgressBox.CloseWindow(), true);
        }
    }
}
