/*
 * Abstracts a database provider: it builds connection strings from optional parts and creates
 * ADO.NET commands, connections, adapters and parameters. It also answers table queries and
 * returns the last inserted row id for a given connection.
 */
using System.Data.Common;

namespace Alvovio.Help
{
    public interface IDbFactory
    {
        string ConnectionString(string DataSource = null, string DBName = null, string user = null, string password = null, bool read_only = false);
        DbCommand CreateCommand();
        DbConnection CreateConnection();
        DbDataAdapter CreateDataAdaptor();
        DbParameter CreateParameter();
        string GetValidTableQuery(string tablename);
        long GetLastInsertRowID(DbConnection conn);
    }
}
