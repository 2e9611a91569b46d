using Alvovio.Diag.Framework;
using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// Item class for set "CtuStartup".
    /// </summary>
    public class CtuStartupItem : TableRow<CtuStartupItem, CtuStartupTbl>
    {
        /// <summary>
        /// Unique Id for CTU Startup Item
        /// </summary>
        [FieldProperty(typeof(CtuStartupTbl), CtuStartupTbl.Fields.Id)]
        public long Id { get; set; }

        /// <summary>
        /// InitialStatus Enum for CTU Startup Item
        /// Status upon initial ingest. Once set, should no longer change except 
        /// in the case of new ingest cycle of same USN.
        /// </summary>
        [FieldProperty(typeof(CtuStartupTbl), CtuStartupTbl.Fields.InitialStatus)]
        public CtuStartupItemStatus InitialStatus { get; set; }

        /// <summary>
        /// CurrentStatus Enum for CTU Startup Item
        /// Only change to current status should come from CTU.
        /// </summary>
        [FieldProperty(typeof(CtuStartupTbl), CtuStartupTbl.Fields.CurrentStatus)]
        public CtuStartupItemStatus CurrentStatus { get; set; }

        /// <summary>
        /// Program Name for CTU Startup Item
        /// Not guaranteed to exist. As much of this data will be pulled from the registry and json data.
        /// </summary>
        [FieldProperty(typeof(CtuStartupTbl), CtuStartupTbl.Fields.ProgramName)]
        public string ProgramName { get; set; }

        /// <summary>
        /// Publisher for CTU Startup Item
        /// Not guaranteed to exist. As much of this data will be pulled from the registry and json data.
        /// </summary>
        [FieldProperty(typeof(CtuStartupTbl), CtuStartupTbl.Fields.Publisher)]
        public string Publisher { get; set; }

        /// <summary>
        /// FileName for CTU Startup Item
        /// Not guaranteed to exist. As much of this data will be pulled from the registry and json data.
        /// </summary>
        [FieldProperty(typeof(CtuStartupTbl), CtuStartupTbl.Fields.FileName)]
        public string FileName { get; set; }

        /// <summary>
        /// StartupType Enum for CTU Startup Item
        /// </summary>
        [FieldProperty(typeof(CtuStartupTbl), CtuStartupTbl.Fields.StartupType)]
        public CtuStartupItemType StartupType { get; set; }

        /// <summary>
        /// Specific Location (path) for CTU Startup Item
        /// </summary>
        [FieldProperty(typeof(CtuStartupTbl), CtuStartupTbl.Fields.Path)]
        public string Path { get; set; }

        /// <summary>
        /// Boolean to determine if there was an error with the CTU Startup Item
        /// </summary>
        [FieldProperty(typeof(CtuStartupTbl), CtuStartupTbl.Fields.IsError)]
        public bool IsError { get; set; }

        /// <summary>
        /// String containing the error message if there was an error with the CTU Startup Item
        /// </summary>
        [FieldProperty(typeof(CtuStartupTbl), CtuStartupTbl.Fields.ErrorMessage)]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Created Timestamp
        /// </summary>
        [FieldProperty(typeof(CtuStartupTbl), CtuStartupTbl.Fields.CreatedOn)]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// Modified Timestamp
        /// </summary>
        [FieldProperty(typeof(CtuStartupTbl), CtuStartupTbl.Fields.ModifiedOn)]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// isCorrupt
        /// </summary>
        [FieldProperty(typeof(CtuStartupTbl), CtuStartupTbl.Fields.IsCorrupt)]
        public bool IsCorrupt { get; set; }

        /// <summary>
        /// Program Description for CTU Startup Item
        /// </summary>
        [FieldProperty(typeof(CtuStartupTbl), CtuStartupTbl.Fields.ProgramDescription)]
        public string ProgramDescription { get; set; }

        /// <summary>
        /// Save changes made to a row or write to the database if row does not exist.
        /// </summary>
        /// <param name="db">existing database</param>
        /// <returns>true on success</returns>
        public bool Save(Db db)
        {
            // The query is scoped to this table and disposed on every exit from Save, including
            // the DbException path.
            using (Sql query = new Sql(db, CtuStartupTbl.ToString()))
            {
                query.AddField(CtuStartupTbl.Id);
                // An item is matched by Id only. The same Where clause is reused by Update below,
                // so the update touches exactly the rows that were counted.
                query.Where.And(CtuStartupTbl.Id, SqlWhere.Operator.EqualTo, this.Id);

                try
                {
                    // Zero matching rows means a new item, and the whole row is inserted with
                    // every property, including InitialStatus and CreatedOn.
                    if (query.ExecuteRows().Rows.Count == 0)
                    {
                        // Id is AutoInc, so the stored row receives its Id from the database
                        // rather than from this check.
                        Write(db);
                    }
                    else
                    {
                        // ModifiedOn is set first because it is one of the columns written by
                        // Update. Setting it after the call would leave the old time in the table.
                        ModifiedOn = DateTime.UtcNow;
                        // Only status, error and modification columns are written on update.
                        // InitialStatus, CreatedOn, names, paths, type, IsCorrupt and
                        // ProgramDescription keep the values from the first insert. This is what
                        // keeps InitialStatus fixed after ingest, so adding it here would break
                        // that rule.
                        Update(db, new List<Field> {
                           CtuStartupTbl.CurrentStatus,
                           CtuStartupTbl.IsError,   
                           CtuStartupTbl.ErrorMessage,   
                           CtuStartupTbl.ModifiedOn }, query.Where);
                    }
                    // True means no DbException was thrown during the check and the write. It does
                    // not report how many rows changed.
                    return true;
                }
                catch (DbException)
                {
                    // Only DbException is mapped to false. Other exceptions reach the caller.
                    return false;
                }
            }
        }
    }
}
