/*
 * Scan step for choosing the report type, holding one page whose Step points back to this step.
 */
using System.Windows;
using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
	public class SelectPsReportTypeStep : ScanStep
	{

		public SelectPsReportTypeStep(ScanOverlayVM dialog)
			: base(dialog)
		{
			Title = "SelectPsReportType_LT";
			AddPage(new SelectPsReportTypeVM { Step = this });
		}
	}
}
