using LibWin.Api.Cmd;
using Alvovio.Diag.Framework.NativeApi;
using Alvovio.Diag.Framework.NativeApi.Cmd;
using Alvovio.Diag.Framework.WinApi;
using LibWin_Command = Alvovio.Diag.Framework.NativeApi.Cmd.DbAccessCmd;
using SymHelpSharedGlobals = Alvovio.Help.Globals;

namespace Alvovio.Help.Database
{
    public abstract class DbOracle : DbDotNet
    {
        #region Create
        /// <summary>
        /// Creates a DbOracle dependent on the type of Oracle connection it's using (JDBC or ADO.Net)
        /// and the type of system it's on (32-bit or 64-bit).
        /// </summary>
        /// <param name="isJdbcConnection">Whether or not the Oracle connection we're using is a Jdbc type.</param>
        /// <param name="is64BitSystem">Whether or not the system this is running on is 64-bit.</param>
        /// <param name="isAssemblyInPath">Whether or not the Oracle client assembly is in the value of %Path% environment variable.</param>
        /// <returns>A DbOracle in accordance with the specified parameters.</returns>
        public static DbOracle Create(bool isJdbcConnection, bool is64BitSystem, bool isAssemblyInPath)
        {
            // JDBC is chosen before bitness, so is64BitSystem and isAssemblyInPath are ignored for
            // JDBC connections.
            if (isJdbcConnection)
            {
                return new DbOracleJdbc();
            }

            // The cast gives the conditional expression a common type for both branches.
            return is64BitSystem ? (DbOracle)new DbOracle64(isAssemblyInPath) : new DbOracle32(isAssemblyInPath);
        }
        #endregion Create
    }
}
