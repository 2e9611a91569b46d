using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
	/// <summary>
	/// Provides helper functions for the product scan table
	/// </summary>
	public class SdProdScan
	{
		/// <summary>
		/// Scan status numbers (SdProdScanTbl.StatusI) under the names the upload page uses.
		/// </summary>
		public enum StatusType { Completed = SdProdScanTbl.StatusType.Completed }

		/// <summary>
		/// Toggle a single product scan ru. Make sure that the scan is set as runable
		/// </summary>
		/// <param name="title">the product scan title ex.. PPPresComponents_LTHD</param>
		public static void EnableProductScan(Db db, string title)
		{
			// Every row whose title matches is set to run, whatever its status, across all
			// products. Any failure, including a missing row, is swallowed and the call does
			// nothing.
			using (Sql<SdProdScanTbl> sql = new Sql<SdProdScanTbl>(db))
			{

				try
				{
					sql.AddFields(SdProdScanTbl.RowId);
					sql.Where.And(SdProdScanTbl.Title_LTHD, SqlWhere.Operator.Equal, title);

					DataTable dt = sql.ExecuteRows(DbException.Throw.Yes);

					foreach (DataRow row in dt.Rows)
					{
						// Column 0 is the RowId, the only field selected.
						SetToRun(db, Convert.ToInt64(row.ItemArray[0].ToString()));
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Enable particular scan for particular product
		/// </summary>
		/// <param name="db">The database</param>
		/// <param name="category">The category of the scan</param>
		/// <param name="product">The short name of the product</param>
		public static void EnableSpecificScan(Db db, ProdScan.CategoryType category, string product)
		{
			// No InitialScan is queued here and rerun is false, so rows that have already run are
			// left alone.
			_EnableScans(db, category, new string[] { product });
		}

		/// <summary>
		/// Wraps the single product in a one-entry dictionary so its disabled categories can be
		/// filtered per product. A null set means nothing is filtered.
		/// </summary>
		public static void EnableProductScans(Db db, ProdScan.CategoryType category, string product, Set<ProdScan.CategoryType> disabled_scans = null)
		{
			Dictionary<string, Set<ProdScan.CategoryType>> disabled_scans_dict = null;
			if (disabled_scans != null)
			{
				disabled_scans_dict = new Dictionary<string, Set<ProdScan.CategoryType>>()
				{
					{ product, disabled_scans },
				};
			}

			EnableProductScans(db, category, new string[] { product }, disabled_scans_dict);
		}

		/// <summary>
		/// A null products list enables the category and its dependencies for every product row.
		/// </summary>
		public static void EnableProductScans(Db db, ProdScan.CategoryType category, IEnumerable<string> products = null, Dictionary<string, Set<ProdScan.CategoryType>> disabled_scans = null)
		{
			EnableInitialScans(db, category);
			_EnableScans(db, category, products, false, disabled_scans: disabled_scans);
		}

		/// <summary>
		/// Enable a scan that should be run again, even if it has ran before.
		/// Ignores self help.
		/// </summary>
		/// <param name="db"></param>
		/// <param name="category"></param>
		/// <param name="shortName"></param>
		public static void EnableProductScanAlways(Db db, ProdScan.CategoryType category, string shortName)
		{
			// InitialScan is queued without rerun, so it is not repeated if it has already run.
			// Only the requested category and its dependencies are forced to rerun.
			EnableInitialScans(db, category);
			_EnableScans(db, category, new string[] { shortName }, true);
		}

		private static void EnableInitialScans(Db db, ProdScan.CategoryType category)
		{
			// enable initial scan if we're running another scan
			if (category != ProdScan.CategoryType.InitialScan)
			{
				// A null short name drops the product filter, so InitialScan rows for every
				// product are queued.
				_EnableScan(db, null, ProdScan.CategoryType.InitialScan);
			}
		}

		/// <summary>
		/// Maps a category to the categories it pulls in. The walk in AddDependencyCategoriesToSet
		/// is transitive, so BasicProductInformation also brings in FileVersionValidation through
		/// ProductDetection and FileValidation. ValidateScriptFile lists itself; the visited set
		/// keeps that from looping.
		/// </summary>
		private static Dictionary<ProdScan.CategoryType, ProdScan.CategoryType[]> scan_dependencies = new Dictionary<ProdScan.CategoryType, ProdScan.CategoryType[]>()
		{
			{
				ProdScan.CategoryType.InstallFolderValidation, new ProdScan.CategoryType[]
				{
					ProdScan.CategoryType.OrphanGUIDScan,
					ProdScan.CategoryType.FileSignatureAnalysis,
					ProdScan.CategoryType.ValidateScriptFile,
				}
			},
			{
				ProdScan.CategoryType.BasicProductInformation, new ProdScan.CategoryType[]
				{
					ProdScan.CategoryType.ProductDetection,
					ProdScan.CategoryType.InstallFolderValidation,
				}
			},
			{
				ProdScan.CategoryType.ProductDetection, new ProdScan.CategoryType[]
				{
					ProdScan.CategoryType.RegistryValidation,
					ProdScan.CategoryType.FileSignatureAnalysis,
					ProdScan.CategoryType.FileValidation,
					ProdScan.CategoryType.ServiceValidation,
				}
			},
			{
				ProdScan.CategoryType.FileValidation, new ProdScan.CategoryType[]
				{
					ProdScan.CategoryType.FileVersionValidation,
				}
			},
			{
				ProdScan.CategoryType.ValidateScriptFile, new ProdScan.CategoryType[]
				{
					ProdScan.CategoryType.FileValidation,
					ProdScan.CategoryType.ValidateScriptFile,
				}
			},
		};

		/// <summary>
		/// True only when this product has a set that holds the category. A product missing from
		/// the dictionary, or mapped to null, is never filtered.
		/// </summary>
		private static bool IsFilteredOut(Dictionary<string, Set<ProdScan.CategoryType>> disabled_scans, string product, ProdScan.CategoryType category)
		{
			if (disabled_scans == null)
			{
				return false;
			}

			Set<ProdScan.CategoryType> set;
			if (disabled_scans.TryGetValue(product, out set))
			{
				if (set != null && set.Contains(category))
				{
					return true;
				}
				return false;
			}
			return false;
		}

		private static void _EnableScans(Db db, ProdScan.CategoryType category, IEnumerable<string> products = null, bool rerun = false, Dictionary<string, Set<ProdScan.CategoryType>> disabled_scans = null)
		{
			// Dependencies are added before the loop, so each dependency is also checked against
			// the disabled set for each product. Disabling a dependency does not disable the
			// category that pulled it in.
			Set<ProdScan.CategoryType> categories = new Set<ProdScan.CategoryType>() { category };
			AddDependencyCategoriesToSet(categories);

			foreach (var c in categories)
			{
				// The disabled list is ignored when products is null.
				if (products == null)
				{
					_EnableScan(db, null, c, rerun);
				}
				else
				{
					foreach (var p in products)
					{
						if (!IsFilteredOut(disabled_scans, p, c))
						{
							_EnableScan(db, p, c, rerun);
						}
					}
				}
			}
		}

		/// <summary>
		/// Expands the set in place to the transitive closure of scan_dependencies. For example,
		/// {FileValidation} becomes {FileValidation, FileVersionValidation}. The local visited set
		/// stops cycles and duplicate pushes.
		/// </summary>
		public static void AddDependencyCategoriesToSet(Set<ProdScan.CategoryType> categories)
		{
			// The stack is seeded from a copy of the set, because categories is modified while the
			// loop runs.
			Stack<ProdScan.CategoryType> category_stack = new Stack<ProdScan.CategoryType>(categories);
			Set<ProdScan.CategoryType> category_set = new Set<ProdScan.CategoryType>();

			while (category_stack.Count > 0)
			{
				var category = category_stack.Pop();

				if (category_set.Contains(category))
				{
					continue;
				}

				category_set.Add(category);

				categories.Add(category);

				if (!scan_dependencies.ContainsKey(category))
				{
					continue;
				}

				foreach (var c in scan_dependencies[category])
				{
					category_stack.Push(c);
				}
			}
		}

		/// <summary>
		/// A short name that does not resolve leaves prod null and drops the product filter, so
		/// that category is queued for every product. With rerun false, rows already at HasRun are
		/// skipped.
		/// </summary>
		private static void _EnableScan(Db db, string shortName, ProdScan.CategoryType category, bool rerun = false)
		{
			using (Sql<SdProdScanTbl> sql = new Sql<SdProdScanTbl>(db))
			{
				try
				{
					SdProd prod = null;
					if (shortName != null)
					{
						prod = SdProd.Lookup(db, shortName);
					}

					sql.AddFields(SdProdScanTbl.RowId);

					if (prod != null)
					{
						sql.Where.And(SdProdScanTbl.ProdRowIdFK, SqlWhere.Operator.Equal, prod.RowId);
					}

					sql.Where.And(SdProdScanTbl.CategoryI, SqlWhere.Operator.Equal, (int)category);

					if (rerun == false)
					{
						sql.Where.And(SdProdScanTbl.StatusI, SqlWhere.Operator.NotEqual, (int)SdProdScanTbl.StatusType.HasRun);
					}

					DataTable dt = sql.ExecuteRows(DbException.Throw.Yes);

					foreach (DataRow row in dt.Rows)
					{
						SetToRun(db, Convert.ToInt64(row.ItemArray[0].ToString()));
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Marks both the scan row and every script row linked to it as ToRun. Script rows use the
		/// scan StatusType values. This method does not catch exceptions, so they reach the
		/// caller's catch.
		/// </summary>
		private static void SetToRun(Db db, long rowId)
		{
			using (Sql<SdProdScanTbl> sql = new Sql<SdProdScanTbl>(db))
			{
				sql.AddField(SdProdScanTbl.StatusI, (int)SdProdScanTbl.StatusType.ToRun);
				sql.AddField(SdProdScanTbl.Status_LTHD, Language.Append(SdProdScanTbl.StatusType.ToRun, Language.Type.LT));
				sql.Where.And(SdProdScanTbl.RowId, SqlWhere.Operator.Equal, rowId);
				sql.Update(DbException.Throw.Yes);

				// sql2 is not in a using block.
				Sql<SdProdScriptFileTbl> sql2 = new Sql<SdProdScriptFileTbl>(db);

				sql2.AddField(SdProdScriptFileTbl.StatusI, (int)SdProdScanTbl.StatusType.ToRun);
				sql2.AddField(SdProdScriptFileTbl.Status_LTHD, Language.Append(SdProdScanTbl.StatusType.ToRun, Language.Type.LT));
				sql2.Where.And(SdProdScriptFileTbl.ProdScanRowIdFK, SqlWhere.Operator.Equal, rowId);
				sql2.Update(DbException.Throw.Yes);
			}
		}

		/// <summary>
		/// Updates existing rows for this product and category. When none exist, it inserts one new
		/// ToRun row. SelfHelpScan rows are always set to run again; other categories skip rows at
		/// HasRun.
		/// </summary>
		internal static void EnableNewProductScan(Db db, string shortName, string title, ProdScan.CategoryType category)
		{
			using (Sql<SdProdScanTbl> sql = new Sql<SdProdScanTbl>(db))
			{
				bool hasProductScan = false;
				SdProd prod = null;

				//Set the particular scan to ToRun if it already exists
				try
				{
					// If the lookup fails, prod stays null and the insert is skipped.
					prod = SdProd.Lookup(db, shortName);

					sql.AddFields(SdProdScanTbl.RowId, SdProdScanTbl.StatusI);
					sql.Where.And(SdProdScanTbl.ProdRowIdFK, SqlWhere.Operator.Equal, prod.RowId);
					sql.Where.And(SdProdScanTbl.CategoryI, SqlWhere.Operator.Equal, (int)category);

					DataTable dt = sql.ExecuteRows(DbException.Throw.Yes);

					foreach (DataRow row in dt.Rows)
					{
						hasProductScan = true;
						if (category == ProdScan.CategoryType.SelfHelpScan ||
							Convert.ToInt32(row.ItemArray[1].ToString()) != (int)SdProdScanTbl.StatusType.HasRun)
						{
							SetToRun(db, Convert.ToInt64(row.ItemArray[0].ToString()));
						}
					}
				}
				catch
				{
				}
				// Otherwise insert
				if (prod != null && hasProductScan == false)
				{
					using (Sql<SdProdScanTbl> sql2 = new Sql<SdProdScanTbl>(db))
					{
						sql2.AddField(SdProdScanTbl.ProdRowIdFK, prod.RowId);
						sql2.AddField(SdProdScanTbl.StatusI, (int)SdProdScanTbl.StatusType.ToRun);
						// The labels are written as enum name plus "_LT". SetToRun builds its
						// label through Language.Append instead.
						sql2.AddField(SdProdScanTbl.Status_LTHD, SdProdScanTbl.StatusType.ToRun + "_LT");
						sql2.AddField(SdProdScanTbl.Title_LTHD, title);
						sql2.AddField(SdProdScanTbl.CategoryI, (int)category);
						sql2.AddField(SdProdScanTbl.Category_LTHD, category + "_LT");
						sql2.Insert(DbException.Throw.Yes);
					}
				}
			}
		}

		/// <summary>
		/// Counts completed scans but leaves out self-help and the file and script validation
		/// categories, compared as ProdScan.CategoryType numbers.
		/// </summary>
		public static int NonSelfHelpScans(Db db)
		{
			using (Sql<SdProdScanTbl> sql = new Sql<SdProdScanTbl>(db))
			{
				sql.Where.And(SdProdScanTbl.StatusI, SqlWhere.Operator.Equal, (int)SdProdScanTbl.StatusType.HasRun);

				sql.Where.And(SdProdScanTbl.CategoryI, SqlWhere.Operator.NotEqual, (int)ProdScan.CategoryType.SelfHelpScan);
				sql.Where.And(SdProdScanTbl.CategoryI, SqlWhere.Operator.NotEqual, (int)ProdScan.CategoryType.FileValidation);
				sql.Where.And(SdProdScanTbl.CategoryI, SqlWhere.Operator.NotEqual, (int)ProdScan.CategoryType.ValidateScriptFile);
				sql.Where.And(SdProdScanTbl.CategoryI, SqlWhere.Operator.NotEqual, (int)ProdScan.CategoryType.FileSignatureAnalysis);

				return sql.RowCount();
			}
		}
	}

	/// <summary>
	/// Class responsible for holding a list of information about the table.
	/// </summary>
	public class SdProdScanTbl : Table
	{
		/// <summary>
		/// Field accessors and ToString return this name, so it must match the stored table name.
		/// </summary>
		private const string _tableName = "SdProdScanTbl";

		/// <summary>
		/// Category numbers (CategoryI) and status numbers (StatusI) under the names the upload
		/// pings use: support files are the custom files a user adds, a processed scan has run.
		/// </summary>
		public enum Category { Support_files = ProdScan.CategoryType.CustomFile }
		public enum Status { Scan_Processed = StatusType.HasRun }

		/// <summary>
		/// Define the enum status types.
		/// </summary>
		public enum StatusType
		{
			/// <summary>
			/// Defines that the scan has not been run.
			/// </summary>
			NotRun = 0,
			/// <summary>
			/// Defines that the scan has been canceled.
			/// </summary>
			Canceled = 1,
			/// <summary>
			/// Defines that the scan is going to be run.
			/// </summary>
			ToRun = 2,
			/// <summary>
			/// Defines that the scan has been run.
			/// </summary>
			HasRun = 3,
			// Spellings the script engine uses.
			WAITING = ToRun,
			COMPLETED = HasRun,
			Completed = HasRun,
			CANCELED = Canceled,
			ALL_SCANS_OFF = NotRun,
		}

		/// <summary>
		/// Column names for this table.
		/// </summary>
		public enum Fields
		{
			/// <summary>
			/// Used to identify each row.
			/// </summary>
			[FieldEnum(FieldType.PrimaryKey)]
			RowId,
			/// <summary>
			/// The row Id for the prod table foreign key.
			/// </summary>
			[FieldEnum(FieldType.ForeignKey, FieldIndex.Index)]
			ProdRowIdFK,
			/// <summary>
			/// The integer value of the eum status.
			/// </summary>
			[FieldEnum(FieldType.Int, FieldIndex.Normal)]
			StatusI,
			/// <summary>
			/// The localized status text.
			/// </summary>
			[FieldEnum(FieldType.NVarChar100, FieldIndex.Normal)]
			Status_LTHD,
			/// <summary>
			/// The localized title text.
			/// </summary>
			[FieldEnum(FieldType.NVarChar100)]
			Title_LTHD,
			/// <summary>
			/// The integer value of the eum category.
			/// </summary>
			[FieldEnum(FieldType.Int, FieldIndex.Normal)]
			CategoryI,
			/// <summary>
			/// The localize text for the category.
			/// </summary>
			[FieldEnum(FieldType.NVarChar100, FieldIndex.Normal)]
			Category_LTHD
		}

		/// <summary>
		/// Returns the name of the table
		/// </summary>
		/// <returns>The name of the table</returns>
		public new static String ToString()
		{
			return _tableName;
		}

		/// <summary>
		/// The columns for the table
		/// </summary>
		public Fields Columns { get; private set; }

		/// <summary>
		/// The row id primary key
		/// </summary>
		public static Field RowId { get { return new Field(_tableName, Fields.RowId); } }
		/// <summary>
		/// The prod primary key foreign key
		/// </summary>
		public static Field ProdRowIdFK { get { return new Field(_tableName, Fields.ProdRowIdFK); } }
		/// <summary>
		/// The status value
		/// </summary>
		public static Field StatusI { get { return new Field(_tableName, Fields.StatusI); } }
		/// <summary>
		/// The localized status text
		/// </summary>
		public static Field Status_LTHD { get { return new Field(_tableName, Fields.Status_LTHD); } }
		/// <summary>
		/// The localized title text.
		/// </summary>
		public static Field Title_LTHD { get { return new Field(_tableName, Fields.Title_LTHD); } }
		/// <summary>
		/// The category value
		/// </summary>
		public static Field CategoryI { get { return new Field(_tableName, Fields.CategoryI); } }
		/// <summary>
		/// The localize category text.
		/// </summary>
		public static Field Category_LTHD { get { return new Field(_tableName, Fields.Category_LTHD); } }
	}
}
