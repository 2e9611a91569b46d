/*
 * Runs single SQLite statements against a database file named by path, opening and closing one
 * connection for each call.
 */
using System;
using System.Data.SQLite;
using System.Linq;

using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools
{
    public class SqliteUtility
    {
        /// <summary>
        /// Delete Records.
        /// </summary>
        /// <param name="databasePath"></param>
        /// <param name="tableName"></param>
        public static int Delete(string databasePath, string tableName)
        {
            // Deletes every row of the table; the name is double-quoted with inner quotes doubled,
            // so my"t becomes "my""t", and null becomes an empty name.
            return ExecuteNonQuery(databasePath, string.Format("Delete from \"{0}\"", (tableName ?? string.Empty).Replace("\"", "\"\"")));
        }

        /// <summary>
        /// Executes the Specific Query.
        /// </summary>
        /// <param name="databasePath"></param>
        /// <param name="commandText"></param>
        public static int ExecuteNonQuery(string databasePath, string commandText)
        {
            int result = 0;            
            
            try
            {
                using (SQLiteConnection cnn = new SQLiteConnection(string.Format("Data Source={0};Version=3;New=False;Compress=True;", databasePath)))
                {
                    cnn.Open();
                    // Returns the number of affected rows; any failure is logged as a warning and
                    // the method returns 0.
                    result = new SQLiteCommand(commandText, cnn).ExecuteNonQuery();
                    cnn.Close();
                }

                return result;
            }
            catch (Exception ex)
            {
                LoggingHelper.LogCTUEntry(string.Format("ExecuteNonQuery failed: {0}", ex.Message), SdCmdLogTbl.EntryType.Warning);
            }

            return result;
        }
    }
}
