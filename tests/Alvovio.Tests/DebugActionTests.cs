using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help.Autofix;
using Xunit;

namespace Alvovio.Tests
{
    /// <summary>
    /// The actions the autofix host runs. An action reached after the run was
    /// cancelled is not taken and reports Canceled, which the host reads as a cancelled fix.
    /// </summary>
    public class DebugActionTests
    {
        [Fact]
        public void ActionReachedAfterCancelIsNotTakenAndReportsCanceled()
        {
            var action = new TextItem("Done_LT");
            Assert.Equal(SdRptTbl.StatusType.NoData, action.Status);

            var cancelled = new ScriptBackgroundWorker { WorkerSupportsCancellation = true };
            cancelled.CancelAsync();
            action.Run(null, cancelled);
            Assert.Equal(SdRptTbl.StatusType.Canceled, action.Status);

            action.Run(null, new ScriptBackgroundWorker());
            Assert.Equal(SdRptTbl.StatusType.Ok, action.Status);
        }
    }
}
