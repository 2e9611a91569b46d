/*
 * Builds the configuration review wizard for a proactive service tab. The select-reports and
 * merge-reports steps are added only when the service has a MergeReportsFrom table. The save step
 * is always added, and the wizard then moves to its first step.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net3;

namespace Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview
{
	public class ConfigReviewWizard : WizardOverlayVM
	{
		public ConfigReviewWizard(ProactiveServiceTabVm proactiveServiceTabVm)
			: base(false)
		{
			// Conditionally allow merging reports
			if (proactiveServiceTabVm.ProactiveService.MergeReportsFrom != null)
			{
				this.Steps.Add(new SelectReportsStep(this, proactiveServiceTabVm.ProactiveService));
				this.Steps.Add(new MergeReportsStep(this, proactiveServiceTabVm.ProactiveService));
			}

			// Always available
			this.Steps.Add(new SaveReportsStep(this, proactiveServiceTabVm));

			this.MoveFirst();
		}
	}
}
