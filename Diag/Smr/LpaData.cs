/*
 * Gathers the results of a scan in memory (service entries, tests, non-file programs, registry
 * value UIDs and scanned file items), then Save writes them all to the database in one
 * transaction, followed by grid view definitions that query the written tables. WriteProgram
 * records each program with its side effects and fills the static ServiceMap from side effects
 * under the services registry key. Save looks services up in that map later, so programs have to
 * be written before services, which is the order Save keeps. After a commit, scan settings are
 * updated, file UIDs go into the static TestedFiles set, and registry values are marked as written
 * so a later Save skips them.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;

using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Framework.Views;
using Alvovio.Diag.Os;


namespace Alvovio.Diag.Smr
{
	public class LpaData
	{
		/// <summary>
		/// Keyed by service key name, holding the file path; AddService assigns by key, so a
		/// repeated key name replaces the earlier path.
		/// </summary>
		private Dictionary<string, string> _Services = new Dictionary<string, string> ();

		/// <summary>
		/// Assigned wholesale by AddTests rather than appended to.
		/// </summary>
		internal List<Diag.Tables.SmrLpTest> _Tests = new List<Diag.Tables.SmrLpTest>();

		private List<SmrProgram> _NonfilePrograms = new List<SmrProgram>();

		/// <summary>
		/// False means the value has not been written yet. Save flips every entry to true after a
		/// committed transaction.
		/// </summary>
		private Dictionary<long, bool> _RegValues = new Dictionary<long, bool>();

		private List<ThreatScan.Item> _Files = new List<ThreatScan.Item>();
		/// <summary>
		/// Static map from a lower-cased service key name to a file UID, shared by all instances.
		/// Nothing here removes entries, so mappings from earlier saves stay visible to later ones.
		/// </summary>
		static Dictionary<string, long> ServiceMap = new Dictionary<string, long>();

		/// <summary>
		/// Static set of file UIDs, added to only after Save has committed.
		/// </summary>
		internal static Set<long> TestedFiles = new Set<long> ();

		/// <summary>
		/// Lower-case prefix; WriteProgram compares it ignoring case, so registry paths in any
		/// casing match.
		/// </summary>
		private const string ServicesKey = "hkey_local_machine\\system\\currentcontrolset\\services\\";

		internal void AddService (string keyname, string file_path)
		{
			_Services[keyname] = file_path;
		}

		/// <summary>
		/// Replaces any tests passed before instead of adding to them.
		/// </summary>
		internal void AddTests (List<Diag.Tables.SmrLpTest> tests)
		{
			_Tests = tests;
		}

		internal void AddPrograms (IEnumerable<SmrProgram> programs)
		{
			_NonfilePrograms.AddRange (programs);
		}

		/// <summary>
		/// UIDs already present keep their flag, so a value marked true by an earlier Save is not
		/// written again.
		/// </summary>
		internal void AddRegValues (IEnumerable<long> uids)
		{
			foreach (long uid in uids) {
				if (!_RegValues.ContainsKey (uid)) {
					_RegValues[uid] = false;
				}
			}
		}

		internal void AddFile (ThreatScan.Item file)
		{
			_Files.Add (file);
		}

		/// <summary>
		/// Returns the live list, not a copy, so items added through it are saved like those passed
		/// to AddFile.
		/// </summary>
		internal IList<ThreatScan.Item> Files {
			get { return _Files; }
		}

		/// <summary>
		/// Any exception, including one from CheckForCancel, rolls the transaction back and is
		/// rethrown, and then none of the steps after the commit run. Non-file programs are written
		/// first and file programs inside the file loop, so ServiceMap is filled before the
		/// services loop reads it.
		/// </summary>
		internal void Save (Db db, ScriptBackgroundWorker worker)
		{
			Sql.TransactionBegin (db);
			try {
				foreach (SmrProgram program in _NonfilePrograms) {
					WriteProgram (db, program);
					worker.CheckForCancel ();
				}

				foreach (ThreatScan.Item file in _Files) {
					// We save just the file name - not the whole path for privacy reasons
					string filename = file.NativePath;
					// If GetFileName throws, filename keeps the full native path.
					try { filename = Path.GetFileName (filename); } catch	{ }
					var smrFile = new SmrLpFile(FileUID: file.UID,
					                            FileName: filename,
					                            FileType: file.Type) {
						Score = file.LPScore,
						Status = file.LPStatus,
						StatusSource = file.LPStatusSource,
					};
					if (file.ReputationResponse != null)
					{
						// The reputation row is written first so that its returned id can be
						// stored on the file row.
						smrFile.RepId = BuildSmrRep (file.UID, file.ReputationResponse).Write(db);
					}
					smrFile.Write(db);
					if (file.Program != null)
					{
						// Passing the file links the program row to the file's UID, hashes and
						// version data, and lets its service side effects enter ServiceMap.
						WriteProgram(db, file.Program, file);
					}

					worker.CheckForCancel ();
				}

				// Tests are written without cancel checks.
				foreach (Diag.Tables.SmrLpTest test in _Tests) {
					test.Write (db);
				}

				foreach (var kvp in _RegValues) {
					// Only values not yet written by an earlier Save are stored.
					if (!kvp.Value) {
						new SmrLpRegValue (kvp.Key).Write (db);
						worker.CheckForCancel ();
					}
				}

				// The registry view is written whenever any value is known, even if all of them
				// were saved in an earlier run.
				if (_RegValues.Count > 0) {
					LpaRegistry.SaveView (db);
				}

				foreach (var kvp in _Services) {
					long uid;
					// ServiceMap is keyed by lower-cased names from WriteProgram, so the lookup
					// lower-cases the key name as well.
					if (ServiceMap.TryGetValue (kvp.Key.ToLower (), out uid)) {
						new SmrLpService (uid, kvp.Key, kvp.Value).Write (db);
					} else {
						// A service with no matching program side effect is stored with file UID
						// 0.
						new SmrLpService (0, kvp.Key, kvp.Value).Write (db);
					}
				}

				// The views are written inside the same transaction, so a failure here also rolls
				// back the data rows.
				AddLpaViewerViews (db);

				Sql.TransactionEnd (db);
			} catch {
				Sql.TransactionRollBack (db);
				throw;
			}
			// Reached only after the commit, so settings, TestedFiles and the written flags
			// reflect saved data only.
			ThreatScanSettings.Current.OnScanCompleted ();
			ThreatScanSettings.Write (db);

			foreach (ThreatScan.Item i in Files) {
				TestedFiles.Add (i.UID);
			}
			// Iterating over a copy of the keys avoids changing the dictionary while it is being
			// enumerated.
			foreach (long uid in new List <long> (_RegValues.Keys)) {
				_RegValues[uid] = true;
			}
		}

		/// <summary>
		/// Returns null for a null reputation. Otherwise the reputation value and first-seen time
		/// give the rep type, and the prevalence band gives the prevalence level.
		/// </summary>
		public static SmrRep BuildSmrRep(long fileuid, SmrReputation rep)
		{
			if (rep == null)
				return null;

			var reptype = SmrFileRep.Reputation (rep.Reputation, rep.FirstSeen);
			var prevType = SmrFileRep.Prevelance (rep.PrevalenceBand);
			return new SmrRep (fileUID: fileuid,
				Rep: reptype,
				TimeFirstSeen: rep.FirstSeen,
				PrevalenceLevel: prevType,
				reputation: rep.Reputation);
		}

		/// <summary>
		/// SystemSettings programs skip the reputation lookup. A lookup that throws leaves
		/// reputation null, and the status then depends on the disposition alone.
		/// </summary>
		public static SmrLpFileTbl.StatusType GetProgramStatus(SmrProgram program)
		{
			// Attempt to get reputation information
			SmrReputation reputation = null;
			if (program.Type != ProgramType.SystemSettings) {
				try {
					reputation = program.AsFileTarget().GetReputationInformation();
				} catch (Exception) {
					// Just swallow any exceptions thrown when the reputation is inaccessible
				}
			}

			return GetStatusType(program, reputation);
		}

		/// <summary>
		/// Block gives Remove, unless the reputation maps to Bad or Suspicious, which gives
		/// Investigate. StopAndProtect gives Investigate, and Allow or WarnAndReport give Good. Any
		/// other disposition falls through to Investigate. For example, Block with no reputation
		/// gives Remove.
		/// </summary>
		private static SmrLpFileTbl.StatusType GetStatusType(SmrProgram program, SmrReputation rep)
		{
			switch (program.Disposition) {
			case ProgramDisposition.Block:
                if (rep != null) {
					var hostRep = SmrFileRep.Reputation(rep.Reputation, rep.FirstSeen);
					if (hostRep == SmrRepTbl.RepType.Bad || hostRep == SmrRepTbl.RepType.Suspicious) {
						return SmrLpFileTbl.StatusType.Investigate;
					}
				}
				return SmrLpFileTbl.StatusType.Remove;
			case ProgramDisposition.StopAndProtect:
				return SmrLpFileTbl.StatusType.Investigate;
			case ProgramDisposition.Allow:
			case ProgramDisposition.WarnAndReport:
				return SmrLpFileTbl.StatusType.Good;
			}
			return SmrLpFileTbl.StatusType.Investigate;
		}

		/// <summary>
		/// Writes one SmrFile row and then one SmrSideEffect row per side effect, each carrying the
		/// id returned by the row write.
		/// </summary>
		private void WriteProgram(Db db, SmrProgram program, ThreatScan.Item file = null)
		{
			var smrFile = new SmrFile(0, program.Type) {
				Name = Alvovio.Diag.Framework.Smr.GetFilenameOrRegistryName(program.Target, program.Type),
				Status = GetProgramStatus(program),
				SmrDisposition = program.Disposition.ToString(),
				SmrReason = program.Reason.ToString(),
				SmrRecommendedAction = program.RecommendedAction.ToString(),
				SmrTarget = program.Target,
				VIDs = FormatVIDs(program.GetVIDs())
			};

			if (file != null)
			{
				smrFile.FileId = file.UID;
				smrFile.SmrMD5 = file.MD5;
				smrFile.SmrSHA256 = file.SHA256;

				// Version lookup failures are ignored, leaving company, product and version unset.
				try {
					FileVersion fv = FileVersion.Lookup(db, file.UID);
					if (fv != null) {
						smrFile.FileCompany = fv.CompanyName;
						smrFile.FileProduct = fv.ProductName;
						smrFile.FileVersion = fv.Version;
					}
				} catch {
				}
			}

			long id = smrFile.Write(db);

			foreach (var sideEffect in program.GetSideEffects()) {
				var se = new Diag.Tables.SmrSideEffect(id, sideEffect.Target, sideEffect.Type.ToString());
				se.Write(db);

				// Only side effects of file-backed programs add mappings. For a target such as the
				// services key followed by "Foo\Parameters", the text after the prefix is passed
				// through TruncateAt('\\') and lower-cased before it is stored.
				if (sideEffect.Target.StartsWith(ServicesKey, StringComparison.CurrentCultureIgnoreCase) && file != null) {
					string keyname = sideEffect.Target.Substring(ServicesKey.Length);
					keyname = keyname.TruncateAt('\\');
					ServiceMap[keyname.ToLower()] = file.UID;
				}
			}
		}

		/// <summary>
		/// Null gives an empty string. Otherwise each VID is formatted as uppercase hex (255
		/// becomes "FF") and appended through AppendDelimited with a comma.
		/// </summary>
		private string FormatVIDs(List <uint> vids)
		{
			if (vids == null)
				return "";

			StringBuilder vidString = new StringBuilder ();

			foreach (uint vid in vids)
				vidString.AppendDelimited (vid.ToString("X"), ",");

			return vidString.ToString();
		}

		/// <summary>
		/// Selects which WHERE clause AddInsightGrid adds to the file grid.
		/// </summary>
		private enum InsightFilterType { None, Reputation, Status, Missing, Unsigned };

		private void AddLpaViewerViews (Db db)
		{
			// The default arguments produce the unfiltered grid of all files.
			AddInsightGrid (db);
			// The Rep values 0 to 4 passed here all fall inside the range AddInsightGrid accepts
			// for reputation filters.
			AddInsightGrid (
				db:	  db,
				filter:   InsightFilterType.Reputation,
				Path:	  @"ThreatAnalysis_LT\Files_LT\ByReputation_LT\\\\\Trusted_LT",
				Rep:	  4);
			AddInsightGrid (
				db:	  db,
				filter:   InsightFilterType.Reputation,
				Path:	  @"ThreatAnalysis_LT\Files_LT\ByReputation_LT\\\\Good_LT",
				Rep:	  3);
			AddInsightGrid (
				db:	  db,
				filter:   InsightFilterType.Reputation,
				Path:	  @"ThreatAnalysis_LT\Files_LT\ByReputation_LT\\\Unknown_LT",
				Rep:	  2);
			AddInsightGrid (
				db:	  db,
				filter:   InsightFilterType.Reputation,
				Path:	  @"ThreatAnalysis_LT\Files_LT\ByReputation_LT\\Suspicious_LT",
				Rep:	  1);
			AddInsightGrid (
				db:	  db,
				filter:   InsightFilterType.Reputation,
				Path:	  @"ThreatAnalysis_LT\Files_LT\ByReputation_LT\Bad_LT",
				Rep:	  0);
			AddInsightGrid (
				db:	  db,
				filter:   InsightFilterType.Status,
				Path:	  @"ThreatAnalysis_LT\Files_LT\ByStatus_LT\\\\Good_LT",
				Rep:	  (int)SmrLpFileTbl.StatusType.Good);
			AddInsightGrid (
				db:	  db,
				filter:   InsightFilterType.Status,
				Path:	  @"ThreatAnalysis_LT\Files_LT\ByStatus_LT\\\Investigate_LT",
				Rep:	  (int)SmrLpFileTbl.StatusType.Investigate);
			// The literal 5 still passes the status range check, which accepts values 0 to 5.
			AddInsightGrid (
				db:	  db,
				filter:   InsightFilterType.Status,
				Path:	  @"ThreatAnalysis_LT\Files_LT\ByStatus_LT\\Submit_LT",
				Rep:	  5);
			AddInsightGrid (
				db:	  db,
				filter:   InsightFilterType.Status,
				Path:	  @"ThreatAnalysis_LT\Files_LT\ByStatus_LT\Remove_LT",
				Rep:	  (int)SmrLpFileTbl.StatusType.Remove);
			// The Missing and Unsigned filters ignore Rep, so it is left at its default.
			AddInsightGrid (
				db:	  db,
				filter:   InsightFilterType.Missing,
				Path:	  @"ThreatAnalysis_LT\Files_LT\MissingInaccessible_LT");

			AddInsightGrid (
				db:	  db,
				filter:   InsightFilterType.Unsigned,
				Path:	  @"ThreatAnalysis_LT\Files_LT\WithoutValidSignature_LT");

			// The processes view is defined by an assembly name and a type name rather than by a
			// query.
			new ScUserControlView (new ObjectName (),
				@"ThreatAnalysis_LT\Processes_LT",
				@"SharedUi3.dll",
				@"Alvovio.Diag.Ui.Net3.ThreatProcessesView").Write (db);

			// The autorun list reads the "LpaAutorun" group.
			var list = new ViewTextFileList () {
				Format = FormatType.Fazgrid,
				Groups = new List <string> () {
					"LpaAutorun",
				},
				Path	= @"ThreatAnalysis_LT\AutorunFiles_LT",
				Source	= new ObjectName (),
			};
			list.Write (db);

			AddServiceViews (db);
			AddAnalysisViews (db);
		}

		/// <summary>
		/// Every join is inner, so a file appears only if it has rows in FsFiles, FsFileVersion,
		/// FsDirectories, ProcessModuleTbl and ProcessTbl. A file with no process module entry is
		/// therefore left out of every insight grid.
		/// </summary>
		private void AddInsightGrid (Db db,
			InsightFilterType filter = InsightFilterType.None,
			string Path = @"ThreatAnalysis_LT\Files_LT\\All_LT",
			int Rep = -1)
		{
			Sql sql = new Sql(db, SmrLpFileTbl.ToString());

			sql.AddFields (new Field[] {
				SmrLpFileTbl.FileIdFK,
				SmrLpFileTbl.Score_LTH,
				SmrLpFileTbl.Status_LTHD,
				SmrLpFileTbl.SourceStatus_LTHD,
				SmrLpFileTbl.Source_LTHD,
				SmrLpFileTbl.FileName_LTH,
				FsFiles.Extension_LTH,
				ProcessTbl.ProcessName_LTH,
				FsFiles.TimeModified_LTH,
				FsFiles.TimeCreated_LTH,
				FsFiles.Size_LTH,
				FsFiles.Attributes_LTH,
				FsFileVersion.FileVersion_LTH,
				FsFileVersion.CompanyName_LTH,
				FsFiles.IsProtected_LTH,
				FsDirectories.Path_LTH,
				FsFiles.MD5_LTH,
				FsFiles.SHA256_LTH}
				);
			sql.Join (SqlInst.JoinType.Inner, FsFiles.UID, SmrLpFileTbl.FileIdFK);
			sql.Join (SqlInst.JoinType.Inner, FsFileVersion.FileUIDFK, SmrLpFileTbl.FileIdFK);
			sql.Join (SqlInst.JoinType.Inner, FsDirectories.UID, FsFiles.ParentDirectory_LTH);
			sql.Join (SqlInst.JoinType.Inner, ProcessModuleTbl.FileUidFK, SmrLpFileTbl.FileIdFK);
			sql.Join (SqlInst.JoinType.Inner, ProcessTbl.ProcessID_LTH, ProcessModuleTbl.ProcessIDFK);

			switch (filter) {
			case InsightFilterType.Reputation:
				// A Rep outside 0 to 4 adds neither the reputation join nor a filter. For example,
				// Rep 5 under the Reputation filter lists every file.
				if (Rep > -1 && Rep < 5) {
					sql.Join (SqlInst.JoinType.Inner, SmrRepTbl.FileIdFK, SmrLpFileTbl.FileIdFK);
					sql.Where = new SqlWhere("SmrRepTbl.RepI = " + Rep);
				}
				break;
			case InsightFilterType.Status:
				// A status outside 0 to 5 leaves the grid unfiltered.
				if (Rep > -1 && Rep < 6) {
					sql.Where = new SqlWhere("SmrLpFileTbl.StatusI = " + Rep);
				}
				break;
			case InsightFilterType.Missing:
				sql.Where = new SqlWhere("FsFiles.Exists_LTHD = 0");
				break;
			case InsightFilterType.Unsigned:
				// Keeps rows whose signature status is anything other than 4.
				sql.Where = new SqlWhere("FsFiles.SigStatusI != 4");
				break;
			case InsightFilterType.None:
				break;
			}

			// FileIdFK is selected but hidden, and the attributes column is shown through a
			// converter to letters.
			ScGridView dgv = new ScGridView (sql, new ObjectName (), Path, "SdvData.InsightGrid");
			// These columns aren't supposed to be displayed
			dgv.Sql.FieldsNotDisplayed = new List<string> () {
				SmrLpFileTbl.FileIdFK.ToString(),
			};
			dgv.Sql.FieldConverters = new List<String[]>();
			dgv.Sql.FieldConverters.Add(Sql.DescribeConverter(FsFiles.Attributes_LTH, typeof(FileAttributesToLettersConverter)));
			dgv.Write(db);
		}

		/// <summary>
		/// Defines three service grids: all saved services with file, reputation and hash data;
		/// services filtered on LpFileIdFK; and distinct key names filtered on the service display
		/// name.
		/// </summary>
		private void AddServiceViews (Db db)
		{
			Sql sql = new Sql (db, SmrLpServiceTbl.ToString());
			sql.AddFields (new Field[] {
				SmrLpServiceTbl.KeyName_LTH,
				SmrLpServiceTbl.ImagePath_LTH,
				ServiceTbl.DisplayName_LTH,
				ServiceTbl.ServiceType_LTHD,
				ServiceTbl.Status_LTHD,
				SmrLpFileTbl.FileName_LTH,
				SmrRepTbl.Rep_LTHD,
				FsFiles.MD5_LTH,
				FsFiles.SHA256_LTH
			});
			sql.Join (SqlInst.JoinType.Inner, SmrLpFileTbl.FileIdFK, SmrLpServiceTbl.LpFileIdFK);
			// A left join keeps services that have no ServiceTbl row. Comparing lower() on both
			// sides makes the match case-insensitive, like the ServiceMap lookup.
			sql.Join (@"left JOIN ServiceTbl ON lower(ServiceTbl.ServiceName_LTH) = lower(SmrLpServiceTbl.KeyName_LTH)");
			sql.Join (SqlInst.JoinType.Inner, SmrRepTbl.FileIdFK, SmrLpServiceTbl.LpFileIdFK);
			sql.Join (SqlInst.JoinType.Inner, FsFiles.UID, SmrLpFileTbl.FileIdFK);
			sql.AddOrderBy (SmrLpServiceTbl.KeyName_LTH, SqlInst.OrderBy.Ascending);

			var view = new ScGridView (sql, new ObjectName(), @"ThreatAnalysis_LT\ControlServices_LT\All_LT", "SdvData.Grid");
			view.Write (db);

			sql = new Sql (db, SmrLpServiceTbl.ToString());
			sql.AddFields (new Field[] {
				SmrLpServiceTbl.KeyName_LTH,
				SmrLpServiceTbl.ImagePath_LTH
			});
			var where = new SqlWhere ();
			where.And (SmrLpServiceTbl.LpFileIdFK, SqlWhere.Operator.NotEquals, "");
			sql.Where = where;
			sql.AddOrderBy (SmrLpServiceTbl.KeyName_LTH, SqlInst.OrderBy.Ascending);

			view = new ScGridView (sql, new ObjectName(),
				@"ThreatAnalysis_LT\ControlServices_LT\NotAssociatedFile_LT", "SdvData.Grid");
			view.Write (db);

			sql = new Sql (db, SmrLpServiceTbl.ToString());
			sql.AddFields (new Field[] {
				SmrLpServiceTbl.KeyName_LTH,
				SmrLpServiceTbl.ImagePath_LTH,
				SmrLpFileTbl.FileName_LTH,
				SmrRepTbl.Rep_LTHD,
				FsFiles.MD5_LTH,
				FsFiles.SHA256_LTH
			});
			sql.Join (SqlInst.JoinType.Inner, SmrLpFileTbl.FileIdFK, SmrLpServiceTbl.LpFileIdFK);
			sql.Join (@"left JOIN ServiceTbl ON lower(ServiceTbl.ServiceName_LTH) = lower(SmrLpServiceTbl.KeyName_LTH)");
			sql.Join (SqlInst.JoinType.Inner, SmrRepTbl.FileIdFK, SmrLpServiceTbl.LpFileIdFK);
			sql.Join (SqlInst.JoinType.Inner, FsFiles.UID, SmrLpFileTbl.FileIdFK);
			where = new SqlWhere ();
			where.And (ServiceTbl.DisplayName_LTH, SqlWhere.Operator.NotEquals, "");
			sql.Where = where;
			// Distinct on the key name keeps one row per service key.
			sql.AddFieldKeyword (
				SmrLpServiceTbl.KeyName_LTH, SqlInst.Keyword.Distinct);
			sql.AddOrderBy (SmrLpServiceTbl.KeyName_LTH, SqlInst.OrderBy.Ascending);

			view = new ScGridView (sql, new ObjectName(),
			    @"ThreatAnalysis_LT\ControlServices_LT\NotInServices_LT", "SdvData.Grid");
			view.Write (db);
		}

		private void AddAnalysisViews (Db db)
		{
			// Builds one row per file from the test table. Only files with a FileSigValidTest_LT
			// row and an SmrLpFileTbl row appear, because those joins are inner. The other tests
			// are left-joined, so a missing test gives NULL, and SQL concatenation with NULL
			// leaves that column NULL.
			Sql sql = new Sql (db, SmrLpTestTbl.ToString());

			sql.AddField ("(dir.Path_LTH || '\\' || file.FileName_LTH) AS FileName_LTH");
			sql.AddField ("lp.Score_LTH AS TotalScore_LTH");
			sql.AddField ("(a.Value_LTHD || ' (' || a.Score_LTH || ')') AS Signature_LTHD");
			sql.AddField ("(b.Result_LTHD || ' (' || b.Score_LTH || ')') AS Reputation_LTHD");
			sql.AddField ("(c.Value_LTHD || ' (' || c.Score_LTH || ')') AS FileSize_LTHD");
			sql.AddField ("(d.Result_LTHD || ' (' || d.Score_LTH || ')') AS FileIsRecent_LTHD");
			sql.AddField ("(e.Result_LTHD || ' (' || e.Score_LTH || ')') AS VersionInfo_LTHD");
			sql.AddField ("(f.Result_LTHD || ' (' || f.Score_LTH || ')') AS MultExtensions_LTHD");
			sql.AddField ("(g.Result_LTHD || ' (' || g.Score_LTH || ')') AS OsProtected_LTHD");
			// Relies on the join text following the base table name, so SmrLpTestTbl becomes alias
			// a.
			sql.Join (@" a JOIN FSFiles file ON file.UID=a.FileIdFK AND a.Test_LTHD='FileSigValidTest_LT'");
			sql.Join (@" JOIN SmrLpFileTbl lp ON file.UID=lp.FileIdFK");
			sql.Join (@"LEFT JOIN SmrLpTestTbl b ON file.UID=b.FileIdFK AND b.Test_LTHD='FileRepTest_LT'");
			sql.Join (@"LEFT JOIN SmrLpTestTbl c ON file.UID=c.FileIdFK AND c.Test_LTHD='SmrTestFileSize_LT'");
			sql.Join (@"LEFT JOIN SmrLpTestTbl d ON file.UID=d.FileIdFK AND d.Test_LTHD='SmrTestRecentDate_LT'");
			sql.Join (@"LEFT JOIN SmrLpTestTbl e ON file.UID=e.FileIdFK AND e.Test_LTHD='SmrTestFileVersion_LT'");
			sql.Join (@"LEFT JOIN SmrLpTestTbl f ON file.UID=f.FileIdFK AND f.Test_LTHD='SmrTestMultipleExtensions_LT'");
			sql.Join (@"LEFT JOIN SmrLpTestTbl g ON file.UID=g.FileIdFK AND g.Test_LTHD='SmrTestOsProtected_LT'");
			sql.Join (@"JOIN FsDirectories dir ON file.ParentDirectory_LTH=dir.UID");
			sql.AddOrderBy ("FileName_LTH");

			var sqlView = new ScGridView (sql, new ObjectName(),
			                              @"ThreatAnalysis_LT\Analysis_LT\LPTests_LT");
			sqlView.Write (db);

			// Lists the SmrFileTbl rows written by WriteProgram, ordered by name.
			sql = new Sql (db, SmrFileTbl.ToString());
			sql.AddFields (new Field[] {
				SmrFileTbl.Name,
				SmrFileTbl.Status_LTHD,
				SmrFileTbl.SmrTarget,
				SmrFileTbl.SmrType,
				SmrFileTbl.SmrReason,
				SmrFileTbl.SmrDisposition
			});
			sql.AddOrderBy ("Name");

			sqlView = new ScGridView (sql, new ObjectName(),
			                          @"ThreatAnalysis_LT\Analysis_LT\PEResults_LT");
			sqlView.Write (db);
		}
	}

	/// <summary>
	/// Holds a registry key and a value as two strings, both set by the constructor.
	/// </summary>
	internal struct RegValuePath
	{
		public string Key;
		public string Value;

		public RegValuePath (string key, string value)
		{
			Key = key;
			Value = value;
		}
	}
}
