/*
 * A collector whose Run calls WriteDriveList inside a database transaction and reports Completed.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC.OS.Files;

namespace Alvovio.Help.DC
{
    public class ScDriveRoots : Collector
    {
        public override SdCmdTbl.Status Run()
        {
            Sql.TransactionBegin(Db);

            WriteDriveList();

            Sql.TransactionEnd(Db);
            return SdCmdTbl.Status.Completed;
        }

        private void WriteDriveList()
        {
        }
    }
}
