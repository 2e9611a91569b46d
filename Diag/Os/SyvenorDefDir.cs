/*
 * Represents one definition sub-folder of a definition set, identified by a Guid generated per
 * instance, with one status entry per OS architecture. Write inserts the folder row and then each
 * status row under the same Guid. Read rebuilds the folders of a definition type, with their
 * statuses, from the stored rows. DeleteFromDb stores the database in _Db for the private helpers.
 * It passes Dir to DirDelete, then removes the definition file rows, the status and folder rows,
 * the linked registry values and the usage rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DataCollector.FileSys;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    public class SyvenorDefDir
    {
        /// <summary>
        /// Set only by DeleteFromDb; the private delete helpers read it, so they work only after
        /// that call.
        /// </summary>
        private Db _Db;
        internal string Guid { get; set; }
        public SyvenorDefDirTbl.Type Type { get; set; }
        public SyvenorDefTbl.Type DefType { get; set; }
        public List<SyvenorDefDirStatus> StatusList { get; private set; }
        public IDirectoryInfo Dir { get; set; }

        public SyvenorDefDir()
        {
            StatusList = new List<SyvenorDefDirStatus>();
            // A new folder gets a fresh Guid; AddDefDir replaces it with the stored one when
            // reading.
            Guid = SdGuid.Guid();
        }

        public void Write(Db db)
        {
            using (var sql = new Sql<SyvenorDefDirTbl>(db))
            {
                sql.AddField(SyvenorDefDirTbl.Guid, Guid);
                sql.AddField(SyvenorDefDirTbl.DefTypeIFK, (int) DefType);
                sql.AddField(SyvenorDefDirTbl.HawkingTypeI, (int) Type);
                sql.AddField(SyvenorDefDirTbl.HawkingType_LTH, Type.ToString());
                if (Dir != null)
                {
                    sql.AddField(SyvenorDefDirTbl.DirUidFK, Dir.UID);
                }
                sql.Insert();
            }

            // Status rows are written after the folder row and carry its Guid as their link.
            foreach (SyvenorDefDirStatus defDirStatus in StatusList)
            {
                defDirStatus.Write(db, Guid);
            }
        }

        /// <summary>
        /// True when any folder row exists for this definition type and folder UID; defFolder must
        /// not be null, since its UID is read.
        /// </summary>
        public static bool IsCollected(Db db, SyvenorDefTbl.Type type, IDirectoryInfo defFolder)
        {
            using (var sql = new Sql<SyvenorDefDirTbl>(db))
            {
                sql.Where.And(SyvenorDefDirTbl.DefTypeIFK, SqlWhere.Operator.EqualTo, (int) type);
                sql.Where.And(SyvenorDefDirTbl.DirUidFK, SqlWhere.Operator.EqualTo, defFolder.UID);
                return sql.IsRowsReturned();
            }
        }

        public SyvenorDefDirStatus FindDefStatus(SdOs.OsArchitecture osArch)
        {
            // Returns the first status for the architecture, or null when none was recorded.
            int index = StatusList.FindIndex(s => s.OsArch == osArch);
            if (index == -1) { return null; }
            return StatusList[index];
        }

        public SdCmdTbl.Status DeleteFromDb(Db db)
        {
            _Db = db;
            // Dir must be set, since every step uses Dir or Dir.UID; the method reports Complete
            // whenever no exception escapes.
            DeleteDefDirAndFiles();
            DeleteSyvenorDefDir();
            DeleteSymDefReg();

            return SdCmdTbl.Status.Complete;
        }

        void DeleteDefDirAndFiles()
        {
            new DirDelete(_Db).Delete(Dir);
            new Sql<SyvenorDefFileTbl>(_Db).TryDelete(new SqlWhere().And(SyvenorDefFileTbl.DirUidFK, SqlWhere.Operator.EqualTo, Dir.UID));
        }

        private void DeleteSyvenorDefDir()
        {
            // With no Guid there is nothing to match, so no rows are deleted; status rows go
            // before the folder row they refer to.
            if (String.IsNullOrEmpty(Guid)) { return; }

            using(var sql = new Sql<SyvenorDefDirStatusTbl>(_Db))
            {
                sql.TryDelete(new SqlWhere().And(SyvenorDefDirStatusTbl.GuidFK, SqlWhere.Operator.EqualTo, Guid));
            }
            
            using (var sql = new Sql<SyvenorDefDirTbl>(_Db))
            {
                sql.TryDelete(new SqlWhere().And(SyvenorDefDirTbl.Guid, SqlWhere.Operator.EqualTo, Guid));
            }
        }

        private void DeleteSymDefReg()
        {
            // The registry value ids are read first because the link rows holding them are deleted
            // below; ids whose lookup returns null are skipped.
            DataTable table = null;
            using (var sql = new Sql<SyvenorDefRegTbl>(_Db))
            {
                sql.AddField(SyvenorDefRegTbl.RegValueIdFK);
                sql.Where.And(SyvenorDefRegTbl.DirUidFK, SqlWhere.Operator.EqualTo, Dir.UID);
                table = sql.ExecuteRows();
            }
            foreach (DataRow row in table.Rows)
            {
                StRegValue stRegValue = StRegValue.Lookup(_Db, Convert.ToInt64(row.ItemArray[0]));
                if (stRegValue != null)
                {
                    stRegValue.Delete(_Db);
                }
            }
            using (var sql = new Sql<SyvenorDefRegTbl>(_Db))
            {
                sql.TryDelete(new SqlWhere().And(SyvenorDefRegTbl.DirUidFK, SqlWhere.Operator.EqualTo, Dir.UID));
            }
            using (var sql = new Sql<SyvenorDefUsageTbl>(_Db))
            {
                sql.TryDelete(new SqlWhere().And(SyvenorDefUsageTbl.DirUidFK, SqlWhere.Operator.EqualTo, Dir.UID));
            }
        }

        /// <summary>
        /// Loads the folder rows of defType, appending to the caller's list; database errors leave
        /// the list as it was.
        /// </summary>
        public static void Read(Db db, SyvenorDefTbl.Type defType, List<SyvenorDefDir> subDirList)
        {
            using (var sql = new Sql<SyvenorDefDirTbl>(db))
            {
                // The column order here fixes positions 0 to 3, which AddDefDir reads.
                sql.AddFields(SyvenorDefDirTbl.DefTypeIFK, SyvenorDefDirTbl.Guid, SyvenorDefDirTbl.DirUidFK, SyvenorDefDirTbl.HawkingTypeI);
                sql.Where.And(SyvenorDefDirTbl.DefTypeIFK, SqlWhere.Operator.EqualTo, (int) defType);
                try
                {
                    DataTable table = sql.ExecuteRows(DbException.Throw.No);                    
                    foreach (DataRow row in table.Rows)
                    {
                        subDirList.Add(AddDefDir(db, row));
                    }
                }
                catch (DbException) { }                
            }
        }

        static SyvenorDefDir AddDefDir(Db db, DataRow defRow)
        {
            var syvenorDefDir = new SyvenorDefDir();
            // The definition and folder types are converted from their stored string form with
            // ChangeType.
            syvenorDefDir.DefType = (defRow.ItemArray[0].ToString()).ChangeType<SyvenorDefTbl.Type>();
            syvenorDefDir.Guid = defRow.ItemArray[1].ToString();
            syvenorDefDir.Dir = DirectoryInfo.Lookup(db, ((defRow.ItemArray[2]).ToString()).ChangeType<long>());
            syvenorDefDir.Type = (defRow.ItemArray[3].ToString()).ChangeType<SyvenorDefDirTbl.Type>();
            // Statuses are looked up by the Guid read from the row, which has replaced the one the
            // constructor generated.
            SyvenorDefDirStatus.Read(db, syvenorDefDir.Guid, syvenorDefDir.StatusList);

            return syvenorDefDir;
        }
    }
}
