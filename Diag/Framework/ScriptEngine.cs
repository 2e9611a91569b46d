/*
 * Runs a diagnostic scan in two passes over script-file rows marked WAITING in the database: a
 * reboot pass, then a non-reboot pass. GetScriptFilesToRun builds each pass from the shared Type
 * field. Start either drives the passes on the singleton's own BackgroundWorker, chaining the
 * second pass from the completion handler, or runs both synchronously on a caller's worker. Each
 * pass sends every selected file through RunScriptFile and SeScriptFile, then waits for background
 * collectors, runs delayed reporters and writes completed or canceled statuses. Done is raised
 * once both passes finish, and cancellation travels as an OperationCanceledException thrown by
 * CheckForCancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using Alvovio.Diag.Internal;
using Alvovio.Diag.Reports;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
    public class ScriptEngine
    {
        internal const string ScriptEngineDll = "ScriptEngine.dll";
        /// <summary>
        /// Created once in the static constructor; every caller reaches the engine through Current.
        /// </summary>
        private static readonly ScriptEngine _Instance;
        /// <summary>
        /// Holds the bare names of the DLL files in the execution directory. Start fills it
        /// whenever it is empty, and CorrectResourceName uses it to match stored resource file
        /// names case-insensitively.
        /// </summary>
        private readonly List<string> _Files = new List<string>();
        /// <summary>
        /// The engine's own worker, used when Start runs in a new thread; its completion handler
        /// chains the second pass.
        /// </summary>
        private ScriptBackgroundWorker m_bgWorker = new ScriptBackgroundWorker();
        /// <summary>
        /// The worker of the scan now running, either m_bgWorker or the caller's; Cancel,
        /// CheckForCancel, UpdateProgress and UpdateCanceledScans all read it.
        /// </summary>
        private ScriptBackgroundWorker m_currentbgWorker;
        /// <summary>
        /// Selects which pass RunBackgroundThread performs; Start sets Reboot and the pass chaining
        /// switches it to NonReboot.
        /// </summary>
        private ScanType Type;
        private DateTime _StartTime;

        /// <summary>
        /// Force the user to use the Current property to access the instance
        /// </summary>
        static ScriptEngine()
        {
            _Instance = new ScriptEngine();
        }

        /// <summary>
        /// Create the background worker and get ready to work
        /// </summary>
        private ScriptEngine()
        {
            m_bgWorker.WorkerSupportsCancellation = true;
            m_bgWorker.DoWork += RunBackgroundThread;
            m_bgWorker.RunWorkerCompleted += m_bgWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Get the current instance of Script Engine
        /// </summary>
        public static ScriptEngine Current
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Receives one Products entry per reporter of each loaded script, added by SeScriptFile,
        /// and is written at the end of a pass when it holds any entries.
        /// </summary>
        private volatile ReportSequence report_Seq = new ReportSequence();

        /// <summary>
        /// Searched by ProductScanTime.Find with each script file's ForProduct to time that
        /// product's runs.
        /// </summary>
        public List<ProductScanTime> ProductScans { get; set; }

        /// <summary>
        /// The overall progress bar across data sets; only SetOverallStatus creates it, and only
        /// when the worker reports progress.
        /// </summary>
        private ProgressController OverallProgress;

        /// <summary>
        /// A new value on every Start, passed to each script file so its log entries and pings
        /// share one id.
        /// </summary>
        public string ScanGuid { get; private set; }

        private enum ScanType
        {
            Reboot = 0,
            NonReboot = 1
        }

        #region public delegates
        public delegate void DiskSpaceErrorHandler(DiskSpace ds);

        public delegate void DoneEventHandler();
        #endregion

        #region public events
        public event DoneEventHandler Done;

        public event DiskSpaceErrorHandler DiskError;
        #endregion

        #region public methods
        /// <summary>
        /// Start the scan in a new thread
        /// </summary>
        public string Start()
        {
            // Runs both passes on the engine's own worker and returns the scan id at once, before
            // the scan ends.
            return Start(true, null);
        }

        public string Run(ScriptBackgroundWorker bw)
        {
            // Runs both passes synchronously on the caller's worker, so this returns only after
            // Done has been raised.
            return Start(false, bw);
        }

        /// <summary>
        /// With false, the passes run on the calling thread with no worker, so Cancel does nothing
        /// and SetOverallStatus builds no progress controller.
        /// </summary>
        public string Start(bool inNewThread)
        {
            return Start(inNewThread, null);
        }

        private string Start(bool inNewThread, ScriptBackgroundWorker bw)
        {
            EventLog.Write(EventLog.EventId.ScanStart);

            ScanGuid = SdGuid.Guid();
            _StartTime = DateTime.Now;

            // The DLL list is read from disk only while it is empty, so DLLs added after a first
            // non-empty read are not seen.
            if (_Files.Count == 0) FillFiles();

            // Every scan begins with the reboot pass, and the non-reboot pass follows it.
            Type = ScanType.Reboot;
            SetOverallStatus(bw);

            if (inNewThread)
            {
                // Recorded before RunWorkerAsync so that Cancel can reach the worker as soon as it
                // starts.
                m_currentbgWorker = m_bgWorker;
                m_bgWorker.RunWorkerAsync();
            }
            else
            {
                m_currentbgWorker = bw;

                try
                {
                    // On this path e is null, so RunBackgroundThread cannot flag e.Cancel; a
                    // cancel shows only through the worker's own state.
                    RunBackgroundThread(bw, null);
                    Type = ScanType.NonReboot;
                    RunBackgroundThread(bw, null);
                    // Done is raised on every exit from the synchronous path, including
                    // cancellation and other exceptions.
                    OnDone();
                }
                catch (OperationCanceledException)
                {
                    OnDone();
                }
                catch (Exception)
                {
                    OnDone();
                }
            }

            return ScanGuid;
        }
        #endregion

        #region private methods
        private void FillFiles()
        {
            // Keeps only files whose extension is .dll in any letter case, and keeps their bare
            // names; for example, C:\App\Scripts.DLL adds Scripts.DLL.
            foreach (string file in Directory.GetFiles(ScGlobal.ExecutionDir))
            {
                string ext = Path.GetExtension(file);
                if (string.IsNullOrEmpty(ext)) continue;
                if (!ext.Equals(".dll", StringComparison.OrdinalIgnoreCase)) continue;
                _Files.Add(Path.GetFileName(file));
            }
        }

        private void SetOverallStatus(ScriptBackgroundWorker bw)
        {
            // Stays 0 if the count query fails, which sets the progress maximum to zero.
            int wc = 0;

            try
            {
                using (Db db = ScGlobal.Sdb.OpenDb())
                {
                    using (Sql<SdProdScriptFileTbl> sql = new Sql<SdProdScriptFileTbl>(db))
                    {
                        // Counts every script-file row still WAITING, covering both passes, so the
                        // overall bar knows how many data sets to expect.
                        sql.Where.And(SdProdScriptFileTbl.StatusI, SqlWhere.Operator.EqualTo,
                                      (int) SdProdScanTbl.StatusType.WAITING);
                        wc = sql.RowCount();
                    }
                }
            }
            catch (DbException)
            {
                // sql error, no need to abort
            }

            if (bw != null && bw.WorkerReportsProgress)
            {
                OverallProgress = new ProgressController(bw, "Overall");
                OverallProgress.Reset(ProgressModeType.CurrentOfMax, "", wc, 1);
                OverallProgress.ProgressLTID = "XOfYDataSets_LT";
            }
        }

        public void Cancel()
        {
            // Requests cancellation on the running worker; the scan itself stops where
            // CheckForCancel, which reads TotalCancellationPending, throws.
            if (m_currentbgWorker != null) m_currentbgWorker.CancelAsync();
        }

        private void m_bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs after each async pass. After the reboot pass it switches Type and starts the
            // non-reboot pass on the same worker; after that pass it raises Done. e.Cancelled is
            // not consulted, so the second pass starts whatever the first pass's outcome.
            if (Type == ScanType.NonReboot)
            {
                OnDone();
                return;
            }

            if (Type == ScanType.Reboot)
            {
                Type = ScanType.NonReboot;
                m_bgWorker.RunWorkerAsync();
            }
            else
            {
                OnDone();
            }
        }

        /// <summary>
        /// Run all the script files from the database
        /// </summary>
        private void RunBackgroundThread(object sender, DoWorkEventArgs e)
        {
            // On the .NET Framework a thread's name can be set only once, so an already named
            // caller thread is left as it is.
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name))
                Thread.CurrentThread.Name = "Script Engine Thread";

            // Null when a caller passes no worker; it is still handed down to every script file.
            var worker = sender as ScriptBackgroundWorker;
            // Keyed by ProdScanRowId, it counts the files still unfinished for each product scan
            // row. Only rows whose files all ran without an exception get marked COMPLETED.
            Dictionary<long, int> cnt_Key_rowId = new Dictionary<long, int>();  // count of scans in a role .  I let a role = a prod row +  category

            try
            {
                using (Db db = ScGlobal.Sdb.OpenDb())
                {
                    try
                    {
                        // save off the time that this scan is occuring
                        DbVar.Set(db, "Sd.DateCreated", DateTime.Now.ToString(), new ObjectName(this));
                        new SdCmdLog(new ObjectName(), SdCmdLogTbl.EntryType.GENERAL, "Scan Starting").Write(db);

                        OptionalScriptCmds optionalScriptCmds = new OptionalScriptCmds(db);
                        optionalScriptCmds.Initialize();

                        ICollection<SdProdScriptFile> filesToRun = GetScriptFilesToRun(db);
                        // Count stuff for progress informations                
                        foreach (var file in filesToRun)
                        {
                            // For example, three files with row 7 give {7: 3}. Each successful run
                            // decrements the count, and a file that throws leaves it at 1 or more,
                            // so row 7 stays uncompleted.
                            if (cnt_Key_rowId.ContainsKey(file.ProdScanRowId))
                                cnt_Key_rowId[file.ProdScanRowId] = cnt_Key_rowId[file.ProdScanRowId] + 1;
                            else
                                cnt_Key_rowId[file.ProdScanRowId] = 1; //first file in list
                        }

                        foreach (SdProdScriptFile script_file in filesToRun)
                        {

                            // Find product.  Use this for checking: forproduct= 'platform' , (ProductScans.ShortName  == product || ProductScans.ProductID = product)
                            ProductScanTime psTime = ProductScanTime.Find(ProductScans, script_file.ForProduct);
                            // Start and Stop bracket the run of this file against its product's
                            // timing entry.
                            psTime.Start();

                            try
                            {
                                RunScriptFile(worker, db, script_file, optionalScriptCmds);
                                // Reached only when the file ran without throwing.
                                cnt_Key_rowId[script_file.ProdScanRowId]--;
                            }
                            catch (OperationCanceledException) // in case we didn't catch this inside the scriptfile's run
                            {
                                new SdCmdLog(new ObjectName(), SdCmdLogTbl.EntryType.ERROR_GENERAL,
                                             "Scan canceled by user").Write(db);
                                // Flags the BackgroundWorker result as canceled when running
                                // async. The break skips the remaining files, but the collector
                                // wait, delayed reports and status updates below still run.
                                if (e != null) e.Cancel = true;
                                break;
                            }
                            catch (Exception ex)
                            {
                                // Any other failure is logged, and the loop moves on to the next
                                // file.
                                new SdCmdLog(new ObjectName(), SdCmdLogTbl.EntryType.SCAN_EXCEPTION, ex.ToString()).Write(db);
                            }

                            psTime.Stop();
                        }

                        // A null file name makes UpdateProgress use the label text directly.
                        UpdateProgress(null, "WaitingBackgroundCollectors_LT"); //update waiting on collectors
                        try
                        {
                            // A cancel during the collector wait is logged the same way, and the
                            // pass still goes on to the delayed reporters.
                            BackgroundCollector.WaitAndShowProgress();
                        }
                        catch (OperationCanceledException)
                        {
                            new SdCmdLog(new ObjectName(), SdCmdLogTbl.EntryType.ERROR_GENERAL,
                                         "Scan canceled by user").Write(db);
                            if (e != null) e.Cancel = true;
                        }

                        ReporterBase.ExecuteDelayed();
                    }
                    catch (Exception ex)
                    {
                        // Failures in setup, listing or waiting are logged here, so the status
                        // updates below still run on the same connection.
                        new SdCmdLog(new ObjectName(), SdCmdLogTbl.EntryType.SCAN_EXCEPTION, ex.ToString()).Write(db);
                    }

                    // just completed one scan of a doc. 
                    HashSet<long> allDoneRoles = new HashSet<long>();

                    // A row is done when its count has fallen to zero; rows with a failed file
                    // stay above zero.
                    foreach (var tmp in cnt_Key_rowId)
                        if (tmp.Value <= 0)
                            allDoneRoles.Add(tmp.Key);

                    UpdateProductScans(db, allDoneRoles);

                    // Runs after the completion update, so rows already marked COMPLETED are no
                    // longer WAITING and are not turned into CANCELED.
                    UpdateCanceledScans(db);                    

                    // The sequence is written only when at least one loaded script registered a
                    // reporter.
                    if (report_Seq.SequenceList.Count > 0)
                        report_Seq.Write(db, false);// all done

                    new SdCmdLog(new ObjectName(), SdCmdLogTbl.EntryType.DEBUG_SCAN_DONE, "Scan Completed").Write(db);
                }
            }
            catch (Exception ex)
            {
                // A failure outside the inner handlers, such as opening the database, is logged on
                // a fresh connection; if that also fails, the exception leaves the method.
                using (Db db = ScGlobal.Sdb.OpenDb())
                {
                    new SdCmdLog(new ObjectName(), SdCmdLogTbl.EntryType.SCAN_EXCEPTION, ex.ToString()).Write(db);
                }
            }
        }

        /// <summary>
        /// Uses TotalCancellationPending so that after the current worker is completed it will stop
        /// </summary>
        internal void CheckForCancel()
        {
            // RunScriptFile calls this before and after each file. The OperationCanceledException
            // unwinds to RunBackgroundThread, which logs the cancel and breaks its loop.
            if (m_currentbgWorker != null && m_currentbgWorker.TotalCancellationPending)
                throw new OperationCanceledException();
        }

        private void RunScriptFile(ScriptBackgroundWorker worker, Db db, SdProdScriptFile script_file, OptionalScriptCmds optionalScriptCmds)
        {
            // Rewrites the row's stored resource file as a full path in the execution directory,
            // taking the name's letter case from the file on disk.
            script_file.ResourceFile = Path.Combine(ScGlobal.ExecutionDir, CorrectResourceName(script_file.ResourceFile));

            UpdateProgress(script_file.ResourceName, script_file.Description);
            CheckForCancel();

            // run the script
            if (optionalScriptCmds.IsExecutableFile(script_file)) // include X.dll if not excluded
                new SeScriptFile(script_file, script_file.GetProductShortName(db), report_Seq, optionalScriptCmds).Run(worker, ScanGuid);

            CheckForCancel();
        }

        private string CorrectResourceName(string resourceFile)
        {
            // For example, a stored Scripts.DLL with Scripts.dll on disk returns Scripts.dll; a
            // name with no match is returned unchanged.
            string found = _Files.Find(p => p.Equals(resourceFile, StringComparison.OrdinalIgnoreCase));
            if (!string.IsNullOrEmpty(found)) return found;
            return resourceFile;
        }

        private void UpdateProgress(string script_filename, string dataset_ltid) {
            // Once cancellation is pending, the progress display stays frozen.
            if (m_currentbgWorker != null && m_currentbgWorker.TotalCancellationPending == true)
                return; // don't update anything

            if (script_filename != null) {
                string ltid = dataset_ltid;
                string[] token = script_filename.Split('.');
                // Keeps the last two dot-separated tokens; for example, Alvovio.Scripts.Disk.xaml
                // gives Disk.xaml, and a name without dots is used whole.
                string log_string = (token.Length > 1) ? string.Format("{0}.{1}", token[token.Length - 2], token[token.Length - 1]) : token[token.Length - 1];
                // A missing description is recorded, and the short file name becomes the progress
                // label.
                if (string.IsNullOrEmpty(ltid)) {
                    DbLang.Stats.LogMissingReportDescription(log_string);
                    ltid = log_string;
                }
                if (OverallProgress != null) OverallProgress.IncrementOperation(ltid);
            }
            else if (dataset_ltid != null && OverallProgress != null) {
                OverallProgress.IncrementOperation(dataset_ltid);
            }
        }

        // returns a list of script file to expand in run order
        private ICollection<SdProdScriptFile> GetScriptFilesToRun(Db db)
        {
            // The initial InitProceed files come first in access order, and the pass-specific list
            // follows in modification order.
            List<SdProdScriptFile> filesToRun = new List<SdProdScriptFile>();

            filesToRun.AddRange(GetInitialScriptFilesToRun(db));

            if (Type == ScanType.Reboot)
            {
                filesToRun.AddRange(GetRebootScriptFilesToRun(db));
            }
            else
            {
                filesToRun.AddRange(GetNormalScriptFilesToRun(db));
            }
            return filesToRun;
        }

        private ICollection<SdProdScriptFile> GetInitialScriptFilesToRun(Db db)
        {
            // Initial files are WAITING, at level 0 or below, with category exactly InitProceed;
            // this query runs in both passes.
            SqlWhere where = new SqlWhere().And(SdProdScriptFileTbl.StatusI, SqlWhere.Operator.EqualTo,
                                                (int) SdProdScanTbl.StatusType.WAITING)
                .And(SdProdScriptFileTbl.Level, SqlWhere.Operator.LessThanEqual, 0)
                .And(SdProdScanTbl.CategoryI, SqlWhere.Operator.EqualTo,
                     (int) ScCategory.Category.InitProceed);

            return SdProdScriptFile.LookupList(db, where, SqlInst.OrderBy.AccessOrder);
        }

        private ICollection<SdProdScriptFile> GetNormalScriptFilesToRun(Db db)
        {
            // Non-reboot files are WAITING, at level 0 or below, with category InitProceed or
            // higher.
            SqlWhere where = new SqlWhere().And(SdProdScriptFileTbl.StatusI, SqlWhere.Operator.EqualTo,
                                                (int) SdProdScanTbl.StatusType.WAITING)
                .And(SdProdScriptFileTbl.Level, SqlWhere.Operator.LessThanEqual, 0)
                .And(SdProdScanTbl.CategoryI, SqlWhere.Operator.GreaterThanEqual,
                     (int) ScCategory.Category.InitProceed); // include proceed category

            return SdProdScriptFile.LookupList(db, where, SqlInst.OrderBy.ModificationOrder);
        }

        private ICollection<SdProdScriptFile> GetRebootScriptFilesToRun(Db db)
        {
            // Reboot files are WAITING, at a level above 0, with category InitProceed or higher,
            // so the level decides which pass picks up a non-initial file.
            SqlWhere where = new SqlWhere().And(SdProdScriptFileTbl.StatusI, SqlWhere.Operator.EqualTo,
                                                (int) SdProdScanTbl.StatusType.WAITING)
                .And(SdProdScriptFileTbl.Level, SqlWhere.Operator.GreaterThan, 0)
                .And(SdProdScanTbl.CategoryI, SqlWhere.Operator.GreaterThanEqual,
                     (int) ScCategory.Category.InitProceed); // include proceed category

            return SdProdScriptFile.LookupList(db, where, SqlInst.OrderBy.ModificationOrder);
        }

        internal void OnDone()
        {
            // Does nothing when there are no subscribers.
            if (Done != null) Done();
        }

        private void UpdateProductScans(Db db, ICollection<long> row_ids)
        {
            using (Sql<SdProdScanTbl> sql = new Sql<SdProdScanTbl>(db))
            {
                // Stores both the language text and the numeric COMPLETED status for the listed
                // rows.
                sql.AddField(SdProdScanTbl.Status_LTHD, Language.Append(SdProdScanTbl.StatusType.COMPLETED));
                sql.AddField(SdProdScanTbl.StatusI, (int) SdProdScanTbl.StatusType.COMPLETED);
                sql.Where.And(SdProdScanTbl.RowId, SqlWhere.Operator.In, SqlBase.EscapeValues(row_ids));
                sql.Update();
            }
        }

        private void UpdateCanceledScans(Db db)
        {
            try
            {
                // Acts only when the scan was canceled: WAITING product scans become CANCELED and
                // WAITING script files become ALL_SCANS_OFF. Errors are swallowed so the pass can
                // finish.
                if (m_currentbgWorker != null && m_currentbgWorker.TotalCancellationPending)
                {
                    //update SdProdScanTbl
                    using (Sql<SdProdScanTbl> sql = new Sql<SdProdScanTbl>(db))
                    {
                        sql.AddField(SdProdScanTbl.Status_LTHD,
                                Language.Append(SdProdScanTbl.StatusType.CANCELED));
                        sql.AddField(SdProdScanTbl.StatusI, (int)SdProdScanTbl.StatusType.CANCELED);
                        sql.Where.And(SdProdScanTbl.StatusI, SqlWhere.Operator.EqualTo, (int)SdProdScanTbl.StatusType.WAITING);
                        sql.Update();
                    }
                    // update SdProdScriptFileTbl
                    using (Sql<SdProdScriptFileTbl> sql = new Sql<SdProdScriptFileTbl>(db))
                    {
                        sql.AddField(SdProdScriptFileTbl.Status_LTHD,
                                Language.Append(SdProdScanTbl.StatusType.ALL_SCANS_OFF));
                        sql.AddField(SdProdScriptFileTbl.StatusI, (int)SdProdScanTbl.StatusType.ALL_SCANS_OFF);
                        sql.Where.And(SdProdScriptFileTbl.StatusI, SqlWhere.Operator.EqualTo,
                            (int)SdProdScanTbl.StatusType.WAITING);
                        sql.Update();
                    }
                }
            }
            catch { }
        }

        internal void OnDiskError(DiskSpace ds)
        {
            if (DiskError != null) DiskError(ds);
        }
        #endregion
    }
}
