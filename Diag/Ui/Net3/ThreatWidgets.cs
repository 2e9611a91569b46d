using System.Windows.Controls;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The page that hosts a threat scan view and is told when it ends.
    /// </summary>
    public interface ISMRHomeViewModel
    {
        void ExitHome(FinalResultType finalResult);
    }

    /// <summary>
    /// How many items of one score are good, bad and to investigate (the score histogram).
    /// </summary>
    public class StatusCounts
    {
        public int CountGood { get; set; }
        public int CountBad { get; set; }
        public int CountWarning { get; set; }
    }

    /// <summary>
    /// The score range filter of the threat lists.
    /// </summary>
    public class QuickScoreFilter : Control
    {
        public struct Range
        {
            public int Minimum { get; set; }
            public int Maximum { get; set; }
        }
    }
}
