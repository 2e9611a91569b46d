/*
 * Answers two VMware questions from the diagnostic database, each opening its own Db connection.
 * One is whether the system model names VMware; the other is whether an MSI product whose name
 * contains both vmware and tools has its Sync feature installed locally. Any exception is logged
 * through LogException, and the answer then stays false.
 */
using System;
using System.Linq;
using F = Alvovio.Diag.Framework;

using Alvovio.Diag.Tables;
using Alvovio.Diag.Os;
using Alvovio.Help;

namespace Alvovio.Diag.Products.WinVMWare
{
    public class VMWareTools
    {
        public bool IsVmGuest()
        {
            bool ret = false;
            try
            {
                using (F.Db db = F.App.Current.Sdb.OpenDb())
                {
                    SdSystem sdsys = DbVarClass<SdSystem>.Lookup(db, F.App.Current.ExecutionDir);
                    // Case-insensitive substring match on the model, so a model such as VMware
                    // Virtual Platform returns true.
                    if (sdsys.Model.ToLower().Contains("vmware".ToLower()))
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex, "IsVmGuest");                
            }
            return ret;
        }

        public bool VMSyncDriverInstalled()
        {
            bool ret = false;
            try
            {
                using (F.Db db = F.App.Current.Sdb.OpenDb())
                {
                    F.SqlWhere sqlWhere = new F.SqlWhere();
                    // The two Like conditions are ANDed, so the product name must contain both
                    // words in either order, for example VMware Tools.
                    sqlWhere.And(MsiProductTbl.ProductName_LTH, F.SqlWhere.Operator.Like, "%vmware%");
                    sqlWhere.And(MsiProductTbl.ProductName_LTH, F.SqlWhere.Operator.Like, "%tools%");

                    // get product
                    MsiProductInfo prodInfoAlm = MsiProductInfo.LookupProduct(db, sqlWhere, false, true);

                    foreach (MsiProductFeature pFeatAlm in prodInfoAlm.features)
                    {
                        // Only the Sync feature installed as Local counts, and the loop stops at
                        // the first match.
                        if (pFeatAlm.m_feature_name.ToLower() == "Sync".ToLower() &&
                            pFeatAlm.m_install_state == MsiFeatureInstallState.Local)
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex, "VMSyncDriverInstalled");
            }
            return ret;
        }

        /// <summary>
        /// Opens a fresh Db because the caller's using block has already disposed its connection by
        /// the time its catch runs.
        /// </summary>
        private void LogException(Exception ex, string strSource)
        {
            try
            {
                using (F.Db db = F.App.Current.Sdb.OpenDb())
                {
                    ex.ReportToDb(db, strSource);
                }
            }
            catch (Exception)
            {
                // Logging is best effort; the checks must not throw.
            }
        }
    }
}
