/*
 * Wizard step titled with MergeReports_LT that holds one merge reports page for the given
 * proactive service.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net3;

namespace Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview
{
	internal class MergeReportsStep : WizardStep
	{
		public MergeReportsStep(WizardOverlayVM dialog, ProactiveService proactiveService) : base(dialog)
		{
			this.Title = "MergeReports_LT";
			this.AddPage(new MergeReportsVm(this, proactiveService));
		}
	}
}
