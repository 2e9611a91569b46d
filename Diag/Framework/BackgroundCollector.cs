/*
 * Splits a collector's work into a foreground pre step, a background step on a worker thread, and
 * a foreground post step. Run calls RunPreBackground, and only when that returns Complete does it
 * start RunBackground on a ScriptBackgroundWorker, register the collector in a shared static list
 * and return Pending. WaitAndShowProgress later takes collectors from that list in order, forwards
 * their progress and waits for each one. It then runs OnExecutePostBackground, which records the
 * background result and calls RunPostBackground. HandleFinishedCollectors runs the same post step
 * for any collector that has already finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Xml.Serialization;

using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
    public abstract class BackgroundCollector : Alvovio.Diag.Framework.Collector
    {
        protected BackgroundCollector()
            : base()
        {
            BackgroundStatus = SdCmdTbl.Status.Ready;
        }

        public ScriptBackgroundWorker BackgroundWorker2 { get; private set; }
        public SdCmdTbl.Status BackgroundStatus { get; private set; }

        /// <summary>
        /// While the background worker is busy, cancellation is checked on it and, once progress is
        /// attached, on the inherited BackgroundWorker too; otherwise only the inherited worker is
        /// checked. Wait treats an OperationCanceledException from here as a cancel request.
        /// </summary>
        public override void CheckForCancel()
        {
            if (BackgroundWorker2 != null && BackgroundWorker2.IsBusy)
            {
                BackgroundWorker2.CheckForCancel();
                if (_ReportBackgroundProgress)
                    BackgroundWorker.CheckForCancel();
            }
            else if (BackgroundWorker != null)
                BackgroundWorker.CheckForCancel();
        }

        public abstract SdCmdTbl.Status RunPreBackground();

        public abstract SdCmdTbl.Status RunBackground();

        public abstract SdCmdTbl.Status RunPostBackground(SdCmdTbl.Status background_result);

        private object _LastProgressLock = new object();

        /// <summary>
        /// Replays the last progress stored while detached to the inherited BackgroundWorker, then
        /// switches the progress callback to forward later reports directly; the lock keeps the
        /// replay from interleaving with a report being stored.
        /// </summary>
        public void AttachProgress()
        {
            lock (_LastProgressLock)
            {
                if (_LastProgress != null)
                    BackgroundWorker.ReportProgress(_LastProgress.ProgressPercentage, _LastProgress.UserState);
                _ReportBackgroundProgress = true;
            }
        }

        /// <summary>
        /// Sealed so subclasses supply only the three steps; a pre-step status other than Complete
        /// is returned as is and no background work starts.
        /// </summary>
        public override sealed SdCmdTbl.Status Run()
        {
            SdCmdTbl.Status status = RunPreBackground();
            if (status == SdCmdTbl.Status.Complete)
            {
                // ScriptProgress is cleared for the run and the worker installs its own controller
                // bound to bw; the completion callback puts the saved one back.
                _SavedScriptProgress = ScriptProgress;
                ScriptProgress = null;
                BackgroundStatus = SdCmdTbl.Status.Running;
                try
                {
                    BackgroundWorker2 = ScriptBackgroundWorker.Do((bw) =>
                    {
                        try
                        {
                            // Starts at Ready so that, if RunBackground throws, the result later
                            // passed to Done is Ready rather than a stale value.
                            _BackgroundResult = SdCmdTbl.Status.Ready;
                            ScriptProgress = new Alvovio.Help.ProgressController(bw, "Script");
                            _BackgroundResult = RunBackground();
                        }
                        catch (Exception ex)
                        {
                            _BackgroundException = ex;
                        }
                    }, () =>
                    {
                        // A captured OperationCanceledException gives Cancelled and any other
                        // exception gives Failed; a background result of Running or Pending counts
                        // as Complete, and any other result is kept. Leaving Running is what Wait
                        // and HandleFinishedCollectors look for.
                        ScriptProgress = _SavedScriptProgress;
                        if (_BackgroundException != null)
                            BackgroundStatus = _BackgroundException is OperationCanceledException ? SdCmdTbl.Status.Cancelled : SdCmdTbl.Status.Failed;
                        else
                        {
                            switch (_BackgroundResult)
                            {
                                case SdCmdTbl.Status.Running:
                                case SdCmdTbl.Status.Pending:
                                    BackgroundStatus = SdCmdTbl.Status.Complete;
                                    break;

                                default:
                                    BackgroundStatus = _BackgroundResult;
                                    break;
                            }
                        }
                        _BackgroundResultTime = DateTime.Now;
                    }, (progress) => {
                        // Until AttachProgress runs only the latest report is kept; after it,
                        // reports go straight to the inherited BackgroundWorker.
                        if (_ReportBackgroundProgress)
                            BackgroundWorker.ReportProgress(progress.ProgressPercentage, progress.UserState);
                        else
                            lock(_LastProgressLock)
                                _LastProgress = progress;
                    });
                }
                catch (Exception)
                {
                    // If the worker can't be started, the collector is marked Failed and never
                    // registered.
                    BackgroundStatus = SdCmdTbl.Status.Failed;
                    throw;
                }
                lock (_RunningBackgroundCollectors)
                    _RunningBackgroundCollectors.Add(this);

                return SdCmdTbl.Status.Pending;
            }

            return status;
        }

        /// <summary>
        /// Runs in the foreground inside a database opened into Db. A cancelled run ends as
        /// Cancelled. A captured exception ends as Error after it is reported, the transaction
        /// reset, the exception logged and a ping sent. Otherwise a StartPostBg entry is logged and
        /// RunPostBackground's status, given BackgroundStatus, goes to Done. The outer catch keeps
        /// every exception, the rethrown cancellation included, inside this method.
        /// </summary>
        void OnExecutePostBackground()
        {
            try
            {
                using (Db = ScGlobal.Sdb.OpenDb())
                {
                    try
                    {
                        Done(_BackgroundResult, _BackgroundResultTime);

                        if (BackgroundStatus == SdCmdTbl.Status.Cancelled)
                            throw new OperationCanceledException();

                        if (_BackgroundException != null)
                            throw new Exception("An unhandled exception was encountered while running the script command in the background", _BackgroundException);
                        
                        new SdCmdLog(RowId, GetCmdId(), SdCmdLogTbl.EntryType.StartPostBg, "Starting post-background collection " + GetCmdId().Name).Write(Db);
                        Done(RunPostBackground(BackgroundStatus));
                    }
                    catch (OperationCanceledException)
                    {
                        Done(SdCmdTbl.Status.Cancelled);                        
                        throw;
                    }
                    catch (Exception ex)
                    {
                        ex.ReportToUser();
                        Sql.TransactionReset(Db);
                        new SdCmdLog(RowId, GetCmdId(), SdCmdLogTbl.EntryType.Exception, ex.ToString()).Write(Db);
                        ScanCmdError.SendPing(SdCmdTbl.Status.Error, "", "Exception caught in BackgroundCollector.OnExecutePostBackground", Source.Name, ex, ForProduct);
                        Done(SdCmdTbl.Status.Error);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Collectors whose background step has started but whose post step hasn't run; every
        /// access locks the list itself.
        /// </summary>
        static List<BackgroundCollector> _RunningBackgroundCollectors = new List<BackgroundCollector>();

        /// <summary>
        /// Finished collectors are taken out under the lock but post-processed after it is
        /// released, so post steps don't hold it; a collector still Running stays listed.
        /// </summary>
        internal static void HandleFinishedCollectors()
        {
            List<BackgroundCollector> toDispose = new List<BackgroundCollector>();
            lock (_RunningBackgroundCollectors)
            {
                toDispose.AddRange(_RunningBackgroundCollectors.FindAll((collector) => collector.BackgroundStatus != SdCmdTbl.Status.Running));
                foreach (var collector in toDispose)
                    _RunningBackgroundCollectors.Remove(collector);
            }
            foreach (var collector in toDispose)
                collector.OnExecutePostBackground();
        }

        /// <summary>
        /// Takes collectors one at a time in registration order, attaches progress, waits for the
        /// collector, then post-processes any others that finished meanwhile. Other exceptions from
        /// one collector are ignored and the loop continues until the list is empty.
        /// </summary>
        internal static void WaitAndShowProgress()
        {
            try
            {
                for (;;)
                {
                    var collector = _DequeueBackgroundCollector();
                    if (collector == null)
                        break; // we're done

                    try
                    {
                        collector.AttachProgress();
                        collector.Wait();
                        HandleFinishedCollectors();
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Every still-listed worker is asked to cancel and the list cleared, so none is
                // post-processed; the dequeued collector cancels its own worker in Wait.
                lock (_RunningBackgroundCollectors)
                {
                    foreach (var collector in _RunningBackgroundCollectors)
                        collector._CancelBackgroundTask();
                    _RunningBackgroundCollectors.Clear();
                }
                throw;
            }
            catch (Exception)
            {
                lock (_RunningBackgroundCollectors)
                    _RunningBackgroundCollectors.Clear();
                throw;
            }
        }

        static BackgroundCollector _DequeueBackgroundCollector()
        {
            lock (_RunningBackgroundCollectors)
            {
                if (_RunningBackgroundCollectors.Count == 0)
                    return null;
                var result = _RunningBackgroundCollectors[0];
                _RunningBackgroundCollectors.RemoveAt(0);
                return result;
            }
        }

        /// <summary>
        /// Polls every 250 ms while Running, checking for cancel each time, then runs the post
        /// step; on cancel the worker is asked to stop and the post step is skipped.
        /// </summary>
        void Wait()
        {
            try
            {
                while (BackgroundStatus == SdCmdTbl.Status.Running)
                {
                    CheckForCancel();
                    Thread.Sleep(250);
                }
            }
            catch (OperationCanceledException)
            {
                BackgroundWorker2.CancelAsync();
                throw;
            }
            OnExecutePostBackground();
        }

        void _CancelBackgroundTask()
        {
            if(BackgroundWorker2 != null)
                BackgroundWorker2.CancelAsync();
        }

        /// <summary>
        /// Written on the worker thread and read in the foreground once BackgroundStatus has left
        /// Running.
        /// </summary>
        private Alvovio.Diag.Tables.SdCmdTbl.Status _BackgroundResult;
        private DateTime? _BackgroundResultTime;
        private Alvovio.Help.ProgressController _SavedScriptProgress;
        private Exception _BackgroundException;
        private bool _ReportBackgroundProgress = false;
        private ProgressChangedEventArgs _LastProgress = null;
    }
}
