/*
 * Card used when the license list is null; the base constructor fills only product display data.
 */
using Alvovio.Diag.Database;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    class HomePagePlaceholderLicense:HomePageLicense
    {
        public HomePagePlaceholderLicense(ILicensedProduct product):
            base(product, null, null)
        {
        }

    }
}
