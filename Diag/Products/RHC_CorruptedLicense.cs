/*
 * Decides whether an installed product's license looks corrupted by combining three checks: its
 * driver services, its main service and its process. Run first loads the installed product
 * settings into the static ProductSettings, and ShortName, ServiceSettings and all three checks
 * read that field, so they depend on Run having filled it. Each check returns a TestResult, and
 * Run merges their statuses into one report status. When the result is Error, Run stores the
 * license directory in the shared static AutofixData. The nested Autofix hands that data to the
 * repair step after the user agrees to a reboot.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Grid;
using Alvovio.Diag.Os;
using Alvovio.Diag.Products.Report;
using Alvovio.Diag.Products.Report.Selsarex;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
using Alvovio.Help;
using System.Collections.Generic;

namespace Alvovio.Diag.Products
{
    public class RHC_CorruptedLicense : ReporterWithAutofix
    {
        /// <summary>
        /// Static and shared by every instance. Run fills it through
        /// ProductSettingsFactory.Installed, and this file sets it nowhere else.
        /// </summary>
        public static SelsarexProductSettings ProductSettings;
        /// <summary>
        /// Exposes the same settings object through the interface that the checks use for the
        /// driver list, the service name and the process name.
        /// </summary>
        public static Report.Selsarex.IServiceSettings ServiceSettings { get { return ProductSettings;  } }
        /// <summary>
        /// Created once per reporter; GetAFResult returns the result that this handler records
        /// during a fix.
        /// </summary>
        private Autofix _AutoFix;
        private const string _AutofixId = "RHC_CorruptedLicense";

        public RHC_CorruptedLicense() : base()
        {
            _AutoFix = new Autofix();
        }

        public override string TitleForReporting
        {
            get { return "Is the license corrupted"; }
        }

        public override string ShortName
        {
            get { return ProductSettings.Prod_ShortName; }
        }

        public override Database.ProdScan.CategoryType Category
        {
            get { return (Database.ProdScan.CategoryType.RHCutilities); }
        }

        public override string Overview
        {
            get
            {
                return "RHC_CorruptedLicense_Overview_LT";
            }
        }

        public override string Problem
        {
            get
            {
                return string.Empty;
            }
        }

        public override List<RptKb> RptKbList
        {
            get
            {
                ObjectName kbSource = new ObjectName(this, ShortName);
                return new List<RptKb>()
                {
                    new RptKb("RHC_CorruptedLicense_KBTitle_LT", kbSource, 0, string.Empty, "https://support.example/sp/en/us/home/current/solutions/v80281719_EndUserProfile_en_us")
                };
            }
        }

        public AutofixResult GetAFResult()
        {
            return _AutoFix.AutofixResult;
        }

        protected internal override bool CanFixNow
        {
            get
            {
                // Autofix is offered only when Run concluded Error and a WmiBcd capability probe
                // passes. Every read of this property builds a new WmiBcd.
                return Status == SdRptTbl.StatusType.Error && (new WmiBcd().IsCapable());
            }
        }

        public override string AutofixId
        {
            // Joins the product short name and the fixed id with a pipe, so a short name of "ABC"
            // gives "ABC|RHC_CorruptedLicense".
            get { return string.Format("{0}|{1}", ShortName, _AutofixId); }
        }

        public override SdCmdTbl.Status Run()
        {
            // Must run before anything else here, because ShortName, ServiceSettings and the
            // driver loop all read ProductSettings.
            new ProductSettingsFactory().Installed(out ProductSettings);
            AddKbTitles();

            TestResult drivers = ChkDrivers();
            TestResult service = ChkService();
            TestResult process = ChkProcess();
            // Error comes only from this exact pattern: drivers in Error while service and process
            // are both Ok. For example, drivers Error with process Warning falls through to the
            // Warning branch.
            if ((drivers.Status == SdRptTbl.StatusType.Error) && (service.Status == SdRptTbl.StatusType.Ok) && (process.Status == SdRptTbl.StatusType.Ok))
            {
                Status = SdRptTbl.StatusType.Error;
            }
            else if ((drivers.Status == SdRptTbl.StatusType.Ok) && (service.Status == SdRptTbl.StatusType.Ok) && (process.Status == SdRptTbl.StatusType.Ok))
            {
                Status = SdRptTbl.StatusType.Ok;
            }
            else
            {
                Status = SdRptTbl.StatusType.Warning;
                // In any mixed outcome, each sub-result goes through
                // RHC_UpdateFailure.SetToWarning before it is added to the report.
                RHC_UpdateFailure.SetToWarning(drivers);
                RHC_UpdateFailure.SetToWarning(service);
                RHC_UpdateFailure.SetToWarning(process);
            }
            // Tests are added only after the status branches have run, so the report carries each
            // sub-result as it stands after any SetToWarning call.
            AddTest(drivers);
            AddTest(service);
            AddTest(process);

            // The license directory is captured under the same Error condition that CanFixNow
            // requires, so the fix data is set whenever a fix can be offered.
            if (Status == SdRptTbl.StatusType.Error)
            {
                AutofixData.SetLicDir(Db);
            }
            // Returned for every outcome, including Ok.
            return SdCmdTbl.Status.Fixable;
        }

        private void AddKbTitles()
        {
            RptTitleList.AddRange(new RptTitle[]
            {
                new RptTitle(SdRptTbl.StatusType.Ok, "RHC_CorruptedLicense_Title_Ok_LT"),
                new RptTitle(SdRptTbl.StatusType.Error, "RHC_CorruptedLicense_Title_Error_LT"),
                new RptTitle(SdRptTbl.StatusType.Warning, "RHC_CorruptedLicense_Title_Warning_LT")
            });
        }

        private TestResult ChkDrivers()
        {
            // Collects one row per driver that ChkDriver reports; the summary line and overall
            // status of this check come from the counters.
            TestsSingleCol tests = new TestsSingleCol(TestsSingleCol.OptionTypes.Result);
            TestResult driver = new TestResult("CorruptedLicDriverFailure")
            {
                Tests = tests
            };
            CorruptedLicDrivers stats = GetDriverStats(tests);
            // The branch order sets the priority: no running driver first, then any stopped
            // driver, then running drivers flagged as warnings. A stopped driver leads to Error
            // only when every counted stopped driver belongs to this issue and exited with code
            // 31. For example, Stopped 2, StoppedIssue 2 and StoppedExit31 1 give Warning.
            if (stats.Running == 0)
            {
                driver.Result = "ChkDrivers_NoneAreRunning_LT";
                driver.Status = SdRptTbl.StatusType.Warning;
            }
            else if (stats.Stopped > 0)
            {
                SdRptTbl.StatusType status = ((stats.Stopped == stats.StoppedIssue) && (stats.Stopped == stats.StoppedExit31) ? SdRptTbl.StatusType.Error : SdRptTbl.StatusType.Warning);
                driver.Result = "ChkDrivers_SomeStopped_LT";
                driver.Status = status;
            }
            else if (stats.RunningWarning > 0)
            {
                driver.Result = "ChkDrivers_SomeRunningError_LT";
                driver.Status = SdRptTbl.StatusType.Warning;
            }
            else
            {
                driver.Result = "ChkDrivers_AllRunning_LT";
                driver.Status = SdRptTbl.StatusType.Ok;
            }
            return (driver);
        }

        private CorruptedLicDrivers GetDriverStats(TestsSingleCol tests)
        {
            CorruptedLicDrivers stats = new CorruptedLicDrivers();

            // Every configured driver service is checked in turn, and all of them feed the same
            // grid and the same counters.
            foreach (ScService scService in ServiceSettings.Services)
            {
                ChkDriver(tests, stats, scService);
            }
            return (stats);
        }

        private void ChkDriver(TestsSingleCol tests, CorruptedLicDrivers stats, ScService scService)
        {
            // Running counts every running driver, and RunningWarning counts those configured as
            // an error when running. Stopped counts non-running drivers that are not configured as
            // fine when stopped. StoppedIssue and StoppedExit31 count only the stopped drivers
            // that ChkDriverForThisIssue recognizes.
            try
            {
                Service service = Service.Lookup(Db, scService.ServiceName);
                if (service.ServiceStatus == ServiceTbl.ServiceStatus.SERVICE_RUNNING)
                {
                    if (scService.StatusIfRunning == SdRptTbl.StatusType.Error)
                    {
                        // A driver that is configured as an error while running is still shown
                        // here only as a Warning row.
                        tests.AddTest(SdRptTbl.StatusType.Warning, LtString.Format("ChkDriverIsRunningError_LT", service.ServiceName), TextCell.WrapType.Unknown);
                        stats.RunningWarning++;
                    }
                    else
                    {
                        tests.AddTest(SdRptTbl.StatusType.Ok, LtString.Format("UpdateFailure_ChkDrivers_DriverIsRunning_LT", service.ServiceName), TextCell.WrapType.Unknown);
                    }
                    stats.Running++;
                }
                else
                {
                    // A driver allowed to be stopped is skipped entirely, with no row and no
                    // counter change.
                    if (scService.StatusIfNotRunning == SdRptTbl.StatusType.Ok)
                    {
                        return;
                    }

                    stats.Stopped++;
                    // Exit code 1077 is counted in Stopped but returns before StoppedIssue. So
                    // Stopped exceeds StoppedIssue, and ChkDrivers cannot reach Error.
                    if (service.ExitCode == 1077)
                    {
                        tests.AddTest(SdRptTbl.StatusType.Warning, LtString.Format("ChkDriverIsStoppedWithNoStart_LT", service.ServiceName), TextCell.WrapType.Unknown);
                        return;
                    }
                    bool driverForThisIssue = ChkDriverForThisIssue(service.ServiceName);
                    // The row is Error only when the driver belongs to this issue and its
                    // configuration marks not running as Error; every other case gives Warning.
                    SdRptTbl.StatusType status = driverForThisIssue && scService.StatusIfNotRunning == SdRptTbl.StatusType.Error ? SdRptTbl.StatusType.Error : SdRptTbl.StatusType.Warning;
                    tests.AddTest(status, LtString.Format("ChkDriverIsStoppedError_LT", service.ServiceName, service.ExitCode), TextCell.WrapType.Unknown);
                    // A driver that does not belong to this issue adds only to Stopped, so it also
                    // keeps ChkDrivers at Warning.
                    if (driverForThisIssue == false)
                    {
                        return;
                    }

                    stats.StoppedIssue++;
                    if (service.ExitCode == 31)
                    {
                        stats.StoppedExit31++;
                    }
                }
            }
            catch
            {
                // Any exception in the block above is handled as the driver being absent. A
                // Warning row is added unless the configuration accepts a missing driver, and this
                // handler changes no counter.
                if (scService.StatusIfNotInstalled != SdRptTbl.StatusType.Ok)
                {
                    tests.AddTest(SdRptTbl.StatusType.Warning, LtString.Format("UpdateFailure_ChkDrivers_DriverNotPresent_LT", scService.ServiceName), TextCell.WrapType.Unknown);
                }
            }
        }

        private bool ChkDriverForThisIssue(string serviceName)
        {
            // The name is lowercased so that both tests ignore case. For example, "SRTSP" becomes
            // "srtsp" and matches the list, and "CCSET_x" matches the prefix.
            serviceName = serviceName.ToLower();
            if (serviceName.StartsWith("ccset_"))
            {
                return true;
            }
            List<string> services = new List<string>() { "SymNetS".ToLower(), "SRTSP".ToLower() };
            return (services.Contains(serviceName));
        }

        private TestResult ChkService()
        {
            TestsSingleCol tests = new TestsSingleCol(TestsSingleCol.OptionTypes.Result);
            TestResult service = new TestResult("CorruptedLicService")
            {
                Tests = tests
            };
            // Any exception from the lookup or the status read is reported as the service not
            // being installed, with a Warning.
            try
            {
                Service sr = Service.Lookup(Db, ServiceSettings.ServiceName);
                if (sr.ServiceStatus == ServiceTbl.ServiceStatus.SERVICE_RUNNING)
                {
                    service.Result = LtString.Format("ChkService_IsRunning_LT", sr.ServiceName);
                    service.Status = SdRptTbl.StatusType.Ok;
                }
                else
                {
                    service.Result = LtString.Format("ChkService_IsNotRunning_LT", sr.ServiceName);
                    service.Status = SdRptTbl.StatusType.Warning;
                }
            }
            catch (System.Exception)
            {
                service.Result = LtString.Format("ChkService_IsNotInstalled_LT", ServiceSettings.ServiceName);
                service.Status = SdRptTbl.StatusType.Warning;
            }
            return (service);
        }

        private TestResult ChkProcess()
        {
            TestResult process = new TestResult("CorruptedLicProcess");
            // The process name is matched with SQL LIKE, so any wildcard in the configured name
            // widens the match.
            SqlWhere where = new SqlWhere();
            where.And(ProcessTbl.ProcessName_LTH, SqlWhere.Operator.Like, ServiceSettings.ProcessName);
            var list = Process.LookupList(Db, where);

            // Exactly two matching processes is the only Ok outcome. Zero, one, or more than two
            // matches all give Warning, each with its own message.
            switch (list.Count)
            {
                case 0:
                    process.Status = SdRptTbl.StatusType.Warning;
                    process.Result = LtString.Format("ChkProcess_NoRunning_LT", ServiceSettings.ProcessName);
                    break;

                case 1:
                    process.Status = SdRptTbl.StatusType.Warning;
                    process.Result = LtString.Format("ChkProcess_OneRunning_LT", ServiceSettings.ProcessName);
                    break;

                case 2:
                    process.Status = SdRptTbl.StatusType.Ok;
                    process.Result = LtString.Format("ChkProcess_TwoRunning_LT", ServiceSettings.ProcessName);
                    break;

                default:
                    process.Status = SdRptTbl.StatusType.Warning;
                    process.Result = LtString.Format("ChkProcess_MoreThanTwoRunning_LT", ServiceSettings.ProcessName);
                    break;
            }
            return (process);
        }

        /// <summary>
        /// Static and shared: Run fills it when the result is Error, and DoFix passes it to the
        /// repair. The fix therefore uses whatever the most recent erroring Run stored.
        /// </summary>
        public static RHC_CorruptedLicenseAutofixData AutofixData = new RHC_CorruptedLicenseAutofixData();

        /// <summary>
        /// Runs the repair and reports completion through the Completed callback and the
        /// AutofixResult property.
        /// </summary>
        public class Autofix : IAutofixHandlerBackground, IAutofixHandler
        {
            public AutofixResult AutofixResult { get; set; }

            public string ErrorMesg { get; set; }

            public System.EventHandler Completed { get; set; }

            public bool IsCompleted
            {
                get
                {
                    // Reads a persisted flag named "Autofix_RHC_CorruptedLicense" from the user
                    // database. Any failure to open or read the database counts as not completed.
                    try
                    {
                        using (Db db = Help.Globals.UserSdb.Current.OpenDb())
                        {
                            return (DbVar.Get<bool>(db, "Autofix_" + _AutofixId, false));
                        }
                    }
                    catch
                    {
                        return (false);
                    }
                }
            }

            public void Fix()
            {
                // Only the reboot answer runs the repair. Any other answer, including a closed
                // dialog, records a cancelled result. Completed is raised on both paths.
                string user = LtMessageBox.Show(SdRptTbl.StatusType.Warning, "RebootWarningPrompt_LT", "CorruptedLicenseAutofixWarningPrompt_LT", new string[] { "RebootToCompleteFix_LT", "Cancel_LT"});
                if (user == "RebootToCompleteFix_LT")
                {
                    DoFix();
                    OnCompleted();
                }
                else
                {
                    AutofixResult = new AutofixResult().Canceled("AgentTool_User_Cancelled_LT");
                    OnCompleted();
                }
            }

            private void DoFix()
            {
                string errorMesg = "no error";
                // If the repair throws, this Error result is the value left in AutofixResult.
                AutofixResult = new AutofixResult().Error("AgentTool_User_Error_LT");
                AutofixResult = new RHC_CorruptedLicenseAutofix(false)
                {
                    FixData = AutofixData,
                }.DoFix();

                try
                {
                    // Stores the flag that IsCompleted reads. Failures to open or write the
                    // database are swallowed, so they do not replace the repair result.
                    using (Db db = Help.Globals.UserSdb.Current.OpenDb())
                    {
                        DbVar.Set<bool>(db, "Autofix_" + _AutofixId, true, new ObjectName());
                    }
                }
                catch
                {
                }

                ErrorMesg = errorMesg;
                OnCompleted();
            }

            private void OnCompleted()
            {
                // Raises Completed only when a handler is attached, passing this handler as sender
                // and null event args.
                if (Completed != null)
                {
                    Completed(this, null);
                }
            }
        }
    }
}
