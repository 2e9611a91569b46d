using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Reports;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.DC;
using Alvovio.Help.Globals;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The system requirements reporter judging the OS and memory rows the test writes:
    /// a listed OS with too old a service pack or an unlisted OS is bad, memory between the
    /// required and recommended 64-bit sizes is a warning.
    /// </summary>
    [Collection("App.Current")]
    public class SystemRequirementsTests
    {
        readonly SdbFile _Sdb;

        public SystemRequirementsTests()
        {
            _Sdb = QuietReport.Start();
        }

        [Theory]
        [InlineData(SdOs.OsType.Win10, "", 8192, SdRptTbl.StatusType.Ok)]
        [InlineData(SdOs.OsType.Win10, "", 6144, SdRptTbl.StatusType.Warning)]            // below the recommended memory
        [InlineData(SdOs.OsType.Win7, "", 8192, SdRptTbl.StatusType.Error)]               // service pack too old
        [InlineData(SdOs.OsType.WinXP, "Service Pack 3", 8192, SdRptTbl.StatusType.Error)] // not a supported OS
        public void OsAndMemoryRowsAreJudgedAgainstTheRequirements(SdOs.OsType os, string sp, long ramMB, SdRptTbl.StatusType expected)
        {
            using (Db db = _Sdb.OpenDb())
            {
                new SdSystem { Name = "Part017 " + os, OsType = os, ServicePack = sp, Architecture = SdOs.OsArchitecture.Win64 }.Write(db);
                new Memory { TotalPhys = (ulong)(ramMB << 20) }.Write(db);
            }
            var reporter = new RptSystemRequirements { TitleProductName = "Part017", RamMB64bitRequired = 4096, RamMB64bitRecommended = 8192 };
            reporter.SupportedOs.Add(new SupportedOsType(SdOs.OsType.Win10));
            reporter.SupportedOs.Add(new SupportedOsType(SdOs.OsType.Win7) { MinServicePack = 1 });
            reporter.DirectCmd(new ObjectName("Part017"), "RptSysReq");
            Assert.Equal(expected, reporter.Status);
        }
    }
}
