/*
 * Turns the check of one configured service into a test result. Create installs an empty grid,
 * lets the subclass add rows through OnCreate, and then derives Status from those rows. It then
 * picks a result text that is optional, good or bad. Subclasses build their rows with
 * TestIfInstalled and TestIfRunning, which read the service's configured expectations.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Grid;
using Alvovio.Diag.Os;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Reports
{
    /// <summary>
    /// The check of one configured service as a test result: Create runs OnCreate into a fresh
    /// status/result grid, and the rows' statuses give the result's status and text.
    /// </summary>
    abstract class RptService : TestResult
    {
        /// <summary>
        /// Written only by TestIfInstalled and read by Create, so a subclass must call
        /// TestIfInstalled inside OnCreate for the optional text to appear.
        /// </summary>
        private bool _IsNotInstalledOk;

        protected RptService(Db db, ScService scService)
            : base(scService.ServiceName)
        {
            Db = db;
            ScService = scService;
        }

        protected Db Db { get; private set; }
        protected ScService ScService { get; private set; }

        protected abstract ServiceTbl.ServiceStatus ServiceStatus { get; }
        protected abstract string ServiceDisplayName { get; }
        protected abstract bool WasOsServiceFound { get; }

        /// <summary>
        /// Adds the test rows to Tests.
        /// </summary>
        protected abstract void OnCreate();

        /// <summary>
        /// Shown when the check produced any row.
        /// </summary>
        internal virtual bool IsDisplayed
        {
            get { return Tests != null && Tests.AreTestsPresent; }
        }

        public override TestResult Create()
        {
            // Tests is assigned before OnCreate runs, so the subclass's rows land in this grid.
            // The status is then computed from those rows.
            var tests = new TestsMultipleCol(true) { ShowHeaders = false };
            tests.Headers.Add(new Header("RptServices_Service_Result_LT"));
            Tests = tests;
            OnCreate();
            Status = tests.UpdateStatus().Status;

            // When the operating-system service was not found, the configured service name is used
            // instead of the display name.
            string name = WasOsServiceFound ? ServiceDisplayName : ScService.ServiceName;
            // The optional case wins over the grid status. For example, if the service is not
            // installed and InterpretInstallStatus returns Ok, the optional text is shown with the
            // configured name.
            if (_IsNotInstalledOk)
                Result = LtString.Format("RptServices_StatusOptional_LT", ScService.ServiceName);
            else if (Status == SdRptTbl.StatusType.Ok || Status == SdRptTbl.StatusType.Info)
                Result = LtString.Format("RptServices_StatusGood_LT", name);
            else
                Result = LtString.Format("RptServices_StatusBad_LT", name);
            return base.Create();
        }

        protected Row CreateRow(SdRptTbl.StatusType status, string textLT)
        {
            var row = new Row();
            row.Cells.Add(new StatusCell(status));
            row.Cells.Add(new TextCell(textLT));
            return row;
        }

        protected Row TestIfInstalled(bool installed)
        {
            // The configured service decides whether absence counts as Ok, so a missing service
            // does not have to be an error.
            SdRptTbl.StatusType status = ScService.InterpretInstallStatus(installed);
            // A service that may be absent is reported as optional rather than good or bad.
            _IsNotInstalledOk = !installed && status == SdRptTbl.StatusType.Ok;
            return CreateRow(status, installed ? "RptServices_Installed__OK_LT" : "RptServices_Installed__ERR_LT");
        }

        protected Row TestIfRunning(ServiceTbl.ServiceStatus serviceStatus)
        {
            if (serviceStatus == ServiceTbl.ServiceStatus.Running)
            {
                // The status comes from the service's configuration. For example, if
                // StatusIfRunning is Warning, a running service gives a Warning row with the error
                // text.
                return ScService.StatusIfRunning != SdRptTbl.StatusType.Ok
                    ? CreateRow(ScService.StatusIfRunning, "RptServices_Running_ERR_LT")
                    : CreateRow(SdRptTbl.StatusType.Ok, "RptServices_Running_OK_LT");
            }
            // Same rule for a stopped service: the row is Ok only when StatusIfNotRunning is Ok.
            return ScService.StatusIfNotRunning != SdRptTbl.StatusType.Ok
                ? CreateRow(ScService.StatusIfNotRunning, "RptServices_Stopped_ERR_LT")
                : CreateRow(SdRptTbl.StatusType.Ok, "RptServices_Stopped_OK_LT");
        }
    }
}
