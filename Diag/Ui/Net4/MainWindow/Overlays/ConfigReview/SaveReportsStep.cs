/*
 * Wizard step titled by the CreateWordDoc_LT key whose single page is a SaveReportsVm for the
 * given tab.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Ui.Net3;

namespace Alvovio.Diag.Ui.Net4.MainWindow.Overlays.ConfigReview
{
	class SaveReportsStep : WizardStep
	{
		public SaveReportsStep(WizardOverlayVM wizard, ProactiveServiceTabVm proactiveServiceTabVm)
			: base(wizard)
		{
			Title = "CreateWordDoc_LT";
			AddPage(new SaveReportsVm(this, proactiveServiceTabVm));
		}
	}
}
