using Alvovio.Diag.Framework;
using Alvovio.Diag.Os;
using Alvovio.Diag.Reports;
using Alvovio.Diag.Tables;

using Alvovio.Help;

namespace Alvovio.Diag.Reports
{
    /// <summary>
    /// Collector with no work of its own; it always reports a pass with no result.
    /// </summary>
    public class ScSystemRequirements : Collector
    {
        public override SdCmdTbl.Status Run()
        {
            // Do nothing.
            return SdCmdTbl.Status.Passed_WithNoResult;
        }
    }
}
