using System.Data.Common;
using System.Data.SQLite;

namespace Alvovio.Help
{
	public partial class DbFactory
	{
		/// <summary>
		/// IDbFactory for the report database files (SQLite), on System.Data.SQLite.
		/// </summary>
		public class SQLiteFactory : IDbFactory
		{
			/// <summary>
			/// Db passes the file name as DataSource; DBName is used when no DataSource is given.
			/// </summary>
			public string ConnectionString(string DataSource = null, string DBName = null, string user = null, string password = null, bool read_only = false)
			{
				var builder = new SQLiteConnectionStringBuilder();
				builder.DataSource = DataSource ?? DBName;
				builder.ReadOnly = read_only;
				if (!string.IsNullOrEmpty(password))
					builder.Password = password;
				return builder.ConnectionString;
			}

			public DbCommand CreateCommand()
			{ return new SQLiteCommand(); }

			public DbConnection CreateConnection()
			{ return new SQLiteConnection(); }

			public DbDataAdapter CreateDataAdaptor()
			{ return new SQLiteDataAdapter(); }

			public DbParameter CreateParameter()
			{ return new SQLiteParameter(); }

			public string GetValidTableQuery(string tablename)
			{ return string.Format("SELECT name FROM sqlite_master WHERE type='table' AND name='{0}'", (tablename ?? "").Replace("'", "''")); }

			public long GetLastInsertRowID(DbConnection conn)
			{ return ((SQLiteConnection)conn).LastInsertRowId; }
		}
	}
}
