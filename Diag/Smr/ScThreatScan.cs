/*
 * Runs the threat scan as an optional collector step and blocks until the scan finishes. Run
 * configures the shared ThreatScanSettings, subscribes to ThreatScan events, starts the scan and
 * waits on _doneEvent. Current_ScanComplete sets that event after storing the scan's exception.
 * Progress messages are relayed to the background worker while Run waits, and unsubscribing
 * happens in finally so no handler outlives Run. A scan already marked completed is skipped with a
 * logged warning.
 */
using System;
using F = Alvovio.Diag.Framework;
using System.ComponentModel;
using System.Threading;
using Alvovio.Help;

namespace Alvovio.Diag.Smr
{
    public class ScThreatScan: F.Collector
    {
        /// <summary>
        /// Stays unsignaled until the scan reports completion; both the polling loop and the cancel
        /// path wait on it.
        /// </summary>
        ManualResetEvent _doneEvent = new ManualResetEvent(false);

        F.FinalResultType finalResultType;
        Exception scanException;
 

        public override bool IsOptional
        {
            get { return true; }
        }

        public override Tables.SdCmdTbl.Status Run()
        {
            try
            {
                if (ThreatScanSettings.Current.ScanLPCompleted == false)
                {
                    Configure();
                    HookUpEvents();
                    ThreatScan.Current.StartScan();

                    bool scanComplete = false;
                    while (scanComplete == false)
                    {
                        // Waiting in 2-second slices lets CheckForCancel run between waits; a
                        // single untimed wait could not react to cancellation.
                        CheckForCancel();

                        if (_doneEvent.WaitOne(2000))
                            scanComplete = true;
                    }
                    // The scan's own exception is wrapped here so that it reaches the general
                    // catch, is reported in a dialog and yields Error.
                    if (scanException != null)
                        throw new Exception("Threat scan failed", scanException);
                    // A quiet run has no window to show the results page in.
                    if (!Help.Globals.SymHelpProperties.Current.IsSilent)
                        Help.UI.UiProperties.Current.InvokeUiThread(AddPage, true);
                    return Tables.SdCmdTbl.Status.Pass;
                }
                else
                {
                    Log(new Tables.CmdLogEntry(new F.ObjectName(this), Tables.SdCmdLogTbl.EntryType.Warning, "ScanLPCompleted has already been run"));
                    return Tables.SdCmdTbl.Status.Pass;
                }
            }
            catch (OperationCanceledException)
            {
                // After cancellation is requested, the untimed wait holds Run until ScanComplete
                // fires, so events are unhooked only once the scan has stopped.
                ThreatScan.Current.CancelScan();
                _doneEvent.WaitOne();

                return Tables.SdCmdTbl.Status.Cancelled;
            }
            catch (Exception ex)
            {
                ex.ReportTo(Help.ReportException.To.Dialog, Db);
                return Tables.SdCmdTbl.Status.Error;
            }
            finally
            {
                UnHookEvents();
            }
        }

        void Current_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Only ProgressMessage payloads are forwarded, to a worker that reports progress (a
            // quiet run's does not); BackgroundWorker may be null.
            if (e.UserState is Help.ProgressMessage && BackgroundWorker?.WorkerReportsProgress == true) 
            {
                BackgroundWorker?.ReportProgress(e.ProgressPercentage, e.UserState);
            }
        }

        void Current_ScanComplete(F.FinalResultType type, Exception ex)
        {
            // Unsubscribes itself first; UnHookEvents in Run's finally removes it again.
            ThreatScan.Current.ScanComplete -= Current_ScanComplete;
            finalResultType = type;
            scanException = ex;
            _doneEvent.Set();
        }

        void Configure()
        {
            ThreatScanSettings s = ThreatScanSettings.Current;

            // GetState keeps any setting already marked Completed and otherwise applies the
            // default given here: product data off, program and system files on.
            s.CollectProductData = GetState(s.CollectProductData, ThreatScanSettings.State.NotSelected);
            s.ScanCustomFiles = false;
            s.ScanForRootkits = false;
            s.ScanProgramFiles = GetState(s.ScanProgramFiles, ThreatScanSettings.State.Selected);
            s.ScanSystemFiles = GetState(s.ScanSystemFiles, ThreatScanSettings.State.Selected);
            s.ScanUserProfiles = false;
            s.UseRootkitResults = false;
            // The command line's choices (the ts option's software and file switches) come last.
            s.ConfigureFromCmdLine();
        }

        ThreatScanSettings.State GetState(ThreatScanSettings.State current, ThreatScanSettings.State ifNotCompleted)
        {
            if (current == ThreatScanSettings.State.Completed)
                return ThreatScanSettings.State.Completed;

            return ifNotCompleted;
        }

        void HookUpEvents()
        {
            ThreatScan.Current.ScanComplete += Current_ScanComplete;
            ThreatScan.Current.ProgressChanged += Current_ProgressChanged;
        }

        void UnHookEvents()
        {
            ThreatScan.Current.ScanComplete -= Current_ScanComplete;
            ThreatScan.Current.ProgressChanged -= Current_ProgressChanged;
        }

        void AddPage()
        {
            var Ui3 = (Ui.Net3.AppUi3)Ui.Net3.BrileRoUi3.Current;
            Ui3.AddThreatAnalysisPage();
        }
    }
}
