using System.Linq;
using EventLogEntryType = System.Diagnostics.EventLogEntryType;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Products;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Alvovio.Help.ScriptEngine;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The VSS and VMware checks judging rows the test writes (the event log, the VSS
    /// writers, the system model and the MSI products); msi.dll is missing here, so the VMware
    /// sync driver is never found.
    /// </summary>
    [Collection("App.Current")]
    public class MsftOsReporterTests
    {
        readonly SdbFile _Sdb;

        public MsftOsReporterTests()
        {
            _Sdb = QuietReport.Start();
        }

        void WriteSystem(string model)
        {
            using (Db db = _Sdb.OpenDb())
                new SdSystem { OsType = SdOs.OsType.Win10, Architecture = SdOs.OsArchitecture.Win64, Model = model }.Write(db);
        }

        void WriteEvent(string source, EventLogEntryType type)
        {
            using (Db db = _Sdb.OpenDb())
                new EventLogEntry { LogName = "Application", EventID = 8193, EventType = type, Source = source, Message = source + " " + type }.Write(db);
        }

        [Fact]
        public void VssEventErrorsCountsOnlyErrorsOfTheVssSources()
        {
            WriteEvent("VSS", EventLogEntryType.Warning);
            WriteEvent("Application Error", EventLogEntryType.Error);
            var clean = new RHC_VSSEventErrors();
            clean.DirectCmd(new ObjectName("Part011"), "RHC_VSSEventErrors");
            Assert.Equal(SdRptTbl.StatusType.Ok, clean.Status);

            WriteEvent("VolSnap", EventLogEntryType.Error);
            var failing = new RHC_VSSEventErrors();
            failing.SetForProduct("Part011");   // its own command id, so it is not a duplicate of the first run
            failing.DirectCmd(new ObjectName("Part011"), "RHC_VSSEventErrors");
            Assert.Equal(SdRptTbl.StatusType.Error, failing.Status);
        }

        [Theory]
        [InlineData(1, SdRptTbl.StatusType.Ok)]      // stable
        [InlineData(8, SdRptTbl.StatusType.Error)]   // failed
        public void VssWriterStatusJudgesEachWriterState(int state, SdRptTbl.StatusType expected)
        {
            WriteSystem("Part011 PC");
            using (Db db = _Sdb.OpenDb())
            {
                new VSSWriters { Name = "System Writer", StateI = 1, StateStr = "Stable", ErrorStr = "No error" }.Write(db);
                new VSSWriters { Name = "WMI Writer", StateI = state, StateStr = "State " + state, ErrorStr = "" }.Write(db);
            }
            var reporter = new RHC_VSSWriterStatus();
            new Script().Reporters.Add(reporter);   // it checks its script's collectors first
            reporter.DirectCmd(new ObjectName("Part011"), "RHC_VSSWriterStatus");
            Assert.Equal(expected, reporter.Status);
        }

        [Theory]
        [InlineData("VMware Virtual Platform", SdRptTbl.StatusType.Ok)]   // a guest: the sync driver is not found
        [InlineData("Part011 PC", SdRptTbl.StatusType.NoData)]            // not a VMware guest
        public void VmSyncDriverIsCheckedOnVmwareGuestsOnly(string model, SdRptTbl.StatusType expected)
        {
            WriteSystem(model);
            using (Db db = _Sdb.OpenDb())
                new MsiProductInfo { m_product_name = "VMware Tools", m_product_code = "{00000000-0000-0000-0000-000000000011}" }.Write(db);
            var reporter = new RHC_VMSyncDriver();
            reporter.DirectCmd(new ObjectName("Part011"), "RHC_VMSyncDriver");
            Assert.Equal(expected, reporter.Status);
        }

        [Fact]
        public void NoGroupPolicyOptionTurnsTheGroupPolicyScriptOff()
        {
            Program.Start(new[] { "/quite", "/nogrouppolicy" });
            var os = new MsftOs();
            os.Init(new ObjectName("Part011"));
            OptionalScript groupPolicy = os.OptionalScripts.Single(s => s.Title == "GroupPolicyUi_LT");
            bool enabled = groupPolicy.IsEnabled;
            groupPolicy.IsEnabled = true;   // the list is shared by every MsftOs of the process
            Assert.False(enabled);
        }
    }
}
