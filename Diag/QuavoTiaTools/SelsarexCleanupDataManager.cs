/*
 * Reads and writes the cleanup tracking rows in the user database. SaveItems writes a batch inside
 * one transaction and under a static lock, stamping each item with the current UTC time. The two
 * getters split rows on whether Status equals Failed. WasSelsarexCleanupRun checks the task table
 * for a RemoveSelsarexItem_LT entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools
{
    public static class SelsarexCleanupDataManager
    {
        /// <summary>
        /// Serializes SaveItems calls within the process, so two batches never share a transaction
        /// window.
        /// </summary>
        private static Object saveLock = new Object();

        public static bool SaveItems(IEnumerable<SelsarexCleanupItem> items)
        {
            lock (saveLock)
            {
                using (var sdbDb = Alvovio.Help.Globals.UserSdb.Current.OpenDb())
                {
                    // The transaction starts before the loop, so either every item in the batch
                    // commits or the rollback leaves none written.
                    Sql.TransactionBegin(sdbDb);
                    try
                    {
                        foreach (var item in items)
                        {
                            // Stamped just before each save, so items in one batch can carry
                            // slightly different times.
                            item.ModifiedOn = DateTime.UtcNow;
                            item.Save(sdbDb);
                        }
                        Sql.TransactionEnd(sdbDb);
                        return true;
                    }
                    catch (Exception)
                    {
                        // An exception from any item's Save or from the commit rolls back the
                        // whole batch and yields false; the exception is not logged. Failures in
                        // OpenDb or TransactionBegin occur outside this try and propagate.
                        Sql.TransactionRollBack(sdbDb);
                        return false;
                    }
                }
            }
        }

        public static IEnumerable<SelsarexCleanupItem> GetDeletedItems()
        {
            // Here "deleted" means every row whose status is anything other than Failed.
            return GetSelsarexCleanupItems(SqlWhere.Operator.NotEqual);
        }

        public static IEnumerable<SelsarexCleanupItem> GetNonDeletedItems()
        {
            // Only rows whose status is Failed.
            return GetSelsarexCleanupItems(SqlWhere.Operator.Equal);
        }

        private static IEnumerable<SelsarexCleanupItem> GetSelsarexCleanupItems(SqlWhere.Operator Operator)
        {
            List<SelsarexCleanupItem> result = new List<SelsarexCleanupItem>();
            using (var sdbDb = Alvovio.Help.Globals.UserSdb.Current.OpenDb())
            {
                using (Sql cmdSql = new Sql(sdbDb, SelsarexCleanupTbl.ToString()))
                {
                    cmdSql.AddFields(SelsarexCleanupTbl.Path,
                        SelsarexCleanupTbl.Status,
                        SelsarexCleanupTbl.Type,
                        SelsarexCleanupTbl.IsMarkedForDeletion,
                        SelsarexCleanupTbl.ModifiedOn);
                    // The enum is compared as its integer value.
                    cmdSql.Where.And(SelsarexCleanupTbl.Status, Operator, (int) SelsarexDeletionStatus.Failed);
                    // Rows come back ordered by path, ascending.
                    cmdSql.AddOrderBy(SelsarexCleanupTbl.Path, Sql.OrderBy.Ascending);

                    DataRowCollection rows = cmdSql.ExecuteRows().Rows;
                    foreach (DataRow row in rows)
                    {
                        // A row that does not convert, such as a ModifiedOn value DateTime.Parse
                        // cannot read, is logged and skipped. The result can therefore hold fewer
                        // items than there are rows.
                        try
                        {
                            result.Add(new SelsarexCleanupItem()
                            {
                                Path = row["Path"].ToString(),
                                Status = (SelsarexDeletionStatus)row["Status"],
                                Type = (SelsarexItemType)row["Type"],
                                IsMarkedForDeletion = (bool)row["IsMarkedForDeletion"],
                                ModifiedOn = DateTime.Parse(row["ModifiedOn"].ToString())
                            });
                        }
                        catch (Exception e)
                        {
                            LoggingHelper.LogNATEntry(e.Message, Alvovio.Diag.Tables.SdCmdLogTbl.EntryType.UnhandledException);
                        }
                    }
                }
            }

            // A fully built list is returned after the database has been closed.
            return result;
        }

        public static bool WasSelsarexCleanupRun()
        {
            try
            {
                using (var sdbDb = Alvovio.Help.Globals.UserSdb.Current.OpenDb())
                {
                    // Only the existence of a matching row matters; the selected field is not
                    // read.
                    var cmdSql = new Sql(sdbDb, AgentTaskTbl.ToString());
                    cmdSql.AddField(AgentTaskTbl.TaskName);
                    cmdSql.Where.And(AgentTaskTbl.TaskName, SqlWhere.Operator.Equal, "RemoveSelsarexItem_LT");
                    // Any logged RemoveSelsarexItem_LT task counts as a run; an error counts as no
                    // run.
                    return cmdSql.ExecuteRows().Rows.Count > 0;
                }
            }
            catch (Exception e)
            {
                LoggingHelper.LogNATEntry(e.Message, SdCmdLogTbl.EntryType.UnhandledException);
                return false;
            }
        }
    }
}
