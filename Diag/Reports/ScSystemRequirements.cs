using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Reports;
using Alvovio.Diag.Tables;

using Alvovio.Help;

namespace Alvovio.Diag.Reports
{
    /// <summary>
    /// Collects what RptSystemRequirements judges beyond the minimal OS data: remote desktop
    /// mode, processor models and displays. Each part that fails (no WMI, no display) is skipped.
    /// </summary>
    public class ScSystemRequirements : Collector
    {
        public override SdCmdTbl.Status Run()
        {
            try { TerminalServices.Collect(Db); } catch (System.Exception) { }
            try { CpuModelInfo.Collect(Db); } catch (System.Exception) { }
            try { DisplayInfo.Collect(Db); } catch (System.Exception) { }
            return SdCmdTbl.Status.Passed_WithNoResult;
        }
    }
}
