using System.Collections.Generic;

namespace Alvovio.Diag.Tables
{
	/// <summary>
	/// XAML flow doc wrapper; now holds analysis too
	/// </summary>
	public class FlowDoc : Framework.TableRow<FlowDoc, SdFlowDocTbl>
	{
        /// <summary>
		/// unique entry into the table
		/// </summary>
		[Framework.FieldProperty(typeof(SdFlowDocTbl), SdFlowDocTbl.Fields.RowId)]
		public long RowId { get; set; }

		/// <summary>
		/// the name of the document
		/// </summary>
		[Framework.FieldProperty(typeof(SdFlowDocTbl), SdFlowDocTbl.Fields.Name)]
		public string Name { get; set; }

		/// <summary>
		/// the short name of the document
		/// </summary>
		[Framework.FieldProperty(typeof(SdFlowDocTbl), SdFlowDocTbl.Fields.ShortName)]
		public string ShortName { get; set; }

		/// <summary>
		/// used to hold the XAML for the Flow doc if the AnalysisDoc is going to hold it
		/// </summary>
		[Framework.FieldProperty(typeof(SdFlowDocTbl), SdFlowDocTbl.Fields.Xaml)]
		public string Xaml { get; set; }

		/// <summary>
		/// holds the flow doc xaml
		/// </summary>
		[Framework.FieldProperty(typeof(SdFlowDocTbl), SdFlowDocTbl.Fields.FlowDoc)]
		public string Doc { get; set; }

		/// <summary>
		/// the class that created this
		/// </summary>
		[Framework.FieldProperty(typeof(SdFlowDocTbl), SdFlowDocTbl.Fields.CreateClass)]
		public string CreateClass { get; set; }

		/// <summary>
		/// source of the log entry
		/// </summary>
		[Framework.FieldProperty(typeof(SdFlowDocTbl), SdFlowDocTbl.Fields.Source)]
		public Framework.ObjectName Source { get; set; }

		#region Constructors
		/// <summary>
		/// The parameterless constructor is public, presumably for the row mapping to build
		/// instances.
		/// </summary>
		public FlowDoc() { }

		/// <summary>
		/// The shared core used by the Xaml constructors. It leaves Doc unset.
		/// </summary>
		private FlowDoc(string name, Framework.ObjectName source, string createClass)
		{
			Name = name;
			Source = source;
			CreateClass = createClass;
		}

		public FlowDoc(string name, Framework.ObjectName source, string createClass, string xaml)
			: this(name, source, createClass)
		{
			Xaml = xaml;
		}

		public FlowDoc(string name, Framework.ObjectName source, string createClass, string xaml, string shortName)
			: this(name, source, createClass, xaml)
		{
			ShortName = shortName;
		}

		/// <summary>
		/// This constructor sets Doc and leaves Xaml and CreateClass null, which is the opposite of
		/// the Xaml constructors.
		/// </summary>
		public FlowDoc(string name, string doc, Framework.ObjectName source)
		{
			Name = name;
			Doc = doc;
			Source = source;
		}

		public FlowDoc(string name, string doc, Framework.ObjectName source, string shortName)
			: this(name, doc, source)
		{
			ShortName = shortName;
		}
		#endregion

		#region Methods
		/// <summary>
		/// updates flow doc with new xaml
		/// </summary>
        /// <param name="db">Database object to use</param>
		public void Update(Framework.Db db, string flowDoc)
		{
			// Only the FlowDoc column is written, matched on RowId. On an instance that was never
			// written or looked up, RowId is 0, so no stored row is targeted.
			Doc = flowDoc;
			Framework.SqlWhere where = new Framework.SqlWhere();
			where.And(SdFlowDocTbl.RowId, Framework.SqlWhere.Operator.Equal, RowId);
			Update(db, new List<Framework.Field>() { SdFlowDocTbl.FlowDoc }, where);
		}

		/// <summary>
		/// upgrades flowdoc so that this table can be delete
		/// </summary>
		/// <param name="name">Name of the flowdoc to upgrade</param>
		/// <param name="newDoc">The new xaml</param>
		public static void Upgrade(Framework.Db db, string name, string newDoc)
		{
			// This assumes the name exists. If Lookup finds no row, calling Update on the result
			// will fail.
			FlowDoc fd = Lookup(db, name);
			fd.Update(db, newDoc);
		}

		/// <summary>
		/// lookup a flow doc based on row id
		/// </summary>
		/// <param name="rowId">unique id</param>
		public static FlowDoc Lookup(Framework.Db db, long rowId)
		{
			Framework.SqlWhere where = new Framework.SqlWhere();
			where.And(SdFlowDocTbl.RowId, Framework.SqlWhere.Operator.Equal, rowId);
			return Lookup(db, where);
		}

		/// <summary>
		/// lookup a flow doc based on name, name is required and unique
		/// </summary>
		/// <param name="name">name of the document</param>
		/// <returns>FlowDoc object containing doc</returns>
		public static FlowDoc Lookup(Framework.Db db, string name)
		{
			Framework.SqlWhere where = new Framework.SqlWhere();
			where.And(SdFlowDocTbl.Name, Framework.SqlWhere.Operator.Equal, name);
			return Lookup(db, where);
		}

		/// <summary>
		/// check to see if the flow doc table is empty
		/// </summary>
		public static bool IsTableEmpty(Framework.Db db)
		{
			// Any failure of the count is taken to mean the table is missing, so other database
			// errors also report the table as empty.
			try
			{
				using (Framework.Sql<SdFlowDocTbl> sql = new Framework.Sql<SdFlowDocTbl>(db))
				{
					return sql.RowCount() == 0;
				}
			}
			catch 
			{
				//if an exception is thrown, the table doesn't exist so yes it is empty
				return true;
			}
		}
		#endregion
	}
}
