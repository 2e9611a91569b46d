/*
 * Gives callers one interface over several database back ends. Subclasses supply the raw OnExecute
 * hooks and the Load overloads. The public Execute methods turn each DbAccessCmd.Result into plain
 * values or thrown exceptions. Every Execute call runs the subclass hook first, then ThrowIfError,
 * and only then reads Data, so failures reach callers as exceptions rather than status codes.
 * Convert lets subclasses return a load outcome as a Result object instead.
 */
using System;
using Alvovio.Diag.Framework.NativeApi;
using Alvovio.Diag.Framework.NativeApi.Cmd;
using LibWin_DateTimeUtility = Alvovio.Diag.Framework.WinApi.DateTimeUtility;
using SymHelpSharedGlobals = Alvovio.Help.Globals;
using System.Data;
using Alvovio.Diag.Framework.WinApi;

namespace Alvovio.Help.Database
{
    public abstract class DbDotNet : DbTimeout
    {
        #region Internal
        protected abstract DbAccessCmd.Result OnExecuteRows(string sql);
        protected abstract DbAccessCmd.Result OnExecuteScalar(string sql);
        protected abstract DbAccessCmd.Result OnExecuteNonScalar(string sql);
        #endregion

        #region LoadAssembly
        public abstract Result Load(string datasource, string dbName, string user, SdSecureString password);
        public abstract Result Load(Diag.DatabaseCredential credential);
        #endregion LoadAssembly

        #region ThrowIfError
        /// <summary>
        /// Only the Exception and Error statuses throw; Success and any other status return without
        /// effect, leaving Data for the caller to unpack.
        /// </summary>
        internal void ThrowIfError(DbAccessCmd.Result result) 
        {
            if (result.Status == DbAccessCmd.Status.Exception)
            {
                // An Exception status must carry an Exception in Data, since this cast rethrows it
                // as it is.
                throw (Exception)result.Data;
            }
            else if (result.Status == DbAccessCmd.Status.Error)
            {
                Exception exception = result.Data as Exception;
                if (exception != null)
                {
                    throw exception;
                }
                else
                {
                    // An Error whose Data is not an Exception, such as a message string, is
                    // wrapped so its text becomes the exception message.
                    throw new Exception(result.Data.ToString());
                }
            }
        }
        #endregion ThrowIfError

        #region Execute SQL
        public DataTable ExecuteRows(string sql) 
        {
            DbAccessCmd.Result result = OnExecuteRows(sql);
            ThrowIfError(result);

            // Data may be a DataTable or a DataSet. A DataSet yields its first table, or a new
            // empty table if it has none, and any other type, including null, throws with the type
            // named.
            DataTable table = result.Data as DataTable;
            if (table != null)
            {
                return table;
            }

            DataSet ds = result.Data as DataSet;
            if (ds == null)
            {
                throw new Exception(
                    string.Format("Did not return valid data.  Returned type: {0}", result.Data == null ? "NULL" : result.Data.GetType().ToString()));
            }

            if (ds.Tables.Count == 0)
            {
                return new DataTable();
            }
            else
            {
                return ds.Tables[0];
            }
        }

        public string ExecuteScalar(string sql) 
        {
            DbAccessCmd.Result result = OnExecuteScalar(sql);
            ThrowIfError(result);

            // Returns null if the scalar came back as null in Data.
            return result.Data == null ? null : result.Data.ToString();
        }

        public void ExecuteNonScalar(string sql) 
        {
            DbAccessCmd.Result result = OnExecuteNonScalar(sql);
            ThrowIfError(result);
        }
        #endregion Execute SQL

        protected Result Convert(DbAccessCmd.Result result) 
        {
            return new Result(result);
        }
    }
}
