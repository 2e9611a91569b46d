using System;
using System.Windows.Forms;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
	/// <summary>
	/// Helper functions for the the product scan
	/// </summary>
    public class ScriptFile : SdProdScriptFile
    {
		/// <summary>
		/// Create a default instance
		/// </summary>
		public ScriptFile()
		{
			// New instances start as NotRun unless the ToRun constructor changes them.
			this.Status = SdProdScanTbl.StatusType.NotRun;
		}

		/// <summary>
		/// A script of a resource file, with level, description and weight left at their defaults.
		/// </summary>
		public ScriptFile(string resourceFile, string resourceName) : this()
		{
			this.ResourceFile = resourceFile;
			this.ResourceName = resourceName;
		}

		/// <summary>
		/// Create an instance based on the parameters
		/// </summary>
		/// <param name="resourceFile">The file resource, which is defined by the externalresource table name</param>
		/// <param name="resourceName">The resource name of the script, which is the resource name of teh script</param>
		/// <param name="level"></param>
		/// <param name="description">A localized descriptor of what the script does</param>
		/// <param name="weight">The weight the scan takes in the progress bar</param>
		public ScriptFile(string resourceFile, string resourceName, int level, string description, double weight) : this()
		{
			this.ResourceFile = resourceFile;
			this.ResourceName = resourceName;
			this.Level = level;
			this.Description = description;
			this.ProgressWeight = weight;
		}

		/// <summary>
		/// Create an instance based on the parameters
		/// </summary>
		/// <param name="resourceFile">The file resource, which is defined by the externalresource table name</param>
		/// <param name="resourceName">The resource name of the script, which is the resource name of teh script</param>
		/// <param name="level"></param>
		/// <param name="description">A localized descriptor of what the script does</param>
		/// <param name="weight">The weight the scan takes in the progress bar</param>
		/// <param name="ToRun">Should the table row be set to ToRun</param>
		public ScriptFile(string resourceFile, string resourceName, int level, string description, double weight, bool ToRun) : this()
		{
			this.ResourceFile = resourceFile;
			this.ResourceName = resourceName;
			this.Level = level;
			this.Description = description;
			this.ProgressWeight = weight;
			if (ToRun)
				this.Status = SdProdScanTbl.StatusType.ToRun;
		}

		/// <summary>
		/// Write to the table
		/// </summary>
		/// <param name="prodRowIdFK">The prod row id</param>
		/// <param name="scanRowId">The scan row id</param>
		/// <param name="forProduct">The prod short name</param>
		public void Write(Db db, long prodRowIdFK, long scanRowId, string forProduct)
		{
			this.ProdRowId = prodRowIdFK;
			this.ProdScanRowId = scanRowId;
			this.ForProduct = forProduct;

			Write(db);
		}


		///<summary>Write the object to the database.</summary>
		///<param name="forScan">which SdProdScanTbl row to link this script to</param>
		public void Write(Db db, string forProduct, ProdScan.CategoryType forScan)
		{
			//Lookup the Prod rowid
			try
			{
				// If the product is unknown, the outer catch leaves ProdRowId and ProdScanRowId at
				// their current values, and the row is still written.
				this.ProdRowId = SdProd.Lookup(db, new SqlWhere().And(SdProdTbl.ShortName, SqlWhere.Operator.Equal, forProduct)).RowId;
				try
				{
					// Lookup the scan rowid
					using (Sql<SdProdScanTbl> sql = new Sql<SdProdScanTbl>(db))
					{
						sql.Where.And(SdProdScanTbl.ProdRowIdFK, SqlWhere.Operator.Equal, this.ProdRowId);
						sql.Where.And(SdProdScanTbl.CategoryI, SqlWhere.Operator.Equal, (int)forScan);
						sql.AddField(SdProdScanTbl.RowId);

						// This throws when no scan row exists. The catch then creates the row and
						// queries it again.
						this.ProdScanRowId = sql.ExecuteScalar<long>();
					}
				}
				catch
				{
					// EnableNewProductScan inserts only when the product has no row for this
					// category, so the second query can find the new row.
					SdProdScan.EnableNewProductScan(db, forProduct, "AutomaticallyCreated_LT", forScan);

					using (Sql<SdProdScanTbl> sql = new Sql<SdProdScanTbl>(db))
					{
						sql.Where.And(SdProdScanTbl.ProdRowIdFK, SqlWhere.Operator.Equal, this.ProdRowId);
						sql.Where.And(SdProdScanTbl.CategoryI, SqlWhere.Operator.Equal, (int)forScan);
						sql.AddField(SdProdScanTbl.RowId);

						this.ProdScanRowId = sql.ExecuteScalar<long>();
					}
				}


			}
			catch
			{
			}

			//Write the script
			this.ForProduct = forProduct;
			// The script row is written even when neither lookup succeeded.
			Write(db);
		}

		/// <summary>
		/// Enables the scan, which means it creates the scan if it doesn't exist, and then
		/// it updates the script to ToRun if the script has NotRun or Cancelled
		/// </summary>
		/// <param name="db"></param>
		/// <param name="forProduct"></param>
		/// <param name="forScan"></param>
		public void Enable(Db db, string forProduct, ProdScan.CategoryType forScan)
		{
			SdProdScriptFile script = null;

			try
			{
				// The lookup matches on resource file and resource name only, not on product or
				// scan. A NullReferenceException from a missing row is treated as "not found".
				script = SdProdScriptFile.LookupByResourceName(db, this.ResourceFile, this.ResourceName);
			}
			catch (NullReferenceException) { }

			if (script == null)
			{
				// A new script goes through Write. The SdProdScanTbl row is created only when the
				// product has none for this category. The script keeps the status from its
				// constructor.
				Write(db, forProduct, forScan);
				return;
			}
			
			// Scripts at ToRun or HasRun are left unchanged.
			if ( script.Status == SdProdScanTbl.StatusType.NotRun|| 
			     script.Status == SdProdScanTbl.StatusType.Canceled )
				script.UpdateStatus(db, SdProdScanTbl.StatusType.ToRun);
		}

		/// <summary>
		/// Enables the scan, which means it creates the scan if it doesn't exist, and then
		/// it updates the script to ToRun. This doesn't consider timeouts or not ran scripts.
		/// </summary>
		/// <param name="db"></param>
		/// <param name="forProduct"></param>
		/// <param name="forScan"></param>
		public void EnableAlways(Db db, string forProduct, ProdScan.CategoryType forScan)
		{
			SdProdScriptFile script = null;

			try
			{
				script = SdProdScriptFile.LookupByResourceName(db, this.ResourceFile, this.ResourceName);
			}
			catch (NullReferenceException) { }

			if (script == null)
			{
				Write(db, forProduct, forScan);
				return;
			}

			// Sets ToRun unconditionally, even after HasRun.
			script.UpdateStatus(db, SdProdScanTbl.StatusType.ToRun);
		}
    }
}
