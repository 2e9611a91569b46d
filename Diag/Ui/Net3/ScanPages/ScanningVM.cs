/*
 * Drives the scanning page from start to finish. On load it waits for plugin data collection,
 * configures the scan on a background worker, then runs either a threat scan or a script-driven
 * data collection. Both paths end in OnScanComplete, which records duration and telemetry and then
 * closes, signals silent mode, or moves the wizard on. Progress messages update the overall and
 * script bars. A watchdog timer offers a skip command after ten minutes without script progress.
 * Cancelling only requests cancellation, and the page closes from the completion callbacks,
 * exiting the app afterwards when the cancel came from an exit request.
 */
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alvovio.Diag.Framework.NativeApi;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Smr;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.UI;
using static Alvovio.Help.ReportException;
using DbVar = Alvovio.Diag.Framework.DbVar;
using MessageBox = Alvovio.Diag.Ui.Net3.SdMessageBox;
using Timer = System.Timers.Timer;

using Globals = Alvovio.Help.Globals;
namespace Alvovio.Diag.Ui.Net3.ScanPages
{
    [Localize]
    public class ScanningVM : ScanStepPageVM<Scanning>
    {
        /// <summary>
        /// 10 * 60 * 1000 ms, i.e. 600000 ms or ten minutes without script progress before skipping
        /// is offered.
        /// </summary>
        const double NoProgressTimeout = 10*60*1000;

        /// <summary>
        /// Holds whichever worker is currently running, the configure step or the script scan, so
        /// cancel and skip reach the active one.
        /// </summary>
        ScriptBackgroundWorker _BackgroundWorker;
        string _LabelStr = "CollectingData_LT";
        public string LabelStr
        {
            get { return _LabelStr; }
            set { _LabelStr = value; OnPropertyChanged("LabelStr"); }
        }

        ProgressModel _OverallProgress = new ProgressModel();
        ProgressModel _ScriptProgress = new ProgressModel();

        TaskbarProgressBase _TaskbarProgress;
        TimedUiActivity _TimedUiActivity;
        string LogCollectionType;
        /// <summary>
        /// Non-null only in silent mode. It tells completion code to signal this event instead of
        /// closing or advancing the dialog.
        /// </summary>
        ManualResetEvent _SilentDoneEvent;

        /// <summary>
        /// Updated on every script progress message. The watchdog measures its idle time from this
        /// value.
        /// </summary>
        DateTime _LastProgressChanged = DateTime.MinValue;
        Timer _NoProgressTimer;

        public override bool IsVisible
        {
            get
            {
                return true; //always show this page.
            }
        }
        protected override void OnCreated()
        {
            var ellipsisAnimation = View.TryFindResource("EllipsisAnimation") as System.Windows.Media.Animation.Storyboard;
            ellipsisAnimation.Begin(View.Ellipsis);
        }

        public override bool IsBackAllowed
        {
            get { return false; }
        }
        public override bool IsNextAllowed
        {
            get { return false; }
        }
        public bool IsConsumerMode
        {
            get { return UiProperties.Current.UiProductDisplayMode == ProductBrand.Consumer; }
        }

        /// <summary>
        /// Runs the normal load sequence on a background worker and blocks the caller until
        /// CloseScanDialog or OnScanComplete sets the event.
        /// </summary>
        public override void RunSilent()
        {
            _SilentDoneEvent = new ManualResetEvent(false);
            SdBackgroundWorker.Do(() => { OnLoaded(); }, (SdAction)null);
            _SilentDoneEvent.WaitOne();
        }

        /// <summary>
        /// Scanning does not start here. It waits until initial data collection has completed, and
        /// without a current app UI instance the subscription, and so the scan, never happens.
        /// </summary>
        protected override void OnLoaded()
        {
            OverallProgress.Operation = "WaitingForPlugins_LT";

            _TaskbarProgress = new TaskbarProgressBase(GetParentWindowHandle());
            if (BrileRoUi3.Current != null)
                BrileRoUi3.Current.Startup.InitialDataCollectionCompleted.Subscribe(OnPluginsLoaded);
        }

        protected override void OnUnloaded()
        {
            if (_TaskbarProgress != null) {
                _TaskbarProgress.Dispose();
            }
            _TaskbarProgress = null;
        }

        /// <summary>
        /// In silent mode there is no dialog to close, so the waiting RunSilent call is released
        /// instead. An exit requested through ConfirmExit is carried out only after this cleanup
        /// point.
        /// </summary>
        void CloseScanDialog()
        {
            if (_SilentDoneEvent != null)
                _SilentDoneEvent.Set();
            else
                ScanDialog.Close(this);

            if (exiting)
            {
                ExitApp();
            }
        }

        /// <summary>
        /// A cancel made while plugins were still loading is honoured here before any scan work
        /// starts.
        /// </summary>
        void OnPluginsLoaded(object sender, EventArgs e)
        {
            if (canceled)
            {
                CloseScanDialog();
                return;
            }

            OverallProgress.Operation = "ConfiguringScan_LT";

            // Scan configuration runs off the UI thread, and OnScanConfigured receives its
            // completion.
            _BackgroundWorker = ScriptBackgroundWorker.Do<bool>(ScanDialog.ConfigureScan, OnScanConfigured, null);
        }

        /// <summary>
        /// Marks the database dirty before checking the outcome, so this happens even when
        /// configuration was cancelled or failed.
        /// </summary>
        void OnScanConfigured(RunWorkerCompletedEventArgs e)
        {
            App.Current.Sdb.IsDirty = true;
            if ((e.Cancelled || canceled))
            {
                CloseScanDialog();
                return;
            }

            // A configuration error is reported and the page closes without scanning.
            if (e.Error != null)
            {
                e.Error.ReportToAlvovio("");
                CloseScanDialog();
                return;
            }

            // A threat scan is driven by its own events rather than the background worker. The
            // handlers are attached before StartScan so no early event is missed.
            if (ScanDialog.ScanMode == ScanOverlayVM.Mode.ThreatScan)
            {
                if (_TaskbarProgress != null)
                    _TaskbarProgress.ShowProgress();
                StartUiActivityTimer();
                // When the threat scan settings say a reboot will follow, a different context is
                // passed to the tracing session.
                var context = ThreatScanSettings.Current.WillReboot ? "PrepRootkitScan" : "Scan";
                ThreatScan.BeginSmrWpp(context);
                ThreatScan.Current.ScanComplete += ThreatScanComplete;
                ThreatScan.Current.ProgressChanged += ScanProgressChanged;
                ThreatScan.Current.StartScan();
            }
            else
            {
                StartUiActivityTimer();
                StartDataCollection();
            }
        }

        void StartUiActivityTimer()
        {
            // The activity timer must start before either scan path, because OnScanComplete stops
            // it and reads its elapsed time.
            var uiActivity = DetectScanActivity(out ProdScan.CategoryType category);
            _TimedUiActivity = new TimedUiActivity(uiActivity, UiModeType.Unknown, GetScanProducts())
            {
                Category = category
            }.Start();
        }

        /// <summary>
        /// Maps the scan mode to the activity type used for timing and telemetry. The category is
        /// Virus only for a threat scan and Normal otherwise. In consumer mode the data collection
        /// cases also set the LogCollectionType label that OnScanComplete sends.
        /// </summary>
        UiActivityType DetectScanActivity(out ProdScan.CategoryType category)
        {
            category = ProdScan.CategoryType.Normal;
            switch (ScanDialog.ScanMode)
            {
                case ScanOverlayVM.Mode.CustomFilesOnly:
                    return UiActivityType.CustomFilesOnly;
                case ScanOverlayVM.Mode.WizProd:
                case ScanOverlayVM.Mode.DataCollection:
                    // Wizard product mode and data collection mode share this mapping. Any
                    // collection type other than Minimal or Maximum counts as normal collection.
                    switch (ScanDialog.DataCollectionType)
                    {
                        case ProductDataCollectionType.Minimal:
                            if (IsConsumerMode) LogCollectionType = "Logs Only";
                            return UiActivityType.MinimalDataCollection;
                        case ProductDataCollectionType.Maximum:
                            if (IsConsumerMode) LogCollectionType = "All Data";
                            return UiActivityType.MaximumDataCollection;
                        default:
                            if (IsConsumerMode) LogCollectionType = "Limited Data";
                            return UiActivityType.NormalDataCollection;
                    }
                case ScanOverlayVM.Mode.ThreatScan:
                    category = ProdScan.CategoryType.Virus;
                    return UiActivityType.ThreatScan;
                case ScanOverlayVM.Mode.CommonIssues:
                default:
                    return UiActivityType.CommonIssuesDataCollection;
            }
        }

        /// <summary>
        /// Returns the short names of the checked scan products, in dialog order.
        /// </summary>
        List<string> GetScanProducts()
        {
            var list = new List<string>();
            foreach (ProductItem pi in ScanDialog.ScanProducts)
            {
                if (pi.IsChecked == true)
                    list.Add(pi.ShortName);
            }
            return list;
        }

        void StartDataCollection()
        {
            if (_TaskbarProgress != null)
                _TaskbarProgress.ShowProgress();
            _BackgroundWorker = ScriptBackgroundWorker.Do(Scan, OnScanComplete, OnScanProgressChanged);
        }

        /// <summary>
        /// Handlers are detached first so a later scan does not call back into this page. The
        /// result then decides whether to finish as cancelled, reboot, or go on to data collection.
        /// </summary>
        void ThreatScanComplete(FinalResultType type, Exception ex)
        {
            ThreatScan.EndSmrWpp();
            ThreatScan.Current.ScanComplete -= ThreatScanComplete;
            ThreatScan.Current.ProgressChanged -= ScanProgressChanged;
            switch (type)
            {
                case FinalResultType.Cancel:
                    OnScanComplete(new RunWorkerCompletedEventArgs(null, null, true));
                    break;
                case FinalResultType.Exception:
                    if (ex is SmrScanException)
                    {
                        LtMessageBox.Show(ex.Message, null);
                        ex.ReportToAlvovio();
                    }
                    else if (ex != null)
                        ex.ReportToAlvovio("", "ThreatScan", ExceptionReportType.CaughtException);
                    break;
                // If the reboot can be scheduled the app shuts down here. Otherwise the user is
                // told and the scan finishes as if cancelled.
                case FinalResultType.PendingReboot:
                    if (AppUi.Current.EnableReboot(AppUi.RebootType.RootkitScan, true))
                    {
                        ThreatScan.Current.DisposeSmr();
                        AppUi.Current.Shutdown();
                    }
                    else
                    {
                        LtMessageBox.Show("FailedToScheduleRelaunch_LT", null);
                        OnScanComplete(new RunWorkerCompletedEventArgs(null, null, true));
                    }

                    break;
                // Analysis and save pages are added before data collection starts, so they follow
                // this page in the wizard.
                case FinalResultType.TripwireRemainsAfterRootkitScan:
                    BrileRoUi3.Current.AddThreatAnalysisPage();
                    BrileRoUi3.Current.AddSavePage();
                    StartDataCollection();
                    break;
                default:
                    StartDataCollection();
                    break;
            }

        }

        /// <summary>
        /// Runs on the background worker. The disk space handler is attached only for the length of
        /// the script run and removed in finally even if Run throws.
        /// </summary>
        protected virtual bool Scan(ScriptBackgroundWorker bw)
        {
            ScriptEngine.Current.DiskError += DiskSpaceErrorOccurred;
            try
            {
                ScriptEngine.Current.Run(bw);
            }
            finally
            {
                ScriptEngine.Current.DiskError -= DiskSpaceErrorOccurred;
            }
            
            return true;
        }

        /// <summary>
        /// May be raised again while a prompt is still open. The lock makes overlapping raises wait
        /// for each other.
        /// </summary>
        void DiskSpaceErrorOccurred(DiskSpace ds)
        {
            lock (this)
            {
                // Silent mode shows no prompts, and low disk space does not cancel the scan in
                // that mode.
                if (App.Current.IsSilentMode)
                    return;

                var warnedLessThan200MB = App.Current.VarList.Get("WarnAt200MB", false);
                LtString warn = "Warning_LT";
                // The 200 MB warning is shown only once, because the flag is saved after the first
                // prompt whatever the answer. Answering No cancels the script run and stores the
                // reason in the database.
                if (ds == DiskSpace.LessThan200MB && (!warnedLessThan200MB))
                {
                    var yesNo = MessageBox.Show(LtString.Format("Warn200MB_LT", "Alvovio Diagnostic Tool").Translate(), 
                        warn.Translate(), MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (yesNo == MessageBoxResult.No)
                    {
                        ScriptEngine.Current.Cancel();
                        using(var SdDb = App.Current.Sdb.OpenDb())
                            DbVar.Set(SdDb, "ScanCancelationReason", "Disk Space is less than 200 MB");
                    }
                    App.Current.VarList.Add("WarnAt200MB", true);

                }
                else if (ds == DiskSpace.LessThan100MB)
                {
                    // Under 100 MB there is no choice: the user is told, the run is cancelled, and
                    // the reason is stored.
                    MessageBox.Show(LtString.Format("Error100MB_LT", "Alvovio Diagnostic Tool").Translate(), 
                        ((LtString)"RequiresAttention_LT").Translate(), MessageBoxButton.OK);
                    ScriptEngine.Current.Cancel();
                    using(var SdDb = App.Current.Sdb.OpenDb())
                        DbVar.Set(SdDb, "ScanCancelationReason", "Disk Space is less than 100 MB");
                }
            }
        }


        /// <summary>
        /// Duration and telemetry are recorded before the cancel check, so cancelled and failed
        /// scans are logged too. An error is reported but the page still goes on to completion.
        /// </summary>
        void OnScanComplete(RunWorkerCompletedEventArgs e)
        {
            StopNoProgressTimer();
            BrileRoUi3.Current.FireScanCompleted();

            _TimedUiActivity.Stop();
            string collectionDuration = _TimedUiActivity.GetElapsedTime().ToString();
            using(var sdDb = Globals.UserSdb.Current.OpenDb())
            {
                var elapsedVar = new SdVar()
                {
                    Name = "LogDuration",
                    Value = collectionDuration,
                    Source = new ObjectName(GetType().FullName).Name,
                    VarType = SdVarTbl.VarType.Var
                };
                elapsedVar.Save(sdDb);
            }

            // Advanced debugging is reported as enabled when any debuggable product is checked.
            var advDebug = ScanDialog.DebuggableProducts.TrueForAny(p => p.IsChecked == true) ? "Enabled" : "Disabled";

            SelsarexTelemetry.SendLogPing(LogCollectionType, advDebug, collectionDuration);
            
            if ((e.Cancelled || canceled))
            {
                CloseScanDialog();
                return;
            }

            if (e.Error != null)
            {
                e.Error.ReportToAlvovio("");
            }

            // Silent mode releases RunSilent here and skips the wizard steps below.
            if (_SilentDoneEvent != null)
            {
                _SilentDoneEvent.Set();
                return;
            }

            OnScanCompleteUi(e);
        }

        /// <summary>
        /// Dependency categories are added before plugins are notified. Checked products get
        /// OnScanCompleted only when the set includes the Virus category, and then the dialog moves
        /// to the next step.
        /// </summary>
        protected virtual void OnScanCompleteUi(RunWorkerCompletedEventArgs e)
        {
            var scanCategories = new Set<ProdScan.CategoryType>(ScanDialog.GetScanCategories());

            SdProdScan.AddDependencyCategoriesToSet(scanCategories);

            foreach (var pi in ScanDialog.ScanProducts)
            {
                if (pi.IsChecked == true && scanCategories.Contains(ProdScan.CategoryType.Virus))
                    pi.Plugin.OnScanCompleted(scanCategories);
            }

            ScanDialog.OnScanComplete();
            ScanDialog.MoveNext();
        }

        void ScanProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            OnScanProgressChanged(e);
        }

        /// <summary>
        /// Any failure while updating progress is swallowed, including a UserState that is not a
        /// ProgressMessage, so a bad message cannot stop the scan.
        /// </summary>
        void OnScanProgressChanged(ProgressChangedEventArgs e)
        {
            try
            {
                UpdateProgress((ProgressMessage)e.UserState);
            }
            catch { }
        }

        /// <summary>
        /// Only the Overall and Script bar IDs are handled, and others are ignored. Overall
        /// progress also drives the taskbar when the message carries a position. Script progress
        /// resets the watchdog.
        /// </summary>
        void UpdateProgress(ProgressMessage pm)
        {
            switch (pm.BarId)
            {
                case "Overall":
                    OverallProgress.Update(pm);
                    if (_TaskbarProgress != null && pm.Data != null && pm.Data.Position.HasValue)
                        _TaskbarProgress.SetValue(pm.Data.Position.Value);
                    return;
                case "Script":
                    ScriptProgress.Update(pm);
                    ResetProgressChanged();
                    return;
            }
        }

        public ProgressModel OverallProgress
        {
            get { return _OverallProgress; }
        }

        public ProgressModel ScriptProgress
        {
            get { return _ScriptProgress; }
        }

        /// <summary>
        /// Hides the skip command on every script progress message. The timer is created only once,
        /// on the first message, and then keeps rescheduling itself.
        /// </summary>
        void ResetProgressChanged()
        {
            _LastProgressChanged = DateTime.Now;

            SkipItemCmdVisible = false;

            if (_NoProgressTimer == null)
            {
                _NoProgressTimer = new Timer(NoProgressTimeout);
                _NoProgressTimer.AutoReset = false;
                _NoProgressTimer.Elapsed += _NoProgressTimer_Elapsed;
                _NoProgressTimer.Start();
            }
        }

        /// <summary>
        /// With AutoReset off, the timer fires once per Start. It restarts itself for the time left
        /// until ten minutes after the last progress. Example: if progress last came six minutes
        /// ago, 240000 ms remain and the timer waits that long. With under 250 ms left it shows the
        /// skip command and waits a full timeout again.
        /// </summary>
        void _NoProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var diffTimeSpan = DateTime.Now - _LastProgressChanged;
            var diffMs = NoProgressTimeout - diffTimeSpan.TotalMilliseconds;
            if (diffMs < 250)
            {
                SkipItemCmdVisible = true;
                _NoProgressTimer.Interval = NoProgressTimeout;
                _NoProgressTimer.Start();
            }
            else
            {
                _NoProgressTimer.Interval = diffMs;
                _NoProgressTimer.Start();
            }
        }

        /// <summary>
        /// Errors while stopping or disposing are ignored. The field is cleared only when both
        /// succeed.
        /// </summary>
        void StopNoProgressTimer()
        {
            if (_NoProgressTimer != null)
            {
                try
                {
                    _NoProgressTimer.Stop();
                    _NoProgressTimer.Dispose();
                    _NoProgressTimer = null;
                }
                catch { }
            }
        }

        bool _SkipItemCmdVisible;
        /// <summary>
        /// Only a real change raises PropertyChanged, so the watchdog's repeated sets cause no
        /// extra notifications.
        /// </summary>
        public bool SkipItemCmdVisible
        {
            get { return _SkipItemCmdVisible; }
            set
            {
                if (_SkipItemCmdVisible != value)
                {
                    _SkipItemCmdVisible = value;
                    OnPropertyChanged("SkipItemCmdVisible");
                }
            }
        }
        /// <summary>
        /// canceled is set once the user confirms. exiting records whether that confirmation came
        /// from an exit request.
        /// </summary>
        bool canceled;
        bool exiting;

        /// <summary>
        /// Returns true only after a cancel is already under way. Otherwise it asks to cancel with
        /// exiting set and returns false, and CloseScanDialog exits the app once cleanup finishes.
        /// </summary>
        public override bool ConfirmExit()
        {
            if (canceled)
                return true;

            ConfirmCancel(true);

            //wait for cleanup, then exit
            return false;
        }

        public override bool ConfirmCancel()
        {
            return ConfirmCancel(false);
        }

        /// <summary>
        /// Always returns false, so the caller never closes the page directly. Cancellation is sent
        /// to the threat scan, script engine and worker, and the page closes later through the
        /// completion callbacks. Once canceled is set, later calls do nothing.
        /// </summary>
        bool ConfirmCancel(bool exiting)
        {
            if (!canceled)
            {
                var cancelText = "CancelScan_LT";
                // The rootkit variant of the prompt is used while rootkit results are in use and
                // that scan has not completed.
                if (ThreatScanSettings.Current.UseRootkitResults && !ThreatScanSettings.Current.ScanLPCompleted)
                    cancelText = "CancelRootkitScan_LT";

                if (LtMessageBox.Show(cancelText, "Alvovio Diagnostic Tool", "Yes_LT", "No_LT") == "Yes_LT")
                {
                    canceled = true;
                    LabelStr = "Canceling..._LT";
                    if (ScanDialog.ScanMode == ScanOverlayVM.Mode.ThreatScan)
                    {
                        ThreatScan.Current.CancelScan();
                    }

                    if (ScriptEngine.Current != null)
                    {
                        ScriptEngine.Current.Cancel();
                    }
                    if (_BackgroundWorker != null)
                    {
                        _BackgroundWorker.CancelAsync();
                    }

                    NativeApiServer.Dispose();
                    this.exiting = exiting;
                }
            }
            return false; //wait for cleanup, then exit
        }

        /// <summary>
        /// Cancels only the current script command, not the whole scan. It hides the button until
        /// the watchdog offers it again.
        /// </summary>
        public ICommand SkipItemCmd
        {
            get
            {
                return new RelayCommand((o) =>
                {
                    if (_BackgroundWorker != null)
                        _BackgroundWorker.CancelCurrentCommandAsync();
                    ScriptProgress.Operation = "Canceling..._LT";
                    SkipItemCmdVisible = false;
                    SelsarexTelemetry.SendUiPing(UiActivityType.SkipItem.ToString());
                });
            }
        }
    }
}
