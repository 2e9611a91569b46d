/*
 * Oracle access over JDBC. Load builds a JbcCmd from Java credential fields, and the row and
 * scalar hooks call it and wrap the outcome as a DbAccessCmd.Result for DbDotNet to throw or
 * unpack. Exceptions go to the developer log and come back as Exception-status results, which
 * ThrowIfError then rethrows. The credential Load must succeed before any execute call, since
 * _JbcCmd is assigned only there. Non-scalar execution and loading from separate strings throw
 * NotSupportedException.
 */
using System;
using Alvovio.Diag.Framework.NativeApi;
using Alvovio.Diag.Framework.NativeApi.Cmd;
using LibWin_DateTimeUtility = Alvovio.Diag.Framework.WinApi.DateTimeUtility;
using SymHelpSharedGlobals = Alvovio.Help.Globals;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Ipc;
using System.Data;

namespace Alvovio.Help.Database
{
    public class DbOracleJdbc : DbOracle
    {
        #region Fields
        private JbcCmd _JbcCmd;
        /// <summary>
        /// Static, so one cached timeout is shared by every DbOracleJdbc.
        /// </summary>
        private static int? _SavedCommandTimeout;  // Global for all instences of DbJdbc. 
        #endregion Fields

        /// <summary>
        /// Three minutes is 180 000 ms.
        /// </summary>
        protected override int Default { get { return (int)TimeSpan.FromMinutes(3).TotalMilliseconds; } }   // 3 Minutes
        /// <summary>
        /// The sqltimeout option is multiplied by 1000, so 20 becomes 20 000 ms.
        /// </summary>
        protected override int ConvertCommandLine { get { return 1000; } }
        protected override int? SavedCommandTimeout { get { return _SavedCommandTimeout; } set { _SavedCommandTimeout = value; } }
        /// <summary>
        /// A sqltimeout of 0 gives 0 × 1000 = 0, which DbTimeout replaces with -1.
        /// </summary>
        protected override int SqlTimeoutIf0 { get { return -1; } }

        #region Internal
        protected override DbAccessCmd.Result OnExecuteRows(string sql)
        {
            try
            {
                DataTable dataTable = _JbcCmd.ExecuteRows(sql, CommandTimeout);
                return new DbAccessCmd.Result(DbAccessCmd.Status.Success, dataTable);
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.DeveloperLog, sql);
                return new DbAccessCmd.Result(DbAccessCmd.Status.Exception, ex);
            }
        }

        protected override DbAccessCmd.Result OnExecuteScalar(string sql)
        {
            try
            {
                // The scalar call passes a fixed 30 000 ms rather than CommandTimeout, and its
                // failure log omits the SQL text.
                return new DbAccessCmd.Result(DbAccessCmd.Status.Success,
                    _JbcCmd.ExecuteScalar(sql, (int)TimeSpan.FromMilliseconds(30000).TotalMilliseconds));
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.DeveloperLog);
                return new DbAccessCmd.Result(DbAccessCmd.Status.Exception, ex);
            }
        }

        protected override DbAccessCmd.Result OnExecuteNonScalar(string sql)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Load
        public override Result Load(
            string datasource,
            string dbName,
            string user,
            Diag.Framework.WinApi.SdSecureString password)
        {
            throw new NotSupportedException();
        }

        public override Result Load(Diag.DatabaseCredential credential)
        {
            Diag.IJavaOracleCredentialFields oracleCredential = credential as Diag.IJavaOracleCredentialFields;
            if (oracleCredential == null)
            {
                return (new Result(Result.StatusType.Error, "Can't cast credential to IJavaOracleCredentialFields"));
            }

            // Driver, URL, user name and the password as plain text go into JdbcSettings, with the
            // Jars and Java values copied alongside.
            JdbcSettingsDotNet marshableJdbcSettings = new JdbcSettingsDotNet()
            {
                Jars = oracleCredential.Jars.Value,
                Java = oracleCredential.Java.Value,
                JdbcSettings = new JdbcSettings()
                {
                    Driver = oracleCredential.Driver.Value,
                    Url = oracleCredential.Url.Value,
                    Password = oracleCredential.Password.Value.GetStringInsecure(),
                    Username = oracleCredential.Username.Value
                }
            };

            try
            {
                _JbcCmd = new JbcCmd(marshableJdbcSettings);
                // Success carries an empty message; a failure while building JbcCmd becomes an
                // Exception Result rather than propagating.
                return new Result(Result.StatusType.Success, string.Empty);
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.DeveloperLog);
                return new Result(Result.StatusType.Exception, string.Empty, ex);
            }
        }
        #endregion Load
    }
}
