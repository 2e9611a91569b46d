/*
 * Builds the product list that is attached to pings. It collects the names of product plugins that
 * report themselves licensable, then looks those names up in the product table of a freshly opened
 * database. Each product found is paired with the current session id. Any failure while opening or
 * querying yields an empty list instead of an exception.
 */
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Diag.Reporting;
using System.Linq;

using Alvovio.Help.SymLib;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Ui
{
    public static class ProductsWithLicensingInfoForPings
    {
        public static List<ProductShortName> Create()
        {
            var licensable_names = new List<string>();
            foreach (var plugin in App.Current.ProductPlugins) {
                var licensed = plugin.Value as ILicensedProduct;
                if (licensed != null && licensed.IsLicensable) {
                    licensable_names.Add(plugin.Key);
                }
            }

            // An error while opening the database is swallowed here, and execution falls through
            // to return an empty list.
            try {
                using (var db = App.Current.Sdb.OpenDb()) {
                    return GetProducts(db, licensable_names);
                }
            } catch { }

            return new List<ProductShortName>();
        }

        private static string GetProdIds(List<string> product_names)
        {
            return SqlWhere.InString(product_names.ToArray());
        }

        private static List<ProductShortName> GetProducts(Db db, List<string> prodList)
        {
            var prodShortNames = new List<ProductShortName>();

            // With no licensable plugins there is nothing for the IN clause, so return the empty
            // list before querying.
            if (prodList.Count <= 0) {
                return prodShortNames;
            }


            var where = new SqlWhere();

            where.And<string>(SdProdTbl.ShortName,
                    SqlWhere.Operator.InString, GetProdIds(prodList));

            try {
                var products = SdProdTbl.LookupList(db, where);
                foreach (var p in products) {
                    // Only names found in the table produce entries, so the result can be shorter
                    // than prodList, and every entry gets the same session id.
                    prodShortNames.Add(new ProductShortName
                    {
                        ShortName = p.ShortName,
                        SessionId = Globals.UserSdb.Current.Sdb.Settings.SessionId
                    });
                }
            } catch { }

            return prodShortNames;
        }
    }
}
