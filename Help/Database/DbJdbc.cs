/*
 * Runs SQL through a JbcCmd built from JDBC connector settings. It either returns a whole
 * DataTable or streams the result rows into a table in the current user's Sdb database. The
 * timeout comes from DbTimeout's CommandTimeout, cached in a static field shared by all DbJdbc
 * instances, so the first call fixes it for the process. Failures are written to the developer log
 * with the SQL text and then rethrown.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Ipc;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Threading;
using System.Data;
using Alvovio.Diag.Database;

namespace Alvovio.Help.Database
{
    public class DbJdbc : DbTimeout, Alvovio.Diag.Framework.PS.IExecuteRows
    {
        #region Fields
        private readonly JbcCmd _JbcCmd;

        /// <summary>
        /// Backs SavedCommandTimeout; being static, one computed timeout serves every DbJdbc.
        /// </summary>
        private static int? _SavedCommandTimeout;  // Global for all instences of DbJdbc. 
        #endregion Fields

        /// <summary>
        /// Six minutes is 360 000 ms, used when no valid sqltimeout option is given.
        /// </summary>
        protected override int Default { get { return (int)TimeSpan.FromMinutes(6).TotalMilliseconds; } } // 6 Minutes
        /// <summary>
        /// Multiplier for the sqltimeout option, so a value of 45 becomes 45 000 ms.
        /// </summary>
        protected override int ConvertCommandLine { get { return 1000; } }
        protected override int? SavedCommandTimeout { get { return _SavedCommandTimeout; } set { _SavedCommandTimeout = value; } }
        public bool IsSQLAnywhere {get { return false; } }
        /// <summary>
        /// Delegates to the full constructor with dOptions set to null.
        /// </summary>
        public DbJdbc(
			string connectorJarPath,
            string javaPath,
            Alvovio.Diag.Framework.JdbcSettings jdbcSettings)
            : this(connectorJarPath, javaPath, null, jdbcSettings)
        {
        }

        public DbJdbc(
			string connectorJarPath,
            string javaPath,
            List<string> dOptions,
            Alvovio.Diag.Framework.JdbcSettings jdbcSettings)
        {
            //Convert the JdbcSettings structure into JdbcSettingsDotNet which can be marshalled.
            JdbcSettingsDotNet marshallableJdbcSettings = new JdbcSettingsDotNet()
            {
                Jars = connectorJarPath,
                Java = javaPath,
                DOptions = dOptions,
                JdbcSettings = jdbcSettings
            };

            // Created once and readonly, so each DbJdbc stays bound to the settings given here.
            _JbcCmd = new JbcCmd(marshallableJdbcSettings);
        }
        #region Execute Rows Normal
        /// <summary>
        /// Executes a given sql statement.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public DataTable ExecuteRows(string sql, string fileName = null, List<String> columns = null)
        {
            try
            {
                // execute rows will generate exception when there is an actual error, it will not return an empty table
                DataTable va = _JbcCmd.ExecuteRows(sql, CommandTimeout);
                return va;
            }
            catch (Exception ex)
            {
                ex.ReportTo(ReportException.To.DeveloperLog, sql);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }
        #endregion Execute Rows Normal
        public void ExecuteRowsStreaming(string destTableName, string sql, bool create_table = true)
        {
            using (var destDb = Alvovio.Help.Globals.UserSdb.Current.OpenDb())
            {
                try
                {
                    // All inserts run inside one transaction, which the finally block ends on both
                    // success and failure.
                    Alvovio.Diag.Framework.Sql.TransactionBegin(destDb);

                    var streamDbRows = new Diag.Database.StreamDbRowsToSdb(destDb);
                    int num_rows_to_process_at_once = 200;
                    int idleMillis = (int)TimeSpan.FromSeconds(30).TotalMilliseconds;
                    List<List<Object>> list_rows = new List<List<Object>>();
                    // The first callback receives a DataTable describing the result and creates
                    // the destination table only when create_table is true; the second receives
                    // each row as a list of values.
                    _JbcCmd.ExecuteRowsStreaming(destTableName,
                        sql,
                        (dt) =>
                        {
                            if (create_table) streamDbRows.CreateTableForStreaming(dt);
                        },
                        (row) =>
                        {
                            list_rows.Add(row);
                            // Rows are written in batches of 200: with 450 rows, batches go out at
                            // 200 and 400, and the last 50 after the call returns.
                            if (list_rows.Count >= num_rows_to_process_at_once)
                            {
                                streamDbRows.StreamRowsToSdb(list_rows);
                                list_rows.Clear();
                            }
                        },
                        idleMillis);

                    // Writes the final partial batch, which never reached the threshold inside the
                    // row callback.
                    if (list_rows.Count > 0)
                    {
                        streamDbRows.StreamRowsToSdb(list_rows);
                        list_rows.Clear();
                    }
                }
                catch (Exception ex)
                {
                    ex.ReportTo(ReportException.To.DeveloperLog, sql);
                    throw;
                }
                finally
                {
                    Diag.Framework.Sql.TransactionEnd(destDb);
                }
            }
        }
    }
}
