using System;
using System.Collections.Generic;
using Alvovio.Diag;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// Which product scans a quiet run enables, through BrileRo and RunSilent,
    /// on a report holding two displayed products PA and PB, each with a PassiveScan and a
    /// ShowProduct scan.
    /// </summary>
    [Collection("App.Current")]
    public class RunSilentTests
    {
        static readonly string[] Products = { "PA", "PB" };

        static void Run(params string[] args)
        {
            QuietReport.Start(args);
            using (Db db = App.Current.Sdb.OpenDb())
            {
                foreach (string name in Products)
                {
                    long prodRowId = new SdProd { Name = name + "_LT", ShortName = name, IsDisplayed = true, Status = ProductStatus.Present }.Write(db);
                    new ProductScan { Title = name + "_Passive_LT", Category = ProdScan.CategoryType.PassiveScan }.Write(db, prodRowId, name);
                    new ProductScan { Title = name + "_Show_LT", Category = ProdScan.CategoryType.ShowProduct }.Write(db, prodRowId, name);
                }
            }
            BrileRo.Current.CollectDataSilent();
        }

        /// <summary>The products whose scan of the category left NotRun.</summary>
        static List<string> Enabled(ProdScan.CategoryType category)
        {
            var list = new List<string>();
            using (Db db = App.Current.Sdb.OpenDb())
            {
                foreach (string name in Products)
                {
                    using (var sql = new Sql<SdProdScanTbl>(db))
                    {
                        sql.AddField(SdProdScanTbl.StatusI);
                        sql.Where.And(SdProdScanTbl.ProdRowIdFK, SqlWhere.Operator.Equal, SdProd.Lookup(db, name).RowId);
                        sql.Where.And(SdProdScanTbl.CategoryI, SqlWhere.Operator.Equal, (int)category);
                        if (Convert.ToInt32(sql.ExecuteRows().Rows[0][0]) != (int)SdProdScanTbl.StatusType.NotRun)
                            list.Add(name);
                    }
                }
            }
            return list;
        }

        // The named products only; a name that is no product is dropped.
        [Fact]
        public void ScanProdsNarrowsToNamedProducts()
        {
            Run("/quite", "/noup", "/prod", "PA,Nope");
            Assert.Equal(new[] { "PA" }, Enabled(ProdScan.CategoryType.PassiveScan));
        }

        // When no named product exists, every displayed product is scanned.
        [Fact]
        public void ScanProdsWithOnlyUnknownNamesScansAllProducts()
        {
            Run("/quite", "/noup", "/prod", "Nope");
            Assert.Equal(Products, Enabled(ProdScan.CategoryType.PassiveScan));
        }

        // A category option enables its category, and the default PassiveScan is not run.
        [Fact]
        public void HealthCheckEnablesShowProductScans()
        {
            Run("/quite", "/noup", "/healthchk");
            Assert.Equal(Products, Enabled(ProdScan.CategoryType.ShowProduct));
            Assert.Empty(Enabled(ProdScan.CategoryType.PassiveScan));
        }
    }
}
