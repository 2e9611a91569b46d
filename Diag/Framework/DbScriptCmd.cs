/*
 * Declares UpdateRunStatus, which takes a Db, a row id and a command status and has an empty body.
 */
using Alvovio.Diag.Database;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
    internal class DbScriptCmd
    {
        internal static void UpdateRunStatus(Db db, long rowId, SdCmdTbl.Status status)
        {
        }
    }
}
