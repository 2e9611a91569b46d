/*
 * A MergeReportsModel.Report that only passes its name to the base constructor.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net3;

namespace Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview
{
	public class SdbzReport : MergeReportsModel.Report
	{
		public SdbzReport(string name)
			: base(name)
		{
		}
	}
}
