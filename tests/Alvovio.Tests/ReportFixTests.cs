using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Products;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// A row of the report page runs the fix its reporter offered, handed out by
    /// the product plug-in the fix names.
    /// </summary>
    [Collection("App.Current")]
    public class ReportFixTests
    {
        [Fact]
        public void ReportRowRunsTheFixItsReporterOffered()
        {
            SdbFile sdb = QuietReport.Start();
            using (Db db = sdb.OpenDb())
                DbVar.Set<double>(db, "TimeOffBySeconds", 180.0, new ObjectName("Part020"));
            // The clock reporter of NAV's script finds the clock 3 minutes off: a warning it offers to fix.
            var reporter = new RHC_SelsarexSystemDateTime();
            reporter.SetForProduct("NAV");
            reporter.DirectCmd(new ObjectName("Part020"), "RHC_SelsarexSystemDateTime");
            SdRpt row;
            using (Db db = sdb.OpenDb())
            {
                row = SdRpt.LookupList(db).Single();
                // The clock is right again by the time the fix runs, so it leaves the clock alone.
                DbVar.Set<double>(db, "TimeOffBySeconds", 0.0, new ObjectName("Part020"));
            }
            var report = new ReportData(row, new Dictionary<string, Dictionary<string, int>>());
            PelnoFenucts.Current.Plugins["NAV"] = new NAV();

            Assert.IsType<RHC_SystemDateTime.Autofix>(report.LookupAutofix());
            Assert.True(report.CanFix);
            AutofixResult result = null;
            report.RunAutofix(report.LookupAutofix(), done => result = done);
            Assert.Equal(AutofixResult.Type.Error, result.Result);

            // A product that offers no fixes gives the row none.
            PelnoFenucts.Current.Plugins["NAV"] = new SelsarexLogs();
            Assert.Null(report.LookupAutofix());
            Assert.False(report.CanFix);
        }

        [Fact]
        public void ClockRowOfTheOsScriptOffersItsFix()
        {
            SdbFile sdb = QuietReport.Start();
            using (Db db = sdb.OpenDb())
                DbVar.Set<double>(db, "TimeOffBySeconds", 600.0, new ObjectName("Part020"));
            // Scan_MsftOs.xaml's clock reporter stores its fix as MsftOs|RHC_SystemDateTime.
            var reporter = new RHC_SystemDateTime { Name = "SystemDateTime" };
            reporter.SetForProduct("MsftOs");
            reporter.DirectCmd(new ObjectName("Part020"), "RHC_SystemDateTime");
            SdRpt row;
            using (Db db = sdb.OpenDb())
                row = SdRpt.LookupList(db).Single();
            PelnoFenucts.Current.Plugins["MsftOs"] = new MsftOs();

            Assert.IsType<RHC_SystemDateTime.Autofix>(new ReportData(row, new Dictionary<string, Dictionary<string, int>>()).LookupAutofix());
        }

        [Fact]
        public void ToolThatSucceedsWithoutAReportAsksForItsReboot()
        {
            QuietReport.Start();
            UserSdb.Current.Sdb = null;
            bool asked = false;
            EventHandler onReboot = (s, e) => asked = true;
            FixActionBase.RebootNotification += onReboot;
            new FixAction { IsRebootRequired = true, fix = () => true }.DoFix("Tool_LT");
            FixActionBase.RebootNotification -= onReboot;
            Assert.True(asked);
        }
    }
}
