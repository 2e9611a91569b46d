using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Products
{
    /// <summary>
    /// A product named in RptDefs' DefProductList: the definition folder the registry gives it
    /// and the one usage.dat gives it.
    /// </summary>
    public class DefProduct
    {
        public string Product { get; set; }
        public IDirectoryInfo RegDefDir { get; private set; }
        public IDirectoryInfo UsageDefDir { get; private set; }

        /// <summary>
        /// Reads both folders from the rows ScHawkingDef wrote; a folder with no row stays null.
        /// </summary>
        public void SetDirs(Db db, SyvenorDefTbl.Type defType)
        {
            RegDefDir = LookupDir(db, new Sql<SyvenorDefRegTbl>(db), SyvenorDefRegTbl.DirUidFK, SyvenorDefRegTbl.DefTypeIFK, SyvenorDefRegTbl.Product_LTH, defType);
            UsageDefDir = LookupDir(db, new Sql<SyvenorDefUsageTbl>(db), SyvenorDefUsageTbl.DirUidFK, SyvenorDefUsageTbl.DefTypeIFK, SyvenorDefUsageTbl.Product_LTH, defType);
        }

        IDirectoryInfo LookupDir(Db db, SqlInst sql, Field dir, Field type, Field product, SyvenorDefTbl.Type defType)
        {
            using (sql)
            {
                sql.AddField(dir);
                sql.Where.And(type, SqlWhere.Operator.EqualTo, (int)defType);
                sql.Where.And(product, SqlWhere.Operator.EqualTo, Product);
                var rows = sql.ExecuteRows();
                if (rows.Rows.Count == 0)
                    return null;
                return Os.DirectoryInfo.Lookup(db, System.Convert.ToInt64(rows.Rows[0][0]));
            }
        }
    }
}
