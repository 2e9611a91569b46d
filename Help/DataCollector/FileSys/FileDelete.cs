/*
 * Removes one file's records from the database: cached contents in Blobs and TextFiles, permission
 * data through the inherited Permissions step, then its FsFiles and FsFileVersion rows. Each
 * delete passes its success to SetNoErrors, and Delete returns NoErrors.
 */
using System;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;

namespace Alvovio.Help.DataCollector.FileSys
{
    public class FileDelete : FsObjectDelete<IFileInfo>
    {
        public FileDelete(Db db)
            : base(db)
        {
        }

        /// <summary>
        /// If FileUtils.Lookup gives null, the overload below returns true with nothing deleted.
        /// </summary>
        public bool Delete(long uid)
        {
            return Delete(FileUtils.Lookup(this.Db, uid));
        }

        public bool Delete(IFileInfo fileInfo)
        {
            // Set before the null check, so every private step works on this file.
            this.IFsObject = fileInfo;

            try
            {
                // nothing to do.
                if (this.IFsObject == null)
                {
                    return true;
                }

                // - always delete the cache entries if they existed even if this is a compressed file
                this.Contents();

                this.Permissions();

                this.File();

                return this.NoErrors;
            }
            catch (Exception ex)
            {
                // An exception stops the remaining steps and makes the result false.
                ExtensionMethods.ReportToAlvovio(ex);
                return false;
            }
        }

        /// <summary>
        /// Delete contents from cache.
        /// </summary>
        private void Contents()
        {
            if (!this.IFsObject.AreContentsCollectedInDatabase)
            {
                return;
            }

            this.FromBlobs(this.IFsObject.ContentsHtmlID);
            this.FromBlobs(this.IFsObject.ContentsID);
        }

        /// <summary>
        /// Delete from blob table.
        /// </summary>
        private void FromBlobs(long rowId)
        {
            // An ID of 0 touches neither table; the TextFiles delete is keyed by file UID, so with
            // both IDs set it runs twice.
            if (rowId == 0)
            {
                return;
            }

            using (var blobs = new Sql<Blobs>(this.Db))
            {
                bool ok = blobs.TryDelete(rowId);

                this.SetNoErrors(ok);
            }

            using (var blobs = new Sql<TextFiles>(this.Db))
            {
                bool ok = blobs.TryDelete(new SqlWhere().And(TextFiles.FileUID_LTH, SqlWhere.Operator.Equals, this.IFsObject.UID));

                this.SetNoErrors(ok);
            }
        }

        /// <summary>
        /// Delete a file.
        /// </summary>
        private void File()
        {
            using (var fsFiles = new Sql<FsFiles>(this.Db))
            {
                // A failed FsFiles delete does not stop the FsFileVersion delete.
                bool ok = fsFiles.TryDelete(new SqlWhere().And(FsFiles.UID, SqlWhere.Operator.Equals, this.IFsObject.UID));

                this.SetNoErrors(ok);
            }

            using (var fsFileVersion = new Sql<FsFileVersion>(this.Db))
            {
                bool ok = fsFileVersion.TryDelete(new SqlWhere().And(FsFileVersion.FileUIDFK, SqlWhere.Operator.Equals, this.IFsObject.UID));

                this.SetNoErrors(ok);
            }
        }
    }
}
