/*
 * Oracle access for 64-bit systems. Each load and execute request becomes a
 * DbAccessCmd.CommandInfo naming the command and its argument. It is run on the OracleDbCmd
 * through the NativeApiServer, and the result is returned from the out parameter. DbDotNet then
 * checks that result and unpacks Data, so this class does no error handling of its own. Like
 * DbOracle32, it keeps its own static timeout cache.
 */
using Alvovio.Diag.Framework.NativeApi;
using Alvovio.Diag.Framework.NativeApi.Cmd;
using LibWin_DateTimeUtility = Alvovio.Diag.Framework.WinApi.DateTimeUtility;
using SymHelpSharedGlobals = Alvovio.Help.Globals;

namespace Alvovio.Help.Database
{
    public sealed class DbOracle64 : DbOracleAdo
    {
        #region Fields
        /// <summary>
        /// NativeApiServer.Current is read once when the object is created, and every command on
        /// this instance goes through that server.
        /// </summary>
        private readonly NativeApiServer _ApiServer = NativeApiServer.Current;
        private readonly OracleDbCmd _OracleDbCmd = new OracleDbCmd();
        #endregion Fields

        protected override int Default { get { return 30000; } }
        private static int? _SavedCommandTimeout;
        protected override int? SavedCommandTimeout { get { return _SavedCommandTimeout; } set { _SavedCommandTimeout = value; } }

        public DbOracle64(bool isAssemblyInPath)
        {
            _OracleDbCmd.IsAssemblyInPath = isAssemblyInPath;
        }

        #region Internal
        protected override DbAccessCmd.Result OnLoad(DbAccessCmd.ConnectionInfo connectionInfo)
        {
            // Load carries the whole ConnectionInfo, while the execute commands below carry only
            // the SQL string.
            var commandInfo = new DbAccessCmd.CommandInfo(DbAccessCmd.Command.Load, connectionInfo);

            DbAccessCmd.Result result = default(DbAccessCmd.Result);
            _OracleDbCmd.Run(_ApiServer, commandInfo, out result);

            return result;
        }

        protected override DbAccessCmd.Result OnExecuteRows(string sql)
        {
            var commandInfo = new DbAccessCmd.CommandInfo(DbAccessCmd.Command.ExecuteRows, sql);

            DbAccessCmd.Result result = default(DbAccessCmd.Result);
            _OracleDbCmd.Run(_ApiServer, commandInfo, out result);

            return result;
        }

        protected override DbAccessCmd.Result OnExecuteScalar(string sql)
        {
            var commandInfo = new DbAccessCmd.CommandInfo(DbAccessCmd.Command.ExecuteScalar, sql);

            DbAccessCmd.Result result = default(DbAccessCmd.Result);
            _OracleDbCmd.Run(_ApiServer, commandInfo, out result);

            return result;
        }

        protected override DbAccessCmd.Result OnExecuteNonScalar(string sql)
        {
            var commandInfo = new DbAccessCmd.CommandInfo(DbAccessCmd.Command.ExecuteNonScalar, sql);

            DbAccessCmd.Result result = default(DbAccessCmd.Result);
            _OracleDbCmd.Run(_ApiServer, commandInfo, out result);

            return result;
        }
        #endregion
    }
}
