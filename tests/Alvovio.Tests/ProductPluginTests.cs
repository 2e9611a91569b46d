/*
 * Tests for the NAV, NIS and N360 plug-ins on a machine where none of these products is installed,
 * and for the reporters, autofix handlers and unwanted-program data they use. The constructor
 * starts a quiet run and registers the OS file classes in SdFactory for both the Sdb and CacheDb
 * contexts. Tests that need a different versions URL run static methods inside a SettingsDomain.
 * Those methods start their own run there and return their results through AppDomain data, because
 * a return value cannot cross the domain boundary.
 */
using System;
using Alvovio.Diag;
using ProductStatus = Alvovio.Diag.Database.ProductStatus;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Products;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Globals;
using Alvovio.Help.DC;
using Alvovio.Stubs;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The Selsarex product plug-ins on a machine without the products: detection,
    /// the product row they write, a reporter judging data the test writes, and the autofix
    /// handlers their LookupFix hands out.
    /// </summary>
    [Collection("App.Current")]
    public class ProductPluginTests
    {
        /// <summary>
        /// The report database of this test's quiet run, which Load and the reporters write into.
        /// </summary>
        readonly SdbFile _Sdb;

        public ProductPluginTests()
        {
            // Init sets the SQLite factory and registers what SdbFile.Create needs.
            _Sdb = QuietReport.Start();
            // The file layer the plug-ins reach through SdFactory (registered in the background at start).
            foreach (var context in new[] { TranslationContext.Sdb, TranslationContext.CacheDb })
            {
                // The same four registrations are needed in both contexts, so they are made inside
                // the loop.
                SdFactory.Register<IFileInfoCollector, Alvovio.Diag.Os.FileInfoCollector>(context);
                SdFactory.Register<IFileInfo, Alvovio.Diag.Os.FileInfo>(context);
                SdFactory.Register<IDirectoryInfo, Alvovio.Diag.Os.DirectoryInfo>(context);
                SdFactory.Register<IFileVersion, Alvovio.Diag.Os.FileVersion>(context);
            }
        }

        [Fact]
        public void PluginsDetectNoInstalledProductAndWriteTheirRow()
        {
            // All three build settings report not installed on the test machine. The rest of this
            // test relies on that.
            Assert.False(ProductSettingsFactory.GetCurrentNISProductBuildSetting().IsInstalled);
            Assert.False(ProductSettingsFactory.GetCurrentNAVProductBuildSetting().IsInstalled);
            Assert.False(ProductSettingsFactory.GetCurrentNSTProductBuildSetting().IsInstalled);

            var nav = new NAV();
            // Init runs detection. Even without the product installed, the plug-in's short name is
            // "NAV".
            nav.Init(new ObjectName("Part014"));
            Assert.False(nav.IsInstalled);
            Assert.Equal("NAV", nav.ShortName);

            // Load writes the product's row even when the product is absent. That row's status is
            // anything but Installed.
            nav.Load(new ObjectName("Part014"));
            using (Db db = _Sdb.OpenDb())
            {
                SdProd row = SdProd.Lookup(db, "NAV");
                Assert.NotNull(row);
                Assert.NotEqual(ProductStatus.Installed, row.Status);
            }
        }

        [Fact]
        public void NisAsksForTheDefaultNsEditionWhenNothingIsRegistered()
        {
            var nis = new NIS();
            nis.Init(new ObjectName("Part014"));
            Assert.False(nis.IsInstalled);
            // Nothing registered: the cached settings are the not-installed NS edition.
            Assert.Equal("NS", nis.ShortName);
            Assert.False(nis.HasDebugLogging);
        }

        /// <summary>
        /// Runs in the settings domain. It starts a quiet run there and registers only the file
        /// classes NIS needs. Then it loads NIS, which reads the versions file from the configured
        /// URL, and passes NIS's stored version strings back as an array.
        /// </summary>
        static void LoadNis()
        {
            SdbFile sdb = QuietReport.Start();
            foreach (var context in new[] { TranslationContext.Sdb, TranslationContext.CacheDb })
            {
                SdFactory.Register<IFileInfoCollector, Alvovio.Diag.Os.FileInfoCollector>(context);
                SdFactory.Register<IFileInfo, Alvovio.Diag.Os.FileInfo>(context);
            }
            var nis = new NIS();
            nis.Init(new ObjectName("Part014"));
            nis.Load(new ObjectName("Part014"));
            using (Db db = sdb.OpenDb())
                System.AppDomain.CurrentDomain.SetData("versions", SdProdVersion.Lookup(db, "NIS").ConvertAll(v => v.VersionString).ToArray());
        }

        // The shipped SelsarexVersionsUrl names the folder of the versions files on the downloads stand-in.
        [Fact]
        public void NisLoadWritesTheVersionsListedOnTheDownloadsServer()
        {
            // The domain sends pings to the closed port, and its SelsarexVersionsUrl is the
            // shipped value built for the server's port.
            using (var server = new DynamicFixServerStandIn())
            using (var domain = new SettingsDomain("Part014", SettingsDomain.PingsTo(SettingsDomain.ClosedPort,
                "SelsarexVersionsUrl", SettingsDomain.Shipped("SelsarexVersionsUrl", 18706, new System.Uri(server.Url).Port))))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(server.Folder, "versions"));
                server.Publish("versions/NS_Versions.txt", "NS 22.99.1.1\nNIS 22.99.1.2\n");
                domain.Run(LoadNis);
                // Exactly one version, the one from the NIS line.
                Assert.Equal(new[] { "22.99.1.2" }, (string[])domain["versions"]);
            }
        }

        [Theory]
        [InlineData(30.0, SdRptTbl.StatusType.Done)]      // half a minute: within the 2 minutes allowed
        [InlineData(180.0, SdRptTbl.StatusType.Warning)]  // 3 minutes off
        [InlineData(-600.0, SdRptTbl.StatusType.Error)]   // 10 minutes slow: past the 8-minute limit
        public void SystemDateTimeReporterJudgesTheStoredClockOffset(double secondsOff, SdRptTbl.StatusType expected)
        {
            // The reporter judges this stored offset, not the machine's clock.
            using (Db db = _Sdb.OpenDb())
                DbVar.Set<double>(db, "TimeOffBySeconds", secondsOff, new ObjectName("Part014"));

            var reporter = new RHC_SelsarexSystemDateTime();
            // The second argument is built from the offset as an integer. For -600.0 it ends in
            // "-600".
            reporter.DirectCmd(new ObjectName("Part014"), "RHC_SelsarexSystemDateTime" + (int)secondsOff);
            Assert.Equal(expected, reporter.Status);
        }

        [Fact]
        public void LookupFixHandsOutTheHandlerOfEachOfferedAutofix()
        {
            var nav = new NAV();
            // The exact id of the Bfe service check gets the Bfe handler.
            Assert.IsType<RHC_Bfe.Autofix>(nav.LookupFix("RHC_Bfe_Service"));
            // Any id naming bfe, in any case, gets the Bfe handler.
            Assert.IsType<RHC_Bfe.Autofix>(nav.LookupFix("SomeBFEcheck"));
            Assert.IsType<RHC_UpdateFailure.Autofix>(nav.LookupFix("RHC_UpdateFailure"));
            // NIS hands out the corrupted-license handler in the same way.
            Assert.IsType<RHC_CorruptedLicense.Autofix>(new NIS().LookupFix("RHC_CorruptedLicense"));
            // An id that no handler matches gives null, not an exception.
            Assert.Null(nav.LookupFix("RHC_Unknown"));
        }

        [Fact]
        public void BfeAutofixWithoutAnInstalledProductFailsAndIsMarkedDone()
        {
            // A static value that the handler reads. Setting it to null makes it see no installed
            // product, and the value stays set for later tests in this process.
            RHC_Bfe.AutofixData.ProductSettings = null;
            var handler = (IAutofixHandlerBackground)new NAV().LookupFix("RHC_Bfe_Service");
            bool completed = false;
            // The callback is attached before Fix so that the completion event is seen.
            handler.Completed = (s, e) => completed = true;

            // The assertions right after this call show that, without a product, Fix has already
            // finished when it returns.
            handler.Fix();

            Assert.Equal(AutofixResult.Type.Error, handler.AutofixResult.Result);
            Assert.True(completed);
            Assert.True(handler.IsCompleted);
        }

        [Fact]
        public void SavedUnwantedProgramKeepsItsKbLink()
        {
            using (Db db = _Sdb.OpenDb())
            {
                // Saves one unwanted-program item with its kb link into PupTbl under its uuid.
                new PupData(new PupItem { uuid = "p014-pup", name = "Pup", version = "1.0", publisher = "Pub", kbLink = "http://127.0.0.1/kb1" }).Save(db);
                using (var sql = new Sql<PupTbl>(db))
                {
                    // Narrows the query to the row saved above, so row 0 field 0 is that row's
                    // Kblink.
                    sql.Where = sql.Where.And<string>(PupTbl.UUID_LTH, SqlWhere.Operator.Equal, "p014-pup");
                    sql.AddFields(PupTbl.Kblink_LTH);
                    Assert.Equal("http://127.0.0.1/kb1", Convert.ToString(sql.ExecuteRows().Rows[0][0]));
                }
            }
        }

        [Fact]
        public void N360InitsInAQuietRun()
        {
            // A quiet run has an App but no window: no menus, and no exception.
            var n360 = new N360();
            // OnInit is called directly on a new instance, without a prior Init.
            n360.OnInit();
            Assert.False(n360.IsInstalled);
        }

        [Fact]
        public void ProductLoadLogsAFailedVersionsDownloadThroughItsOwnTransaction()
        {
            // Nothing is expected to listen on the free port, so every versions download fails.
            using (var domain = new SettingsDomain("Part014", "SelsarexVersionsUrl", "http://127.0.0.1:" + HttpStandIn.FreePort() + "/"))
            {
                domain.Run(LoadProducts);
                // NIS and N360 log the failed download in the report, and no built-in version list stands in.
                Assert.Equal("2 0", domain["result"]);
            }
        }

        static void LoadProducts()
        {
            // "/noup" is passed along with "/quite". DoInitialDataCollection then loads the
            // products, which try the versions download.
            var startup = new StartupSymHelp(Program.Start(new[] { "/quite", "/noup" }));
            startup.Init();
            startup.DoInitialDataCollection();
            // The result reads "<log entries> <stored versions>". "2 0" means two failed-download
            // entries were logged and no version rows were stored for NS, NIS, NSBU or N360.
            using (Db db = App.Current.Sdb.OpenDb())
                AppDomain.CurrentDomain.SetData("result",
                    Sql.ExecuteScalar<long>(db, "SELECT COUNT(*) FROM SdCmdLogTbl WHERE Entry_LTH LIKE 'Could not download version file%'") + " " +
                    Sql.ExecuteScalar<long>(db, "SELECT COUNT(*) FROM SdProdVersionTbl WHERE ShortName IN ('NS', 'NIS', 'NSBU', 'N360')"));
        }
    }
}
