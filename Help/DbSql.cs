/*
 * Runs plain-text SQL over one shared DbConnection. Every connection, command, parameter and data
 * adapter is created through IDbFactory, so the factory that is set decides the provider. Open
 * must succeed, or CopyFrom must hand over an open connection, before any query method runs,
 * because each method only binds its new command to DbConnection. The scalar and non-query methods
 * treat an InvalidOperationException as passing: they sleep, then call themselves again with
 * errLoop raised by one. Other caught exceptions are written to DebugLog and rethrown, and
 * SqlDataTable and ExecuteReader never retry.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Threading;
using Alvovio.Diag.Framework;

namespace Alvovio.Help
{
  public abstract class DbSql : DbBase
  {
    /// <summary>
    /// Retry ceiling compared against errLoop. A call that starts at errLoop 0 can retry up to 3000
    /// times, and each retry is one recursive call deeper.
    /// </summary>
    private const int MAX_LOCKED_DB = 3000;
    /// <summary>
    /// Pause in milliseconds before each retry, so 3000 retries spend at least 15000 ms, about 15
    /// seconds, asleep before the call gives up.
    /// </summary>
    private const int MAX_LOCKED_DB_PAUSE = 5;

    /// <summary>
    /// DataSource, UserName and Password are read in Open, together with DbName, to build the
    /// connection string through the factory.
    /// </summary>
    public String DataSource
    { get; set; }
    public String UserName
    { get; set; }
    public String Password
    { get; set; }

    /// <summary>
    /// Creates the connection object only once and reuses it on later calls. The factory receives
    /// read_only and decides how it shows up in the connection string.
    /// </summary>
    public override void Open(bool read_only = false)
    {
      try
      {
        if( null == DbConnection )
        {
          DbConnection = IDbFactory.CreateConnection();
        }

        string connectionString = IDbFactory.ConnectionString( DataSource, DbName, UserName, Password, read_only );

        // The connection string is set and Open called only when the connection is not already
        // open, so a repeated call does not throw.
        if( DbConnection.State != ConnectionState.Open )
        {
          DbConnection.ConnectionString = connectionString;
          DbConnection.Open();
        }

        // This line is logged even when the connection was already open and nothing else was done.
        DebugLog.Current.Write( "Db.Open", DebugLog.EntryType.Info, String.Format( "Source: {0}, Database opened.", DbName ) );
      }
      catch( System.Data.Common.DbException dbe )
      {
        DebugLog.Current.Write( "Db.Open", DebugLog.EntryType.Exception, String.Format( "Source: {0}, DbException: {1}", DbName, dbe.Message ) );
        // The connection is closed before the rethrow, so the object stays in place but closed,
        // and the next Open assigns the string and opens it again.
        DbConnection.Close();
        throw;
      }
    }

    /// <summary>
    /// Returns the first column of the first row as text. It returns null when the provider returns
    /// null and ToString of the value otherwise, so a DBNull becomes an empty string. errLoop
    /// counts the retries made so far, and isDisplayError decides what happens once they run out.
    /// </summary>
    internal string ExecuteScalar( string sql, bool isDisplayError, int errLoop )
    {
      String retString = null;

      try
      {
        using( DbCommand command = IDbFactory.CreateCommand() )
        {
          command.Connection = DbConnection;
          command.CommandText = sql;
          command.CommandType = CommandType.Text;
          object result = command.ExecuteScalar();

          if( null == result )
          {
            retString = null;
          }
          else
          {
            retString = result.ToString();
          }
        }
      }
      catch( System.Data.Common.DbException dbe )
      {
        DebugLog.Current.Write( "Db.ExecuteScalar", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, DBException: {2}", DbName, sql, dbe.Message ) );

        throw;
      }
      catch( System.OverflowException oe )
      {
        DebugLog.Current.Write( "Db.ExecuteScalar", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, OverflowException: {2}", DbName, sql, oe.Message ) );

        throw;
      }
      catch( System.NullReferenceException ne )
      {
        DebugLog.Current.Write( "Db.ExecuteScalar", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, NullReferenceException: {2}", DbName, sql, ne.Message ) );

        throw;
      }
      catch( System.InvalidOperationException ioe )
      {
        // Only this exact message ends the call at once; any other InvalidOperationException is
        // retried.
        if( ioe.Message.CompareTo( "Database is not open" ) == 0 )
        {
          DebugLog.Current.Write( "Db.ExecuteScalar", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, InvalidOperationException: {2}", DbName, sql, ioe.Message ) );

          throw;
        }
        else
        {
          // The result of the recursive call becomes the result of this call, so a value read on,
          // say, retry 12 is passed back up through every level.
          if( errLoop < MAX_LOCKED_DB )
          {
            Thread.Sleep( MAX_LOCKED_DB_PAUSE );
            retString = ExecuteScalar( sql, isDisplayError, errLoop + 1 );
          }
          else if( isDisplayError )
          {
            DebugLog.Current.Write( "Db.ExecuteScalar", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, isDisplayError == true", DbName, sql ) );
            throw;
          }
        }
      }

      return retString;
    }

    /// <summary>
    /// Follows the same flow and retry rules as ExecuteScalar, except that the scalar is converted
    /// to a byte array by SdConvert.ChangeType instead of ToString. A silent, exhausted retry
    /// returns null.
    /// </summary>
    internal byte[] ExecuteScalarBlob( string sql, bool isDisplayError, int errLoop )
    {
      byte[] retVal = null;

      try
      {
        using( DbCommand command = IDbFactory.CreateCommand() )
        {
          command.Connection = DbConnection;
          command.CommandText = sql;
          command.CommandType = CommandType.Text;

          retVal = SdConvert.ChangeType<Byte[]>( command.ExecuteScalar(), null );
        }
      }
      catch( System.Data.Common.DbException dbe )
      {
        DebugLog.Current.Write( "Db.ExecuteScalarBlob", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, DbException: {2}", DbName, sql, dbe.Message ) );
        throw;
      }
      catch( System.OverflowException oe )
      {
        DebugLog.Current.Write( "Db.ExecuteScalarBlob", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, OverflowException: {2}", DbName, sql, oe.Message ) );

        throw;
      }
      catch( System.NullReferenceException ne )
      {
        DebugLog.Current.Write( "Db.ExecuteScalarBlob", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, NullReferenceException: {2}", DbName, sql, ne.Message ) );

        throw;
      }
      catch( System.InvalidOperationException ioe )
      {
        if( ioe.Message.CompareTo( "Database is not open" ) == 0 )
        {
          DebugLog.Current.Write( "Db.ExecuteScalarBlob", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, InvalidOperationException: {2}", DbName, sql, ioe.Message ) );

          throw;
        }
        else
        {
          if( errLoop < MAX_LOCKED_DB )
          {
            Thread.Sleep( MAX_LOCKED_DB_PAUSE );
            retVal = ExecuteScalarBlob( sql, isDisplayError, errLoop + 1 );
          }
          else if( isDisplayError )
          {
            DebugLog.Current.Write( "Db.ExecuteScalarBlob", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, isDisplayError == true", DbName, sql ) );
            throw;
          }
        }
      }

      return retVal;
    }

    /// <summary>
    /// Runs a statement without reading any result. Unlike ExecuteScalar, both a "Database is not
    /// open" error and exhausted retries end in a logged rethrow, whatever isDisplayError holds.
    /// </summary>
    internal void ExecuteNonScalar( string sql, bool isDisplayError, int errLoop )
    {
      try
      {
        using( DbCommand command = IDbFactory.CreateCommand() )
        {
          command.Connection = DbConnection;
          command.CommandText = sql;
          command.CommandType = CommandType.Text;
          command.ExecuteNonQuery();
        }
      }
      catch( System.Data.Common.DbException dbe )
      {
        DebugLog.Current.Write( "Db.ExecuteNonScalar", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, DbException: {2}", DbName, sql, dbe.Message ) );
        throw;
      }
      catch( System.InvalidOperationException ioe )
      {
        // A retry needs a remaining count and also a message other than "Database is not open".
        // Failing either check leads to the log-and-rethrow branch.
        if( ( errLoop < MAX_LOCKED_DB ) && ( ioe.Message != "Database is not open" ) )
        {
          Thread.Sleep( MAX_LOCKED_DB_PAUSE );
          ExecuteNonScalar( sql, isDisplayError, errLoop + 1 );
        }
        else
        {
          DebugLog.Current.Write( "Db.ExecuteNonScalar", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, InvalidOperationException: {2}", DbName, sql, ioe.Message ) );
          throw;
        }
      }
      catch( System.StackOverflowException se )
      {
        DebugLog.Current.Write( "Db.ExecuteNonScalar", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, StackOverflowException: {2}", DbName, sql, se.Message ) );

        throw;
      }
      catch( System.NullReferenceException re )
      {
        DebugLog.Current.Write( "Db.ExecuteNonScalar", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, NullReferenceException: {2}", DbName, sql, re.Message ) );

        throw;
      }
    }

    /// <summary>
    /// Builds a provider parameter from a FieldValue. The name comes from ParamName, and the DbType
    /// follows the value's ValueType, with one case for each enum member.
    /// </summary>
    DbParameter MakeDbParameter( FieldValue value )
    {
      DbParameter parm = IDbFactory.CreateParameter();
      parm.ParameterName = value.ParamName;
      switch( value.Type )
      {
        case FieldValue.ValueType.Blob:
          parm.DbType = DbType.Binary;
          break;

        case FieldValue.ValueType.Bool:
          parm.DbType = DbType.Boolean;
          break;

        case FieldValue.ValueType.DateTime:
          parm.DbType = DbType.DateTime;
          break;

        case FieldValue.ValueType.Int32:
          parm.DbType = DbType.Int32;
          break;

        case FieldValue.ValueType.Int64:
          parm.DbType = DbType.Int64;
          break;

        case FieldValue.ValueType.String:
          parm.DbType = DbType.String;
          break;
      }

      // A negative size means none was given, so the provider default applies. For example, new
      // FieldValue(42) sets Size 4, new FieldValue("x") leaves Size unset, and a 16-byte array
      // sets Size 16.
      if( value.SizeBytes >= 0 )
      {
        parm.Size = value.SizeBytes;
      }

      parm.Value = value.Value;

      return parm;
    }

    /// <summary>
    /// Parameterized variant. Only the Value of each pair is used, so the parameter names come from
    /// each FieldValue.ParamName and not from the list keys.
    /// </summary>
    internal void ExecuteNonScalar( string sql, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<String, FieldValue>> parameters, bool isDisplayError, int errLoop )
    {
      try
      {
        using( DbCommand command = IDbFactory.CreateCommand() )
        {
          command.Connection = DbConnection;
          command.CommandText = sql;
          command.CommandType = CommandType.Text;

          // The parameters are built again on every retry, because each attempt creates a new
          // command.
          foreach( System.Collections.Generic.KeyValuePair<String, FieldValue> parm in parameters )
          {
            command.Parameters.Add( MakeDbParameter( parm.Value ) );
          }

          command.ExecuteNonQuery();
        }
      }
      catch( System.Data.Common.DbException dbe )
      {
        DebugLog.Current.Write( "Db.ExecuteNonScalar", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, DbException: {2}", DbName, sql, dbe.Message ) );
        throw;
      }
      catch( System.InvalidOperationException ioe )
      {
        // This overload retries every InvalidOperationException, including "Database is not open",
        // until errLoop reaches 3000.
        if( errLoop < MAX_LOCKED_DB )
        {
          Thread.Sleep( MAX_LOCKED_DB_PAUSE );
          ExecuteNonScalar( sql, parameters, isDisplayError, errLoop + 1 );
        }
        else
        {
          DebugLog.Current.Write( "Db.ExecuteNonScalar", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, InvalidOperationException: {2}", DbName, sql, ioe.Message ) );
          throw;
        }
      }
      catch( System.StackOverflowException se )
      {
        DebugLog.Current.Write( "Db.ExecuteNonScalar", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, StackOverflowException: {2}", DbName, sql, se.Message ) );

        throw;
      }
      catch( System.NullReferenceException re )
      {
        DebugLog.Current.Write( "Db.ExecuteNonScalar", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, NullReferenceException: {2}", DbName, sql, re.Message ) );

        throw;
      }
    }

    /// <summary>
    /// Fills a DataTable with the query result. When dataTable is given, its rows are cleared, it
    /// is refilled and the same object is returned. Otherwise a new table named tableName is
    /// created, or named "dt" when tableName is null or empty.
    /// </summary>
    internal DataTable SqlDataTable( string sql, string tableName, bool isDisplayError, DataTable dataTable = null )
    {
      try
      {
        using( DbDataAdapter adapter = IDbFactory.CreateDataAdaptor() )
        {
          adapter.SelectCommand = IDbFactory.CreateCommand();
          adapter.SelectCommand.CommandText = sql;
          adapter.SelectCommand.CommandType = CommandType.Text;
          adapter.SelectCommand.Connection = DbConnection;

          // The default name is used only for a newly created table; a table passed in keeps its
          // own name.
          if( String.IsNullOrEmpty( tableName ) )
          {
            tableName = "dt";
          }

          DataTable dt;

          if( null != dataTable )
          {
            dt = dataTable;
            // The table is emptied first so that rows from an earlier fill are not kept next to
            // the new ones.
            dt.Clear();
          }
          else
          {
            dt = new DataTable( tableName );
          }
          adapter.Fill( dt );

          return dt;
        }
      }
      catch( System.Data.Common.DbException dbe )
      {
        DebugLog.Current.Write( "Db.SqlDataTable", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, DbException: {2}", DbName, sql, dbe.Message ) );

        throw;
      }
      catch( System.OverflowException oe )
      {
        DebugLog.Current.Write( "Db.SqlDataTable", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, OverflowException: {2}", DbName, sql, oe.Message ) );

        throw;
      }
      catch( System.NullReferenceException ne )
      {
        DebugLog.Current.Write( "Db.SqlDataTable", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, NullReferenceException: {2}", DbName, sql, ne.Message ) );

        throw;
      }
    }

    /// <summary>
    /// Returns an open reader over the shared connection, and the caller must dispose it. Only a
    /// NullReferenceException is logged here before the rethrow.
    /// </summary>
    internal DbDataReader ExecuteReader( String sql )
    {
      try
      {
        using( DbCommand command = IDbFactory.CreateCommand() )
        {
          command.CommandText = sql;
          command.Connection = DbConnection;
          command.CommandType = CommandType.Text;

          return ( command.ExecuteReader() );
        }
      }
      catch( System.NullReferenceException ne )
      {
        DebugLog.Current.Write( "Db.ExecuteReader", DebugLog.EntryType.Exception, String.Format( "Source: {0}, Sql: {1}, NullReferenceException: {2}", DbName, sql, ne.Message ) );

        throw;
      }
    }

    /// <summary>
    /// Shares the other instance's connection object instead of opening a new one. Both instances
    /// then run on one connection, and a Close through either one affects both. The factory is
    /// replaced by dbFactory.
    /// </summary>
    internal void CopyFrom( DbSql db, IDbFactory dbFactory )
    {
      DbConnection = db.DbConnection;
      IDbFactory = dbFactory;
    }

    /// <summary>
    /// Returns true when the factory's table-check query yields at least one row. Any exception,
    /// such as one from a closed connection or a bad name, gives false instead of propagating.
    /// </summary>
    public bool IsValidTable( String table )
    {
      bool retVal = false;

      try
      {
        using( var reader = ExecuteReader( IDbFactory.GetValidTableQuery( table ) ) )
        {
          if( reader.HasRows )
          {
            retVal = true;
          }
        }
      }
      catch( Exception )
      {
      }

      return ( retVal );
    }

    internal long LastInsertRowId()
    {
      // The factory reads the id from the shared DbConnection, so the result depends on statements
      // run over that same connection, including those run by instances that share it through
      // CopyFrom.
      return IDbFactory.GetLastInsertRowID( DbConnection );
    }
  }
}
