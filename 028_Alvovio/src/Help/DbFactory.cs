using System.IO;

namespace Alvovio.Help
{
	using Factory;
	using Globals;

	/// <summary>
	/// Creates the platform's IDbFactory through Factory.ObjectFactory
	/// </summary>
	public class DbFactory
	{
		public static IDbFactory Init(string executionDir, PlatformId platformId)
		{
			// Mac uses its own assembly and factory class; all other platforms share SQLite.dll.
			string dllName = platformId == PlatformId.Mac ? "SQLiteMac.dll" : "SQLite.dll";
			string className = platformId == PlatformId.Mac ? "Alvovio.Help.DbFactory.MacSQLiteFactory" : "Alvovio.Help.DbFactory.SQLiteFactory";
			return ObjectFactory.CreateFromFile<IDbFactory>(Path.Combine(executionDir, dllName), className);
		}
	}
}
