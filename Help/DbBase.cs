/*
 * Provides a base for database access whose connection objects come from a pluggable IDbFactory,
 * plus two factories: one for OLE DB and one for the SQL Server client. A derived class supplies
 * the factory through a constructor or CopyFrom before calling Open. Open creates the connection
 * on first use, sets its connection string from the factory while it is not open, opens it and
 * writes the outcome to the debug log. State reports Closed until a connection exists.
 */
using System.Data;

namespace Alvovio.Help
{
    public abstract class DbBase
    {
        #region Properties
        //IDbFactory for using various database. Example: SQLServer, Access
        protected IDbFactory IDbFactory { get; set; } // Should be explicitly set by derived classes depending on the Database being used i.e Sql server or access

        //Database connection
        protected System.Data.Common.DbConnection DbConnection{get; set;}

        // The agent (if any) from which we input/output DB rows
        public Diag.Framework.ObjectName Source { get; private set; }

        // connection state
        public System.Data.ConnectionState State
        {get {return DbConnection != null ? DbConnection.State : System.Data.ConnectionState.Closed;}}

        /// <summary>
        /// Forwarded to the factory's ConnectionString as its DBName argument on each Open that has
        /// to open the connection.
        /// </summary>
        public string DbName {get; set;}
        #endregion

        #region Constuctors
        /// <summary>
        /// Uses a default-constructed ObjectName as Source.
        /// </summary>
        protected DbBase (IDbFactory dDbFactory) : this(dDbFactory, new Diag.Framework.ObjectName()) {}

        protected DbBase(IDbFactory dDbFactory, Diag.Framework.ObjectName source)
        {
            Source = source;
            IDbFactory = dDbFactory;
        }
        /// <summary>
        /// Leaves IDbFactory null, so Open fails with a NullReferenceException until a factory is
        /// assigned, for example through CopyFrom.
        /// </summary>
        protected DbBase (){}
        #endregion 

        /// <summary> Open the database connection. Will throw System.Data.OleDb.OleDbException when open attempt fails! </summary>
        public virtual void Open(bool read_only = false)
        {
            try
            {
                // Only the first Open creates the connection; later calls reuse it and just reopen
                // it if it was closed.
                if (DbConnection == null)
                    DbConnection = IDbFactory.CreateConnection();
                // DbName is passed as the factory's first argument, DataSource. The connection
                // string is replaced only when the connection is not already open.
                if (DbConnection.State != System.Data.ConnectionState.Open)
                {
                    // read_only is forwarded, but neither factory shown here reads it.
                    DbConnection.ConnectionString = IDbFactory.ConnectionString(null, DbName, null, null, read_only); 
                    DbConnection.Open();
                }
                Diag.Framework.DebugLog.Current.Write("Db.Open", Diag.Framework.DebugLog.EntryType.Info, string.Format("Source: {0}, Database opened.", DbName));
            }
            catch (System.Data.Common.DbException ex)
            {
                Diag.Framework.DebugLog.Current.Write("Db.Open", Diag.Framework.DebugLog.EntryType.Exception, string.Format("Source: {0}, DbException: {1}", DbName, ex.Message));
                // Closes the half-opened connection so it is not left in a broken state, then
                // rethrows with the original stack trace.
                DbConnection.Close();
                throw;
            }
        }

        /// <summary>
        /// Shares the other instance's connection object rather than opening a new one, so closing
        /// either instance closes it for both.
        /// </summary>
        protected void CopyFrom(DbBase db, IDbFactory dbFactory)
        {
            DbConnection = db.DbConnection;
            IDbFactory = dbFactory;
        }
    }

    public class AccessDbFactory : OleDbFactory {}

    // Should be used when Database being used is Microsoft Access.
    public abstract class OleDbFactory : IDbFactory
    {
        /// <summary>
        /// Uses only DataSource. DBName, user, password and read_only are ignored.
        /// </summary>
        public string ConnectionString(string DataSource, string DBName =  null, string user = null, string password = null, bool read_only = false)
        { return "Provider=Microsoft.ACE.OLEDB.12.0; Data Source = " + DataSource; }

        public System.Data.Common.DbCommand CreateCommand()
        { return new System.Data.OleDb.OleDbCommand(); }

        public System.Data.Common.DbConnection CreateConnection()
        { return new System.Data.OleDb.OleDbConnection(); }

        public System.Data.Common.DbDataAdapter CreateDataAdaptor()
        { return new System.Data.OleDb.OleDbDataAdapter(); }

        public System.Data.Common.DbParameter CreateParameter()
        { return new System.Data.OleDb.OleDbParameter(); }

        // Returns a query to check if a given table exists in the database
        public string GetValidTableQuery(string tablename)
        { return string.Format("Select * from user_tables where table_name = '{0}'", (tablename ?? "").Replace("'", "''")); }

        /// <summary>
        /// Always throws, so callers cannot get the last inserted row id through this factory.
        /// </summary>
        public long GetLastInsertRowID(System.Data.Common.DbConnection conn)
        { throw new System.InvalidOperationException("LastInsertRowId operation not supported"); }
    }

    public class SqlServerFactory : IDbFactory
    {
        public string ConnectionString(string DataSource, string DBName = null, string user = null, string password = null, bool read_only = false)
        {
            var builder = new System.Data.SqlClient.SqlConnectionStringBuilder();
            builder.DataSource = DataSource;
            builder.InitialCatalog = DBName;

            // Both credentials null selects Windows integrated security. Both set selects a SQL
            // login. If only one is given, neither branch runs and the builder's defaults stay in
            // place.
            if(user == null && password == null)
            {
                builder.IntegratedSecurity = true;
            }
            else if(user != null && password != null)
            {
                builder.UserID = user;
                builder.Password = password;
                builder.IntegratedSecurity = false;
            }

            return builder.ConnectionString;
        }

        public System.Data.Common.DbCommand CreateCommand()
        { return new System.Data.SqlClient.SqlCommand(); }

        public System.Data.Common.DbConnection CreateConnection()
        { return new System.Data.SqlClient.SqlConnection(); }

        public System.Data.Common.DbDataAdapter CreateDataAdaptor()
        { return new System.Data.SqlClient.SqlDataAdapter(); }

        public System.Data.Common.DbParameter CreateParameter()
        { return new System.Data.SqlClient.SqlParameter(); }

        /// <summary>
        /// Single quotes are doubled before formatting, so O'Brien becomes 'O''Brien', and a null
        /// name yields an empty literal.
        /// </summary>
        public string GetValidTableQuery(string tablename)
        { return string.Format("SELECT * FROM sys.tables where name= '{0}' ", (tablename ?? "").Replace("'", "''")); }

        /// <summary>
        /// Always throws, so callers cannot get the last inserted row id through this factory.
        /// </summary>
        public long GetLastInsertRowID(System.Data.Common.DbConnection conn)
        { throw new System.InvalidOperationException("LastInsertRowId operation not supported"); }
    }
}
