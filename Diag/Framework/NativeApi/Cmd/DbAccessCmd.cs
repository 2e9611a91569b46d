using System;
using System.Data.Common;

namespace Alvovio.Diag.Framework.NativeApi.Cmd
{
    /// <summary>
    /// Database access through a .NET provider, run in this process or sent to the native API
    /// server; every outcome comes back as a Result.
    /// </summary>
    [Serializable]
    public abstract class DbAccessCmd : NativeApiCmd
    {
        public enum Status
        {
            Unknown = 0,
            Success,
            Error,
            Exception
        }

        public enum Command
        {
            Load,
            ExecuteRows,
            ExecuteScalar,
            ExecuteNonScalar
        }

        /// <summary>
        /// default(Result) has Status Unknown: the command did not run.
        /// </summary>
        [Serializable]
        public struct Result
        {
            public Status Status;
            public object Data;

            public Result(Status status, object data)
            {
                Status = status;
                Data = data;
            }
        }

        [Serializable]
        public class ConnectionInfo
        {
            public string DataSource { get; set; }
            public string DbName { get; set; }
            public string User { get; set; }
            public string Password { get; set; }
            public string Server { get; set; }
            public int Port { get; set; }

            public ConnectionInfo()
            {
            }

            public ConnectionInfo(string dataSource, string dbName, string user, string password)
            {
                DataSource = dataSource;
                DbName = dbName;
                User = user;
                Password = password;
            }

            /// <summary>
            /// A data source is used as given; without one the address is built from server, port
            /// and database (service) name.
            /// </summary>
            public string ConnectionString
            {
                get
                {
                    var builder = new DbConnectionStringBuilder();
                    builder["Data Source"] = string.IsNullOrEmpty(DataSource)
                        ? string.Format("(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT={1}))(CONNECT_DATA=(SERVICE_NAME={2})))", Server, Port, DbName)
                        : DataSource;
                    builder["User Id"] = User;
                    builder["Password"] = Password;
                    return builder.ConnectionString;
                }
            }
        }

        [Serializable]
        public class CommandInfo
        {
            public Command Command { get; private set; }
            public ConnectionInfo ConnectionInfo { get; private set; }
            public string Sql { get; private set; }
            public bool IsAssemblyInPath { get; set; }

            public CommandInfo(Command command, ConnectionInfo connectionInfo)
            {
                Command = command;
                ConnectionInfo = connectionInfo;
            }

            public CommandInfo(Command command, string sql)
            {
                Command = command;
                Sql = sql;
            }
        }

        /// <summary>
        /// True when the provider assembly is taken from a folder of %Path% rather than from the
        /// registered providers.
        /// </summary>
        public bool IsAssemblyInPath { get; set; }

        /// <summary>
        /// Runs the command in the native API server and hands back the result it answered.
        /// </summary>
        public void Run(NativeApiServer server, CommandInfo commandInfo, out Result result)
        {
            commandInfo.IsAssemblyInPath = IsAssemblyInPath;
            result = Run<Result>(server, commandInfo, 30000);
        }
    }
}
