/*
 * Base class for deleting a file-system item's database records: subclasses set IFsObject before
 * calling the delete steps, and NoErrors reports whether each attempted delete succeeded.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;

namespace Alvovio.Help.DataCollector.FileSys
{
    public abstract class FsObjectDelete<T> where T : IFsObject
    {
        protected Db Db { get; private set; }
        protected T IFsObject { get; set; }
        /// <summary>
        /// Starts true and can only become false, through SetNoErrors, so one failed step marks the
        /// whole deletion.
        /// </summary>
        protected bool NoErrors { get; private set; }

        protected FsObjectDelete(Db db)
        {
            this.Db = db;
            this.NoErrors = true;
        }

        /// <summary>
        /// Deletes ACL rows and then owner rows for the item's UID, or neither when HasPermissions
        /// is false; the owner delete still runs after a failed ACL delete.
        /// </summary>
        protected void Permissions()
        {
            if (!this.IFsObject.HasPermissions)
            {
                return;
            }
            using (Sql<PermissionsAcl> sql = new Sql<PermissionsAcl>(this.Db))
            {
                bool isOk = sql.TryDelete(new SqlWhere().And(PermissionsAcl.ItemUID_LTH, SqlWhere.Operator.Equals, this.IFsObject.UID));
                SetNoErrors(isOk);
            }
            using (Sql<PermissionsOwner> sql = new Sql<PermissionsOwner>(this.Db))
            {
                bool isOk = sql.TryDelete(new SqlWhere().And(PermissionsOwner.ItemUID_LTH, SqlWhere.Operator.Equals, this.IFsObject.UID));
                SetNoErrors(isOk);
            }
        }

        protected void SetNoErrors(bool isOk)
        {
            if (!isOk)
            {
                this.NoErrors = false;
            }
        }
    }
}
