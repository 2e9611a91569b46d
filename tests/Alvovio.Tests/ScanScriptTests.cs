/*
 * Tests the shipped scan scripts on two paths. A class fixture, built once for the class, starts
 * the program under Mono as a child process with a registry and files laid out in a temporary
 * folder. The facts taking the fixture then query the report database that run saved. The other
 * tests start a quiet report in this process and run the NIS option scans, the clock reporter
 * loaded from the OS script resource and the NAV and NIS definition collectors. They save and
 * restore the static product settings they replace.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Alvovio.Diag;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Products;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Xunit;
using Process = System.Diagnostics.Process;
using ProductStatus = Alvovio.Diag.Database.ProductStatus;

namespace Alvovio.Tests
{
    /// <summary>
    /// The shipped scan scripts and product lists. A quiet "/forsupport /ts" run of the
    /// program on a machine registry (Mono's, in a folder of its own) that holds an installed NIS;
    /// the options' scans of the NIS product list; the clock reporter of the OS script; two
    /// products' definition collectors.
    /// </summary>
    [Collection("App.Current")]
    public class ScanScriptTests : IClassFixture<ScanScriptTests.ForSupportRun>
    {
        readonly ForSupportRun _Run;

        /// <summary>
        /// xUnit hands every test the one shared fixture, so the child process runs once for the
        /// class.
        /// </summary>
        public ScanScriptTests(ForSupportRun run)
        {
            _Run = run;
        }

        [Fact]
        public void ForSupportWritesProductReportRowsAndOsCollectorRows()
        {
            // At least four report rows must belong to NIS, and exactly one
            // Alvovio.Diag.Os.ScNetStats command must have completed.
            Assert.True(_Run.Count("SELECT COUNT(*) FROM SdRptTbl WHERE ShortNameFK = 'NIS'") >= 4);
            Assert.Equal(1, _Run.Count("SELECT COUNT(*) FROM SdCmdTbl WHERE Source_LTH = 'Alvovio.Diag.Os.ScNetStats' AND RunStatusI = " + (int)SdCmdTbl.Status.Completed));
            // The installed product's definitions are read, as no other product's command holds
            // their id.
            Assert.True(_Run.Count("SELECT COUNT(*) FROM RegistryValueTbl WHERE Name_LTH = 'srtsp' AND Value_LTH LIKE '%20261213.001'") > 0);
            // No command of the run may be rejected as a duplicate.
            Assert.Equal(0, _Run.Count("SELECT COUNT(*) FROM SdCmdTbl WHERE RunStatusI = " + (int)SdCmdTbl.Status.DuplicateCmd));
        }

        [Fact]
        public void ThreatScanOptionFillsTheFileTable()
        {
            // The file table must list the helper.exe the fixture placed in the loadpoints folder.
            Assert.True(_Run.Count("SELECT COUNT(*) FROM SmrFileTbl WHERE Name LIKE '%helper.exe'") > 0);
        }

        [Theory]
        [InlineData("/healthchk", new[] { ProdScan.CategoryType.ShowProduct })]
        [InlineData("/logs", new[] { ProdScan.CategoryType.AllLogs })]
        [InlineData("/alldata", new[] { ProdScan.CategoryType.ShowProduct, ProdScan.CategoryType.ProductState, ProdScan.CategoryType.AvailableOnDemandLogs })]
        public void EachOptionRunsItsOwnScansOfTheProductList(string option, ProdScan.CategoryType[] expected)
        {
            SelsarexProductSettings saved = NIS.CurrentProductSettings;
            // The static NIS settings are swapped for installed ones and restored in finally, so
            // later tests see the settings they had.
            NIS.CurrentProductSettings = new NISProductSettings { IsInstalled = true };
            try
            {
                QuietReport.Start("/quite", "/noup", option);
                // Registers Alvovio.Diag.Os.FileInfoCollector as the IFileInfoCollector in the
                // translation cache database.
                SdFactory.Register<IFileInfoCollector, Alvovio.Diag.Os.FileInfoCollector>(TranslationContext.CacheDb);
                var nis = new NIS();
                nis.Init(new ObjectName("Part018"));
                nis.Status = ProductStatus.Installed;
                nis.Version = "22.16.2.22";
                nis.Load(new ObjectName("Part018"));

                BrileRo.Current.CollectDataSilent();

                using (Db db = App.Current.Sdb.OpenDb())
                using (var sql = new Sql<SdProdScanTbl>(db))
                {
                    sql.AddField(SdProdScanTbl.CategoryI);
                    sql.Where.And(SdProdScanTbl.ProdRowIdFK, SqlWhere.Operator.Equal, SdProd.Lookup(db, "NIS").RowId);
                    sql.Where.And(SdProdScanTbl.StatusI, SqlWhere.Operator.Equal, (int)SdProdScanTbl.StatusType.COMPLETED);
                    var ran = sql.ExecuteRows().Rows.Cast<System.Data.DataRow>().Select(r => (ProdScan.CategoryType)Convert.ToInt32(r[0]));
                    // Both lists are sorted before comparing, so the order of scans doesn't matter
                    // but their number does.
                    Assert.Equal(expected.OrderBy(c => c), ran.OrderBy(c => c));
                }
            }
            finally
            {
                NIS.CurrentProductSettings = saved;
            }
        }

        [Fact]
        public void ClockReporterOfTheOsScriptJudgesAnExactClockOk()
        {
            SdbFile sdb = QuietReport.Start();
            using (Db db = sdb.OpenDb())
                DbVar.Set<double>(db, "TimeOffBySeconds", 0.0, new ObjectName("Part018"));
            Script script;
            // The OS script is read from its embedded resource and must hold exactly one
            // RHC_SystemDateTime reporter.
            using (Stream s = typeof(ScriptEngine).Assembly.GetManifestResourceStream("Alvovio.Diag.Products.Scripts.Scan_MsftOs.xaml"))
                script = (Script)SdXamlReader.Load(s);
            var clock = script.Reporters.OfType<RHC_SystemDateTime>().Single();

            // With TimeOffBySeconds set to 0, the clock reporter must judge Ok.
            clock.DirectCmd(new ObjectName("Part018"), clock.Name);

            Assert.Equal(SdRptTbl.StatusType.Ok, clock.Status);
        }

        [Fact]
        public void DefinitionCollectorsOfTwoProductsAreNoDuplicates()
        {
            QuietReport.Start();
            // Both products' static settings are replaced with fresh ones and restored in finally.
            SelsarexProductSettings nav = NAV.CurrentProductSettings, nis = NIS.CurrentProductSettings;
            NAV.CurrentProductSettings = new NAVProductSettings();
            NIS.CurrentProductSettings = new NISProductSettings();
            try
            {
                var navDefs = new ScNAVDateDefinitions();
                navDefs.DirectCmd(new ObjectName("Part018"), "NAVDefinitions");
                var nisDefs = new ScNISDateDefinitions();
                nisDefs.DirectCmd(new ObjectName("Part018"), "NISDefinitions");

                Assert.NotEqual(SdCmdTbl.Status.DuplicateCmd, navDefs.CmdStatus);
                Assert.NotEqual(SdCmdTbl.Status.DuplicateCmd, nisDefs.CmdStatus);
            }
            finally
            {
                NAV.CurrentProductSettings = nav;
                NIS.CurrentProductSettings = nis;
            }
        }

        /// <summary>
        /// The program run as its user starts it (Alvovio.exe /quite /noup /forsupport /ts), with a
        /// machine registry of its own holding an installed NIS, and the scan engine stand-in
        /// handed one program; the report's database is kept in a temporary folder.
        /// </summary>
        public sealed class ForSupportRun : IDisposable
        {
            /// <summary>
            /// Used as the SiloId value of the service parameters and, lower-cased, as a key name
            /// under software\selsarex, so the two places match.
            /// </summary>
            const string Silo = "{11111111-2222-3333-4444-555555555555}";
            readonly string _Dir = Path.Combine(Path.GetTempPath(), "p018_" + Guid.NewGuid().ToString("N"));
            readonly string _Db;

            public ForSupportRun()
            {
                string install = Path.Combine(_Dir, "nis"), registry = Path.Combine(_Dir, "registry"), evt = Path.Combine(_Dir, "evt");
                Directory.CreateDirectory(install);
                Directory.CreateDirectory(evt);
                Directory.CreateDirectory(Path.Combine(_Dir, "loadpoints"));
                // The helper.exe that ThreatScanOptionFillsTheFileTable expects in the file table.
                File.WriteAllText(Path.Combine(_Dir, "loadpoints", "helper.exe"), "an ordinary program");
                // Mono keeps a key as a lower-case folder holding values.xml.
                Key(registry, @"software\alvovio\installedapps", "Selsarex Internet Security", install);
                Key(registry, @"system\currentcontrolset\services\ccset_nis\parameters", "SiloId", Silo);
                Key(registry, @"software\selsarex\" + Silo.ToLowerInvariant(), "PRODUCTID", "NIS", "INSTALLDIR", install, "PRODUCTVERSION", "22.16.2.22");
                Key(registry, @"software\selsarex\" + Silo.ToLowerInvariant() + @"\shareddefs", "SRTSP", Path.Combine(install, "20261213.001"));
                Key(registry, @"software\microsoft\windows\currentversion\uninstall\nis", "DisplayName", "Selsarex Internet Security");

                string bin = AppDomain.CurrentDomain.BaseDirectory;
                // Starts Alvovio.exe from the test's bin folder through mono; /evt names the
                // folder where the run saves its report.
                var start = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "Alvovio.exe") + "\" /quite /noup /forsupport /ts /evt \"" + evt + "\"")
                {
                    UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = bin
                };
                // MONO_REGISTRY_PATH points Mono's registry at the folder built above, and
                // MONO_IOMAP=all lets Mono's file access ignore case and backslashes.
                // SMRSTANDIN_LOADPOINTS gives the run the loadpoints folder.
                start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                start.EnvironmentVariables["SMRSTANDIN_LOADPOINTS"] = Path.Combine(_Dir, "loadpoints");
                using (Process run = Process.Start(start))
                {
                    // Stderr is drained asynchronously while stdout is read to its end, so neither
                    // pipe buffer fills and blocks the child before WaitForExit.
                    run.StandardError.ReadToEndAsync();
                    run.StandardOutput.ReadToEnd();
                    run.WaitForExit();
                }

                // The path returned here is the database every Count call opens.
                _Db = QuietReport.OpenSaved(evt);
            }

            static void Key(string registry, string key, params string[] values)
            {
                // Each key becomes a folder under LocalMachine, its backslashes turned into the
                // platform's separator.
                string dir = Path.Combine(registry, "LocalMachine", key.Replace('\\', Path.DirectorySeparatorChar));
                Directory.CreateDirectory(dir);
                var xml = new System.Text.StringBuilder("<values>\n");
                // Values come in name, value pairs; each value is XML-escaped, and an odd count
                // would throw at values[i + 1].
                for (int i = 0; i < values.Length; i += 2)
                    xml.AppendFormat("<value name=\"{0}\" type=\"string\">{1}</value>\n", values[i], System.Security.SecurityElement.Escape(values[i + 1]));
                File.WriteAllText(Path.Combine(dir, "values.xml"), xml.Append("</values>\n").ToString());
            }

            public long Count(string sql)
            {
                // Each query opens and closes its own Db on the saved file.
                using (var db = new Db(_Db, new ObjectName("Part018")))
                    return Sql.ExecuteScalar<long>(db, sql);
            }

            public void Dispose()
            {
                try { Directory.Delete(_Dir, true); } catch (Exception) { }
            }
        }
    }
}
