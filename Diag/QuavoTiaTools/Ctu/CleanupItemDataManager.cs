using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.QuavoTiaTools.Ctu
{
    /// <summary>
    /// The scanned and cleaned items in the report database (table CtuCleanup).
    /// </summary>
    internal static class CleanupItemDataManager
    {
        /// <summary>
        /// Stores each item (new ones are added, known ones updated); false when any failed.
        /// </summary>
        public static bool SaveItems(IEnumerable<CtuCleanupItem> items)
        {
            try
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    bool saved = true;
                    long nextId = NextId(db);
                    foreach (var item in items)
                    {
                        // A new item gets the next free id; Save finds stored items by it.
                        if (item.Id <= 0)
                            item.Id = nextId++;
                        if (item.CreatedOn == DateTime.MinValue)
                            item.CreatedOn = item.ModifiedOn = DateTime.UtcNow;
                        saved &= item.Save(db);
                    }
                    return saved;
                }
            }
            catch (Exception e)
            {
                LoggingHelper.LogCTUEntry(e.Message, SdCmdLogTbl.EntryType.Error);
                return false;
            }
        }

        private static long NextId(Db db)
        {
            long max = 0;
            using (var sql = new Sql(db, CtuCleanupTbl.ToString()))
            {
                sql.AddField(CtuCleanupTbl.Id);
                foreach (System.Data.DataRow row in sql.ExecuteRows().Rows)
                    max = Math.Max(max, Convert.ToInt64(row[0]));
            }
            return max + 1;
        }

        /// <summary>
        /// Removes the rows of items that an earlier clean left undeleted.
        /// </summary>
        public static bool CleanUndeletedItems()
        {
            try
            {
                using (Db db = App.Current.Sdb.OpenDb())
                using (var sql = new Sql(db, CtuCleanupTbl.ToString()))
                {
                    sql.Where.And(CtuCleanupTbl.IsDeleted, SqlWhere.Operator.EqualTo, false);
                    sql.Delete(DbException.Throw.Yes);
                    return true;
                }
            }
            catch (Exception e)
            {
                LoggingHelper.LogCTUEntry(e.Message, SdCmdLogTbl.EntryType.Error);
                return false;
            }
        }

        /// <summary>
        /// The items of one location and selection that are still there (not deleted).
        /// </summary>
        public static IEnumerable<CtuCleanupItem> GetItems(string location, string selection)
        {
            return Lookup(new SqlWhere()
                .And(CtuCleanupTbl.Location, SqlWhere.Operator.EqualTo, location)
                .And(CtuCleanupTbl.Selection, SqlWhere.Operator.EqualTo, selection)
                .And(CtuCleanupTbl.IsDeleted, SqlWhere.Operator.EqualTo, false));
        }

        /// <summary>
        /// The items a clean deleted, for the report.
        /// </summary>
        public static IEnumerable<CtuCleanupItem> GetCleanedItemsForCtuReport()
        {
            return Lookup(new SqlWhere().And(CtuCleanupTbl.IsDeleted, SqlWhere.Operator.EqualTo, true));
        }

        private static IEnumerable<CtuCleanupItem> Lookup(SqlWhere where)
        {
            try
            {
                using (Db db = App.Current.Sdb.OpenDb())
                {
                    return CtuCleanupItem.LookupList(db, where);
                }
            }
            catch (Exception e)
            {
                LoggingHelper.LogCTUEntry(e.Message, SdCmdLogTbl.EntryType.Error);
                return new List<CtuCleanupItem>();
            }
        }
    }
}
