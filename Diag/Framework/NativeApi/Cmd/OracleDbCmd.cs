/*
 * Runs Oracle SQL on an ADO.NET connection that stays open between commands. Execute dispatches on
 * CommandInfo.Command. A Load must come first: it opens the connection and keeps it in
 * _Connection, and the later query commands reuse it. Until then, each query returns an Error
 * result. Every query wraps either its data or its exception in a Result instead of throwing. The
 * provider factory comes either from Oracle.DataAccess.dll found on PATH or from the registered
 * provider.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;

namespace Alvovio.Diag.Framework.NativeApi.Cmd
{
    /// <summary>
    /// Oracle through the Oracle client's ADO.NET provider (Oracle.DataAccess).
    /// </summary>
    [Serializable]
    public sealed class OracleDbCmd : DbAccessCmd
    {
        /// <summary>
        /// Serves both as the invariant name for DbProviderFactories and as the namespace prefix of
        /// OracleClientFactory.
        /// </summary>
        private const string Provider = "Oracle.DataAccess.Client";

        /// <summary>
        /// Not serialized, so the open connection is never copied into a packet; it stays with the
        /// instance that opened it.
        /// </summary>
        [NonSerialized]
        private DbConnection _Connection;

        public Result LoadAssembly(ConnectionInfo connectionInfo, bool throwExceptionIfFailed)
        {
            try
            {
                var connection = GetFactory().CreateConnection();
                connection.ConnectionString = connectionInfo.ConnectionString;
                connection.Open();
                // Stored only after Open succeeds, so a failed load leaves any earlier connection
                // in place.
                _Connection = connection;
                return new Result(Status.Success, connection.ServerVersion);
            }
            catch (Exception ex)
            {
                if (throwExceptionIfFailed)
                    throw;
                return new Result(Status.Exception, ex);
            }
        }

        /// <summary>
        /// A command sent by DbOracle64, run in the native API server on this caller's connection.
        /// </summary>
        internal override object Execute(object parameter)
        {
            var info = (CommandInfo)parameter;
            // Taken from every command before dispatch, so GetFactory during a Load sees the
            // caller's choice.
            IsAssemblyInPath = info.IsAssemblyInPath;
            switch (info.Command)
            {
                case Command.Load:
                    // Throws on failure, so a failed load reaches the caller as the server's
                    // exception rather than as a Result.
                    return LoadAssembly(info.ConnectionInfo, throwExceptionIfFailed: true);
                case Command.ExecuteRows:
                    return ExecuteRows(info.Sql);
                case Command.ExecuteScalar:
                    return ExecuteScalar(info.Sql);
                // Any command value other than the three above runs as a non-query.
                default:
                    return ExecuteNonScalar(info.Sql);
            }
        }

        public Result ExecuteRows(string sql)
        {
            return Execute(sql, command =>
            {
                var table = new DataTable();
                // The whole reader is loaded into the table before the command is disposed, so the
                // result no longer depends on the connection.
                using (var reader = command.ExecuteReader())
                {
                    table.Load(reader);
                }
                return table;
            });
        }

        public Result ExecuteScalar(string sql)
        {
            return Execute(sql, command => command.ExecuteScalar());
        }

        public Result ExecuteNonScalar(string sql)
        {
            // The result is the affected-row count that ExecuteNonQuery returns.
            return Execute(sql, command => command.ExecuteNonQuery());
        }

        /// <summary>
        /// A missing connection gives an Error result without trying to run anything. The command
        /// is disposed once execute returns, so the delegate must fully materialize its result.
        /// </summary>
        private Result Execute(string sql, Func<DbCommand, object> execute)
        {
            if (_Connection == null)
                return new Result(Status.Error, "The Oracle connection is not loaded.");
            try
            {
                using (var command = _Connection.CreateCommand())
                {
                    command.CommandText = sql;
                    return new Result(Status.Success, execute(command));
                }
            }
            catch (Exception ex)
            {
                return new Result(Status.Exception, ex);
            }
        }

        private DbProviderFactory GetFactory()
        {
            if (IsAssemblyInPath)
            {
                // Entries are split on the path separator and stripped of quotes, and the first
                // directory holding the DLL wins. An unset PATH becomes one empty entry, which
                // checks Oracle.DataAccess.dll relative to the current directory.
                foreach (var dir in (Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator))
                {
                    var file = Path.Combine(dir.Trim('"'), "Oracle.DataAccess.dll");
                    if (File.Exists(file))
                    {
                        // Passing true makes a missing factory type throw instead of returning
                        // null. The static Instance field holds the factory.
                        var type = Assembly.LoadFrom(file).GetType(Provider + ".OracleClientFactory", true);
                        return (DbProviderFactory)type.GetField("Instance").GetValue(null);
                    }
                }
            }
            // Used when IsAssemblyInPath is off or when no PATH directory has the DLL.
            return DbProviderFactories.GetFactory(Provider);
        }
    }
}
