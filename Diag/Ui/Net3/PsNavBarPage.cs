namespace Alvovio.Diag.Ui.Net3
{
	using Alvovio.Diag.Framework;

	public class PsNavBarPage : NavBarPage
	{
		public PsNavBarPage(ProactiveService proactiveService)
		{
			// Nothing to translate with this call:
			this.Name = LtString.Format(
				"{1}: {2}", 
				"ProtectionOverview_LT",
				proactiveService.UiStrings.NameInUiTab);

			// This ensures the page will load, even if we fail while setting 
			// the PageContent.
			try
			{
				// Building the view can throw; the page then shows its name with no content.
				this.PageContent = new ProactiveServiceTabVm(proactiveService).View;
			}
			catch (System.Exception)
			{
				// The Name is assigned.  We're unsure why PageContent is 
				// failing.  For example, MainWindow caused an exception to be
				// thrown. If we just catch that and continue, things work.
				// (We don't know why the exception occurred.)
			}
		}
	}
}
