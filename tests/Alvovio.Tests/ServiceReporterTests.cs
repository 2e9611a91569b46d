/*
 * Checks how the services reporter judges one configured service by the service rows in the report
 * database. Each test writes rows with WriteService into the database that QuietReport.Start
 * opened. It then builds a reporter with one ScService rule, runs it with DirectCmd, and asserts
 * the Status the reporter ends with. The xUnit collection attribute keeps these tests from running
 * in parallel with other tests of the same collection.
 */
using System.Collections.Generic;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Products;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The services reporter of the product plug-ins judging service rows the test writes: one
    /// checked section per configured service, its status the worst of the checks.
    /// </summary>
    [Collection("App.Current")]
    public class ServiceReporterTests
    {
        /// <summary>
        /// Report database shared by every row this test instance writes; WriteService opens a
        /// connection to it for each row.
        /// </summary>
        readonly SdbFile _Sdb;

        /// <summary>
        /// Gives the reporter the short name Part014, the same name the tests pass as the
        /// ObjectName to DirectCmd.
        /// </summary>
        class Services : RptServices
        {
            public Services(List<ScService> services) : base(services) { SetShortName = "Part014"; }
        }

        public ServiceReporterTests()
        {
            // Init sets the SQLite factory and registers what SdbFile.Create needs.
            _Sdb = QuietReport.Start();
        }

        /// <summary>
        /// Writes one service row with the given status, start mode and exit code, using the name
        /// as both service and display name; status is taken as an int and cast to the
        /// ServiceTbl.ServiceStatus enum.
        /// </summary>
        void WriteService(string name, int status, ServiceTbl.ServiceStartMode mode, int exitCode)
        {
            // The connection is disposed once the row is written, so each call opens and closes
            // its own.
            using (Db db = _Sdb.OpenDb())
                new Service
                {
                    ServiceName = name, DisplayName = name, ServiceStatus = (ServiceTbl.ServiceStatus)status,
                    ServiceStartMode = mode, ExitCode = exitCode, LogonAs = "LocalSystem",
                }.Write(db);
        }

        [Theory]
        [InlineData(4, ServiceTbl.ServiceStartMode.AutoStart, 0, SdRptTbl.StatusType.Ok)]        // running as it must
        [InlineData(1, ServiceTbl.ServiceStartMode.AutoStart, 0, SdRptTbl.StatusType.Error)]     // stopped
        [InlineData(4, ServiceTbl.ServiceStartMode.Disabled, 0, SdRptTbl.StatusType.Error)]      // disabled start mode
        [InlineData(4, ServiceTbl.ServiceStartMode.AutoStart, 5, SdRptTbl.StatusType.Error)]     // exit code not accepted
        public void ServiceRowIsJudgedByItsConfiguredChecks(int status, ServiceTbl.ServiceStartMode mode, int exitCode, SdRptTbl.StatusType expected)
        {
            // The name is built from the theory's data so each row gets its own service, for
            // example "Part014Svc4AutoStart0" for status 4, AutoStart and exit code 0.
            string name = "Part014Svc" + status + mode + exitCode;
            WriteService(name, status, mode, exitCode);

            // The rule accepts any start mode except Disabled and only exit code 0, so the
            // Disabled row and the exit-code-5 row must come out as Error.
            var reporter = new Services(new List<ScService>
            {
                new ScService(name, ScService.StartMode.AnyNotDisabled, new[] { 0 }, true, false, false),
            });
            // Runs the reporter's check for this one service; the command text joins
            // "RptServices_" with the service name.
            reporter.DirectCmd(new ObjectName("Part014"), "RptServices_" + name);

            Assert.Equal(expected, reporter.Status);
        }

        [Fact]
        public void MissingServiceIsReportedUnlessItMayBeAbsent()
        {
            // No row is written for this service, so the reporter finds it missing and, with no
            // StatusIfNotInstalled set, reports Error.
            var required = new Services(new List<ScService> { new ScService("Part014Absent1") });
            required.DirectCmd(new ObjectName("Part014"), "RptServices_Absent1");
            Assert.Equal(SdRptTbl.StatusType.Error, required.Status);

            // The same missing case, but with StatusIfNotInstalled set to Ok, so the absence is
            // accepted.
            var optional = new Services(new List<ScService>
            {
                new ScService("Part014Absent2") { StatusIfNotInstalled = SdRptTbl.StatusType.Ok },
            });
            optional.DirectCmd(new ObjectName("Part014"), "RptServices_Absent2");
            Assert.Equal(SdRptTbl.StatusType.Ok, optional.Status);
        }
    }
}
