/*
 * Builds, at construction, a list of display names with versions for products that the local
 * product database records as installed. The constructor calls CollectData once. CollectData opens
 * a database session and reads the product rows whose TypeI column equals 0, wrapping each row in
 * a Product. It then applies translations for the application's current Iso and keeps only
 * installed products that have a non-empty name. Any exception is logged and leaves the list empty
 * or only partly filled.
 */
using System;
using System.Collections.Generic;

using Alvovio.Diag.Framework;

namespace Alvovio
{
    namespace Diag
    {
        namespace QuavoTiaTools
        {
            /// <summary>Wraps a database query for retrieval of installed security products.</summary>
            internal class AlvovioSecurityCollector
            {
                public List<string> AlvovioSecurityList { get; private set; }

                public AlvovioSecurityCollector()
                {
                    AlvovioSecurityList = new List<string>();
                    CollectData();
                }

                private void CollectData()
                {
                    try
                    {
                        // Translation and filtering both happen inside this using block because
                        // SetTranslation is handed the open session, and the block disposes that
                        // session when it ends.
                        using (DbLang sdb = Diag.Framework.App.Current.Sdb.OpenDbLang())
                        {

                            SqlWhere where = new SqlWhere();
                            where.And<int>(Tables.SdProdTbl.TypeI, SqlWhere.Operator.IsEqual, 0);

                            List<Product> products = new List<Product>();
                            foreach (Tables.SdProd dbProd in TableRow<Tables.SdProd, Tables.SdProdTbl>.LookupList(sdb, where))
                            {
                                products.Add(new Product(dbProd));
                            }

                            // Every product is translated in a separate pass before any is
                            // filtered, so the status and name checks below run only on fully
                            // translated products.
                            foreach (Product product in products)
                            {
                                product.SetTranslation(sdb, Diag.Framework.App.Current.Iso);
                            }

                            foreach (Product product in products)
                            {
                                if (product.Status == Database.ProductStatus.Installed)
                                {
                                    string name = product.DisplayNameWithVersion;
                                    // Installed products with a null or empty name are skipped
                                    // instead of being added as blank entries.
                                    if (!string.IsNullOrEmpty(name))
                                    {
                                        AlvovioSecurityList.Add(name);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingHelper.LogNATEntry(ex.Message, Tables.SdCmdLogTbl.EntryType.Error);
                    }
                }
            }
        }
    }
}
