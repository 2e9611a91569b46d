using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Removes what ScHawkingDef collected for one definition type, so the autofix can collect it
    /// again: each folder of that type (its files, status and registry rows) and the type's row.
    /// </summary>
    public class SyvenorDefDelete
    {
        private readonly Db _Db;

        public SyvenorDefDelete(Db db)
        {
            _Db = db;
        }

        public SdCmdTbl.Status Delete(SyvenorDefTbl.Type defType)
        {
            var def = new SyvenorDef();
            if (!def.Read(_Db, defType))
                return SdCmdTbl.Status.Complete;
            foreach (SyvenorDefDir dir in def.SubDirList)
            {
                if (dir.Dir != null)
                    dir.DeleteFromDb(_Db);
            }
            using (var sql = new Sql<SyvenorDefTbl>(_Db))
            {
                sql.TryDelete(new SqlWhere().And(SyvenorDefTbl.DefTypeI, SqlWhere.Operator.EqualTo, (int)defType));
            }
            return SdCmdTbl.Status.Complete;
        }
    }
}
