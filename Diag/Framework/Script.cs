/*
 * Runs a diagnostic script in three phases, in order: collectors, then data formatters, then
 * reporters. ScriptRoot owns the statement collections, a resource dictionary and a registry of
 * named ScriptItems. Script walks each collection through one loop that either executes each
 * statement or deletes its data from the database. ScriptItem registers itself by name in the
 * root. It can also raise the root's auto-error flag, which makes the script skip the formatter
 * phase. LogCmds buffers property values read by reflection and appends them to a per-type CSV
 * file, but only when the logcmds command-line option is set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Markup;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
    public class ScriptRoot : CmdNode
    {
        /// <summary>
        /// Keyed by ScriptItem.Name and filled by ScriptItem.Register. Dictionary.Add rejects an
        /// existing key, so a second item with the same name raises ArgumentException instead of
        /// replacing the first.
        /// </summary>
        private Dictionary<String, ScriptItem> _ScriptItemList = new Dictionary<String, ScriptItem>();
        private Dictionary<String, Object>   _Resources; 
        private NodeCollection<Collector>    _Collectors;
        private NodeCollection<AddReport> _AddReports;
        private NodeCollection<Reporter>     _RptTestSectionReporters;
        private NodeCollection<ReporterBase> _Reporters;
        private NodeCollection<DataFormatter> _DataFormatters;

        public string ShortName { get; internal set; }
        public string ForProduct { get; internal set; }
        public string ScanGuid { get; set; }
        /// <summary>
        /// Raised through ScriptItem.SetIsDcAutoErrorTrue. Run and DeleteFromDb read it only after
        /// the collectors finish, so a flag raised during collection skips the formatters of that
        /// same run.
        /// </summary>
        internal bool IsDcAutoError { get; set; }

        public Dictionary<String, Object> Resources
        {
            get { return _Resources ; }
            // Null assignments are ignored, so after construction Resources is never null.
            set { if (value != null) { _Resources = value ; } }
        }
        public NodeCollection<Collector> Collectors
        {
            get { return _Collectors; }
        }
        public NodeCollection<AddReport> AddReports
        {
            get { return _AddReports; }
        }
        public NodeCollection<Reporter> RptTestSectionReporters
        {
            get { return _RptTestSectionReporters; }
        }
        public NodeCollection<ReporterBase> Reporters
        {
            get { return _Reporters; }
        }
        public NodeCollection<DataFormatter> DataFormatters
        {
            get { return _DataFormatters; }
        }

        public ScriptRoot()
        {
            IsDcAutoError = false;
            this.ScanGuid = String.Empty;
            // Each collection is created with this root as its owner.
            _Collectors = new NodeCollection<Collector>(this);
            _Reporters  = new NodeCollection<ReporterBase>(this);
            _DataFormatters = new NodeCollection<DataFormatter>(this);
            _AddReports = new NodeCollection<AddReport>(this);
            _RptTestSectionReporters = new NodeCollection<Reporter>(this);
            _Resources = new Dictionary<string, object>();
        }

        public Dictionary<String, ScriptItem> GetScriptItemList()
        {
            return _ScriptItemList;
        }
        public Dictionary<string, object> GetResources()
        {
            return _Resources;
        }
    }
    
    
    public class Script : ScriptRoot
    {
        private bool _IsDeleteMode = false;
        private OptionalScriptCmds _OptionalScriptCmds;

        public Script() : base()
        { 
        }

        /// <summary>
        /// Records the script's identity, then runs the three phases. With run_if_reports_only true
        /// and no reporters, nothing runs at all. With it false, every phase runs whether or not
        /// reporters exist.
        /// </summary>
        public void Run(ScriptBackgroundWorker worker, String resourceName, String shortName, String forProduct, String scanGuid, 
                        bool run_if_reports_only, OptionalScriptCmds optionalScriptCmds)
        {
            this.Source       = new ObjectName(resourceName);
            this.ShortName    = shortName;
            this.ForProduct   = forProduct;
            this.ScanGuid     = scanGuid;
            _OptionalScriptCmds = optionalScriptCmds;

            if ((Reporters.Count > 0) || !run_if_reports_only)
            {
                RunCollectors(worker);
                if (!IsDcAutoError)
                {
                    RunDataFormatters(worker);
                }
                RunReporters(worker);
            }            
        }

        /// <summary>
        /// Uses the same phase order as Run, but sets delete mode. Nothing in this class clears
        /// _IsDeleteMode, so later statement runs on this instance also take the delete path. The
        /// optional-command filter and run_if_reports_only are not used here.
        /// </summary>
        public void DeleteFromDb(ScriptBackgroundWorker worker, String resourceName, String shortName, String forProduct, String scanGuid)
        {
            this.Source      = new ObjectName(resourceName);
            this.ShortName   = shortName;
            this.ForProduct  = forProduct;
            this.ScanGuid    = scanGuid;
            _IsDeleteMode    = true;

            RunCollectors(worker);
            if (!IsDcAutoError)
            {
                RunDataFormatters(worker);
            }
            RunReporters(worker);
        }

        
        /// <summary>
        /// Before each statement, the command-level cancellation is reset and then checked.
        /// CheckForCancel is called outside the try, so anything it throws leaves the loop and the
        /// whole script.
        /// </summary>
        private void RunStatements<T>(ScriptBackgroundWorker worker, NodeCollection<T> statements) where T : ScriptCmd
    	{
            foreach (ScriptCmd stmt in statements)
            {
                if (worker != null) 
                {
					worker.ResetCommandCancellation();
					worker.CheckForCancel();
				}

                try
                {
					// The disk check sits inside the try, so its OperationCanceledException goes
					// to the handler below like any other command cancellation.
					CheckForDiskSpace();
					stmt.BackgroundWorker = worker;
					if(!_IsDeleteMode) {
						// In normal mode the optional-command filter decides whether each
						// statement runs. In delete mode, only statements not marked DoNotDelete
						// have their data removed.
						if(_OptionalScriptCmds.IsExecutable(stmt)) 
							stmt.Execute();					
					}
					else if(!(stmt.DoNotDelete)) {
						stmt.ExecuteDeleteFromDb();
					}
                }
                catch (OperationCanceledException)
                {
                    // With a worker and no total cancellation pending, the cancel only ends the
                    // current statement and the loop moves on. Otherwise it is rethrown and the
                    // remaining phases are abandoned. A silent-mode low-disk abort with a worker
                    // present is therefore absorbed, and each later statement repeats the check.
                    if (worker != null && !worker.TotalCancellationPending)
                    {
                        worker.ResetCommandCancellation();
                    }
                    else
                    {
                        throw;
                    }
                }
                catch
                {
                }
            }
        }

		/// <summary>
		/// This Methos is used to check for user disk space before running collectors
		/// </summary>
		private void CheckForDiskSpace() {
			//Get the available disk space in drive where Frawework/temp located
			DirectoryInfo diroot = new DirectoryInfo(ScGlobal.PrivateTempDir);
			// Finds the drive whose root name matches the root of the private temp directory;
			// other drives are ignored.
			DriveInfo[] drives = DriveInfo.GetDrives();
			var availableSpace = (long) 0;
			var diskSpace = DiskSpace.None;
			foreach(DriveInfo drive in drives) {
				if(drive.RootDirectory.Name == diroot.Root.Name) {
					// Integer division gives whole mebibytes. For example, 157,286,400 free bytes
					// gives 150, which falls in the 100–200 band and yields SpaceLessThan200MB. 80
					// gives SpaceLessThan100MB, and 250 leaves None.
					availableSpace = drive.AvailableFreeSpace / (1024 * 1024);
					if (availableSpace > 100 && availableSpace <= 200 ) {
						diskSpace = DiskSpace.SpaceLessThan200MB;
					} else if(availableSpace <= 100) {
						diskSpace = DiskSpace.SpaceLessThan100MB;
					}
					if(diskSpace != DiskSpace.None) {
						// When interactive, the engine is told about the low disk and the
						// statement still runs. In silent mode, the reason is stored in the
						// database and the statement is cancelled.
						if (!ScGlobal.IsSilentMode) {
							ScriptEngine.Current.OnDiskError(diskSpace);
							diskSpace = DiskSpace.None;
						}
						else {
							using (Db db = ScGlobal.Sdb.OpenDb())
							{
								DbVar.Set(db, "ScanCancelationReason",
											  "Scan aborted due to low disk space", new ObjectName());
							}
							throw new OperationCanceledException("Scan aborted due to low disk space");
						}
					}
				}
			}
		}

    	private void RunCollectors(ScriptBackgroundWorker worker)
    	{
            RunStatements<Collector>(worker, Collectors);
			// Runs once, after the whole collector loop and before any formatter or reporter
			// starts.
			BackgroundCollector.HandleFinishedCollectors();
        }

        private void RunDataFormatters(ScriptBackgroundWorker worker)
        {
            RunStatements<DataFormatter>(worker, DataFormatters);
        }

    	private void RunReporters(ScriptBackgroundWorker worker)
    	{
            RunStatements<ReporterBase>(worker, Reporters);
        }

        private void RunDataDocs()
        { 
        }
    }

    /// <summary>
    /// A named element of a script. Its name makes it findable in the root's registry, and it can
    /// flag an auto error that suppresses formatting.
    /// </summary>
    public class ScriptItem
    {
		public string Name { get; set; }
        public ErrorHandling AutoError { get; set; }
		public string DcErrorMesg { get; private set; }
		public string DcErrorTitle { get; private set; }
		internal bool IsDcAutoError { get; private set; }
		public ProgressController ProgressController { get; set; }
		private Object Item { get; set; }

		protected virtual LogCmds LogCmds {
			get { return null; }
		}

		public ScriptItem()
		{
			Item = null;
			IsDcAutoError = false;
		}

        public ScriptItem(string name) : this()
        {
			Name = name;
		}

		public virtual void LookupFromResources(ScriptCmd scriptCmd) {
		}

		/// <summary>
		/// The item's flag and messages are set even if the root cannot be reached, because any
		/// failure there is ignored. errMesg defaults to an empty string.
		/// </summary>
		public void SetIsDcAutoErrorTrue(Statement statement,string errorTitle, string errMesg="") {
			IsDcAutoError = true;
			try {
				statement.GetScriptRoot().IsDcAutoError = true;
			} catch (Exception) { /* Do nothing */ }
			DcErrorTitle = errorTitle;
			DcErrorMesg = errMesg;
		}
        
        /// <summary>
        /// Items with a null or empty Name are silently left out of the registry. A duplicate name
        /// propagates the ArgumentException to the caller.
        /// </summary>
        public void Register(Statement statement)
        {
            if (!String.IsNullOrEmpty(this.Name))
            {
                try
                {
                    statement.GetScriptRoot().GetScriptItemList().Add(this.Name, this);
                }
                catch (ArgumentException e)
                {
                    throw e;
                }
            }
        }
        /// <summary>
        /// Turns any registration failure into a logged error entry plus Status.Error; on success
        /// it passes inStatus through unchanged. For example, a second item named X logs "Duplicate
        /// StatementItem Name: X". Because the catch is untyped, other failures are logged with the
        /// same text.
        /// </summary>
        public Tables.SdCmdTbl.Status Register(ScriptCmd scriptCmd, ObjectName source, Tables.SdCmdTbl.Status inStatus)
        {
            try
            {
                Register(scriptCmd);
            }
            catch
            {
                new Tables.SdCmdLog(source, Tables.SdCmdLogTbl.EntryType.Error, "Duplicate StatementItem Name: " + this.Name).Write(scriptCmd.Db);
                return Tables.SdCmdTbl.Status.Error;
            }
            return inStatus;
        }

        /// <summary>
        /// Only three distinct values exist: 0, 1 and 2. Each alias equals one of them, so Exit ==
        /// ErrorNotPresent and a switch cannot tell aliases apart. ToString on such a value may
        /// return any of its names.
        /// </summary>
        public enum ErrorHandling
        {
            ErrorNotPresent = 0,
            ErrorAccessing,
            Code,
            // Names the file collectors use for the same three policies.
            AutoErrorOnFile = ErrorNotPresent, ErrorIfNoFilesMatch = ErrorNotPresent, Exit = ErrorNotPresent,
            AutoErrorOnAccess = ErrorAccessing, ErrorIfFileIsError = ErrorAccessing, Continue = ErrorAccessing,
            FileNotAutoError = Code, SkipIfNoFilesMatch = Code
        }
		public virtual void AddNoDataTest(Reporter dataReporter) {

		}
    }

    [ContentProperty("Statements")]
    public abstract class CompoundStatement : Statement, ICompoundStatement
    {
        public NodeCollection<IStatement> Statements { get; private set; }
        
        protected CompoundStatement() : base()
        { 
            Statements = new NodeCollection<IStatement>(this);
        }

        protected CompoundStatement(INode parent) : base(parent)
        { 
            Statements = new NodeCollection<IStatement>(this);
        }

        /// <summary>
        /// Runs the children in order and returns null. It catches nothing, so exceptions such as
        /// LoopContinueException pass up to the caller.
        /// </summary>
        protected override object OnExecute()
        {
            foreach (IStatement statement in Statements)
            {
                statement.Execute();
            }
            return null;
        }
    }
    
    public class Continue : Statement
    {
        /// <summary>
        /// Throws in both execute and delete mode. An enclosing statement must catch it, and it
        /// passes through CompoundStatement bodies.
        /// </summary>
        protected override object OnExecute() { throw new LoopContinueException();}
        protected override object OnExecuteDeleteFromDb() { throw new LoopContinueException(); }
    }

    [Serializable()]
    public class LoopContinueException : System.Exception
    {
        public LoopContinueException() : base() { }
        public LoopContinueException(string message) : base(message) { }
        public LoopContinueException(string message, Exception inner) :
            base(message, inner) { }
        /// <summary>
        /// The serialization constructor that a [Serializable] exception needs to be rebuilt from
        /// stored data.
        /// </summary>
        protected LoopContinueException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Holds one CSV row, with values in the same order as the owning LogCmds headers.
    /// </summary>
    public class LogCmd {
        public List<string> Columns { get; private set; }
        public LogCmd() {
            Columns = new List<string>();
        }
    }

    public class LogCmds {
        private string Name { get; set;}
        /// <summary>
        /// Static, so the command-line option is read once per process and shared by every LogCmds
        /// instance.
        /// </summary>
        private static bool? IsWriteLogCmd;
        private bool IsWriteable {
            get {
                if (!IsWriteLogCmd.HasValue) {
                    IsWriteLogCmd = ScGlobal.CmdLine.IsCmdLineOption(CmdLineOption.logcmds);
                }
                return (bool)IsWriteLogCmd;
            }
        }
        /// <summary>
        /// Static list of type names whose header has already been written in this process, shared
        /// across instances.
        /// </summary>
        private static List<string> CsvHeaderWritten = new List<string>();
        private List<LogCmd> CsvColumns { get; set; }
        public List<string> CsvHeaders { get; set; }
        private static bool IsLogCmdDirPresent = false;

        public LogCmds(Type type, List<string> csvHeaders) {
            Name = type.Name;
            this.CsvHeaders = csvHeaders;
            this.CsvColumns = new List<LogCmd>();
        }

        /// <summary>
        /// Ensures the header exists, appends every buffered row, then empties the buffer so rows
        /// are never written twice.
        /// </summary>
        public void Write() {
            if (IsWriteable) {
                WriteHeader();
                using (var writer = new StreamWriter (Path.Combine(ScGlobal.LogCmds,Name + ".csv"), true, Encoding.UTF8)) {

                    CSVWriter csv = new CSVWriter(writer, true)
                    {
                        AreAllFieldsQuoted = true
                    };

                    foreach (var cmdLog in CsvColumns) {
                        csv.WriteRow(cmdLog.Columns);
                    }
                    CsvColumns.Clear();
                }
            }
        }

        /// <summary>
        /// Buffers one row and flushes it at once, rather than waiting for a later Write.
        /// </summary>
        public void Write(Object obj) {
            if (IsWriteable) {
                Add (obj);
                Write ();
            }
        }

        /// <summary>
        /// Reads, for each header, the object's public property with that name. A missing property,
        /// a null value or any other failure gives an empty string, so every row has as many
        /// columns as there are headers. With headers Name and Size and an object that has only
        /// Name, the row is the name followed by an empty column.
        /// </summary>
        public void Add(Object obj) {
            if (IsWriteable) {
                var csvLog = new LogCmd();
                foreach (string hdr in this.CsvHeaders) {
                    string value = string.Empty;
                    try {
                        value = obj.GetType().GetProperty(hdr).GetValue(obj, null).ToString();
                    } catch (Exception) {
                        // Go with empty string
                    }
                    csvLog.Columns.Add(value);
                }
                CsvColumns.Add(csvLog);
            }
        }

        private void WriteHeader() {
            // List.Find returns null when the name is absent, so the header is written once per
            // type per process. That first write opens the file without append, which replaces any
            // CSV left by an earlier process.
            if (CreateLogCmdsDir() && string.IsNullOrEmpty(CsvHeaderWritten.Find(p => p.Equals(Name)))) {
                using (var writer = new StreamWriter (Path.Combine(ScGlobal.LogCmds,Name + ".csv"), false, Encoding.UTF8)) {

                    CSVWriter csv = new CSVWriter(writer, true)
                    {
                        AreAllFieldsQuoted = true
                    };
                    csv.WriteRow(CsvHeaders);
                    CsvHeaderWritten.Add(Name);
                }
            }
        }

        /// <summary>
        /// Errors from creating the directory are swallowed, and the result reflects whether the
        /// directory actually exists. Once it exists, true is cached; while it does not, each call
        /// tries again.
        /// </summary>
        private bool CreateLogCmdsDir() {
            if (!IsLogCmdDirPresent) {
                if(!Directory.Exists(ScGlobal.LogCmds)) {
                    try {
                        Directory.CreateDirectory(ScGlobal.LogCmds);
                    } catch (Exception) { }

                }
                IsLogCmdDirPresent = Directory.Exists(ScGlobal.LogCmds);
            }
            return IsLogCmdDirPresent;
        }

    }
}
