using System;
using System.Data;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;

namespace Alvovio.Help.DataCollector.FileSys
{
    /// <summary>
    /// Removes a collected folder from the report database: the rows of the files directly in it
    /// (as FileDelete does), its permission rows and its FsDirectories row. The folder on disk is
    /// not touched.
    /// </summary>
    public class DirDelete : FsObjectDelete<IDirectoryInfo>
    {
        public DirDelete(Db db)
            : base(db)
        {
        }

        public bool Delete(IDirectoryInfo dir)
        {
            this.IFsObject = dir;

            try
            {
                if (this.IFsObject == null)
                {
                    return true;
                }

                this.Files();

                this.Permissions();

                using (var fsDirectories = new Sql<FsDirectories>(this.Db))
                {
                    bool ok = fsDirectories.TryDelete(new SqlWhere().And(FsDirectories.UID, SqlWhere.Operator.Equals, this.IFsObject.UID));

                    this.SetNoErrors(ok);
                }

                return this.NoErrors;
            }
            catch (Exception ex)
            {
                ExtensionMethods.ReportToAlvovio(ex);
                return false;
            }
        }

        /// <summary>
        /// Delete the files whose parent is this folder.
        /// </summary>
        private void Files()
        {
            DataTable files;
            using (var sql = new Sql<FsFiles>(this.Db))
            {
                sql.AddField(FsFiles.UID);
                sql.Where.And(FsFiles.ParentDirectory_LTH, SqlWhere.Operator.Equals, this.IFsObject.UID);
                files = sql.ExecuteRows();
            }

            foreach (DataRow row in files.Rows)
            {
                this.SetNoErrors(new FileDelete(this.Db).Delete(Convert.ToInt64(row[0])));
            }
        }
    }
}
