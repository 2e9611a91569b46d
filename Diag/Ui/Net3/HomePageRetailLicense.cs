/*
 * Card for licensed products that are neither on trial nor fully past grace. It passes the
 * matching licenses and the summary, so the base constructor runs ParseSummary.
 */
using System.Collections.Generic;

using Alvovio.Diag.Database;
using Alvovio.Help;
using Alvovio.Help.UI;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Ui.Net3
{
    class HomePageRetailLicense:HomePageLicense
    {
        public HomePageRetailLicense(ILicensedProduct product, IEnumerable<License> licenses, LicenseExpirationSummary summary):
            base(product, licenses, summary)
        {
        }
    }
}
