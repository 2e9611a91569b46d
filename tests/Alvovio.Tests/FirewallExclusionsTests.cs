/*
 * Writes a Windows 10 64-bit system row and a locally installed "firewall" MSI feature into a
 * fresh report. It then runs RptFirewallExclusions and checks the status of four of its tests by
 * id. The rows are written in their own using block, so that Db is closed before the reporter
 * runs.
 */
using System.Linq;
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
    /// RptFirewallExclusions on the SEP firewall feature row the test writes; there is no
    /// Windows Firewall policy here, so the firewall itself is reported as not collected.
    /// </summary>
    [Collection("App.Current")]
    public class FirewallExclusionsTests
    {
        [Fact]
        public void SepFirewallFeatureIsFoundAndTheMissingFirewallIsNotCollected()
        {
            var sdb = QuietReport.Start();
            using (Db db = sdb.OpenDb())
            {
                new SdSystem { OsType = SdOs.OsType.Win10, Architecture = SdOs.OsArchitecture.Win64 }.Write(db);
                new MsiFeature { Name = "firewall", InstallStateI = 1, InstallState = "Local" }.Write(db);
            }

            var reporter = new RptFirewallExclusions();
            reporter.DirectCmd(new ObjectName("Part024"), "FirewallExclusions");

            // ToDictionary throws if two tests share an id, and the indexer throws
            // KeyNotFoundException for a missing id. So each checked test must appear exactly
            // once.
            var tests = reporter.RptTestList.ToDictionary(t => t.Id, t => t.Status);
            Assert.Equal(SdRptTbl.StatusType.FyiPositive, tests["SEPFirewallInstalled"]);
            Assert.Equal(SdRptTbl.StatusType.Gathered, tests["FirewallStatus"]);
            Assert.Equal(SdRptTbl.StatusType.Warning, tests["FirewallProfile"]);
            Assert.Equal(SdRptTbl.StatusType.Warning, tests["WindowsFirewall1NotFound"]);
        }
    }
}
