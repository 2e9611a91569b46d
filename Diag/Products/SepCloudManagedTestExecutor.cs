/*
 * Runs cloud reachability checks for endpoint managers whose address is one of three fixed host
 * names, and writes each check's result to the database. The constructor does all the work: it
 * loads the managers and builds one SepCloudManagedTests subclass per matching manager. It then
 * runs each PerformTest on a pool of ten workers, cancels what is left if the wait returns false,
 * and writes every result that was set.
 */
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;

namespace Alvovio.Diag.Products
{
    public class SepCloudManagedTestExecutor
    {
        public List<EPClientManager> Managers { get; private set; }

        private Db _db;
        public List<SepCloudManagedTests> SepCloudManagedTests;

        public SepCloudManagedTestExecutor(Db db, EPClientManagerTbl.Derivation derivation)
        {
            _db = db;
            Managers = EPClientManager.LookupForSecarsTest(db, derivation);
            // With no managers the constructor returns before building the list, so
            // SepCloudManagedTests stays null.
            if (Managers == null || Managers.Count == 0)
                return;

            SymThreadPool p = new SymThreadPool(10);

            CreateSepCloudManagedTests();

            foreach (SepCloudManagedTests test in SepCloudManagedTests)
            {
                SepCloudManagedTests threadlocalTest = test;
                p.Begin(pool => {
                    PerformTest(threadlocalTest);
                });
            }
            if (p.Wait(1800000) == false)
                p.Cancel();

            this.SepCloudManagedTests.ForEach(delegate (SepCloudManagedTests test)
            {
                if (test != null && test.Result != null)
                {
                    test.Result.Write(_db);
                }
            });
        }

        private void PerformTest(SepCloudManagedTests test)
        {
            test.PerformTest();
        }

        private void CreateSepCloudManagedTests()
        {
            SepCloudManagedTests = new List<SepCloudManagedTests>();
            foreach (var manager in Managers)
            {
                // The switch compares the address exactly and case-sensitively, and managers with
                // any other address get no test. Each test URL is read by setting name, with a
                // fallback value given as the second argument.
                switch (manager.Address)
                {
                    case "spoc.selsarex.com":
                        SepCloudManagedTests.Add(new SpocTest(Alvovio.Help.Settings.ApplicationSettings.Get("SepCloudSpocUrl", "https://spoc.status.example/status"), _db, manager));
                        break;
                    case "usea1.r3.securitycloud.alvovio.com":
                        SepCloudManagedTests.Add(new R3SecurityCloudTest(Alvovio.Help.Settings.ApplicationSettings.Get("SepCloudR3Url", "https://r3.cloud.example/r3_epmp_i/status"), _db, manager));
                        break;
                    case "s3.amazonaws.com":
                        SepCloudManagedTests.Add(new AmazonAwsS3Test(Alvovio.Help.Settings.ApplicationSettings.Get("SepCloudS3Url", "http://diag-bucket.storage.example/"), _db, manager));
                        break;
                }
            }
        }


    }

}
