/*
 * Turns Oracle login details into a DbAccessCmd.ConnectionInfo, hands it to the subclass OnLoad,
 * and converts the reply into a Result for the caller.
 */
using System;
using LibWin.Api.Cmd;
using LibWin_Command = Alvovio.Diag.Framework.NativeApi.Cmd.DbAccessCmd;
using SymHelpSharedGlobals = Alvovio.Help.Globals;
using Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Help.Database
{
    public abstract class DbOracleAdo : DbOracle
    {
        #region Internal
        protected abstract LibWin_Command.Result OnLoad(LibWin_Command.ConnectionInfo connectionInfo);
        #endregion

        #region Load
        /// <summary>
        /// Returns an Error Result instead of throwing when the credential does not provide the
        /// Oracle fields.
        /// </summary>
        public override Result Load(Diag.DatabaseCredential credential)
        {
            Diag.IOracleCredentialFields oracleCredential = credential as Diag.IOracleCredentialFields;
            if (oracleCredential == null)
            {
                return new Result(Result.StatusType.Error, "Can't cast credential to IOracleCredentialFields");
            }

            LibWin_Command.ConnectionInfo connectionInfo;
            // When the user connection string is shown, it serves as the whole data source.
            // Otherwise the connection is described by database, server and port, with an empty
            // data source.
            if (oracleCredential.UserConnString.IsDisplayed)
            {
                connectionInfo =
                    new LibWin_Command.ConnectionInfo
                    {
                        DataSource = oracleCredential.UserConnString.Value,
                        User = oracleCredential.Username.Value,
                        Password = oracleCredential.Password.Value.GetStringInsecure()
                    };
            }
            else
            {
                connectionInfo =
                    new LibWin_Command.ConnectionInfo
                    {
                        DataSource = string.Empty,
                        DbName = oracleCredential.Database.Value,
                        User = oracleCredential.Username.Value,
                        Password = oracleCredential.Password.Value.GetStringInsecure(),
                        Server = oracleCredential.Server.Value,
                        Port = oracleCredential.Port.Value
                    };
            }

            // Convert maps the Success, Error, Exception and Unknown statuses onto the matching
            // Result fields.
            return Convert(OnLoad(connectionInfo));
        }

        public override Result Load(string datasource, string dbName, string user, SdSecureString password)
        {
            // The password is turned into a plain string before it goes into the connection info.
            LibWin_Command.ConnectionInfo connectionInfo =
                new LibWin_Command.ConnectionInfo(datasource, dbName, user, password.GetStringInsecure());

            return Convert(OnLoad(connectionInfo));
        }
        #endregion Load
    }
}
