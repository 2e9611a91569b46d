using System.IO;

namespace Alvovio.Help
{
	using Factory;
	using Globals;

	/// <summary>
	/// Creates the platform's IDbFactory through Factory.ObjectFactory
	/// </summary>
	public partial class DbFactory
	{
		public static IDbFactory Init(string executionDir, PlatformId platformId)
		{
			// Mac uses its own assembly and factory class; all other platforms use SQLiteFactory,
			// which is built into this program's own assembly.
			string dllPath = platformId == PlatformId.Mac ? Path.Combine(executionDir, "SQLiteMac.dll") : typeof(DbFactory).Assembly.Location;
			string className = platformId == PlatformId.Mac ? "Alvovio.Help.DbFactory.MacSQLiteFactory" : typeof(SQLiteFactory).FullName;
			return ObjectFactory.CreateFromFile<IDbFactory>(dllPath, className);
		}
	}
}
