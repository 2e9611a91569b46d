using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
	/// <summary>
	/// Create the helper class for SdProdScriptFile.cs
	/// </summary>
	public class SdProdScriptFile : TableRow<SdProdScriptFile, SdProdScriptFileTbl>
	{
		/// <summary>
		/// The RowId of this script row
		/// </summary>
		[FieldProperty(typeof(SdProdScriptFileTbl), SdProdScriptFileTbl.Fields.RowId)]
		public long RowId { get; set; }

		/// <summary>
		/// The RowId of the parent SdProdScanTbl row
		/// </summary>
		[FieldProperty(typeof(SdProdScriptFileTbl), SdProdScriptFileTbl.Fields.ProdScanRowIdFK)]
		public long ProdScanRowId { get; set; }

		/// <summary>
		/// The RowId of the parent SdProdTbl row
		/// </summary>
		[FieldProperty(typeof(SdProdScriptFileTbl), SdProdScriptFileTbl.Fields.ProdRowIdFK)]
		public long ProdRowId { get; set; }

		/// <summary>
		/// The resource containing the script file to execute
		/// </summary>
		[FieldProperty(typeof(SdProdScriptFileTbl), SdProdScriptFileTbl.Fields.ResourceFile)]
		public string ResourceFile { get; set; }

		/// <summary>
		/// The resource name of the script file to execute
		/// </summary>
		[FieldProperty(typeof(SdProdScriptFileTbl), SdProdScriptFileTbl.Fields.ResourceName)]
		public string ResourceName { get; set; }
		/// <summary>
		/// The order that the scrips are run in
		/// </summary>
		[FieldProperty(typeof(SdProdScriptFileTbl), SdProdScriptFileTbl.Fields.Level)]
		public int Level { get; set; }
		/// <summary>
		/// The status that the scripts are set to
		/// </summary>
		[FieldProperty(typeof(SdProdScriptFileTbl), SdProdScriptFileTbl.Fields.StatusI, SdProdScriptFileTbl.Fields.Status_LTHD)]
		public SdProdScanTbl.StatusType Status { get; set; }
		/// <summary>
		/// The prod short name for the product that this scan applies to
		/// </summary>
		[FieldProperty(typeof(SdProdScriptFileTbl), SdProdScriptFileTbl.Fields.ForProduct)]
		public string ForProduct { get; set; }
		/// <summary>
		/// The description of the script
		/// </summary>
		[FieldProperty(typeof(SdProdScriptFileTbl), SdProdScriptFileTbl.Fields.Description_LTHD)]
		public string Description { get; set; }
		/// <summary>
		/// The weight of the item in progress
		/// </summary>
		[FieldProperty(typeof(SdProdScriptFileTbl), SdProdScriptFileTbl.Fields.ProgressWeight_LTH)]
		public string ProgressWeightStr { get; set; }

		/// <summary>
		/// Gets the progress weight for this script row
		/// </summary>
		/// <returns>The progress weight for this script. Default = 1</returns>
		public double ProgressWeight
		{
			get
			{
				double dProgressWeight;
				// An empty, null or unparsable string gives the default weight of 1.0. Parsing
				// uses the current culture, and so does the setter's ToString.
				bool bDouble = Double.TryParse(ProgressWeightStr, out dProgressWeight);
				if (bDouble)
					return dProgressWeight;
				else
					return 1.0;
			}

			set
			{
				// The weight is stored as text, so it can round-trip only when the culture that
				// writes it matches the culture that reads it.
				ProgressWeightStr = value.ToString();
			}
		}

		/// <summary>
		/// create the default instance
		/// </summary>
        public SdProdScriptFile()
        {
        }



		/// <summary>
		/// Create an instance of the object.
		/// </summary>
		/// <param name="resourceFile">Define the script file resource to execute.</param>
		/// <param name="resourceName">Define the resource name of the script file to execute.</param>
		/// <param name="level">Define the order that the scripts are run.</param>
		/// <param name="status">Defines the status type of the script.</param>
		public SdProdScriptFile(string resourceFile, string resourceName, int level, SdProdScanTbl.StatusType status)
			: this(resourceFile, resourceName, level, status, 0, 0)
		{
		}

		/// <summary>
		/// Create an instance of the object.
		/// </summary>
		/// <param name="resourceFile">Define the script file resource to execute.</param>
		/// <param name="resourceName">Define the resource name of the script file to execute.</param>
		/// <param name="level">Define the order that the scripts are run.</param>
		/// <param name="status">Defines the status type of the script.</param>
		/// <param name="prodRowId">Defines the row id of the prodid table.</param>
		/// <param name="prodScanRowId">Defines the row id of the products can table.</param>
		public SdProdScriptFile(string resourceFile, string resourceName, int level, SdProdScanTbl.StatusType status, long prodRowId, long prodScanRowId)
		{
			// The four-argument constructor passes 0 for both foreign keys, so they must be set
			// before the row is written.
			this.ProdScanRowId = prodScanRowId;
			this.ProdRowId = prodRowId;
			this.ResourceFile = resourceFile;
			this.ResourceName = resourceName;
			this.Level = level;
			this.Status = status;
		}

		/// <summary>
		/// Update the status of the script
		/// </summary>
		/// <param name="scanStatus">The new status of the script</param>
		public void UpdateStatus(Db db, SdProdScanTbl.StatusType scanStatus)
		{
			using (Sql<SdProdScriptFileTbl> sql = new Sql<SdProdScriptFileTbl>(db))
			{
				sql.AddField(SdProdScriptFileTbl.StatusI, (int)scanStatus);
				sql.AddField(SdProdScriptFileTbl.Status_LTHD, Language.Append(scanStatus));
				sql.Where.And(SdProdScriptFileTbl.RowId, SqlWhere.Operator.Equal, this.RowId);
				try
				{
					// With Throw.No, a failed update is ignored. Callers get no signal that the
					// status did not change.
					sql.Update(DbException.Throw.No);
				}
				catch (DbException)
				{
				}
			}
		}

		/// <summary>
		/// Gets the short name of the Script's corresponding product
		/// </summary>
		/// <param name="db"></param>
		/// <returns>The short name. If one cannot be found, returns null.</returns>
		public string GetProductShortName(Db db)
		{
			// The query has no using block. It returns null when ProdRowId matches no product.
			Sql<SdProdTbl> sql = new Sql<SdProdTbl>(db);
			sql.AddField(SdProdTbl.ShortName);
			sql.Where.And(SdProdTbl.RowId, SqlWhere.Operator.Equal, this.ProdRowId);
			string shortname = sql.ExecuteScalar<string>();
			return shortname;
		}

		/// <summary>
		/// Look up a list of script file objects, based on the provided criteria
		/// </summary>
		/// <param name="db"></param>
		/// <param name="where"></param>
		/// <param name="sort_level"></param>
		/// <returns></returns>
		public static ICollection<SdProdScriptFile> LookupList(Db db, SqlWhere where, SqlInst.OrderBy sort_level)
		{
			Sql<SdProdScriptFileTbl> sql = new Sql<SdProdScriptFileTbl>(db);

			sql.Where = where;
			// The inner join keeps only scripts whose parent scan row exists, so callers can
			// filter on SdProdScanTbl columns in the where clause.
			sql.Join(SqlInst.JoinType.Inner, SdProdScanTbl.RowId, SdProdScriptFileTbl.ProdScanRowIdFK);

            // Level sets the run order, and the direction comes from the caller.
            sql.AddOrderBy(SdProdScriptFileTbl.Level, sort_level);

			return LookupList(sql);
		}

		/// <summary>
		/// Looks up a script FileRow based on the resource file/resource name parameters
		/// </summary>
		/// <returns>A SdProdScriptFile item.</returns>
        public static SdProdScriptFile LookupByResourceName(Db db, string resourceFilename, string resourceName)
        {
            SqlWhere where = new SqlWhere();
            where.And(SdProdScriptFileTbl.ResourceFile, SqlWhere.Operator.Equal, resourceFilename);
            where.And(SdProdScriptFileTbl.ResourceName, SqlWhere.Operator.Equal, resourceName);
            // If more than one row matches, which row Lookup returns is not shown here.
            SdProdScriptFile sdProdScript = SdProdScriptFile.Lookup(db, where);
            return sdProdScript;
        }
	}
}
