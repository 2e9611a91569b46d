/*
 * Runs SMR scans on a background worker. StartScan attaches DoScan and ScanDone to _Bw; DoScan
 * sends a UI ping and calls the subclass's Scan, and ScanDone picks a FinalResultType, sends a
 * stop ping and raises ScanComplete. While Scan runs, the SMR library's status callbacks arrive
 * through the SmrConfiguration setter. Each one is stored in _SmrMessageList, translated and
 * turned into updates on two ProgressControllers that exist only inside DoScan. Subclasses can
 * start FindSuspiciousPrograms on a second thread, run other work alongside it with
 * RunParallelWithSmr, and collect its result with WaitForSmr. Static helpers probe the reputation
 * server, report each untranslated message once and remove duplicate rows from the SMR result
 * tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;
using Alvovio.Help;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Tables;
using System.Security.Permissions;
namespace Alvovio.Diag.Smr
{
    public abstract class SmrScanBase
    {
        /// <summary>
        /// Set by NewScanGuid together with _StartTime; ScanDone sends both in its stop ping.
        /// </summary>
        string _ScanGuid;
        DateTime _StartTime;

        public delegate void SmrMessageslEventHandler(SmrStatusCode status, string message, string param, int result);
        /// <summary>
        /// Every status callback is appended here by OnSmrMessage. The list is cleared when a run
        /// is cancelled, and written to the database and then cleared when the run ends any other
        /// way.
        /// </summary>
        protected List<SmrMessage> _SmrMessageList = new List<SmrMessage>();
        /// <summary>
        /// Translates the message first, then maps the status to a progress action. An example of
        /// the ProcessingData path: param "42 items" increments overall progress, and the per-step
        /// bar restarts as a 42-item count.
        /// </summary>
        protected void DoSmrMessage(SmrStatusCode status, string message, string param, int result)
        {
            message = TranslateSmrMessage(status, message);
            switch (status)
            {
                case SmrStatusCode.GatheringLoadPoints:
                case SmrStatusCode.ExaminingLoadPoint:
                case SmrStatusCode.EvaluatingFile:
                    {
                        IncrementProgress(message + Environment.NewLine + param, false);
                        break;
                    }
                case SmrStatusCode.ProcessingData:
                    {
                        // A non-empty param marks the start of a counted phase. An empty one only
                        // refreshes the text.
                        if (!string.IsNullOrEmpty(param))
                        {
                            IncrementOverallProgress();
                            string count_str = param.Replace(" items", string.Empty);// the "items" has been translated in the dll, so we don't have to translate it
                            // Convert.ToInt32 throws FormatException if anything other than digits
                            // remains after " items" is removed, and that exception goes back to
                            // the SMR caller.
                            ResetProgress(ProgressModeType.CountItems, Convert.ToInt32(count_str));
                            UpdateProgress(message, false);
                        }
                        else
                        {
                            UpdateProgress(message + Environment.NewLine + param, false);
                        }
                        break;
                    }
                case SmrStatusCode.SubmittingData:
                case SmrStatusCode.FinishedSubmittingData:
                    {
                        // Virtual hook; the default shows the compiling-data state and releases
                        // any RunParallelWithSmr waiter.
                        OnCompilingData();
                        break;
                    }
                case SmrStatusCode.RepServerNotAvailable:
                    {
                        // The flag is static, so this turns reputation use off for every instance,
                        // not just this scan.
                        IsRepDbAvailable = false;
                        break;
                    }
                case SmrStatusCode.CantRemoveItem:
                case SmrStatusCode.CantRestoreItem:
                case SmrStatusCode.CantSaveSettings:
                case SmrStatusCode.CantRestoreSettings:
                    {
                        // The key is the item from param. The value is the system message text for
                        // the Win32 error code in result.
                        OperationErrors.Add(new KeyValuePair<string, string>(param, (new System.ComponentModel.Win32Exception(result)).Message));
                        IncrementProgress(message + Environment.NewLine + param, false);
                        break;
                    }
                // Deliberately produces no progress step or error entry.
                case SmrStatusCode.ReputationInfoNotAvailable:
                    break;
                default:
                    {
                        IncrementProgress(message + Environment.NewLine + param, false);
                        break;
                    }
            }
        }

        /// <summary>
        /// Static, so the set lasts for the whole process and is shared by all scans; each distinct
        /// text is reported once.
        /// </summary>
        static HashSet<string> reported_messages = new HashSet<string>();
        /// <summary>
        /// Each known status has a fixed English text and a translation id. Statuses not listed
        /// here are reported as untranslated and their message is passed through unchanged.
        /// </summary>
        private string TranslateSmrMessage(SmrStatusCode status, string message)
        {
            switch (status)
            {
                case SmrStatusCode.Aborting:
                    return TranslateSmrMessage(status, message, "Aborting", "SmrStatusAborting_LT");
                case SmrStatusCode.CantRemoveItem:
                    return TranslateSmrMessage(status, message, "Item can't be removed", "SmrStatusCannotRemoveItem_LT");
                case SmrStatusCode.CantSaveSettings:
                    return TranslateSmrMessage(status, message, "Item can't be saved", "SmrStatusCannotSaveItem_LT");
                case SmrStatusCode.EvaluatingFile:
                    return TranslateSmrMessage(status, message, "Evaluating file", "SmrStatusEvaluatingFile_LT");
                case SmrStatusCode.EvaluatingInfectedFile:
                    return TranslateSmrMessage(status, message, "Evaluating infected file", "SmrStatusEvaluatingInfectedFile_LT");
                case SmrStatusCode.ExaminingLoadPoint:
                    return TranslateSmrMessage(status, message, "Examining load point", "SmrStatusExaminingLoadPoint_LT");
                case SmrStatusCode.GatheringLoadPoints:
                    return TranslateSmrMessage(status, message, "Gathering load points", "SmrStatusGatheringLoadPoints_LT");
                case SmrStatusCode.ProcessingData:
                    return TranslateSmrMessage(status, message, "Processing data", "SmrStatusProcessingData_LT");
                case SmrStatusCode.SubmittingData:
                    return TranslateSmrMessage(status, message, "Submitting data", "SmrStatusSubmittingData_LT");
                case SmrStatusCode.FinishedSubmittingData:
                    return TranslateSmrMessage(status, message, "Finished submitting data", "SmrStatusFinishedSubmittingData_LT");
                case SmrStatusCode.FinishedRemovingItem:
                    return TranslateSmrMessage(status, message, "Finished removing item", "SmrStatusFinishedRemovingItem_LT");
                case SmrStatusCode.RemovingItem:
                    return TranslateSmrMessage(status, message, "Removing item", "SmrStatusRemovingItem_LT");
                case SmrStatusCode.FinishedSubmittingItem:
                    return TranslateSmrMessage(status, message, "Finished submitting item", "SmrStatusFinishedSubmittingItem_LT");
                case SmrStatusCode.SubmittingItem:
                    return TranslateSmrMessage(status, message, "Submitting item", "SmrStatusSubmittingItem_LT");
                case SmrStatusCode.FinishedPreparingRootkitScan:
                    return TranslateSmrMessage(status, message, "Finished preparing for rootkit scan", "SmrStatusFinishedPreparingRootkitScan_LT");
                case SmrStatusCode.PreparingRootkitScan:
                    return TranslateSmrMessage(status, message, "Preparing settings for rootkit scan", "SmrStatusPreparingRootkitScan_LT");
                case SmrStatusCode.ReputationInfoNotAvailable:
                    return TranslateSmrMessage(status, message, "Reputation info not available for file", "SmrStatusRepInfoNotAvailable_LT");
                case SmrStatusCode.RepServerNotAvailable:
                    return TranslateSmrMessage(status, message, "Reputation server not available", "SmrStatusRepServerNotAvailable_LT");
                case SmrStatusCode.LoadPointError:
                    return TranslateSmrMessage(status, message, "Load point error", "SmrStatusLoadPointError_LT");
                case SmrStatusCode.FinishedRestoringItem:
                    return TranslateSmrMessage(status, message, "Finished restoring item", "SmrStatusRestoreItemComplete_LT");
                case SmrStatusCode.RestoringItem:
                    return TranslateSmrMessage(status, message, "Restoring item", "SmrStatusRestoreItemStart_LT");
            }
            ReportUntranslatedMessage(status, message);
            return message;
        }
        /// <summary>
        /// Translates only when the incoming text exactly equals the expected English. Any other
        /// text, including a null treated as "", is reported and returned as is. If opening the
        /// language database or translating throws, the original text is returned.
        /// </summary>
        private string TranslateSmrMessage(SmrStatusCode status, string msg, string expected, string ltid)
        {
            msg = msg ?? "";
            if (msg != expected)
            {
                ReportUntranslatedMessage(status, msg);
                return msg;
            }
            else
            {
                try
                {
                    using (var db = App.Current.OpenDbLang(Diag.Framework.TranslationContext.SmrScanningProgress))
                    {
                        return LtStringEx.Translate(ltid, db);
                    }
                }
                catch { }
            }

            return msg;
        }

        /// <summary>
        /// Creating an UntranslatedSmrMessage is the report itself; the instance is not kept.
        /// </summary>
        private static void ReportUntranslatedMessage(SmrStatusCode status, string msg)
        {
            if (!reported_messages.Contains(msg))
            {
                reported_messages.Add(msg);
                new UntranslatedSmrMessage(status, msg);
            }
        }

        /// <summary>
        /// Created by the subclass's CreateSmr. DeserializePrograms, CancelScan, SmrRemove and the
        /// background search all call it directly.
        /// </summary>
        public Alvovio.Diag.Framework.Win.SMR.Smr Smr { get; set; }
        protected Alvovio.Help.ProgressController _OverallProgress;
        protected Alvovio.Help.ProgressController _Progress;

        public SmrProgramList SmrProgramList;
        bool SmrStarted;
        /// <summary>
        /// Result slot for the background FindSuspiciousPrograms run; read by WaitForSmr.
        /// </summary>
        SmrProgramList SmrFspPrograms;
        /// <summary>
        /// Holds any exception from the background run so WaitForSmr can rethrow it on the caller's
        /// thread.
        /// </summary>
        Exception SmrFspException;
        /// <summary>
        /// Set when SMR reaches the compiling-data stage, or when the background run ends.
        /// RunParallelWithSmr waits on it.
        /// </summary>
        ManualResetEvent SmrFspCompilingData = new ManualResetEvent(false);
        /// <summary>
        /// Set only when the background run ends; WaitForSmr blocks on it.
        /// </summary>
        ManualResetEvent SmrFspComplete = new ManualResetEvent(false);
        public delegate void SmrScanCompleteHandler(FinalResultType type, System.Exception ex);
        public event SmrScanCompleteHandler ScanComplete;
        public event ProgressChangedEventHandler ProgressChanged;

        SmrConfiguration _SmrConfiguration;
        /// <summary>
        /// Static and shared across all instances. Each constructor resets it to false, and it is
        /// updated by UpdateIsRepDbAvailable2 and by RepServerNotAvailable callbacks.
        /// </summary>
        public static bool IsRepDbAvailable { get; set; }
        protected SmrConfiguration SmrConfiguration
        {
            get
            {
                return _SmrConfiguration;
            }
            // Hooks OnSmrMessage as the library callback so every status goes through recording
            // and progress handling. Assigning null throws NullReferenceException here.
            set
            {
                _SmrConfiguration = value;
                _SmrConfiguration.UserCallback = OnSmrMessage;
            }
        }
        protected abstract string ScanType { get; }
        public abstract bool CreateSmr(string machineId);
        public SmrScanBase()
        {
            IsRepDbAvailable = false;
        }
        /// <summary>
        /// The finalizer releases the native SMR object if DisposeSmr was not called earlier.
        /// </summary>
        ~SmrScanBase()
        {
            DisposeSmr();
        }

        /// <summary>
        /// Can be called more than once, because the property is nulled after the first Dispose.
        /// </summary>
        public void DisposeSmr()
        {
            if (this.Smr != null)
            {
                this.Smr.Dispose();
                this.Smr = null;
            }
        }

        /// <summary>
        /// Pairs of (item, system error text) collected from the Cant* status codes in
        /// DoSmrMessage.
        /// </summary>
        public List<KeyValuePair<string, string>> OperationErrors
        {
            get
            {
                return _OperationErrors;
            }
        }
        List<KeyValuePair<string, string>> _OperationErrors = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Replaces SmrProgramList with the list loaded from an undo file. Smr must already be
        /// created.
        /// </summary>
        public void DeserializePrograms(string undo_file)
        {
            this.SmrProgramList = this.Smr.DeserializePrograms(undo_file);
        }

        /// <summary>
        /// Returns false without querying when SMR is unsupported. With no network connection it
        /// returns the current flag unchanged. Otherwise it sends one reputation query for this
        /// program's own file and sets the static flag to true only if a result comes back for that
        /// file's SHA-256 hash.
        /// </summary>
        public static bool UpdateIsRepDbAvailable2(BackgroundWorker bw = null)
        {
            if (!IsSMRSupported())
            {
                return false;
            }

            if (!new Framework.WinApi.Network.IsNetv4Connected().Status)
                return IsRepDbAvailable;

            SmrReputationQuery rep_query = new SmrReputationQuery();
            rep_query.BeginQuery("REPUTATION_QUERY_KEY_PLACEHOLDER", Alvovio.Help.Settings.ApplicationSettings.Get("ReputationServer", "rrs.support-tool.example"), "Support Tool", ThreatScanSettings.Current.Proxy.GetProxyConfig());
            SmrFileInfo symhelp_info = GetSymHelpSmrFileInfo();
            rep_query.AddToQuery(symhelp_info);
            rep_query.SubmitQuery();
            try
            {
                if (WaitForResults(rep_query, bw))
                {
                    // do stuff if the task worked
                    try
                    {
                        byte[] file = SmrLpRep.HexStrToData(symhelp_info.SHA256Hash);

                        // Any exception here, including one from the hash conversion, counts as
                        // the reputation database being unavailable.
                        rep_query.GetResult(file, 60000);

                        IsRepDbAvailable = true;
                    }
                    catch (Exception e)
                    {
                        IsRepDbAvailable = false; // if the db is not CORRECTLY available, then we just don't use it to avoid a crash
                    }
                }
                else
                {
                    // do stuff if the task timed out
                    IsRepDbAvailable = false;
                }
            }
            catch (Exception e)
            {
                IsRepDbAvailable = false;
            }

            return IsRepDbAvailable;
        }

        /// <summary>
        /// Polls in 250 ms slices for up to 60,000 ms, so at most 240 attempts. Only the one error
        /// code checked below is retried, and it is checked against the worker's cancellation
        /// request each time. Any other exception returns false at once.
        /// </summary>
        static bool WaitForResults(SmrReputationQuery query, BackgroundWorker bw)
        {
            int timeout = 60 * 1000;
            int sofar = 0;
            int chunk = 250;

            for (; sofar < timeout; sofar += chunk)
            {
                try
                {
                    query.WaitForResults((uint)chunk);
                    return true;
                }
                catch (SmrException e)
                {
                    if (e.Code == unchecked((int)0x800705B4))
                    {
                        if (bw != null && bw.CancellationPending)
                        {
                            return false;
                        }

                        continue;
                    }

                    return false;
                }
                catch
                {
                    return false;
                }
            }

            return false;
        }
        /// <summary>
        /// The file's hash is used as the known probe item in the reputation query.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        protected static SmrFileInfo GetSymHelpSmrFileInfo()
        {
            // Looks for SymDiag.exe first and falls back to the program's own file (this build
            // ships neither SymDiag.exe nor SHViewer.exe); the file whose hash is sent is whichever exists.
            if (File.Exists(Path.Combine(App.Current.ExecutionDir, "SymDiag.exe")))
            {
                return SmrHelpers.GetSmrFileInfo(Path.Combine(App.Current.ExecutionDir, "SymDiag.exe"));
            }

            return SmrHelpers.GetSmrFileInfo(typeof(SmrScanBase).Assembly.Location);
        }

        /// <summary>
        /// Runs only if the worker is idle; exceptions while starting are swallowed. DoScan and
        /// ScanDone detach themselves after they run, so each start attaches them again.
        /// </summary>
        public void StartScan()
        {
            try
            {
                if (!_Bw.IsBusy)
                {
                    _Bw.WorkerReportsProgress = true;
                    _Bw.WorkerSupportsCancellation = true;
                    _Bw.DoWork += DoScan;
                    _Bw.RunWorkerCompleted += ScanDone;
                    _Bw.ProgressChanged += RelayProgressChanged;
                    _Bw.RunWorkerAsync();
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void RelayProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (ProgressChanged != null)
                ProgressChanged(sender, e);
        }

        /// <summary>
        /// The three steps run in order inside one try. If CancelAsync or Abort throws, for example
        /// when Smr is null, OnCancel is skipped and the exception is swallowed.
        /// </summary>
        public void CancelScan()
        {
            try
            {
                _Bw.CancelAsync();
                this.Smr.Abort();
                OnCancel();
            }
            catch (System.Exception)
            {
                // ignore exceptions here
            }
        }
        protected virtual void OnCancel() { }

        /// <summary>
        /// One worker is shared by scanning and removal. Each run attaches its own DoWork handler,
        /// and that handler detaches itself.
        /// </summary>
        protected ScriptBackgroundWorker _Bw = new ScriptBackgroundWorker();

        private void DoScan(object sender, DoWorkEventArgs e)
        {
            // Detaching first means a later Remove call can attach SmrRemove without DoScan
            // running again.
            _Bw.DoWork -= DoScan;

            // The controllers exist only for the duration of this method. Every progress helper
            // checks them for null, so calls made outside a run do nothing.
            _OverallProgress = new Alvovio.Help.ProgressController(_Bw, "Overall");
            _Progress = new Alvovio.Help.ProgressController(_Bw, "Script");
            try
            {
                // The ping is best effort: a failed conversion or send is reported and the scan
                // still runs. The GeneralSettings activity sends no ping.
                var ua_type = SdConvert.GetEnumItem<Diag.Reporting.UiActivityType>(ScanType);
                if (ua_type != Diag.Reporting.UiActivityType.GeneralSettings)
                    Help.Pings.JsonPing.Send(new Diag.Reporting.UiAction { Activity = ua_type, Mode = (App.Current.IsSilentMode ? Diag.Reporting.UiModeType.Implant : Diag.Reporting.UiModeType.Tool) });
            }
            catch (Exception ex) { ex.ReportToAlvovio(); }
            try
            {
                Scan();
            }

            catch (System.OperationCanceledException)
            {
                // Flags the run as cancelled rather than faulted; CheckForCancel is the usual
                // source of this exception.
                e.Cancel = true;
            }
            catch (System.Exception ex)
            {
                // pass exception to UI
                e.Result = ex;
            }
            finally
            {
                _OverallProgress = null;
                _Progress = null;
            }
        }
        protected abstract void Scan();
        protected virtual void OnScanDone(bool canceled)
        {
        }

        public bool RebootRequired { get; protected set; }

        /// <summary>
        /// Subclasses call this between steps of Scan. The thrown exception is turned into a
        /// cancelled completion by DoScan.
        /// </summary>
        protected void CheckForCancel()
        {
            if (_Bw.CommandCancellationPending)
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Used only when a run finishes with no reboot, cancellation or error; subclasses can
        /// override it to report a different success type.
        /// </summary>
        protected virtual FinalResultType OkResult
        {
            get
            {
                return FinalResultType.Ok; // nothing requires remediation or a reboot) 
            }
        }

        /// <summary>
        /// Handles completion of both scans and removals. Priority is reboot required, then
        /// cancelled, then error, then OkResult. A reboot sends its stop ping under
        /// "RootkitScanPrep" instead of ScanType. Duration is measured from the last NewScanGuid
        /// call.
        /// </summary>
        private void ScanDone(object sender, RunWorkerCompletedEventArgs e)
        {
            _Bw.RunWorkerCompleted -= ScanDone;	// never again!

            // A null argument is treated as a cancellation, so no messages are saved and the
            // result is Interrupted unless a reboot is required.
            bool canceled = e == null || e.Cancelled;
            OnScanDone(canceled);

            Exception ex = null;
            if (canceled)
            {
                _SmrMessageList.Clear();
            }
            else
            {
                // Prefers an exception the worker caught itself, then falls back to one that
                // DoScan stored as the result.
                ex = e.Error ?? (e.Result as Exception);
                SaveSmrMessageList();
            }

            FinalResultType type = FinalResultType.Ok;
            TimeSpan duration = DateTime.Now.Subtract(_StartTime);
            if (this.RebootRequired)
            {
                type = FinalResultType.NotOkRebootRequired;
                new PingStop("RootkitScanPrep", _ScanGuid, PingStop.StatusType.Ok, duration.TotalSeconds);
            }
            else if (canceled)
            {
                type = FinalResultType.Interrupted;
                new PingStop(ScanType, _ScanGuid, PingStop.StatusType.Canceled, duration.TotalSeconds);
            }
            else if (ex != null)
            {
                type = FinalResultType.NotOkFaulted;
                new PingStop(ScanType, _ScanGuid, PingStop.StatusType.Error, duration.TotalSeconds);
            }
            else
            {
                type = this.OkResult;
                new PingStop(ScanType, _ScanGuid, PingStop.StatusType.Ok, duration.TotalSeconds);
            }

            OnScanComplete(type, ex);
        }

        private void OnScanComplete(FinalResultType type, System.Exception result)
        {
            if (ScanComplete != null)
            {
                ScanComplete(type, result);
            }
        }

        /// <summary>
        /// Library callback set through the SmrConfiguration setter. It records the raw message
        /// before DoSmrMessage translates it.
        /// </summary>
        private void OnSmrMessage(SmrStatusCode status, string message, string param, int result)
        {
            _SmrMessageList.Add(new SmrMessage(status, message, param, result));
            DoSmrMessage(status, message, param, result);
        }
        /// <summary>
        /// Counts programs by disposition and sends the totals in one ping; a null list sends it
        /// with nothing added. Every program that is not Ok also counts as a reputation or engine
        /// detection. For example, an OkRemoveFailed program whose reason is
        /// GoodFileFromReputationData adds one to NotSuspiciousCantRepair and one to DetectionsRep.
        /// </summary>
        protected void SendSmrStatus()
        {
            SpeScanStatus spe_s = new SpeScanStatus();
            if (null != this.SmrProgramList)
            {
                foreach (SmrProgram prog in this.SmrProgramList)
                {
                    switch (prog.Disposition)
                    {
                        case ProgramDisposition.Ok:
                            ++spe_s.NotSuspicious;
                            break;
                        case ProgramDisposition.OkRemoveFailed:
                            ++spe_s.NotSuspiciousCantRepair;
                            break;
                        // these are the suspect flags
                        case ProgramDisposition.PresumedSuspiciousCanRemove:
                            ++spe_s.CanRepair;
                            break;
                        case ProgramDisposition.PresumedSuspiciousMaybeRemove:
                            ++spe_s.CantRepair;
                            break;
                    }

                    if (prog.Disposition != ProgramDisposition.Ok)
                    {
                        if (prog.Reason == SmrReason.GoodFileFromReputationData)
                        {
                            ++spe_s.DetectionsRep;
                        }
                        else
                        {
                            ++spe_s.DetectionsEngine; // the other reason cover detections
                        }
                    }
                }
            }
            spe_s.SendPing();
        }
        /// <summary>
        /// Writes all messages in one transaction, then clears the list. If a write throws, the
        /// list keeps its contents.
        /// </summary>
        public void SaveSmrMessageList()
        {
            if (_SmrMessageList != null)
            {
                using (var db = App.Current.Sdb.OpenDb())
                {
                    Sql.TransactionBegin(db);
                    foreach (var s in _SmrMessageList)
                        s.Write(db);
                    Sql.TransactionEnd(db);
                    _SmrMessageList.Clear();
                }
            }
        }

        /// <summary>
        /// The first statement keeps only the lowest RowId for each (SmrType, Name, SmrTarget,
        /// SmrDisposition); for example, rows 4, 7 and 9 with the same key leave only row 4. The
        /// second removes side effects whose file row no longer exists. Errors are reported, not
        /// thrown.
        /// </summary>
        public static void ClearDuplicateSPEDataOnDisplay()
        {
            try
            {
                using (var db = App.Current.Sdb.OpenDb())
                {
                    Sql.TransactionBegin(db);
                    Sql.ExecuteNonScalar(db, @"DELETE FROM SmrFileTbl WHERE RowId NOT IN (SELECT MIN(RowId) FROM SmrFileTbl GROUP BY SmrType,Name,SmrTarget,SmrDisposition)");
                    Sql.ExecuteNonScalar(db, @"Delete From SmrSideEffectTbl where SmrFileRowIdFK NOT IN (  
                                                                                                        Select SmrSideEffectTbl.SmrFileRowIdFK  From SmrFileTbl
                                                                                                        Inner Join SmrSideEffectTbl on SmrFileTbl.RowId = SmrSideEffectTbl.SmrFileRowIdFK 
                                                                                                        )");

                    Sql.TransactionEnd(db);
                }
            }
            catch (Exception ex)
            {
                ex.ReportToAlvovio();
            }
        }

        /// <summary>
        /// Must be called before a run so the stop ping in ScanDone has an id and a start time.
        /// </summary>
        public string NewScanGuid()
        {
            _ScanGuid = SdGuid.Guid();
            _StartTime = DateTime.Now;

            return _ScanGuid;
        }

        public static bool IsSMRSupported()
        {
            return Alvovio.Diag.Framework.WinApi.OsApi.IsNotXpRTM();
        }

        /// <summary>
        /// Reuses the shared worker with SmrRemove as the work, and ScanDone handles completion as
        /// it does for a scan.
        /// </summary>
        public void Remove()
        {
            ResetProgress(ProgressModeType.CircularProgress, (LtStringEx)"RemovingRisks_LT", 100);// "Removing Risks"
            _Bw.DoWork += SmrRemove;
            _Bw.RunWorkerCompleted += ScanDone;
            _Bw.RunWorkerAsync();
        }

        private void SmrRemove(object sender, DoWorkEventArgs e)
        {
            _Bw.DoWork -= SmrRemove;
            // Removes the programs currently in SmrProgramList, whether they came from a scan or
            // from DeserializePrograms.
            Smr.RemovePrograms(SmrProgramList);
        }

        internal void IncrementOverallProgress()
        {
            if (_OverallProgress != null)
                _OverallProgress.Increment();
        }

        /// <summary>
        /// A null total becomes 0 before it reaches the controller.
        /// </summary>
        internal void ResetOverallProgress(ProgressModeType mode, LtStringEx operation, long? total, int update_step = 1)
        {
            if (_OverallProgress != null)
                _OverallProgress.Reset(mode, operation.Id, total ?? 0, update_step);
        }

        internal void SetOverallProgressItemCountStr(string str)
        {
            if (_OverallProgress != null)
                _OverallProgress.ProgressLTID = str;
        }

        internal void IncrementProgress()
        {
            if (_Progress != null)
                _Progress.Increment();
        }

        internal void IncrementProgress(string message, bool translate = true)
        {
            if (_Progress != null)
                _Progress.Increment(message, translate);
        }

        internal void ResetProgress(ProgressModeType mode, long? total)
        {
            if (_Progress != null)
                _Progress.Reset(mode, null, total ?? 0);
        }

        internal void ResetProgress(ProgressModeType mode, LtStringEx operation, long? total, int update_step = 1)
        {
            if (_Progress != null)
                _Progress.Reset(mode, operation.Id, total ?? 0, update_step);
        }

        /// <summary>
        /// With translate true the text is treated as a translation id; otherwise it is shown as
        /// given.
        /// </summary>
        internal void UpdateProgress(string message, bool translate = true)
        {
            if (_Progress != null)
            {
                if (translate)
                    _Progress.MessageLTID = message;
                else
                    _Progress.Message = message;
            }
        }

        internal void SetProgressItemCountStr(string str)
        {
            if (_Progress != null)
                _Progress.ProgressLTID = str;
        }

        protected virtual void OnCompilingData()
        {
            ShowCompilingDataProgress();
        }

        /// <summary>
        /// The message is translated here and passed with translate false so it is not looked up a
        /// second time. Setting the event lets RunParallelWithSmr go ahead.
        /// </summary>
        private void ShowCompilingDataProgress()
        {
            ResetProgress(ProgressModeType.Circular, null);
            SetProgressItemCountStr("\u00A0"); // 'nbsp' allows the status label height to be recalculated
            UpdateProgress(Alvovio.Help.LtStringEx.Translate("CompilingData_LT"), false);
            // signal that we're compiling data
            SmrFspCompilingData.Set();
        }

        /// <summary>
        /// Does nothing if a background run is already in progress. Both events are reset before
        /// the work starts. The finally block sets both events and clears the flag, so waiters are
        /// released on success and on failure alike.
        /// </summary>
        protected void FindSuspiciousProgramsInBackground()
        {
            if (!SmrStarted)
            {
                SmrStarted = true;
                SmrFspPrograms = null;
                SmrFspException = null;
                SmrFspCompilingData.Reset();
                SmrFspComplete.Reset();
                SdBackgroundWorker.Do(delegate
                {
                    try
                    {
                        SmrFspPrograms = Smr.FindSuspiciousPrograms();
                    }
                    catch (Exception e)
                    {
                        SmrFspPrograms = null;
                        SmrFspException = e;
                    }
                    finally
                    {
                        SmrFspCompilingData.Set();
                        SmrFspComplete.Set();
                        SmrStarted = false;
                    }
                }, (SdAction)null);
            }
        }

        /// <summary>
        /// If the search is still running, it shows compiling-data progress and blocks until it
        /// finishes. A stored exception is rethrown here. Otherwise the result is returned, which
        /// is null if nothing was ever started.
        /// </summary>
        protected SmrProgramList WaitForSmr()
        {
            if (SmrStarted)
            {
                ShowCompilingDataProgress();

                SmrFspComplete.WaitOne();
            }

            if (SmrFspException != null)
            {
                throw SmrFspException;
            }

            return SmrFspPrograms;
        }

        /// <summary>
        /// While a background search is running, it waits until SMR reaches compiling data or
        /// finishes, then runs the action on the calling thread. With no search running, the action
        /// runs at once.
        /// </summary>
        protected void RunParallelWithSmr(SdAction action)
        {
            if (SmrStarted)
            {
                SmrFspCompilingData.WaitOne();
            }

            action();
        }
    }
}
