/*
 * Wraps one ADO.NET connection whose provider comes from an IDbFactory, and runs text SQL on it
 * for the framework's Sql helper and for callers. Open creates the connection through the factory
 * and opens it with a connection string the factory builds from DataSource, DbName, UserName and
 * Password. OpenMSSQLWithConnectString switches to a SQL Server factory and uses a ready-made
 * string instead. Every execute method attaches its command to the one shared m_ConnDB, so a
 * connection must be opened first. The scalar and non-query methods retry while the provider
 * reports a lock, and the scalar, non-query, table and data-set methods log provider errors and
 * wrap them in a new DbException, not the System.Data.Common one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Data;
using System.Data.Common;
using Alvovio.Help;
using System.Windows.Forms;
using System.Linq;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// One instance owns at most one connection object at a time in m_ConnDB; Close disposes it and
    /// sets the field to null, so the next Open creates a fresh one.
    /// </summary>
    public class CommonDb
    {
        /// <summary>
        /// Number of attempts the lock-retry loops make; with the 5 ms pause below, a statement
        /// that keeps hitting a lock spends about 3000 × 5 ms = 15 seconds sleeping before the
        /// method gives up and returns its fallback value.
        /// </summary>
        const int MAX_LOCKED_DB = 3000;
        /// <summary>
        /// Milliseconds passed to Thread.Sleep between lock retries.
        /// </summary>
        const int MAX_LOCKED_DB_PAUSE = 5;

        /// <summary>
        /// Provider factory for connections, commands, parameters, adapters and provider-specific
        /// queries; OpenMSSQLWithConnectString replaces it, and it stays null after the
        /// parameterless constructor until CopyFrom sets it.
        /// </summary>
        private IDbFactory _DbFactory;
        /// <summary>
        /// The single shared connection; null before the first Open and after Close.
        /// </summary>
        private DbConnection m_ConnDB;
        /// <summary>
        /// Transaction bookkeeping kept per instance; no member of this class reads or changes
        /// these two fields.
        /// </summary>
        internal bool IsTransactionInProgress = false;
        internal List<string> TransactionParents = null;

        #region Public Properties

        /// <summary>
        /// Set by the constructors and reset to a new ObjectName by OpenMSSQLWithConnectString; the
        /// parameterless constructor leaves it null.
        /// </summary>
        public ObjectName Source { get; private set; }
        /// <summary>
        /// Settings that Open reads each time it builds a connection string; DbName also labels log
        /// entries as their Source.
        /// </summary>
        public string DbName { get; set; }
        public string DataSource { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// Reports the provider's state, or Closed when no connection object exists yet or Close
        /// has discarded it.
        /// </summary>
        public ConnectionState State
        {
            get
            {
                if (this.m_ConnDB != null)
                    return this.m_ConnDB.State;
                return ConnectionState.Closed;
            }
        }

        /// <summary>
        /// True only for ConnectionState.Open; Connecting, Executing, Fetching or Broken all count
        /// as not open.
        /// </summary>
        public bool IsConnectionOpen
        {
            get
            {
                if (this.State != ConnectionState.Open)
                    return false;

                return true;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Uses a default ObjectName as Source.
        /// </summary>
        public CommonDb(IDbFactory dbFactory)
            : this(dbFactory, new ObjectName())
        {
        }

        public CommonDb(IDbFactory dbFactory, ObjectName source)
        {
            this.Source = source;
            this._DbFactory = dbFactory;
        }

        /// <summary>
        /// Leaves the factory, the connection and Source unset; such an instance needs CopyFrom
        /// before any method that uses the factory.
        /// </summary>
        public CommonDb()
        {

        }
        #endregion

        #region Methods

        /// <summary>
        /// Creates the connection on first use, then opens it if it is not already open. An already
        /// open connection is left as it is, even when read_only or the credentials differ from
        /// those it was opened with.
        /// </summary>
        public virtual void Open(bool read_only = false, bool throwExceptionIfError = true)
        {
            try
            {
                if (this.m_ConnDB == null)
                {
                    // Up to five attempts with no pause between them. A DbException whose message
                    // mentions failed logging initialisation is retried; on the fifth attempt (i =
                    // 4), or for any other DbException, it is rethrown. The loop therefore ends
                    // either with a connection or with an exception.
                    for (int i = 0; i < 5; i++)
                    {
                        try // Some endpoint initialize the logging for SQLite after the Db instance is created.
                        {
                            m_ConnDB = _DbFactory.CreateConnection();
                            break;
                        }
                        catch (System.Data.Common.DbException ex)
                        {
                            if (i >= 4 || !(ex.Message.Contains("Failed to initialize logging")))
                                throw;
                        }
                    }
                }
                // The connection string is rebuilt on every call, so changed properties or a
                // different read_only flag apply when Open is called again on a closed connection.
                string connectionString = _DbFactory.ConnectionString(DataSource,
                                            DbName, UserName, Password, read_only);
                // Skipping an open connection also avoids assigning ConnectionString, which
                // ADO.NET connections reject while they are open.
                if (m_ConnDB.State != ConnectionState.Open)
                {
                    m_ConnDB.ConnectionString = connectionString;
                    m_ConnDB.Open();
                }
            }
            catch (System.Data.Common.DbException ex)
            {
                // Only DbExceptions are caught here. After logging, the connection is closed but
                // the object is kept, so a later Open reuses it with a freshly built connection
                // string.
                DebugLog.Current.Write("Db.Open", DebugLog.EntryType.Error, string.Format("Source: {0}, DbException: {1}", this.DbName, ex.Message));
                if (m_ConnDB != null)
                    m_ConnDB.Close();

                //always rethrow db error.
                throw;
            }
        }

        /// <summary>
        /// When the current factory is not SqlServerFactory, Close discards the old connection so
        /// that a SQL Server one is created. With the same provider the existing connection is
        /// kept, and if it is already open the new connect string is not applied.
        /// </summary>
        public virtual void OpenMSSQLWithConnectString(string dbConnectString)
        {
            bool sameProvider = this._DbFactory is SqlServerFactory;
            if (!sameProvider)
                Close();
            // Source is reset whichever provider was in use before.
            this.Source = new ObjectName();
            this._DbFactory = new SqlServerFactory();
            try
            {
                if (this.m_ConnDB == null)
                    m_ConnDB = _DbFactory.CreateConnection();
                if (m_ConnDB.State != ConnectionState.Open)
                {
                    m_ConnDB.ConnectionString = dbConnectString;
                    m_ConnDB.Open();
                }
                // WithoutPassword strips the password entries from the logged string.
                DebugLog.Current.Write("Db.OpenbyConnectString", DebugLog.EntryType.Status, string.Format("ConnectionString: {0}, Database opened.", WithoutPassword(m_ConnDB.ConnectionString)));
            }
            catch (System.Data.Common.DbException ex)
            {
                // Logs without the password, closes the connection and rethrows the provider
                // exception unchanged.
                DebugLog.Current.Write("Db.OpenbyConnectString", DebugLog.EntryType.Error, string.Format("ConnectionString: {0}, DbException: {1}", WithoutPassword(m_ConnDB.ConnectionString), ex.Message));
                m_ConnDB.Close();
                throw;
            }
        }

        /// <summary>
        /// Parses the string with DbConnectionStringBuilder, whose keys match without regard to
        /// case, and drops Password and Pwd; a key that is absent is simply skipped. For example,
        /// "Server=a;Pwd=b" comes back holding only the Server entry.
        /// </summary>
        private static string WithoutPassword(string connectionString)
        {
            var builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            builder.Remove("Password");
            builder.Remove("Pwd");
            return builder.ConnectionString;
        }

        /// <summary>
        /// Opens the specified connection to the database
        /// </summary>
        /// <param name="DataSource">Specify the IP Address of the database server. Typically this is the Alvovio Management Server</param>
        /// <param name="DBName">Specify the name of the database instance e.g C:\SimsDb\SimsDb</param>
        /// <param name="username">Specify the database username. Not the same as Alvovio Management Server Username</param>
        /// <param name="password">This is the password of the database user</param>
        public virtual void Open(string DataSource, string DBName, string username, string password)
        {
            this.DataSource = DataSource;
            this.DbName = DBName;
            this.UserName = username;
            this.Password = password;
            // Opens with the defaults, that is writable (read_only false).
            Open();
        }

        /// <summary>
        /// Closes the database connection if open
        /// </summary>
        public void Close()
        {
            // Closes, disposes, then clears the field so the next Open creates a new connection.
            // An ObjectDisposedException is ignored, and in that case the field keeps its
            // reference.
            if (this.m_ConnDB != null)
            {
                try
                {
                    this.m_ConnDB.Close();
                    this.m_ConnDB.Dispose();
                    this.m_ConnDB = null;
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>
        /// Returns a bare factory command with no connection or text set; the caller fills these in
        /// and disposes the command.
        /// </summary>
        public DbCommand CreateCommand()
        {
            return _DbFactory.CreateCommand();
        }

        /// <summary>
        /// Returns the first column of the first row as text: null when there is no row, and for a
        /// database NULL the ToString of DBNull, which is an empty string. An
        /// InvalidOperationException about a lock is retried up to MAX_LOCKED_DB times.
        /// </summary>
        internal string ExecuteScalar(string sql, bool isDisplayError)
        {
            for (int iTry = 0; iTry < MAX_LOCKED_DB; iTry++)
            {
                try
                {
                    using (var cmd = _DbFactory.CreateCommand())
                    {
                        cmd.Connection = m_ConnDB;
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;
                        object value = cmd.ExecuteScalar();
                        if (value == null)
                            return null;
                        return value.ToString();
                    }
                }
                catch (System.Data.Common.DbException e)
                {
                    // A provider DbException is never retried. It is logged and rethrown as a new
                    // DbException carrying its message and its inner exception.
                    DebugLog.Current.Write("Db.ExecuteScalar", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, DBException: {2}", this.DbName, sql, e.Message));

                    // always re-throw DBExceptions to client code
                    throw new DbException(e.Message, e.InnerException);

                }
                catch (OverflowException e)
                {
                    DebugLog.Current.Write("Db.ExecuteScalar", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, OverflowException: {2}", this.DbName, sql, e.Message));
                    throw;
                }
                catch (NullReferenceException e)
                {
                    DebugLog.Current.Write("Db.ExecuteScalar", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, NullReferenceException: {2}", this.DbName, sql, e.Message));
                    throw;
                }
                catch (InvalidOperationException e)
                {
                    // The exact message "Database is not open" is logged and rethrown without a
                    // retry.
                    if (e.Message.CompareTo("Database is not open") == 0)
                    {
                        DebugLog.Current.Write("Db.ExecuteScalar", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, InvalidOperationException: {2}", this.DbName, sql, e.Message));
                    }
                    else
                    {
                        // Any other message containing "ocked" (such as "database is locked" or
                        // "Locked") sleeps 5 ms and tries again. All other messages are logged
                        // only when isDisplayError is set, and are then rethrown.
                        if (iTry < MAX_LOCKED_DB && e.Message.Contains("ocked"))
                        {
                            Thread.Sleep(MAX_LOCKED_DB_PAUSE);
                            continue;
                        }
                        if (isDisplayError)
                        {
                            DebugLog.Current.Write("Db.ExecuteScalar", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, isDisplayError == true", this.DbName, sql));
                        }   
                    }
                    throw;
                }
            }
            // Reached only after every attempt hit a lock message and slept.
            return null;
        }

        /// <summary>
        /// Same retry and error handling as the string ExecuteScalar, but the scalar is converted
        /// to a byte array through SdConvert.ChangeType instead of ToString.
        /// </summary>
        internal byte[] ExecuteScalarBlob(string sql, bool isDisplayError)
        {
            for (int iTry = 0; iTry < MAX_LOCKED_DB; iTry++)
            {
                try
                {
                    using (var cmd = _DbFactory.CreateCommand())
                    {
                        cmd.Connection = m_ConnDB;
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;
                        return SdConvert.ChangeType<byte[]>(cmd.ExecuteScalar(), null);
                    }
                }
                catch (System.Data.Common.DbException e)
                {
                    DebugLog.Current.Write("Db.ExecuteScalarBlob", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, DbException: {2}", this.DbName, sql, e.Message));
                    // always re-throw DBExceptions to client code
                    throw new DbException(e.Message, e.InnerException);
                }
                catch (OverflowException e)
                {
                    DebugLog.Current.Write("Db.ExecuteScalarBlob", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, OverflowException: {2}", this.DbName, sql, e.Message));
                    throw;
                }
                catch (NullReferenceException e)
                {
                    DebugLog.Current.Write("Db.ExecuteScalarBlob", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, NullReferenceException: {2}", this.DbName, sql, e.Message));
                    throw;
                }
                catch (InvalidOperationException e)
                {
                    if (e.Message.CompareTo("Database is not open") == 0)
                    {
                        DebugLog.Current.Write("Db.ExecuteScalarBlob", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, InvalidOperationException: {2}", this.DbName, sql, e.Message));
                    }
                    else
                    {
                        if (iTry < MAX_LOCKED_DB && e.Message.Contains("ocked"))
                        {
                            Thread.Sleep(MAX_LOCKED_DB_PAUSE);
                            continue;
                        }
                        if (isDisplayError)
                        {
                            DebugLog.Current.Write("Db.ExecuteScalarBlob", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, isDisplayError == true", this.DbName, sql));
                        }   
                    }
                    throw;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, or -1 once all MAX_LOCKED_DB lock
        /// retries are used up. ExecuteNonQuery can itself return -1 for statements that change no
        /// rows, so -1 alone does not show that the retries ran out.
        /// </summary>
        internal int ExecuteNonScalar(string sql, bool isDisplayError)
        {
            for (int iTry = 0; iTry < MAX_LOCKED_DB; iTry++)
            {
                try
                {
                    using (var cmd = _DbFactory.CreateCommand())
                    {
                        cmd.Connection = m_ConnDB;
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;

                        return cmd.ExecuteNonQuery();
                    }
                }
                catch (System.Data.Common.DbException e)
                {
                    DebugLog.Current.Write("Db.ExecuteNonScalar", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, DbException: {2}", this.DbName, sql, e.Message));
                    // always re-throw DBExceptions to client code
                    throw new DbException(e.Message, e.InnerException);
                }
                catch (InvalidOperationException e)
                {
                    // Retries after 5 ms when the message contains "ocked" and is not "Database is
                    // not open"; every other InvalidOperationException is logged and rethrown.
                    if (iTry < MAX_LOCKED_DB && e.Message != "Database is not open"
                        && e.Message.Contains("ocked"))
                    {
                        Thread.Sleep(MAX_LOCKED_DB_PAUSE);
                        continue;
                    }
                    DebugLog.Current.Write("Db.ExecuteNonScalar", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, InvalidOperationException: {2}", this.DbName, sql, e.Message));
                    throw;
                }
                catch (StackOverflowException e)
                {
                    DebugLog.Current.Write("Db.ExecuteNonScalar", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, StackOverflowException: {2}", this.DbName, sql, e.Message));
                    throw;
                }
                catch (NullReferenceException e)
                {
                    DebugLog.Current.Write("Db.ExecuteNonScalar", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, NullReferenceException: {2}", this.DbName, sql, e.Message));
                    throw;
                }
            }
            return -1;
        }

        /// <summary>
        /// Builds one provider parameter. The name comes from FieldValue.ParamName, and the DbType
        /// from the six listed value types, with any other type left at the provider's default.
        /// Size is set only when SizeBytes is zero or more, and the raw value is assigned last.
        /// </summary>
        private DbParameter MakeDbParameter(FieldValue value)
        {
            DbParameter param = _DbFactory.CreateParameter();
            param.ParameterName = value.ParamName;
            switch (value.Type)
            {
                case FieldValue.ValueType.Blob:
                    param.DbType = System.Data.DbType.Binary;
                    break;
                case FieldValue.ValueType.Bool:
                    param.DbType = System.Data.DbType.Boolean;
                    break;
                case FieldValue.ValueType.DateTime:
                    param.DbType = System.Data.DbType.DateTime;
                    break;
                case FieldValue.ValueType.Int32:
                    param.DbType = System.Data.DbType.Int32;
                    break;
                case FieldValue.ValueType.Int64:
                    param.DbType = System.Data.DbType.Int64;
                    break;
                case FieldValue.ValueType.String:
                    param.DbType = System.Data.DbType.String;
                    break;
            }
            if (value.SizeBytes >= 0)
                param.Size = value.SizeBytes;
            param.Value = value.Value;

            return param;
        }

        /// <summary>
        /// Parameterized form of ExecuteNonScalar. Each pair's key is ignored and only its
        /// FieldValue builds a parameter. Any InvalidOperationException whose message contains
        /// "ocked" is retried, with no check for "Database is not open".
        /// </summary>
        internal int ExecuteNonScalar(string sql, List<KeyValuePair<string, FieldValue>> parameters, bool isDisplayError)
        {
            for (int iTry = 0; iTry < MAX_LOCKED_DB; iTry++)
            {
                try
                {
                    using (var cmd = _DbFactory.CreateCommand())
                    {
                        cmd.Connection = m_ConnDB;
                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;

                        foreach (var param in parameters)
                            cmd.Parameters.Add(MakeDbParameter(param.Value));

                        return cmd.ExecuteNonQuery();
                    }
                }
                catch (System.Data.Common.DbException ex)
                {
                    DebugLog.Current.Write("Db.ExecuteNonScalar", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, DbException: {2}", this.DbName, sql, ex.Message));
                    // always re-throw DBExceptions to client code
                    throw new DbException(ex.Message, ex.InnerException);
                }
                catch (InvalidOperationException e)
                {
                    if (iTry < MAX_LOCKED_DB && e.Message.Contains("ocked"))
                    {
                        Thread.Sleep(MAX_LOCKED_DB_PAUSE);
                        continue;
                    }
                    DebugLog.Current.Write("Db.ExecuteNonScalar", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, InvalidOperationException: {2}", this.DbName, sql, e.Message));
                    throw;
                }
                catch (StackOverflowException e)
                {
                    DebugLog.Current.Write("Db.ExecuteNonScalar", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, StackOverflowException: {2}", this.DbName, sql, e.Message));
                    throw;
                }
                catch (NullReferenceException e)
                {
                    DebugLog.Current.Write("Db.ExecuteNonScalar", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, NullReferenceException: {2}", this.DbName, sql, e.Message));
                    throw;
                }
            }
            return -1;
        }

        /// <summary>
        /// Fills a DataTable through the factory's data adapter, with no lock retry. A given
        /// dataTable is cleared, refilled and returned under its own name; otherwise a new table is
        /// created, named tableName or "dt" when that is null or empty.
        /// </summary>
        internal DataTable SqlDataTable(string sql, string tableName, bool isDisplayError, DataTable dataTable = null)
        {
            try
            {
                using (var adaptor = _DbFactory.CreateDataAdaptor())
                {
                    adaptor.SelectCommand = _DbFactory.CreateCommand();
                    adaptor.SelectCommand.CommandText = sql;
                    adaptor.SelectCommand.CommandType = CommandType.Text;
                    adaptor.SelectCommand.Connection = m_ConnDB;

                    if (string.IsNullOrEmpty(tableName))
                        tableName = "dt";

                    DataTable dt;
                    if (dataTable != null)
                    {
                        dt = dataTable;
                        // Clear removes rows only, so existing columns stay, and Fill adds any
                        // result columns the table lacks.
                        dt.Clear();
                    }
                    else
                        dt = new DataTable(tableName);
                   	 
                    adaptor.Fill(dt);
                    return dt;
                }
            }
            catch (System.Data.Common.DbException e)
            {
                DebugLog.Current.Write("Db.SqlDataTable", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, DbException: {2}", this.DbName, sql, e.Message));
                // always re-throw DBExceptions to client code
                throw new DbException(e.Message, e.InnerException);
            }
            catch (OverflowException e)
            {
                DebugLog.Current.Write("Db.SqlDataTable", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, OverflowException: {2}", this.DbName, sql, e.Message));
                throw;
            }
            catch (NullReferenceException e)
            {
                DebugLog.Current.Write("Db.SqlDataTable", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, NullReferenceException: {2}", this.DbName, sql, e.Message));
                throw;
            }
        }

        /// <summary>
        /// A text command on this connection with the statement's bound parameters.
        /// </summary>
        DbCommand CreateCommand(string sql, List<KeyValuePair<string, FieldValue>> parameters)
        {
            // The returned command belongs to the caller, which must dispose it; ExecuteScalar
            // below does so with using.
            var cmd = _DbFactory.CreateCommand();
            cmd.Connection = m_ConnDB;
            cmd.CommandText = sql;
            cmd.CommandType = CommandType.Text;
            foreach (var param in parameters)
                cmd.Parameters.Add(MakeDbParameter(param.Value));
            return cmd;
        }

        /// <summary>
        /// Fills a table from a statement with bound parameters, as Sql builds them.
        /// </summary>
        internal DataTable SqlDataTable(string sql, List<KeyValuePair<string, FieldValue>> parameters)
        {
            // Only DbExceptions are caught, and the wrapped DbException keeps the provider
            // exception itself as its inner exception.
            try
            {
                using (var adaptor = _DbFactory.CreateDataAdaptor())
                {
                    adaptor.SelectCommand = CreateCommand(sql, parameters);
                    DataTable dt = new DataTable("dt");
                    adaptor.Fill(dt);
                    return dt;
                }
            }
            catch (System.Data.Common.DbException e)
            {
                DebugLog.Current.Write("Db.SqlDataTable", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, DbException: {2}", this.DbName, sql, e.Message));
                throw new DbException(e.Message, e);
            }
        }

        /// <summary>
        /// First column of the first row of a statement with bound parameters, or null.
        /// </summary>
        internal object ExecuteScalar(string sql, List<KeyValuePair<string, FieldValue>> parameters)
        {
            // Returns the provider's raw value: null when the result has no rows, DBNull.Value for
            // a database NULL, otherwise the value in its provider type.
            try
            {
                using (var cmd = CreateCommand(sql, parameters))
                    return cmd.ExecuteScalar();
            }
            catch (System.Data.Common.DbException e)
            {
                DebugLog.Current.Write("Db.ExecuteScalar", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, DbException: {2}", this.DbName, sql, e.Message));
                throw new DbException(e.Message, e);
            }
        }

        /// <summary>
        /// Data-set counterpart of SqlDataTable. A given dataSet is cleared and refilled; otherwise
        /// a new one is made, named dataSetName or "ds". Fill adds one table for each result set
        /// the statement returns, and every call writes a Status log entry before running.
        /// </summary>
        internal DataSet SqlDataSet(string sql, string dataSetName, bool isDisplayError, DataSet dataSet = null)
        {
            try
            {
                DebugLog.Current.Write("Db.SqlDataTable", DebugLog.EntryType.Status, "DB: ExecuteMultipleRows");
                using (var adaptor = _DbFactory.CreateDataAdaptor())
                {
                    adaptor.SelectCommand = _DbFactory.CreateCommand();
                    adaptor.SelectCommand.CommandText = sql;
                    adaptor.SelectCommand.CommandType = CommandType.Text;
                    adaptor.SelectCommand.Connection = m_ConnDB;

                    if (string.IsNullOrEmpty(dataSetName))
                        dataSetName = "ds";

                    DataSet ds;
                    if (dataSet != null)
                    {
                        ds = dataSet;
                        // DataSet.Clear removes the rows of every table but keeps the tables and
                        // their columns.
                        ds.Clear();
                    }
                    else
                        ds = new DataSet(dataSetName);
            
                    adaptor.Fill(ds);
                    return ds;
                }
            }
            catch (System.Data.Common.DbException e)
            {
                DebugLog.Current.Write("Db.SqlDataTable", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, DbException: {2}", this.DbName, sql, e.Message));
                // always re-throw DBExceptions to client code
                throw new DbException(e.Message, e.InnerException);
            }
            catch (OverflowException e)
            {
                DebugLog.Current.Write("Db.SqlDataTable", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, OverflowException: {2}", this.DbName, sql, e.Message));
                throw;
            }
            catch (NullReferenceException e)
            {
                DebugLog.Current.Write("Db.SqlDataTable", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, NullReferenceException: {2}", this.DbName, sql, e.Message));
                throw;
            }
        }

        /// <summary>
        /// Returns an open reader on the shared connection, which the caller must dispose. Only a
        /// NullReferenceException is logged here; provider errors pass through unchanged.
        /// </summary>
        internal DbDataReader ExecuteReader(string sql)
        {
            try
            {
                using (var cmd = _DbFactory.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.Connection = this.m_ConnDB;
                    cmd.CommandType = System.Data.CommandType.Text;

                    return cmd.ExecuteReader();
                }
            }
            catch (NullReferenceException e)
            {
                DebugLog.Current.Write("Db.ExecuteReader", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, NullReferenceException: {2}", this.DbName, sql, e.Message));
                throw;
            }
        }

        /// <summary>
        /// Same as ExecuteReader but passes behavior to the provider. For example,
        /// CommandBehavior.CloseConnection closes m_ConnDB when the reader closes, so the next
        /// query needs Open again.
        /// </summary>
        internal DbDataReader ExecuteReader(string sql, CommandBehavior behavior)
        {
            try
            {
                using (var cmd = _DbFactory.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.Connection = this.m_ConnDB;
                    cmd.CommandType = System.Data.CommandType.Text;

                    return cmd.ExecuteReader(behavior);
                }
            }
            catch (NullReferenceException e)
            {
                DebugLog.Current.Write("Db.ExecuteReader", DebugLog.EntryType.Error, string.Format("Source: {0}, Sql: {1}, NullReferenceException: {2}", this.DbName, sql, e.Message));
                throw;
            }
        }

        /// <summary>
        /// Makes this instance share db's connection object and use dbFactory. Close on either
        /// instance disposes the shared connection, but only that instance's field is reset to
        /// null.
        /// </summary>
        internal void CopyFrom(CommonDb db, IDbFactory dbFactory)
        {
            this.m_ConnDB = db.m_ConnDB;
            this._DbFactory = dbFactory;
        }

        /// <summary>
        /// Runs a select written by hand on this connection, as Sql.ExecuteRows.
        /// </summary>
        public DataTable ExecuteRows(string sql, DbException.Throw isThrow = DbException.Throw.Yes)
        {
            return Sql.ExecuteRows(this, sql, isThrow);
        }

        /// <summary>
        /// Starts (or nests) a transaction on this connection, as Sql.TransactionBegin.
        /// </summary>
        public void TransactionBegin()
        {
            Sql.TransactionBegin(this);
        }

        public void TransactionEnd()
        {
            Sql.TransactionEnd(this);
        }

        /// <summary>
        /// True when the factory's table-check query returns at least one row. Any exception, such
        /// as a closed connection or a failing query, gives false instead of propagating.
        /// </summary>
        public bool IsValidTable(string table)
        {
            try
            {

                using (var dr = ExecuteReader(_DbFactory.GetValidTableQuery(table)))
                {
                    if (dr.HasRows)
                        return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The factory supplies the provider-specific way to read the last inserted row id on the
        /// shared connection.
        /// </summary>
        internal long LastInsertRowId()
        {
            return _DbFactory.GetLastInsertRowID(m_ConnDB);
        }

        #endregion
    }
}
