namespace Alvovio.Diag.Tables
{
	/// <summary>
	/// holds the errors for runs
	/// </summary>
	public class SdErrorTbl
	{
		/// <summary>
		/// Only the table name is defined here. The class has no Fields enum.
		/// </summary>
		private const string _tableName = "SdErrorTbl";
		public static string ToString() { return _tableName; }
    }
}
