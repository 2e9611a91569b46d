/*
 * Describes a licensing status report for one product, extending the shared product fields with
 * license type, active flag, feature list, an optional NextExpWithin value and click and view
 * counters.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Database;

namespace Alvovio.Diag.Reporting
{
    public interface ILicensingStatus : IProductReporting
    {
        List<LicensingStatusFeature> Features { get; set; }
        LicenseType LicenseType { get; set; }
        Nullable<int> NextExpWithin { get; set; }
        bool IsActive { get; set; }
        int Viewed { get; set; }
        int Printed { get; set; }
        int AddedReminder { get; set; }
        int ClickedFaq { get; set; }
        int ClickedBuy { get; set; }
        int ClickedContact { get; set; }
        int ClickedLanding { get; set; }
    }
}
