/*
 * Builds the extra option pages of the scan wizard from product plugins. Hidden plugins whose
 * brand UI is shown are handled first, each wrapped in a new checked product item, then the
 * products already listed in the dialog. Option UIs that share a Key collapse into one page that
 * collects every product using it, so this order decides which product and UI own each page.
 */
using System.Collections.Generic;
using System.Linq;
using Alvovio.Help;
using Alvovio.Help.UI;
using System.Windows;
using static Alvovio.Diag.Database.ProdScan;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Ui.Net3.ScanPages
{
	class AddOptionalPages
	{
		private IEnumerable<CategoryType> scanTypes;
		private readonly AdditionalOptionsStep _additionalOptionsStep;
		private readonly ScanOverlayVM _dialog;
		private readonly Dictionary<string, AdditionalProductOptionsVM> uniquePages = new Dictionary<string, AdditionalProductOptionsVM>();

		internal AddOptionalPages(AdditionalOptionsStep additionalOptionsStep, ScanOverlayVM dialog)
		{
			// Categories are read once here; later changes to the selection are not passed on by
			// this class.
			scanTypes = additionalOptionsStep.ScanDialog.GetScanCategories();
			this._additionalOptionsStep = additionalOptionsStep;
			this._dialog = dialog;
		}

		internal void AddPages()
		{
			AddNotDisplayed();
			AddDisplayed();
		}

		private void AddNotDisplayed()
		{
			foreach (KeyValuePair<string, IProductPlugin> item in PelnoFenucts.Current.Plugins)
			{
				IProductPlugin plugin = item.Value;
				if (!plugin.IsDisplayed && UiProperties.Current.IsUiProductDisplayed(plugin.Brand))
				{
					IEnumerable<IAdvancedScanOptionsUi> totest = plugin.CreateAdvancedScanOptionsUi();
					if (totest != null && totest.Any())
					{
						ProductItem item2 = new ProductItem(plugin) {IsChecked = true};
						foreach (IAdvancedScanOptionsUi ui in totest)
						{
							AddPage(ui, item2);
						}
					}
				}
			}
		}

		private void AddDisplayed()
		{
			foreach (ProductItem item in _dialog.ScanProducts)
			{
				IEnumerable<IAdvancedScanOptionsUi> totest = item.Plugin.CreateAdvancedScanOptionsUi();
				if (totest != null && totest.Any())
				{
					foreach (IAdvancedScanOptionsUi ui in totest)
					{
						AddPage(ui, item);
					}
				}
			}
		}

		private void AddPage(IAdvancedScanOptionsUi ui, ProductItem product)
		{
			// Duplicate key: the product joins the existing page, and this UI is neither wired up
			// nor added to the wizard.
			if (uniquePages.ContainsKey(ui.Key))
			{
				uniquePages[ui.Key].AddProduct(product);
				return;
			}

			// Only the first UI seen for a key gets the categories and becomes the content of the
			// page.
			ui.OnCategorySelectionChanged(scanTypes);

			AdditionalProductOptionsVM page = new AdditionalProductOptionsVM(_additionalOptionsStep, product, ui);
			ui.ScanDialog = page;
			uniquePages[ui.Key] = page;
			_additionalOptionsStep.AddWizardPage(page);
		}
	}
}
