namespace Alvovio.Diag.Tables
{
	/// <summary>
	/// Contains flow doc for UI for tools that do not want the flow doc to be controlled remotely by DalreLin or for tools 
	/// that control the UI dependent on a ribbon and tabs and such. 
	/// Also contains the flowdoc used for analysis, which isn't used until analysis is done at collection time versus on 
	/// server at server time, and will be at that time dynamically generated.
	/// </summary>
	public class SdFlowDocTbl : Framework.Table
	{
		/// <summary>
		/// This table holds both UI flow docs (the Doc column) and XAML for analysis (the Xaml
		/// column).
		/// </summary>
		private const string _tableName = "SdFlowDocTbl";
		public static string ToString() { return _tableName; }
		public Fields Columns { get; private set; }

		//Fields
		public static Framework.Field RowId { get { return new Framework.Field(_tableName, Fields.RowId); } }
		public static Framework.Field Name { get { return new Framework.Field(_tableName, Fields.Name); } }
		public static Framework.Field ShortName { get { return new Framework.Field(_tableName, Fields.ShortName); } }
		public static Framework.Field Xaml { get { return new Framework.Field(_tableName, Fields.Xaml); } }
		public static Framework.Field FlowDoc { get { return new Framework.Field(_tableName, Fields.FlowDoc); } }
		public static Framework.Field CreateClass { get { return new Framework.Field(_tableName, Fields.CreateClass); } }
		public static Framework.Field Source { get { return new Framework.Field(_tableName, Fields.Source); } }

		/// <summary>
		/// fields in the table.  This is the means to access them in sql statments, when there is no class 
		/// available to easily do it.
		/// </summary>
		public enum Fields
		{
            /// <summary>
            /// Name and ShortName are indexed because documents are looked up by name. Nothing here
            /// enforces that names are unique.
            /// </summary>
            [Framework.FieldEnum(Framework.FieldType.PrimaryKey)]RowId = 0,
            [Framework.FieldEnum(Framework.FieldType.Text, Framework.FieldIndex.Plain)]Name,
            [Framework.FieldEnum(Framework.FieldType.Text, Framework.FieldIndex.Plain)]ShortName,
            [Framework.FieldEnum(Framework.FieldType.Text)]Xaml,
            [Framework.FieldEnum(Framework.FieldType.Text)]FlowDoc,
            [Framework.FieldEnum(Framework.FieldType.Text)]CreateClass,
			[Framework.FieldEnum(Framework.FieldType.Text)]Source,
		}
	}
}
