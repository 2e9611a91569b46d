using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Markup;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Products {
	/// <summary>Reports alvovio definitions that are corrupt or missing</summary>
	/// <remarks>
	/// Reads symAllValues.dat to determine what products should be checked.  Checks to see if 
	/// symAllValues.dat, def directories, and definition files are missing or corrupt.
	/// 
	/// Output:
	/// - report symAllValues.dat that use the latest definitions
	/// - report symAllValues.dat that do not use the latest definition and how those differ from the registry
	/// - report duplicate definition products in symAllValues.dat
	/// - report registry def dir matches symAllValues.dat def dir
	/// - report corrupt definition files
	/// - report missing definition files
	/// </remarks>
	public class RptDefs : ParameterizedReporter, IReporterWithAutofixActions {
		private enum DefinitionStatus {Unknown, Corrupt, NotCorrupt, NoData};
		private DefinitionStatus _def_status = DefinitionStatus.Unknown;
		private ICollection<IDebugActionItem> _AutofixActions = null;

		/// <summary>Alvovio Systems Work definitions</summary>
		public Alvovio.Diag.Os.SyvenorDef Def { get; private set; }
		/// <summary>Alvovio Systems Work definition type</summary>
		public Tables.SyvenorDefTbl.Type DefType { get; set; }
		/// <summary>Registry path argument defined in the Config file</summary>
		/// <remarks>Registry path points to def directories in the registry</remarks>
		public string RegistryPath { get; set; }
		/// <summary>List of products that the reporter should check SWS DEFS for</summary>
		public List<DefProduct> DefProductList { get; set; }

		/// <summary>If def files are corrupt or missing, assume they can be fixed by LiveUpdate</summary>
		/// <remarks>
		/// Possible Autofix actions
		///   - Reset registry values to be stop used in LiveUpdate
		///   - Run LiveUpdate to get a fresh set of SWS DEFS
		/// </remarks>
		public bool IsAutofixable { get; set; }
		/// <summary>Autofix actions</summary>
		public ICollection<IDebugActionItem> AutofixActions {
			get { return _AutofixActions; }
		}
		/// <summary>Registry values that should be deleted before
		/// LiveUpdate ran.
		/// </summary>
		/// <remarks>
		/// Registry values to be Autofixed are button level options from LiveUpdate configurations.
		/// </remarks>
		public List<string> AutofixDeleteRegValues { get; set; }

		/// <summary>Gets the report name</summary>
		protected override string ReportName {
			get { return "RptDefs"; }
		}
		/// <summary>Gets the title</summary>
		public override string TitleForReporting {
			get { return "Check if the definitions are corrupted"; }
		}
		/// <summary>Gets the report title</summary>
		public override string Title {
			get {
				// The Title getter overwrites _def_status from the command-line status on every
				// read, so the title can differ from what SetTitle stored after Run. Informational
				// leaves the current value unchanged.
				switch(App.Current.CmdLine.AllStatusType) {
				case SdRptTbl.StatusType.Informational:
					break;
				case SdRptTbl.StatusType.Incomplete:
					_def_status = DefinitionStatus.Corrupt;
					break;
				case SdRptTbl.StatusType.Warning:
					_def_status = DefinitionStatus.Unknown;
					break;
				case SdRptTbl.StatusType.NotCorrupt:
					_def_status = DefinitionStatus.NotCorrupt;
					break;
				case SdRptTbl.StatusType.InProgress:
					_def_status = DefinitionStatus.NoData;
					break;
				}
				return BuildLT(_def_status.ToString(), DefType.ToLTString());
			}
		}
		/// <summary>Gets the report overview</summary>
		public override string Overview {
			get { return BuildPluginLT("Overview", DefType.ToLTString()); }
		}

		/// <summary>Create a new instance of RptDefs</summary>
		public RptDefs() {
			DefProductList = new List<DefProduct>();
			AutofixDeleteRegValues = new List<string>();
			SetCategory = ProdScan.CategoryType.Definitions;
		}

		/// <summary>Runs the RptDefs report</summary>
		/// <returns>Status Complete</returns>
		public override SdCmdTbl.Status Run() {
			// set the def directory paths
			foreach(DefProduct def in DefProductList) {
				// A product whose directories cannot be set still stays in DefProductList; the
				// later checks see it with null or stale directories, and one "data not found" row
				// is added per failing product.
				try {
					def.SetDirs(Db, DefType);
				} catch(Exception) {
					AddTest(new RptTestSingleCol("SyvenorDef", SdRptTbl.StatusType.InProgress, "RptDefs_DefDataNotFound_LT"));
				}
			}

			// read SWS DEFS .dat files
			Def = new Alvovio.Diag.Os.SyvenorDef();
			Def.Read(Db, DefType);

			// check if usage.dat def dirs are using current dirs
			ChkUsingLatestDefs();
			// check if there are duplicate products in usage.dat
			ChkDupProductsInUsage();
			// check if registry def dir matches usage.dat def dir
			ChkUsageRegistryMatch();
			// find any corrupt or missing definitions
			ChkCorruptFiles();
			ChkMissingFiles();
			ChkCorruptCmdLineOption();

			// Must run after every check has added its tests, because it derives _def_status from
			// the combined Status.
			SetTitle();

			// create autofix actions
			using(Db db = App.Current.Sdb.OpenDb()) {
				// Autofix actions are built only when the database switch is on (it defaults to
				// true when unset), the reporter is configured as autofixable, and SetTitle has
				// just mapped the final status to Corrupt. This must stay after SetTitle, or the
				// status would come from the Title getter or the initial Unknown.
				if(DbVar.Get(db, "EnableAutofix", true) && IsAutofixable && _def_status == DefinitionStatus.Corrupt)
					_AutofixActions = (new RptDefAutofix(this)).Create();
			}

			// Save the first attempt result and the second attempt result in 
			// separate variables.
			if(string.IsNullOrEmpty(DbVar.Get<string>(Db, "RptDefs." + DefType.ToString())))
				DbVar.Set(Db, "RptDefs." + DefType.ToString(), Status.ToString(), new ObjectName(this));
			else
				DbVar.Set(Db, "ReCheckRptDefs." + DefType.ToString(), Status.ToString(), new ObjectName(this));

			return SdCmdTbl.Status.Complete;
		}

		/// <summary>Set the report title</summary>
		private void SetTitle() {
			// Maps the aggregate status to the title state. Anything other than Incomplete or
			// NotCorrupt, including InProgress, becomes Unknown.
			switch(Status) {
			case SdRptTbl.StatusType.Incomplete:
				_def_status = DefinitionStatus.Corrupt;
				break;
			case SdRptTbl.StatusType.InProgress:
				_def_status = DefinitionStatus.Unknown;
				break;
			case SdRptTbl.StatusType.NotCorrupt:
				_def_status = DefinitionStatus.NotCorrupt;
				break;
			default:
				_def_status = DefinitionStatus.Unknown;
				break;
			}
		}

		/// <summary>Check if usage.dat def dirs are using the current defs dirs</summary>
		/// <remarks>Add test rows, no failures are reported</remarks>
		private void ChkUsingLatestDefs() {
			// find current current def dir
			Alvovio.Diag.Os.SyvenorDefDir curDef = Def.FindDefDir(Tables.SyvenorDefDirTbl.Type.Curdefs, DefType);
			// With no current def directory, or none on disk, this check adds no test at all; the
			// corrupt and missing checks report that case instead.
			if(curDef == null)
				return;

			// check if def dir exists
			if(!FsObject.IsPresent(curDef.Dir))
				return;

			// find products using current defs
			List<DefProduct> usingCur = new List<DefProduct>();
			// find products that are not using current defs
			List<DefProduct> notUsingCur = new List<DefProduct>();
			foreach(DefProduct defProd in DefProductList) {
				// A product counts as using the current defs only when the registry directory
				// exists, matches the usage directory, and that directory is the current one. Any
				// registry/usage mismatch or missing registry entry counts as not current.
				if(defProd.RegDefDir != null && defProd.UsageDefDir != null && defProd.UsageDefDir.UID == defProd.RegDefDir.UID) {
					// UsageDefDir is known to be present here.
					if(defProd.UsageDefDir.UID == curDef.Dir.UID)
						usingCur.Add(defProd);
					else
						notUsingCur.Add(defProd);
				} else
					notUsingCur.Add(defProd);
			}
			if(usingCur.Count > 0)
				UsingCurDefResults(curDef.Dir.Name, usingCur, notUsingCur);

			if(notUsingCur.Count > 0)
				NotUsingCurDefResults(curDef.Dir.Name, usingCur, notUsingCur);
		}

		/// <summary>Add results for products using current definitions</summary>
		/// <param name="curDefName">Current definitions name</param>
		/// <param name="usingCur">List of products using current definitions</param>
		/// <param name="notUsingCur">List of products not using current definitions</param>
		private void UsingCurDefResults(string curDefName, List<DefProduct> usingCur, List<DefProduct> notUsingCur) {
			// The sub-title says "all" only when no product falls in the other list; the same
			// all/some rule is used in the three sibling result methods.
			string sub_title = BuildLT((notUsingCur.Count == 0)
					? "AllUsingLatest" : "SomeUsingLatest",
					curDefName);
			
			RptTestMultipleCol test
				= new RptTestMultipleCol("UsingLatest", sub_title,
					new List<TestColHeader>() { 
			        	new TestColHeader("DefProdCol_LT"),
					});
			test.Status = SdRptTbl.StatusType.NotCorrupt;

			foreach(var test_col in usingCur) {
				test.Rows.Add(new TestRow(SdRptTbl.StatusType.NotCorrupt,
				                          	new string[] {
				                          		test_col.Product,
				                          	}));
			}					

			AddTest(test);
		}

		/// <summary>Add results for products not using current definitions</summary>
		/// <param name="curDefName">Current definitions name</param>
		/// <param name="usingCur">List of products using current definitions</param>
		/// <param name="notUsingCur">List of products not using current definitions</param>
		private void NotUsingCurDefResults(string curDefName, List<DefProduct> usingCur, List<DefProduct> notUsingCur) {
			string sub_title = BuildLT((usingCur.Count == 0) ? "NoneUsingLatest"
			                           : "SomeNotUsingLatest", curDefName);
			RptTestMultipleCol test
				= new RptTestMultipleCol("NotUsingLatest", sub_title,
					new List<TestColHeader>() {
			        	new TestColHeader("DefProdCol_LT"),
						new TestColHeader("DefContentCol_LT")
					});
			test.Status = SdRptTbl.StatusType.Incomplete;
			StringBuilder sb = new StringBuilder();

			foreach(var test_cols in notUsingCur) {
				string notUsingCurDefText = "";
				if(test_cols.RegDefDir != null) {
					notUsingCurDefText = test_cols.RegDefDir.Name;
					// When registry and usage agree but are not current, the row shows just the
					// registry directory name. When they disagree, the row shows both names.
					if(test_cols.RegDefDir.UID != test_cols.UsageDefDir?.UID) {
						string usageName = test_cols.UsageDefDir?.Name ?? "RptDefs_NotFound_LT";

						notUsingCurDefText = BuildLT("RegUsageMismatch", test_cols.RegDefDir.Name,
						                             usageName);

						sb.AppendDelimited(LtString.Format("RptDefs_RegUsage_LT", test_cols.Product,
						                                   test_cols.RegDefDir.Name,
						                                   usageName), ", ");
					} else {
						sb.AppendDelimited(LtString.Format("RptDefs_RegUsage2_LT", test_cols.Product,
						                     test_cols.RegDefDir.Name), ", ");
					}
				} else {
					notUsingCurDefText = BuildLT("RegNotFound");
					sb.AppendDelimited(notUsingCurDefText, ", ");
				}
				test.Rows.Add(new TestRow(SdRptTbl.StatusType.Incomplete,
				                          	new string[] {
				                          		test_cols.Product,
				                          		notUsingCurDefText
				                          	}));
			}

			AddTest(test);
			TestStatus.SendPing(SdRptTbl.StatusType.Incomplete, test.Id,
			                    "Not using current def: " + curDefName,
			                    sb.ToString());
		}

		/// <summary>Check for duplicate products in usage.dat</summary>
		/// <remarks>Add a failure if needed</remarks>
		private void ChkDupProductsInUsage() {
			const string testId = "DupProdInUsage";
			try {
				// duplicate products in usage.dat
				string query = string.Format("select count(*), product_lth from symcdefusage where product_lth in ({0}) group by product_lth having count(*) > 1", GetProdInStr());
				DataTable rows = Sql.ExecuteRows(Db, query, DbException.Throw.Yes);

				if(rows.Rows.Count == 0) {
					AddTest(new RptTestSingleCol(testId, SdRptTbl.StatusType.NotCorrupt, BuildLT("NoDupInUsage")));
				} else {
					DupProdError(rows, testId);
				}
			} catch(Exception) {
			}
		}

		/// <summary>Gets SQLite in string for product list</summary>
		/// <returns>SQLite in string</returns>
		private string GetProdInStr() {
			StringBuilder prod_in = new StringBuilder();
			foreach(DefProduct def in DefProductList) {
				// Single quotes are doubled for SQL string literals, so a product like O'Neil
				// becomes 'O''Neil'. A null product becomes ''.
				prod_in.AppendDelimited("'" + (def.Product ?? string.Empty).Replace("'", "''") + "'", ",");
			}
			return prod_in.ToString();
		}

		/// <summary>Add results for duplicate products</summary>
		/// <param name="rows">Rows from usage.dat</param>
		/// <param name="testId">Unique test Id</param>
		private void DupProdError(DataTable rows, string testId) {
			RptTestMultipleCol test
				= new RptTestMultipleCol(testId, BuildLT("DupInUsage"),
				   	new List<TestColHeader>() {
			        	new TestColHeader("DefProdCol_LT"),
			        	new TestColHeader("DefContentCol_LT")
					});

			StringBuilder sb = new StringBuilder();
			foreach(DataRow row in rows.Rows) {
				Sql<SyvenorDefUsageTbl> query = new Sql<SyvenorDefUsageTbl>(this.Db);
				query.AddField(FsDirectories.Name_LTH);
				query.Join(SqlInst.JoinType.Left, FsDirectories.UID, SyvenorDefUsageTbl.DirUidFK);
				// The second column of the duplicates query holds the product name (the first is
				// the count).
				query.Where.And(SyvenorDefUsageTbl.Product_LTH, SqlWhere.Operator.Equal, row.ItemArray[1].ToString());
				sb.AppendDelimited(row.ItemArray[1].ToString(), ",");
				try {
					// ExecuteScalar returns only one directory name per duplicated product. A
					// failing lookup drops that product's row, but the product is still named in
					// the ping text.
					test.Rows.Add(new TestRow(SdRptTbl.StatusType.Incomplete, new object[] { row.ItemArray[1],
					                                               	query.ExecuteScalar<string>()
					                                               }));
				} catch(System.Exception) {}
			}
			AddTest(test);

			TestStatus.SendPing(SdRptTbl.StatusType.Incomplete, new ObjectName(this).ToString(), "Duplicate products in usage.dat", sb.ToString());
		}

		/// <summary>Check if registry def dir matches the usage.dat def dir</summary>
		private void ChkUsageRegistryMatch() {
			List<DefProduct> match = new List<DefProduct>();
			List<DefProduct> noMatch = new List<DefProduct>();
			foreach(DefProduct prod in DefProductList) {
				// The null-conditional operators make two missing directories compare equal, so a
				// product with neither a registry nor a usage directory lands in the match list.
				if(prod.RegDefDir?.UID != prod.UsageDefDir?.UID) {
					noMatch.Add(prod);
				} else {
					match.Add(prod);
				}
			}
			if(match.Count > 0)
				UsageRegistryMatch(match, noMatch);

			if(noMatch.Count > 0)
				UsageRegistryDoNotMatch(match, noMatch);
		}

		/// <summary>Returns result for those products with matching</summary>
		/// <param name="match">List of products with matching Registry and Usage</param>
		/// <param name="noMatch">List of products without matching Registry and Usage</param>
		private void UsageRegistryMatch(List<DefProduct> match, List<DefProduct> noMatch) {
			string sub_title = BuildLT((noMatch.Count == 0)
					? "AllRegUsageMatch" : "SomeRegUsageMatch");
			RptTestMultipleCol test
				= new RptTestMultipleCol("UsageRegistryMatch", sub_title, 
				  	new List<TestColHeader>() {
			        	new TestColHeader("DefProdCol_LT"),
					});
			test.Status = SdRptTbl.StatusType.NotCorrupt;

			foreach(var test_cols in match) {
				test.Rows.Add(new TestRow(SdRptTbl.StatusType.NotCorrupt,
				                          	new string[] {
				                          		test_cols.Product,
				                          	}));
			}

			AddTest(test);

		}

		/// <summary>Returns result for those products without matching</summary>
		/// <param name="match">List of products with matching Registry and Usage</param>
		/// <param name="noMatch">List of products without matching Registry and Usage</param>
		private void UsageRegistryDoNotMatch(List<DefProduct> match, List<DefProduct> noMatch) {
			string sub_title = BuildLT((match.Count == 0)
					? "NoneRegUsageMatch" : "SomeRegUsageNotMatch");
			RptTestMultipleCol test
				= new RptTestMultipleCol("UsageRegistryDoNotMatch", sub_title,
				  	new List<TestColHeader>() {
			        	new TestColHeader("DefProdCol_LT"),
			        	new TestColHeader("DefContentUsageCol_LT"),
						new TestColHeader("DefContentRegCol_LT")
					});
			test.Status = SdRptTbl.StatusType.Incomplete;
			StringBuilder sb = new StringBuilder();
	
			foreach(var test_cols in noMatch) {
				string text_reg = string.Empty;
				string text_usage = string.Empty;
				// A missing usage directory is tested first, so when both are missing the row
				// reports the usage side. Note that the usage column gets the raw resource key
				// rather than a built string.
				if(test_cols.UsageDefDir == null) {
					text_reg = BuildLT("UsageDefDirNotFound");
					sb.AppendDelimited(text_reg, ",");					
					text_usage = "RptDefs_NotFound_LT";
				} else if(test_cols.RegDefDir == null) {
					text_reg = BuildLT("NoRegDefFound");
					sb.AppendDelimited(text_reg, ",");					
					text_usage = test_cols.UsageDefDir.Name;
				} else {
					text_usage = test_cols.UsageDefDir.Name;
					sb.AppendDelimited(LtString.Format("RptDefs_RegUsage_LT", test_cols.Product,
					                     test_cols.RegDefDir.Name, text_usage), ",");
					text_reg = test_cols.RegDefDir.Name;
				}
				test.Rows.Add(new TestRow(SdRptTbl.StatusType.Incomplete, new string[] {
				                          	test_cols.Product,
				                          	text_usage,
				                          	text_reg	                          		
				                          }));
			}

			AddTest(test);
			TestStatus.SendPing(SdRptTbl.StatusType.Incomplete, new ObjectName(this).ToString(),
			                    "Registry and usage.dat do not match", sb.ToString());
		}

		/// <summary>Check def files for corruption</summary>
		private void ChkCorruptFiles() {
			Alvovio.Diag.Os.SyvenorDefDir curDef = Def.FindDefDir(Tables.SyvenorDefDirTbl.Type.Curdefs, DefType);
			const string testId = "CorruptFiles";
			if(curDef == null)
			{
				AddTest(new RptTestSingleCol(testId, SdRptTbl.StatusType.InProgress, BuildLT("NoStatusDefCorrupt")));
				TestStatus.SendPing(SdRptTbl.StatusType.InProgress, new ObjectName(this).ToString(), "CurDefs not found", string.Empty);
				return;
			}

			// The status is looked up for the catalog OS architecture. If none is found, neither
			// the corrupt nor the missing check adds a test.
			Alvovio.Diag.Os.SyvenorDefDirStatus status = curDef.FindDefStatus(Alvovio.Diag.Os.SyvenorDef.GetOsArchitecture(Db, Def.CatalogOs));
			if(status != null) {
				if(status.CorruptedFiles.Count == 0) {
					AddTest(new RptTestSingleCol(testId, SdRptTbl.StatusType.NotCorrupt, BuildLT("NoCorruptedFiles")));
				} else {
					// Corrupt file names are joined with ", " into a single report cell and ping
					// payload.
					string badFiles = SqlInst.Delimit(status.CorruptedFiles, ", ");
					AddTest(new RptTestSingleCol(testId, SdRptTbl.StatusType.Incomplete,
					   BuildLT("CorruptedFiles", curDef.Dir.Name, badFiles)));
					TestStatus.SendPing(SdRptTbl.StatusType.Incomplete, new ObjectName(this).ToString(), curDef.Dir.Name + " is corrupt.", badFiles);
				}
			}
		}

		/// <summary>Check for missing def files</summary>
		private void ChkMissingFiles() {
			Alvovio.Diag.Os.SyvenorDefDir curDef = Def.FindDefDir(Tables.SyvenorDefDirTbl.Type.Curdefs, DefType);
			const string testId = "MissingFiles";
			if(curDef == null)
			{
				AddTest(new RptTestSingleCol(testId, SdRptTbl.StatusType.InProgress, BuildLT("NoStatusMissing")));
				TestStatus.SendPing(SdRptTbl.StatusType.InProgress, new ObjectName(this).ToString(), "CurDefs not found", string.Empty);
				return;
			}

			Alvovio.Diag.Os.SyvenorDefDirStatus status = curDef.FindDefStatus(Alvovio.Diag.Os.SyvenorDef.GetOsArchitecture(Db, Def.CatalogOs));
			if(status != null) {
				if(status.MissingFiles.Count == 0) {
					AddTest(new RptTestSingleCol(testId, SdRptTbl.StatusType.NotCorrupt, BuildLT("NoMissingFiles")));
				} else {
					string missingFiles = SqlInst.Delimit(status.MissingFiles, ", ");
					AddTest(new RptTestSingleCol(testId, SdRptTbl.StatusType.Incomplete,
					   BuildLT("MissingFiles", curDef.Dir.Name, missingFiles)));
					TestStatus.SendPing(SdRptTbl.StatusType.Incomplete, new ObjectName(this).ToString(), curDef.Dir.Name + ": missing definition ", missingFiles);
				}
			}
		}

		/// <summary>Check command line options for the CorruptDef option.</summary>
		private void ChkCorruptCmdLineOption() {
			// Only runs on the first pass: once Run has stored a result under "RptDefs.<DefType>",
			// a recheck skips the simulated corruption so the forced failure is not reported
			// again.
			if(!string.IsNullOrEmpty(DbVar.Get<string>(this.Db, "RptDefs." + this.DefType.ToString())))
				return;
			
			if(App.Current.CmdLine.IsCmdLineOption(CmdLineOption.corrupt)) {
				// remove the option and read the products
				List<String> prods = new List<string>(
					App.Current.CmdLine.SafeCommandLine.Remove(0, 7).Split(new char[] { ',' },
				                                      StringSplitOptions.RemoveEmptyEntries));
				foreach(var cmdArg in prods) {
					// Only names matching a configured product, ignoring case and surrounding
					// spaces, produce a failure row; unknown names are ignored silently.
					if(DefProductList.Exists(defProd => defProd.Product.Equals(cmdArg.Trim(), StringComparison.OrdinalIgnoreCase)))
						AddTest(new RptTestSingleCol("FakeCorruptDef", SdRptTbl.StatusType.Incomplete, BuildLT("Corrupt", cmdArg.Trim())));
				}
			}
		}
	}
	
	/// <summary>Holds the list of rows of version information</summary>
	[ContentProperty("RptKbList")]
	public class VersionKbList {
		/// <summary>Create a new instance of VersionKbList collection</summary>
		public VersionKbList() {
			RptKbList = new List<RptKb>();
		}

		/// <summary>List of rows in the knowledge base</summary>
		/// <remarks>Content property of class VersionKbList</remarks>
		public List<RptKb> RptKbList { get; private set; }
		/// <summary>Product's version</summary>
		public string Version { get; set; }
	}
}
