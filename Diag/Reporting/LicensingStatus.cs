/*
 * Reports a product's licensing state: its features with their quantities, the license type,
 * whether it is active, and when it next expires. It also counts how often the user viewed,
 * printed, set a reminder and clicked each link on the licensing view. LicensingStatusList wraps
 * several such rows so they can be enumerated as one JSON list.
 */
#region

using System.Collections.Generic;
using System.Collections;
using Alvovio.Diag.Database;

#endregion

namespace Alvovio.Diag.Reporting
{
    /// <summary>
    /// One licensed feature; QtyMagnitude is kept as text while QtyType says which kind of quantity
    /// it is.
    /// </summary>
    public class LicensingStatusFeature
    {
        public string FeatureName { get; set; }
        public string QtyMagnitude { get; set; }
        public LicenseQtyType QtyType { get; set; }
    }

    // Information about a product
    public class LicensingStatus : ProductReporting, ILicensingStatus
    {
        public List<LicensingStatusFeature> Features { get; set; }
        public LicenseType LicenseType { get; set; }
        /// <summary>
        /// Nullable, so "no value" is kept apart from 0.
        /// </summary>
        public int? NextExpWithin { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// These counters are plain ints and start at 0 when the JSON leaves them out.
        /// </summary>
        public int Viewed { get; set; }
        public int Printed { get; set; }
        public int AddedReminder { get; set; }
        public int ClickedFaq { get; set; }
        public int ClickedBuy { get; set; }
        public int ClickedContact { get; set; }
        public int ClickedLanding { get; set; }
    }

    public class LicensingStatusList : IJsonList<LicensingStatus>
    {
        public List<LicensingStatus> List { get; set; }

        public IEnumerator GetEnumerator()
        {
            // Hands out the list's own enumerator; if List was never set, this throws
            // NullReferenceException.
            return List.GetEnumerator();
        }
    }
}
