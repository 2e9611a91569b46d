/*
 * Oracle access for 32-bit systems. Loading and each execute hook are forwarded straight to one
 * OracleDbCmd, and its DbAccessCmd.Result is returned unchanged for DbDotNet to check and unpack.
 * The cached command timeout lives in this class's own static field, separate from the other
 * Oracle classes.
 */
using Alvovio.Diag.Framework.NativeApi;
using Alvovio.Diag.Framework.NativeApi.Cmd;
using LibWin_DateTimeUtility = Alvovio.Diag.Framework.WinApi.DateTimeUtility;
using SymHelpSharedGlobals = Alvovio.Help.Globals;

namespace Alvovio.Help.Database
{
    public sealed class DbOracle32 : DbOracleAdo
    {
        #region Fields
        private readonly OracleDbCmd _OracleDbCmd = new OracleDbCmd();
        #endregion Fields

        protected override int Default { get { return 30000; } }
        private static int? _SavedCommandTimeout;
        protected override int? SavedCommandTimeout { get { return _SavedCommandTimeout; } set { _SavedCommandTimeout = value; } }

        public DbOracle32(bool isAssemblyInPath)
        {
            // Set in the constructor, ahead of any load, so the command knows whether the Oracle
            // client assembly is on the Path variable.
            _OracleDbCmd.IsAssemblyInPath = isAssemblyInPath;
        }

        #region Internal
        protected override DbAccessCmd.Result OnLoad(DbAccessCmd.ConnectionInfo connectionInfo)
        {
            // Passes throwExceptionIfFailed as true when loading the client assembly with these
            // connection details.
            return _OracleDbCmd.LoadAssembly(connectionInfo, throwExceptionIfFailed: true);
        }

        protected override DbAccessCmd.Result OnExecuteRows(string sql)
        {
            return _OracleDbCmd.ExecuteRows(sql);
        }

        protected override DbAccessCmd.Result OnExecuteScalar(string sql)
        {
            return _OracleDbCmd.ExecuteScalar(sql);
        }

        protected override DbAccessCmd.Result OnExecuteNonScalar(string sql)
        {
            return _OracleDbCmd.ExecuteNonScalar(sql);
        }
        #endregion
    }
}
