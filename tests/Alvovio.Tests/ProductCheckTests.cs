/*
 * Tests for the LiveUpdate log parser, the management-server check, the cloud checks, and the
 * latest-version and security-advisory reporters. Each test works on data it writes itself into
 * the report database from QuietReport.Start. xUnit builds a new instance of this class for each
 * test, and the constructor sets the shared server fixture back to healthy, so one test's
 * SetHealthy(false) never reaches the next. The log tests write a log under a temporary folder and
 * store CommonApplicationData as that folder before running the parser. The cloud tests run in a
 * SettingsDomain and get their results back through domain data as a space-separated string of
 * result numbers.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Products;
using Alvovio.Diag.Tables;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The LiveUpdate log parser on a log the test writes, and the management-server and
    /// cloud checks against stubs/UpdateServer on 127.0.0.1, including a server that does not
    /// answer. The cloud addresses are settings, so those checks run in an app domain whose config
    /// file points the shipped SepCloudSpocUrl, SepCloudR3Url and SepCloudS3Url at the stand-in.
    /// </summary>
    [Collection("App.Current")]
    public class ProductCheckTests : IClassFixture<UpdateServerStandIn>
    {
        /// <summary>
        /// The class fixture is shared by every test in this class. The Secars and cloud tests
        /// expect Port to answer and DeadPort to fail.
        /// </summary>
        readonly UpdateServerStandIn _Server;
        /// <summary>
        /// The report database of this test's quiet run. Each step opens and disposes its own Db
        /// connection from it.
        /// </summary>
        readonly SdbFile _Sdb;

        public ProductCheckTests(UpdateServerStandIn server)
        {
            _Server = server;
            // The fixture outlives a single test, so the healthy state has to be restored here
            // before each test.
            _Server.SetHealthy(true);
            _Sdb = QuietReport.Start();
        }

        /// <summary>
        /// The log has two sessions, each a START line followed by an END line. The first ends with
        /// return code 0, Success, 3 available and 3 installed. The second ends with code 4,
        /// Failed, 2 available, 1 installed and 1 failed. The comment line and the "Checking for
        /// updates" line belong to no session, so they must not add rows.
        /// </summary>
        const string Log =
            "// LiveUpdate log\r\n" +
            "3/2/2026, 10:00:00 GMT -> EVENT - SESSION START EVENT - Session started\r\n" +
            "3/2/2026, 10:00:05 GMT -> Checking for updates\r\n" +
            "3/2/2026, 10:02:00 GMT -> EVENT - SESSION END SUCCESSFUL EVENT - The session ended with a return code of 0, Success. 3 updates available, 3 were installed, 0 failed to install.\r\n" +
            "3/3/2026, 09:00:00 GMT -> EVENT - SESSION START EVENT - Session started\r\n" +
            "3/3/2026, 09:01:00 GMT -> EVENT - SESSION END SUCCESSFUL EVENT - The session ended with a return code of 4, Failed. 2 updates available, 1 were installed, 1 failed to install.\r\n";

        [Fact]
        public void LiveUpdateLogSessionsBecomeRows()
        {
            // A new GUID-named folder for each run keeps this log apart from other tests' logs.
            string dir = Path.Combine(Path.GetTempPath(), "p024-" + Guid.NewGuid().ToString("N"));
            // The folder below CommonApplicationData where the test places the log so that the
            // parser finds it.
            string log = Path.Combine(dir, @"Alvovio\LiveUpdate\log.liveupdate");
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            File.WriteAllText(log, Log);
            // Storing this OS variable as dir makes the parser's common application data folder
            // the test's folder. The parser relies on this instead of the machine's real folder.
            using (Db db = _Sdb.OpenDb())
                new OsVar { Name = "CommonApplicationData", Value = dir }.Write(db);

            var collector = new ScLiveUpdateParser();
            // Runs the parser as a command under this source name. It writes one LiveupdateLogTbl
            // row per session into the report database.
            collector.DirectCmd(new ObjectName("Part024"));

            using (Db db = _Sdb.OpenDb())
            using (var sql = new Sql(db, LiveupdateLogTbl.ToString()))
            {
                // The order of these fields sets the column indexes used below: 0 start time, 1
                // error code, 2 details, 3 available, 4 successful, 5 failed.
                sql.AddFields(LiveupdateLogTbl.StartTime_LTH, LiveupdateLogTbl.ErrorCode_LTH, LiveupdateLogTbl.ErrorDetails_LTH,
                              LiveupdateLogTbl.AvailableUpdates_LTH, LiveupdateLogTbl.SuccessfulUpdates_LTH, LiveupdateLogTbl.FailesUpdates_LTH);
                DataRow[] rows = sql.ExecuteRows().Rows.Cast<DataRow>().ToArray();
                // Two START/END pairs give exactly two rows. The other lines give none.
                Assert.Equal(2, rows.Length);
                // The rows come back in log order. The first row's start time is stored as text
                // that begins with the date written on its START line.
                Assert.StartsWith("3/2/2026", Convert.ToString(rows[0][0]));
                Assert.Equal("0", Convert.ToString(rows[0][1]));
                // "3 updates available" in the first END line becomes 3 in the available column.
                Assert.Equal(3, Convert.ToInt32(rows[0][3]));
                Assert.Equal("4", Convert.ToString(rows[1][1]));
                // The details start with the word that follows the return code, here "Failed".
                Assert.StartsWith("Failed", Convert.ToString(rows[1][2]));
                // Column 5 holds "1 failed to install" from the second session.
                Assert.Equal(1, Convert.ToInt32(rows[1][5]));
            }
        }

        /// <summary>
        /// The START line here has no " - message" part, yet it must still open a session that its
        /// END line closes.
        /// </summary>
        [Fact]
        public void SessionStartWithoutMessageStillBecomesARow()
        {
            string dir = Path.Combine(Path.GetTempPath(), "p024-" + Guid.NewGuid().ToString("N"));
            string log = Path.Combine(dir, @"Alvovio\LiveUpdate\log.liveupdate");
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            File.WriteAllText(log,
                "3/4/2026, 08:00:00 GMT -> EVENT - SESSION START EVENT\r\n" +
                "3/4/2026, 08:01:00 GMT -> EVENT - SESSION END SUCCESSFUL EVENT - The session ended with a return code of 0, Success. 1 updates available, 1 were installed, 0 failed to install.\r\n");
            using (Db db = _Sdb.OpenDb())
                new OsVar { Name = "CommonApplicationData", Value = dir }.Write(db);

            new ScLiveUpdateParser().DirectCmd(new ObjectName("Part024"));

            using (Db db = _Sdb.OpenDb())
            using (var sql = new Sql(db, LiveupdateLogTbl.ToString()))
            {
                sql.AddFields(LiveupdateLogTbl.StartTime_LTH, LiveupdateLogTbl.ErrorCode_LTH);
                DataRow[] rows = sql.ExecuteRows().Rows.Cast<DataRow>().ToArray();
                // One START/END pair gives exactly one row.
                Assert.Single(rows);
                Assert.StartsWith("3/4/2026", Convert.ToString(rows[0][0]));
                Assert.Equal("0", Convert.ToString(rows[0][1]));
            }
        }

        [Fact]
        public void NoLiveUpdateLogWritesNoRows()
        {
            // Names a GUID folder that is never created, so no log file exists below it.
            using (Db db = _Sdb.OpenDb())
                new OsVar { Name = "CommonApplicationData", Value = Path.Combine(Path.GetTempPath(), "p024-none-" + Guid.NewGuid().ToString("N")) }.Write(db);
            new ScLiveUpdateParser().DirectCmd(new ObjectName("Part024"));
            // A missing log is not an error that throws. It only leaves LiveupdateLogTbl without
            // rows.
            using (Db db = _Sdb.OpenDb())
                Assert.False(Sql.HasRows(db, LiveupdateLogTbl.ToString()));
        }

        /// <summary>
        /// Stores one client-manager row at address and port using the HTTP protocol. The remaining
        /// arguments are fixed values that no test varies.
        /// </summary>
        static void AddManager(Db db, string address, int port)
        {
            new EPClientManager("list", "block", address, EPClientManagerTbl.Protocol.HTTP, port, 0, 0, 0).Write(db);
        }

        [Fact]
        public void SecarsTestPassesAnAnsweringManagerAndFailsOneThatDoesNotAnswer()
        {
            SecarsTest test;
            using (Db db = _Sdb.OpenDb())
            {
                // Both managers are on the same host and differ only by port. That is how the test
                // tells their results apart below.
                AddManager(db, "127.0.0.1", _Server.Port);
                AddManager(db, "127.0.0.1", _Server.DeadPort);
                // The check runs against the stored manager rows while the Db is open. Its results
                // are then read from Tests after the Db is disposed.
                test = new SecarsTest(db, EPClientManagerTbl.Derivation.Client);
            }
            var ok = test.Tests.Single(t => t.Port == _Server.Port);
            var dead = test.Tests.Single(t => t.Port == _Server.DeadPort);
            Assert.Equal(EPClientSecarsTestTbl.ResultType.passed, ok.Result);
            Assert.Equal(EPClientSecarsTestTbl.ResultType.failed, dead.Result);
            // A manager that does not answer gets a response text that begins with "Error: ".
            Assert.StartsWith("Error: ", dead.Response);
            // One result row is stored for each manager: two here.
            using (Db db = _Sdb.OpenDb())
                Assert.Equal(2, EPClientSecarsTest.LookupList(db).Count());
        }

        [Fact]
        public void SecarsTestFailsAManagerWhoseHelloPageIsNotOk()
        {
            // The port still answers, but its hello page is not OK. The check is expected to fail
            // on that content, not only when the server cannot be reached.
            _Server.SetHealthy(false);
            SecarsTest test;
            using (Db db = _Sdb.OpenDb())
            {
                AddManager(db, "127.0.0.1", _Server.Port);
                test = new SecarsTest(db, EPClientManagerTbl.Derivation.Client);
            }
            Assert.Equal(EPClientSecarsTestTbl.ResultType.failed, test.Tests.Single().Result);
        }

        /// <summary>Runs the cloud checks in a domain whose shipped settings name port; returns the spoc, r3 and s3 results as numbers.</summary>
        static string CloudResults(int port)
        {
            // Each of the three cloud URL settings is replaced in the new domain by Shipped
            // applied to the shipped setting of that name. Per the summary above, the result names
            // port.
            using (var domain = new SettingsDomain("Part024", "SepCloudSpocUrl", SettingsDomain.Shipped("SepCloudSpocUrl", 18705, port),
                "SepCloudR3Url", SettingsDomain.Shipped("SepCloudR3Url", 18705, port), "SepCloudS3Url", SettingsDomain.Shipped("SepCloudS3Url", 18705, port)))
            {
                // RunCloudChecks runs inside the other domain. It cannot return a value across the
                // boundary, so it stores its string under "results" and the string is read back
                // here.
                domain.Run(RunCloudChecks);
                return (string)domain["results"];
            }
        }

        static void RunCloudChecks()
        {
            // The new domain has no run yet, so this starts a quiet run and creates a report
            // database of its own.
            new Alvovio.Help.StartupSymHelp(Program.Start(new[] { "/quite" })).Init();
            SdbFile sdb = SdbFile.Create();
            using (Db db = sdb.OpenDb())
            {
                // These rows name the cloud hosts. The pass and fail outcomes on local ports show
                // that the checks themselves go to the URLs in this domain's settings.
                AddManager(db, "spoc.selsarex.com", 80);
                AddManager(db, "usea1.r3.securitycloud.alvovio.com", 80);
                AddManager(db, "s3.amazonaws.com", 80);
                // The executor runs its tests against these manager rows and holds them in
                // SepCloudManagedTests.
                var run = new SepCloudManagedTestExecutor(db, EPClientManagerTbl.Derivation.Client);
                // Results are taken in the fixed order spoc, r3, s3, each by exact type. Single
                // throws if a type is missing or appears twice. For example, three passes give "p
                // p p", where p is the integer value of passed.
                AppDomain.CurrentDomain.SetData("results", string.Join(" ",
                    new[] { typeof(SpocTest), typeof(R3SecurityCloudTest), typeof(AmazonAwsS3Test) }
                        .Select(t => ((int)run.SepCloudManagedTests.Single(x => x.GetType() == t).Result.Result).ToString())));
            }
        }

        /// <summary>
        /// Short names for the two results the cloud tests expect.
        /// </summary>
        const EpClientCloudManagedTestTbl.ResultType Ok = EpClientCloudManagedTestTbl.ResultType.passed;
        const EpClientCloudManagedTestTbl.ResultType Failed = EpClientCloudManagedTestTbl.ResultType.failed;

        /// <summary>
        /// Builds the same format that RunCloudChecks writes. Expect(Ok, Failed, Ok) gives the
        /// integer values of passed, failed and passed, joined by single spaces.
        /// </summary>
        static string Expect(params EpClientCloudManagedTestTbl.ResultType[] results)
        {
            return string.Join(" ", results.Select(r => ((int)r).ToString()));
        }

        [Fact]
        public void CloudChecksPassWhenTheStandInIsHealthy()
        {
            Assert.Equal(Expect(Ok, Ok, Ok), CloudResults(_Server.Port));
        }

        [Fact]
        public void CloudChecksJudgeAnUnhealthyAnswer()
        {
            _Server.SetHealthy(false);
            // SPOC answers 503 and R3 reports degraded health; the bucket still answers 403 (reachable).
            Assert.Equal(Expect(Failed, Failed, Ok), CloudResults(_Server.Port));
        }

        [Fact]
        public void CloudChecksFailWhenTheServerDoesNotAnswer()
        {
            // With nothing answering, even the S3 check fails. In the unhealthy case it passes
            // because the 403 answer still counts as reachable.
            Assert.Equal(Expect(Failed, Failed, Failed), CloudResults(_Server.DeadPort));
        }

        static void AddProduct(Db db, string shortName, string version)
        {
            // Writes an installed product row whose full name is built from the short name. Source
            // records which part wrote it.
            new SdProd { Name = shortName + " product", ShortName = shortName, Version = version, Status = Alvovio.Diag.Database.ProductStatus.Installed, Source = new ObjectName("Part024") }.Write(db);
        }

        [Theory]
        [InlineData("14.3.1", SdRptTbl.StatusType.Ok)]       // the Current release
        [InlineData("12.1.0", SdRptTbl.StatusType.Error)]    // a release listed as no longer supported
        public void LatestVersionJudgesTheInstalledVersionAgainstTheListedReleases(string installed, SdRptTbl.StatusType expected)
        {
            // Builds a short name for each case. For "14.3.1" it becomes "P0241431", so each
            // theory row has a product of its own.
            string product = "P024" + installed.Replace(".", "");
            using (Db db = _Sdb.OpenDb())
            {
                AddProduct(db, product, installed);
                // The listed releases: 14.3.1 with no status argument, and 12.1.0 marked
                // Unsupported. Installing 14.3.1 gives Ok, and installing 12.1.0 gives Error.
                new SdProdVersion(product, "14.3.1", "Product 14.3.1").Write(db);
                new SdProdVersion(product, "12.1.0", "Product 12.1", SdProdVersionTbl.VersionStatus.Unsupported).Write(db);
            }
            var reporter = new RHC_LatestVersion { SetShortName = product };
            new Script().Reporters.Add(reporter);   // it looks up collected data through its script root
            // Runs the reporter for this product. Status then holds its verdict on the installed
            // version.
            reporter.DirectCmd(new ObjectName("Part024"), "RHC_LatestVersion" + product);
            Assert.Equal(expected, reporter.Status);
        }

        [Fact]
        public void SecurityAdvisoriesCountOnlyThoseForTheInstalledVersion()
        {
            using (Db db = _Sdb.OpenDb())
            {
                AddProduct(db, "P024ADV", "14.2.0");
                // SA-1 covers 14.0.0 to 14.3.0, which includes the installed 14.2.0. SA-2 covers
                // 12.0.0 to 12.1.0, which does not.
                new SdSecurityAdvisory("P024ADV", "14.0.0", "14.3.0", "SA-1", 1, "http://127.0.0.1/sa1", SdSecurityAdvisoryTbl.SeverityType.High).Write(db);
                new SdSecurityAdvisory("P024ADV", "12.0.0", "12.1.0", "SA-2", 2, "http://127.0.0.1/sa2", SdSecurityAdvisoryTbl.SeverityType.High).Write(db);
            }
            var reporter = new RHC_SecurityAdvisories { SetShortName = "P024ADV" };
            reporter.DirectCmd(new ObjectName("Part024"), "RHC_SecurityAdvisoriesP024ADV");
            // Only SA-1 matches, so the total is 1 and the High count is 1. One High advisory is
            // enough to make Status Error.
            Assert.Equal(1, reporter.SecurityAdvisoriesCount.Total);
            Assert.Equal(1, reporter.SecurityAdvisoriesCount.High);
            Assert.Equal(SdRptTbl.StatusType.Error, reporter.Status);
        }

        [Fact]
        public void NoAdvisoryForTheInstalledVersionIsGood()
        {
            using (Db db = _Sdb.OpenDb())
            {
                // 15.0.0 lies above the only advisory range, 14.0.0 to 14.3.0. So nothing is
                // counted and Status is Ok.
                AddProduct(db, "P024NONE", "15.0.0");
                new SdSecurityAdvisory("P024NONE", "14.0.0", "14.3.0", "SA-3", 3, "http://127.0.0.1/sa3", SdSecurityAdvisoryTbl.SeverityType.High).Write(db);
            }
            var reporter = new RHC_SecurityAdvisories { SetShortName = "P024NONE" };
            reporter.DirectCmd(new ObjectName("Part024"), "RHC_SecurityAdvisoriesP024NONE");
            Assert.False(reporter.SecurityAdvisoriesCount.HasAny);
            Assert.Equal(SdRptTbl.StatusType.Ok, reporter.Status);
        }
    }
}
