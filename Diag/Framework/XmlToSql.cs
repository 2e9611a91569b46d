using System.Data;

namespace Alvovio.Diag.Framework
{
	/// <summary>
	/// Loads seed data, written as DataSet XML, into a database.
	/// </summary>
	public static class XmlToSql
	{
		/// <summary>
		/// Each table of the XML file is inserted into the table of its name (created when it
		/// does not exist).
		/// </summary>
		public static void InsertXml(Db db, string xmlFile)
		{
			var ds = new DataSet();
			ds.ReadXml(xmlFile);
			foreach (DataTable dt in ds.Tables)
			{
				dt.Insert(db);
			}
		}
	}
}
