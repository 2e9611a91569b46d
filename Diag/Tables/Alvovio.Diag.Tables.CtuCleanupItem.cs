using Alvovio.Diag.Framework;
using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Item class for set "CtuCleanup".
    /// </summary>
    public class CtuCleanupItem : TableRow<CtuCleanupItem, CtuCleanupTbl>
    {
        /// <summary>
        /// Unique CTU cleanup ID 
        /// This uniquely identifies a CTU cleanup item 
        /// in the registry or file system
        /// </summary>
        [FieldProperty(typeof(CtuCleanupTbl), CtuCleanupTbl.Fields.Id)]
        public long Id { get; set; }

        /// <summary>
        /// CTU Cleanup location 
        /// This indicates the type of location that is being cleaned up
        /// Possible Locations include 
        /// Registry 
        /// FileSystem 
        /// CreatedOn 
        /// WMI 
        /// ScheduledTasks
        /// </summary>
        [FieldProperty(typeof(CtuCleanupTbl), CtuCleanupTbl.Fields.Location)]
        public String Location { get; set; }

        /// <summary>
        /// CTU Cleanup selection 
        /// This indicates the type of selection that is being cleaned up
        /// Possible Selections include 
        /// LoadAppInit_DLLs 
        /// Persistent_TTY 
        /// Startup TTY 
        /// Job TTY 
        /// etc 
        /// </summary>
        [FieldProperty(typeof(CtuCleanupTbl), CtuCleanupTbl.Fields.Selection)]
        public String Selection { get; set; }

        /// <summary>
        /// CTU Cleanup Path 
        /// This indicates the path that is being cleaned up
        /// </summary>
        [FieldProperty(typeof(CtuCleanupTbl), CtuCleanupTbl.Fields.Path)]
        public String Path { get; set; }

        /// <summary>
        /// Path size 
        /// This is size of a particular file that is being cleaned up 
        /// </summary>
        [FieldProperty(typeof(CtuCleanupTbl), CtuCleanupTbl.Fields.Size)]
        public long Size { get; set; }

        /// <summary>
        /// CTU Cleanup Error Status
        /// This indicates the error (if any) while executing CTU cleanup                             
        /// </summary>
        [FieldProperty(typeof(CtuCleanupTbl), CtuCleanupTbl.Fields.IsError)]
        public Boolean IsError { get; set; }

        /// <summary>
        /// Cleaned up status 
        /// This indicates whether the item was cleaned up (deleted by CTU)                   
        /// </summary>
        [FieldProperty(typeof(CtuCleanupTbl), CtuCleanupTbl.Fields.IsDeleted)]
        public Boolean IsDeleted { get; set; }

        /// <summary>
        /// CTU Cleanup Warning Status
        /// This indicates the warning (if any) while executing CTU cleanup                     
        /// </summary>
        [FieldProperty(typeof(CtuCleanupTbl), CtuCleanupTbl.Fields.IsWarning)]
        public Boolean IsWarning { get; set; }

        /// <summary>
        /// Created Timestamp
        /// </summary>
        [FieldProperty(typeof(CtuCleanupTbl), CtuCleanupTbl.Fields.CreatedOn)]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// Modified Timestamp
        /// </summary>
        [FieldProperty(typeof(CtuCleanupTbl), CtuCleanupTbl.Fields.ModifiedOn)]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// Save changes made to a row or write to the database if row does not exist.
        /// </summary>
        /// <param name="db">existing database</param>
        /// <returns>true on success</returns>
        public bool Save(Db db)
        {
            // The query is scoped to this table and disposed when Save returns, on both the
            // success path and the DbException path.
            using (Sql query = new Sql(db, CtuCleanupTbl.ToString()))
            {
                // Id and Path are selected only so the existence check has columns to read. Save
                // uses only the row count, not the values.
                query.AddField(CtuCleanupTbl.Id);
                query.AddField(CtuCleanupTbl.Path);
                // Existence is decided by Id alone. A new item whose Id has never been stored
                // takes the insert branch even if another row holds the same Location, Selection
                // and Path.
                query.Where.And(CtuCleanupTbl.Id, SqlWhere.Operator.EqualTo, this.Id);

                try
                {
                    // No matching row means the item is new. One or more rows means it is treated
                    // as existing, and every row matching the same Where clause is updated.
                    if (query.ExecuteRows().Rows.Count == 0)
                    {
                        // Id is an AutoInc column, so the value for a new row is assigned on
                        // insert rather than by this check.
                        Write(db);
                    }
                    else
                    {
                        // ModifiedOn is stamped before Update because it is in the column list
                        // below. Setting it after the call would write the previous timestamp.
                        ModifiedOn = DateTime.UtcNow;
                        // Every column except Id is written back, including CreatedOn. The stored
                        // creation time is therefore replaced by whatever this object currently
                        // holds.
                        Update(db, new List<Field> {
                            CtuCleanupTbl.Location,
                            CtuCleanupTbl.Selection,
                            CtuCleanupTbl.Path,
                            CtuCleanupTbl.Size,
                            CtuCleanupTbl.IsError,     
                            CtuCleanupTbl.IsDeleted,   
                            CtuCleanupTbl.CreatedOn,   
                            CtuCleanupTbl.ModifiedOn,
                            CtuCleanupTbl.IsWarning }, query.Where);
                    }
                    // True means the insert or update ran without a DbException. It does not
                    // confirm that any particular column changed.
                    return true;
                }
                catch (DbException)
                {
                    // Only DbException is turned into false. Any other exception type propagates
                    // to the caller.
                    return false;
                }
            }
        }

        /// <summary>
        /// Handle the removal of table item.
        /// </summary>
        /// <returns>Status of the removal.</returns>
        public virtual CtuCleanupResult Remove()
        {
            // The base row knows nothing about how to remove its location, so it reports Error.
            // Types that can remove an item are expected to override this method.
            return CtuCleanupResult.Error;
        }
    }
}
