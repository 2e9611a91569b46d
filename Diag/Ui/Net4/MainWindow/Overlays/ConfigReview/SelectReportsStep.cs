/*
 * Wizard step titled by the SelectReports_LT key whose only page is a SelectReportsVm for the
 * given proactive service.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net3;

namespace Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview
{
	public class SelectReportsStep : WizardStep
	{
		public SelectReportsStep(WizardOverlayVM wizard, ProactiveService proactiveService) 
			: base(wizard)
		{
			Title = "SelectReports_LT";
			AddPage(new SelectReportsVm(proactiveService));
		}
	}
}
