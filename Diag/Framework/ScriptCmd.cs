/*
 * Base class for script commands that record each run as a row in the command table and as entries
 * in the command log. OnExecute opens a database and reads CmdStatus. CmdStatus decides once per
 * instance whether the command is not applicable, on the wrong platform, a duplicate of an earlier
 * row or ready, and for a ready command it inserts the row. OnExecute then calls Run and hands the
 * result to Done, which stores the end time and status. The delete path finds the live row, calls
 * OnDeleteFromDb and marks the row Deleted. Db, RowId and the cached status are shared by all
 * these steps; the progress helpers forward to an optional controller after checking for cancel.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

using Alvovio.ITools;
using Alvovio.Help;
using Alvovio.Help.Languages;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Framework
{
    public abstract class ScriptCmd : Statement, IScriptCmdStatus, Alvovio.Help.ScriptEngine.IScriptCmd
    {
        /// <summary>
        /// Unknown until CmdStatus computes a value or Done or DeleteDone sets one. Once set, it is
        /// returned without any further checks.
        /// </summary>
        private SdCmdTbl.Status _CmdStatus;
        /// <summary>
        /// Set by SetDirectCmd. It makes GetCmdId append the given name, and it changes the text of
        /// duplicate log entries.
        /// </summary>
        private bool _IsDirectCmd;
        private ObjectName _DirectCmdSource;
        /// <summary>
        /// Static, so the duplicate query and the row insert in CmdStatus are serialized across
        /// every command instance in the process.
        /// </summary>
        private static readonly object padlock = new object();

        public bool DoNotDelete { get; set; }
        public virtual bool IsOptional
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Platform flags this command runs on; Default skips the platform check in CmdStatus.
        /// </summary>
        public Alvovio.Help.Globals.PlatformId OS { get; set; }

        public ScriptCmd()
        {
            // Each instance gets a fresh DisplayGuid, and duplicate checking is on unless a caller
            // turns it off.
            DisplayGuid = SdGuid.Guid();
            CheckForDuplicateCmd = true;
            _CmdStatus = SdCmdTbl.Status.Unknown;
            _IsDirectCmd = false;
            BackgroundWorker = null;
        }

        public ScriptCmd(ScriptBackgroundWorker workerThread)
            : this()
        {
            // Commands built with a worker report progress through it and can be cancelled by it.
            BackgroundWorker = workerThread;
        }

        /// <summary>
        /// The finalizer closes the Db of a command run from its script; a direct command's Db may
        /// be borrowed from its parent command, so it is left to the parent.
        /// </summary>
        ~ScriptCmd()
        {
            if (!_IsDirectCmd) Db.Close(Db);
        }

        public void DirectCmd(ObjectName directCmdSource, ScriptCmd parent_cmd=null)
        {
            DirectCmd(directCmdSource, Name, parent_cmd);
        }

        /// <summary>
        /// Marks the command as direct and runs it at once; its status, row and log entries are
        /// keyed by the id built from the given name.
        /// </summary>
        public void DirectCmd(ObjectName directCmdSource, string name, ScriptCmd parent_cmd=null)
        {
            SetDirectCmd(directCmdSource, name, parent_cmd);
            OnExecute();
        }

        public void SetDirectCmd(ObjectName directCmdSource, ScriptCmd parentCmd = null)
        {
            SetDirectCmd(directCmdSource, this.Name, parentCmd);
        }
        /// <summary>
        /// A parent command passes on its worker, so cancellation and progress are shared, and its
        /// Db. OnExecute still opens and assigns its own Db for the run.
        /// </summary>
        public void SetDirectCmd(ObjectName directCmdSource, string name, ScriptCmd parentCmd = null)
        {
            _IsDirectCmd = true;
            _DirectCmdSource = directCmdSource;
            Name = name;
            if (parentCmd != null)
            {
                BackgroundWorker = parentCmd.BackgroundWorker;
                Db = parentCmd.Db;
            }
        }

        public void ClearDirectCmd()
        {
            // Returns the command to script mode with no worker and no Db; the cached status is
            // not reset.
            _IsDirectCmd = false;
            BackgroundWorker = null;
            this.Db = null;
        }


        /// <summary>
        /// Whatever Run returns is stored by Done, with Ready recorded as Done.
        /// </summary>
        public abstract SdCmdTbl.Status Run();

        protected override object OnExecute()
        {
            try
            {
                CreateScriptProgress();

                // The new connection is stored in Db, so CmdStatus, Run, Done and the logging
                // helpers all use it; the using block disposes it when the run ends.
                using (Db db = Db = ScGlobal.Sdb.OpenDb())
                {
                    // Reading CmdStatus here runs the applicability, platform and duplicate
                    // checks. Because the result is cached, a second OnExecute on the same
                    // instance finds Done or another final status and does nothing. NotApplicable
                    // and WrongPlatforms also skip Run.
                    switch (CmdStatus)
                    {
                        case SdCmdTbl.Status.Ready:
                            LtStringEx description;

                            // Without a ProgressOperation, a generic description naming the type
                            // is used and the missing description is logged.
                            if (!string.IsNullOrEmpty(ProgressOperation))
                            {
                                description = new LtStringEx(ProgressOperation);
                            }
                            else
                            {
                                description = new LtStringEx(GetType().IsAssignableFrom(typeof(Collector))
                                                      ? "RunningCollector_LT"
                                                      : "RunningReport_LT",
                                                  GetType().Name);
                                DbLang.Stats.LogMissingReportDescription(GetType().Name);
                            }

                            // Progress is shown as a percentage out of 100.
                            ResetProgress(ProgressModeType.Percent,description, 100);
                            try
                            {
                                Done(this.Run());
                            }
                            catch (OperationCanceledException)
                            {
                                // The Canceled status is recorded before the exception is
                                // rethrown; the outer handler rethrows it again so it reaches the
                                // caller.
                                Done(SdCmdTbl.Status.Canceled);
                                throw;
                            }
                            catch (Exception e)
                            {
                                // The transaction state is reset before the exception is logged,
                                // pinged with an empty scan id and recorded as Exception.
                                Sql.TransactionReset(Db);

                                new SdCmdLog(this.RowId,this.GetCmdId(),
                                    SdCmdLogTbl.EntryType.CaughtException, e.ToString()).Write(Db);
    
                                ScanCmdError.SendPing(SdCmdTbl.Status.Exception, "", "Exception caught in ScriptCmdBase.OnExecute", this.Source.Name, e, this.ForProduct);
                                Done(SdCmdTbl.Status.Exception);
                            }
                            break;

                        case SdCmdTbl.Status.Duplicate:
                            try
                            {
                                // Errors in the duplicate hook are swallowed, so they never fail
                                // the script.
                                OnDuplicateCmd(Db);
                            }
                            catch
                            {
                            }
                            break;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Only cancellation escapes. Any other failure, including failure to open the
                // database, is dropped and null is returned.
                throw;
            }
            catch (Exception)
            {
            }
            return null;
        }

        protected override object OnExecuteDeleteFromDb()
        {
            try
            {
                // The delete path opens the user database from Globals.UserSdb rather than
                // ScGlobal.Sdb.
                using (Db db = Db = Alvovio.Help.Globals.UserSdb.Current.Sdb.OpenDb())
                {
                    try
                    {
                        // With no live row for this command id, nothing is deleted or logged.
                        if (IsSetRowId())
                        {
                            ObjectName cmdID = GetCmdId();
                            new SdCmdLog(this.RowId, cmdID,
                                SdCmdLogTbl.EntryType.CmdStarting, String.Format("Starting delete for script cmd {0}", cmdID.Name)).Write(Db);

                            DeleteDone(OnDeleteFromDb());
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        DeleteDone(SdCmdTbl.Status.Canceled);
                        throw;
                    }
                    catch (Exception e)
                    {
                        Sql.TransactionReset(Db);

                        new SdCmdLog(this.RowId,this.GetCmdId(),
                            SdCmdLogTbl.EntryType.CaughtException, e.ToString()).Write(Db);
    
                        ScanCmdError.SendPing(SdCmdTbl.Status.Exception, "", "Exception caught in ScriptCmdBase.OnExecuteDeleteFromDb", this.Source.Name, e, this.ForProduct);
                        // On failure the row gets the Exception status and an end time through
                        // Done rather than being marked Deleted.
                        Done(SdCmdTbl.Status.Exception);
                    }
                }
            }
            catch (Exception)
            {
                // supress exception delete cmds, the other cmds will be deleted separately
            }
            return null;
        }

        private bool IsSetRowId()
        {
            using (Sql<SdCmdTbl> sql = new Sql<SdCmdTbl>(Db))
            {
                // Matches the command id with any status except Deleted and stores the RowId
                // found; a result of 0 is taken to mean no row.
                sql.Where.And(SdCmdTbl.Source_LTH, SqlWhere.Operator.Eq, GetCmdId().Name);
                sql.Where.And(SdCmdTbl.RunStatusI, SqlWhere.Operator.NotEq, (int)SdCmdTbl.Status.Deleted);
                sql.AddField(SdCmdTbl.RowId);

                this.RowId = sql.ExecuteScalar<long>();
                return this.RowId != 0;
            }
        }

        /// <summary>
        /// The default reports Done, which DeleteDone then records on the row as Deleted.
        /// </summary>
        public virtual SdCmdTbl.Status OnDeleteFromDb()
        {
            return SdCmdTbl.Status.Done;
        }

        protected virtual void OnDuplicateCmd(Db db)
        {
        }

        /// <summary>
        /// When false, CmdStatus skips the table query and the command is always Ready;
        /// Reporter.RunAdditionalReports turns it off for its section reporters.
        /// </summary>
        protected bool CheckForDuplicateCmd { get; set; }

        public void Log(CmdLogEntry logEntry)
        {
            // Tying each entry to RowId attaches it to this command's row; before WriteCmdStarting
            // runs, RowId is still 0.
            logEntry.CmdIdFk = RowId;
            logEntry.Write(Db);
        }

        public void Log(Exception ex, bool reportToAlvovio, string info)
        {
            if (reportToAlvovio)
            {
                ex.ReportToAlvovio(info);
            }

            // The entry type records whether the exception was also reported to Alvovio.
            SdCmdLogTbl.EntryType entryType;
            if (reportToAlvovio)
            {
                entryType = SdCmdLogTbl.EntryType.CaughtExceptionReportedToAlvovio;
            }
            else
            {
                entryType = SdCmdLogTbl.EntryType.CaughtExceptionNotReportedToAlvovio;
            }
            Log(new CmdLogEntry(new ObjectName(this), entryType, ex.ToString()));
        }

        /// <summary>
        /// When a subclass returns a value here, it is written at every Done and DeleteDone.
        /// </summary>
        protected virtual LogCmds LogCmds
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// When true, GetCmdId appends a name even for commands that are not direct.
        /// </summary>
        protected virtual bool AddNameToSource
        {
            get
            {
                return false;
            }
        }

        private List<SdView> _ViewList = new List<SdView>();
        public void AddView(Alvovio.Diag.Tables.SdView view)
        {
            this._ViewList.Add(view);
        }

        /// <summary>
        /// The command id is the source name, with the command name or script name appended when
        /// AddNameToSource is set, and with the name a direct command was given, so that commands
        /// run under their callers' names (one product's, another's) are not duplicates.
        /// </summary>
        internal ObjectName GetCmdId()
        {
            // Works on a clone, so appending the name never changes Source itself.
            ObjectName name = this.Source.Clone();
            if (this.AddNameToSource || (this._IsDirectCmd && !string.IsNullOrEmpty(this.Name)))
            {
                string newName = this.Name;
                // With no Name, the script root's name is used instead. Any exception while
                // reading it leaves newName as last assigned, and the append still happens.
                if (string.IsNullOrEmpty(newName))
                {
                    try
                    {
                        newName = this.GetScriptRoot().Source.Name;
                        // Example: root source "Scripts.Disk.xaml" splits to [Scripts, Disk, xaml]
                        // and gives "Disk". Non-xaml roots use the root's FunctionName.
                        if (newName.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                        {
                            var parts = newName.Split('.');
                            newName = parts[parts.Length - 2];
                        }
                        else
                        {
                            newName = this.GetScriptRoot().Source.FunctionName;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                name.AppendToFunctionName(newName);
            }
            return name;
        }

        public bool IsCanceled
        {
            get
            {
                // Without a worker the command can never report itself as cancelled.
                return (this.BackgroundWorker == null) ? false : this.BackgroundWorker.CommandCancellationPending;
            }
        }

        public virtual void CheckForCancel()
        {
            if (BackgroundWorker != null)
            {
                BackgroundWorker.CheckForCancel();
            }
        }

        protected virtual void Done(SdCmdTbl.Status status, DateTime? actual_time=null)
        {
            // Ready is stored as Done. _CmdStatus is set before the database write, so HasRun and
            // CmdStatus reflect it even if that write fails.
            if (status == SdCmdTbl.Status.Ready) status = SdCmdTbl.Status.Done;
            _CmdStatus = status;

            if (LogCmds != null)
            {
                LogCmds.Write();
            }

            try
            {
                // The row update and the completion log entry share one transaction; a DbException
                // is dropped, leaving the row as it was.
                Sql.TransactionBegin(this.Db);
                using (Sql<SdCmdTbl> sql = new Sql<SdCmdTbl>(this.Db))
                {
                    // Callers can pass the real finish time; otherwise the current time is used.
                    sql.AddField(SdCmdTbl.EndTime_LTH, actual_time ?? DateTime.Now);
                    sql.AddField(SdCmdTbl.RunStatus_LTH, Language.Append(status));
                    sql.AddField(SdCmdTbl.RunStatusI, (int)status);
                    sql.Where.And(SdCmdTbl.RowId, SqlWhere.Operator.Eq, this.RowId);
                    sql.Update();
                }

                new SdCmdLog(this.RowId,GetCmdId(),SdCmdLogTbl.EntryType.CompleteStatus, "Status: " +
                    status.ToString()).Write(Db);

                Sql.TransactionEnd(this.Db);
            }
            catch (DbException)
            {
            }
        }

        [XmlIgnore]
        public SdCmdTbl.Status CmdStatus
        {
            get
            {
                // A cached value returns straight away, so the checks and log entries below happen
                // at most once per instance unless an exception leaves the value Unknown.
                if (_CmdStatus != SdCmdTbl.Status.Unknown)
                {
                    return _CmdStatus;
                }

                // The checks run in order: CanRun, then platform, then duplicates. Only the Ready
                // outcomes insert a command row.
                if (!CanRun)
                {
                    _CmdStatus = SdCmdTbl.Status.NotApplicable;
                    new SdCmdLog (GetCmdId(), SdCmdLogTbl.EntryType.NotApplicable, string.Empty).Write(Db);
                }
                else if (OS != Globals.PlatformId.Default && (OS & Alvovio.Help.Globals.OsProperties.Current.CodePlatform) != Alvovio.Help.Globals.OsProperties.Current.CodePlatform)
                { 
                    // Every bit of the current CodePlatform must also be set in OS. Example: with
                    // current platform 0100, OS 0110 gives 0100 and passes, while OS 0011 gives
                    // 0000 and the command is marked WrongPlatforms.
                    _CmdStatus = SdCmdTbl.Status.WrongPlatforms;
                    new SdCmdLog(GetCmdId(),  SdCmdLogTbl.EntryType.WrongPlatform, string.Empty).Write(Db);
                }
                else if (!CheckForDuplicateCmd)
                {
                    _CmdStatus = SdCmdTbl.Status.Ready;
                    WriteCmdStarting();
                }
                else
                {
                    try
                    {
                        // Holding the lock across the query and WriteCmdStarting means two threads
                        // with the same command id can't both see no rows and both insert one.
                        lock (padlock)
                        {
                            using (Sql<SdCmdTbl> sql = new Sql<SdCmdTbl>(this.Db))
                            {
                                // Any earlier row for this id counts as a duplicate unless it was
                                // Canceled or Deleted; this includes rows that ended Done or
                                // Exception.
                                sql.Where.And(SdCmdTbl.Source_LTH, SqlWhere.Operator.Eq, GetCmdId().Name);
                                sql.Where.And(SdCmdTbl.RunStatusI, SqlWhere.Operator.NotEq, (int)SdCmdTbl.Status.Canceled);
                                sql.Where.And(SdCmdTbl.RunStatusI, SqlWhere.Operator.NotEq, (int)SdCmdTbl.Status.Deleted);
                                bool isRowsReturned = sql.IsRowsReturned();

                                sql.TransactionBegin();
                                if (isRowsReturned == false)
                                {
                                    _CmdStatus = SdCmdTbl.Status.Ready;
                                    WriteCmdStarting();
                                }
                                else
                                {
                                    _CmdStatus = SdCmdTbl.Status.Duplicate;
                                    // The log names the direct caller's source, or the script root
                                    // and source for script commands.
                                    string command = this._IsDirectCmd ? "Direct Command from: " + _DirectCmdSource.Name : GetScriptRoot().Source.Name + "." + Source.Name;

                                    new SdCmdLog(GetCmdId(), SdCmdLogTbl.EntryType.DuplicateCmd, command).Write(Db);
                                }
                                sql.TransactionEnd();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // If the duplicate check throws, the status stays Unknown and is returned as
                // Unknown; the next read tries again.
                return _CmdStatus;
            }
        }

        private void WriteCmdStarting()
        {
            ObjectName cmdId = GetCmdId();

            using (Sql<SdCmdTbl> sql = new Sql<SdCmdTbl>(Db))
            {
                // The row is inserted with the current status (Ready) and a start time; Done later
                // fills in the end time and final status.
                sql.AddField(SdCmdTbl.Source_LTH, cmdId.Name);
                sql.AddField(SdCmdTbl.RunStatus_LTH, Language.Append(_CmdStatus));
                sql.AddField(SdCmdTbl.RunStatusI, (int)_CmdStatus);
                sql.AddField(SdCmdTbl.StartTime_LTH, DateTime.Now);
                try
                {
                    // If the insert fails, RowId keeps its earlier value, 0 on a new instance, and
                    // the starting log entry below is still written.
                    RowId = sql.Insert();
                }
                catch (Exception)
                {
                }
            }

            new SdCmdLog(RowId, cmdId, SdCmdLogTbl.EntryType.CmdStarting,
                "Starting script cmd " + cmdId.Name).Write(Db);
        }

        private void DeleteDone(SdCmdTbl.Status status)
        {
            // The row is always marked Deleted. The status passed in only goes into _CmdStatus and
            // the log text, for example "Deleted data from database with a status: Done".
            if (status == SdCmdTbl.Status.Ready) status = SdCmdTbl.Status.Done;
            _CmdStatus = status;

            if (LogCmds != null)
            {
                LogCmds.Write();
            }

            try
            {
                Sql.TransactionBegin(this.Db);
                using (Sql<SdCmdTbl> sql = new Sql<SdCmdTbl>(this.Db))
                {
                    sql.AddField(SdCmdTbl.RunStatus_LTH, Language.Append(SdCmdTbl.Status.Deleted));
                    sql.AddField(SdCmdTbl.RunStatusI, (int)SdCmdTbl.Status.Deleted);
                    sql.Where.And(SdCmdTbl.RowId, SqlWhere.Operator.Eq, this.RowId);
                    sql.Update();
                }

                new SdCmdLog(this.RowId,this.GetCmdId(),SdCmdLogTbl.EntryType.CompleteStatus, string.Format("Deleted data from database with a status: {0}", status)).Write(Db);
                Sql.TransactionEnd(this.Db);
            }
            catch (DbException)
            {
            }
        }

        /// <summary>
        /// Set by WriteCmdStarting or IsSetRowId and 0 before either runs; Done, DeleteDone and Log
        /// all key on it.
        /// </summary>
        [XmlIgnore]
        public long RowId { get; private set; }

        /// <summary>
        /// True once any status is known. This includes NotApplicable, Duplicate, and Ready before
        /// Run has finished.
        /// </summary>
        [XmlIgnore]
        public bool HasRun
        {
            get
            {
                if (_CmdStatus == SdCmdTbl.Status.Unknown)
                {
                    return false;
                }
                return true;
            }
        }
        public SdCmdTbl.Status RunStatus { get; set; }

        /// <summary>
        /// Assigned by OnExecute, OnExecuteDeleteFromDb or SetDirectCmd, and cleared by
        /// ClearDirectCmd.
        /// </summary>
        [XmlIgnore]
        public Db Db { get; protected set; }

        [XmlIgnore]
        public ScriptBackgroundWorker BackgroundWorker { get; set; }

        /// <summary>
        /// Generated once per instance in the constructor.
        /// </summary>
        [XmlIgnore]
        public string DisplayGuid { get; private set; }

        /// <summary>
        /// An empty value makes OnExecute use the generic running-report or running-collector
        /// description.
        /// </summary>
        public virtual string ProgressOperation
        {
            get
            {
                return string.Empty;
            }
        }

        internal ScriptType ScriptCmdType { get; set; }

        protected ProgressController ScriptProgress;
        private void CreateScriptProgress()
        {
            // With no worker, or a worker that doesn't report progress, ScriptProgress stays null
            // and every progress helper only checks for cancel.
            if (BackgroundWorker == null ||
                BackgroundWorker.WorkerReportsProgress == false)
            {
                ScriptProgress = null;
            }
            else
            {
                ScriptProgress = new ProgressController(BackgroundWorker,
                    "Script");
            }
        }

        /// <summary>
        /// A null range is passed to the controller as 0.
        /// </summary>
        protected void ResetProgress(ProgressModeType mode, string operation, long? range, int update_step = 1)
        {
            CheckForCancel();
            if (ScriptProgress != null)
            {
                ScriptProgress.Reset(mode, operation, range ?? 0, update_step);
            }
        }

        /// <summary>
        /// Progress with no known range (range 0).
        /// </summary>
        protected void ResetProgress(ProgressModeType _Type, string _Operation)
        {
            ResetProgress(_Type, _Operation, null);
        }

        protected void ResetProgress(ProgressModeType mode, LtStringEx operation, long? range, int update_step = 1)
        {
            CheckForCancel();
            if (ScriptProgress != null)
            {
                // The operation text is translated into the app's current language before it is
                // shown.
                using (DbLang dbLang
                    = App.Current.OpenDbLang(TranslationContext.Translation))
                {
                    operation.SetTranslation(App.Current.Iso, dbLang);
                }

                ScriptProgress.Reset(mode, operation.Text, range ?? 0, update_step);
            }
        }

        /// <summary>
        /// Like every progress helper below, this calls CheckForCancel before touching
        /// ScriptProgress, so the worker is checked even when nothing is displayed.
        /// </summary>
        protected void IncrementProgress()
        {
            CheckForCancel();
            if (ScriptProgress != null)
            {
                ScriptProgress.Increment();
            }
        }

        protected void IncrementProgress(string message, bool translate = true)
        {
            CheckForCancel();
            if (ScriptProgress != null)
            {
                ScriptProgress.Increment(message, translate);
            }
        }

        protected void SetProgressOperation(string operation)
        {
            CheckForCancel();
            if (ScriptProgress != null)
            {
                ScriptProgress.OperationLTID = operation;
            }
        }

        protected void SetProgressMessage(string message, bool translate = true)
        {
            CheckForCancel();
            if (ScriptProgress != null)
            {
                // With translate set, the message is treated as a string id and assigned to
                // MessageLTID; otherwise it is shown as given.
                if (translate) ScriptProgress.MessageLTID = message;
                else ScriptProgress.Message = message;
            }
        }

        protected void SetProgressCountLTID(string count_ltid)
        {
            CheckForCancel();
            if (ScriptProgress != null)
            {
                // Sets the string id used for the count text.
                ScriptProgress.ProgressLTID = count_ltid;
            }
        }

        protected void SetProgressRange(long range)
        {
            CheckForCancel();
            if (ScriptProgress != null)
            {
                // The range and value setters change the controller directly without resetting its
                // mode or operation.
                ScriptProgress.Range = range;
            }
        }

        protected void SetProgressValue(long value)
        {
            CheckForCancel();
            if (ScriptProgress != null)
            {
                ScriptProgress.Value = value;
            }
        }

        internal enum ScriptType
        {
            DataCollection = 0,
            Report = 1,
            Information = 2,
        }
    }
}
