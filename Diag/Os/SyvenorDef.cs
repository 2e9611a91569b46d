/*
 * Holds one definition set as stored in SyvenorDefTbl: its type, folder, usage file, definition
 * info file and list of sub-folders. Write inserts one row. Read loads the first row for a type
 * and, only if that succeeds, appends that type's folder rows to SubDirList through
 * SyvenorDefDir.Read, which FindDefDir then searches. GetOsArchitecture turns a catalog type into
 * an OS architecture, with PerOs falling back to the system's recorded architecture.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    public class SyvenorDef
    {
        public enum CatalogType
        {
            PerOs,
            Win32,
            Win64
        }

        public SyvenorDefTbl.Type Type { get; set; }
        public IDirectoryInfo Dir { get; set; }
        public IFileInfo UsageFile { get; set; }
        public IFileInfo DefInfoFile { get; set; }
        public virtual CatalogType CatalogOs { get { return CatalogType.PerOs; } }
        internal List<SyvenorDefDir> SubDirList { get; private set; }

        public SyvenorDef()
        {
            SubDirList = new List<SyvenorDefDir>();
        }

        /// <summary>
        /// Win32 and Win64 map directly; PerOs uses the architecture stored for this system, and if
        /// that lookup throws, the running application's own architecture.
        /// </summary>
        public static SdOs.OsArchitecture GetOsArchitecture(Db db, SyvenorDef.CatalogType osType)
        {
            switch (osType)
            {
                case SyvenorDef.CatalogType.Win32: return SdOs.OsArchitecture.Win32;
                case SyvenorDef.CatalogType.Win64: return SdOs.OsArchitecture.Win64;
                default:
                    try { return DbVarClass<SdSystem>.Lookup(db, App.Current.ExecutionDir).Architecture; }
                    catch (Exception) { return App.Current.Architecture; }
            }
        }

        public void Write(Db db)
        {
            using (var sql = new Sql<SyvenorDefTbl>(db))
            {
                // Both the numeric value and the name of Type are stored; ReadSyvenorDef filters
                // on the number.
                sql.AddField(SyvenorDefTbl.DefTypeI, (int) Type);
                sql.AddField(SyvenorDefTbl.DefType_LTH, Type.ToString());
                // Each foreign key is written only when its object is set, so an absent file or
                // folder leaves that column out of the insert.
                if (UsageFile != null)
                {
                    sql.AddField(SyvenorDefTbl.UsageIdFK, UsageFile.UID);
                }
                if (DefInfoFile != null)
                {
                    sql.AddField(SyvenorDefTbl.DefInfoIdFK, DefInfoFile.UID);
                }
                if (Dir != null)
                {
                    sql.AddField(SyvenorDefTbl.DirUidFK, Dir.UID);
                }
                sql.Insert();
            }
        }

        public bool Read(Db db, SyvenorDefTbl.Type defType)
        {
            // Sub-folders are read only after the main row is found; they are appended, so calling
            // Read twice on one instance lists each folder twice.
            if (ReadSyvenorDef(db, defType))
            {
                SyvenorDefDir.Read(db, defType, SubDirList);
                return true;
            }
            return false;
        }

        public SyvenorDefDir FindDefDir(SyvenorDefDirTbl.Type recentcyType, SyvenorDefTbl.Type defType)
        {
            // Returns the first folder matching both the folder type and the definition type, or
            // null when none does.
            foreach (SyvenorDefDir syvenorDefDir in SubDirList)
            {
                if (syvenorDefDir.Type == recentcyType && syvenorDefDir.DefType == defType)
                {
                    return syvenorDefDir;
                }
            }
            return null;
        }

        public SyvenorDefDir FindDefDir(SyvenorDefDirTbl.Type type)
        {
            // Matches on folder type alone and returns the first hit, or null.
            int index = SubDirList.FindIndex(s => s.Type == type);
            if (index == -1) { return null; }
            return SubDirList[index];
        }

        private bool ReadSyvenorDef(Db db, SyvenorDefTbl.Type defType)
        {
            using (var sql = new Sql<SyvenorDefTbl>(db))
            {
                // The column order here fixes the positions 0, 1 and 2 read below.
                sql.AddFields(SyvenorDefTbl.DirUidFK, SyvenorDefTbl.UsageIdFK, SyvenorDefTbl.DefInfoIdFK);
                sql.Where.And(SyvenorDefTbl.DefTypeI, SqlWhere.Operator.EqualTo, (int) defType);
                try
                {
                    DataTable table = sql.ExecuteRows(DbException.Throw.No);
                    string exceptionString = string.Empty;
                    try
                    {
                        // Only the first returned row is used; with no rows the method falls
                        // through and returns false.
                        if (table.Rows.Count != 0)
                        {
                            DataRow row = table.Rows[0];
                            // exceptionString is updated before each conversion so that a failure
                            // report names the field being set; fields assigned before the failing
                            // one keep their new values.
                            exceptionString = "Exception caught in Alvovio.Diag.Os.SyvenorDef.ReadSyvenorDef setting Dir with ChangeType<long>: " + row.ItemArray[0];
                            Dir = DirectoryInfo.Lookup(db, ((row.ItemArray[0]).ToString()).ChangeType<long>());
                            exceptionString = "Exception caught in Alvovio.Diag.Os.SyvenorDef.ReadSyvenorDef setting UsageFile with ChangeType<long>: " + row.ItemArray[1];
                            // An empty usage column gives a null UsageFile, while the definition
                            // info column is tested with IsNull instead.
                            UsageFile = String.IsNullOrEmpty((row.ItemArray[1]).ToString()) ? null : FileInfo.Lookup(db, ((row.ItemArray[1]).ToString()).ChangeType<long>());
                            exceptionString = "Exception caught in Alvovio.Diag.Os.SyvenorDef.ReadSyvenorDef setting DefInfoFile with ChangeType<long>: " + row.ItemArray[2];
                            DefInfoFile = row.IsNull(2) ? null : FileInfo.Lookup(db, ((row.ItemArray[2]).ToString()).ChangeType<long>());
                            exceptionString = "Exception caught in Alvovio.Diag.Os.SyvenorDef.ReadSyvenorDef setting Type";
                            // Type is set only after every lookup has succeeded, just before
                            // returning true.
                            Type = defType;
                            return true;
                        }
                    }
                    catch (Exception ex) { ex.ReportTo(Alvovio.Help.ReportException.To.LocalDb, db, exceptionString); }
                }
                catch (DbException) { }
            }
            return false;
        }
    }
}
