using System.Reflection;
using Alvovio.Help;
using Alvovio.Help.UI;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
	/// <summary>
	/// Builds the save pages; an attach-to-case page comes first for the Intern brand, and a final
	/// Close page is added in wizard prod mode.
	/// </summary>
	public class SaveStep : ScanStep
	{
		public SaveStep(ScanOverlayVM dialog)
			: base(dialog)
		{
			Title = "Save_LT";
			if (UiProperties.Current.IsUiProductDisplayed(ProductBrand.Intern))
			{
				try
				{
					var saveVM = new SaveVM(false) { Step = this };
					// Hidden at first so attach-to-case is shown first; the save page reuses it.
					saveVM.Hide();

					AddPage(new AttachToCaseVM { Step = this, Save = saveVM });
					AddPage(saveVM);
					Title = "AttachToCase_LT";
				}
				catch (TargetInvocationException)
				{
					// here we just assume that IE is installed
					AddPage(new SaveVM(true) { Step = this });
				}
			}
			else
			{
				AddPage(new SaveVM(false) { Step = this });
			}

			// Wizard prod is supposed to display last page with a Close button
			if (ScanDialog.ScanMode == ScanOverlayVM.Mode.WizProd)
			{
				AddPage(new WizProdFinishedPageVM { Step = this });
			}
		}
	}
}
