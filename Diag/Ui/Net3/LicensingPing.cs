/*
 * Collects one licensing-status record per product short name, built from the product's applicable
 * licenses, its database product row, and its meter and expiry summaries. LogAction then counts
 * user actions on those records by finding a property named after the action. Send copies every
 * collected record into the base list ping and sends only if at least one product was added.
 * AddProduct must run for a product before LogAction, or that product's actions are dropped.
 */
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Database;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Diag.Ui.Properties;
using SR = Alvovio.Diag.Ui.Properties.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Reporting;

using ProductStatus = Alvovio.Diag.Database.ProductStatus;
namespace Alvovio.Diag.Ui.Net3
{
    class LicensingPing
        : Alvovio.Help.Pings.JsonListPingSingleton<LicensingPing, LicensingStatusList, LicensingStatus>
    {
        /// <summary>
        /// Keyed by ILicensedProduct.ShortName; the first stored record for a name wins, and later
        /// AddProduct calls for it return early.
        /// </summary>
        private Dictionary<string, LicensingStatus> _Products = new Dictionary<string, LicensingStatus>();

        public bool IsEmpty
        {
            get { return _Products.Count == 0; }
        }

        /// <summary>
        /// Each member name must match an int? property on LicensingStatus, because LogAction finds
        /// the counter by the enum's string form.
        /// </summary>
        public enum ActionType
        {
            Viewed,
            Printed,
            AddedReminder,
            ClickedFaq,
            ClickedBuy,
            ClickedLanding,
            ClickedContact
        }

        public void LogAction(string product, ActionType action)
        {
            LicensingStatus lic_status;
            if (_Products.TryGetValue(product, out lic_status))
            {
                action.ToString();
                // ClickedBuy, for example, increments lic_status.ClickedBuy. A null counter counts
                // as 0, so the first action stores 1. If there is no such property the action is
                // ignored, and any failure while reading or writing is swallowed.
                var prop = lic_status.GetType().GetProperty(action.ToString());
                if (prop != null)
                {
                    try
                    {
                        int cur_count = ((int?)prop.GetValue(lic_status, null)) ?? 0;
                        prop.SetValue(lic_status, cur_count + 1, null);
                    }
                    // ReSharper disable EmptyGeneralCatchClause
                    catch
                    {
                    }
                    // ReSharper restore EmptyGeneralCatchClause
                }
            }
        }

        public void AddProduct(Alvovio.Help.ILicensedProduct product, List<License> licenses)
        {
            if (_Products.ContainsKey(product.ShortName))
            {
                return;
            }

            licenses = product.GetApplicableLicenses(licenses);

            // Products without applicable licenses get no record, so a later AddProduct call for
            // the same name can still add one.
            if (licenses.Count == 0)
                return;

            LicensingStatus lic_status = new LicensingStatus();
            lic_status.ShortName = product.ShortName;
            lic_status.Status = ProductStatus.Active;
            lic_status.Version = product.InstalledVersion.ToString();

            // If the database lookup fails, RId, RVersion and ProdType stay unset, but the rest of
            // the record is still built and stored.
            try
            {
                using (var db = App.Current.Sdb.OpenDb())
                {
                    SdProd prod = SdProd.Lookup(db, product.ShortName);

                    lic_status.RId = prod.RId;
                    lic_status.RVersion = prod.RVersion;
                    lic_status.ProdType = prod.ProductType;
                }
            }
            catch { }

            lic_status.Features = new List<LicensingStatusFeature>();
            Dictionary<string, List<License>> licenses_per_feat = License.GroupByFeature(licenses);
            foreach (KeyValuePair<string, List<License>> licenses_in_feature in licenses_per_feat)
            {
                // Only the first meter per feature whose type starts with "User" yields an entry;
                // a feature with no such meter is left out of Features.
                var meters = LicenseMeterSummary.Parse(product, licenses_in_feature.Value).MeterCounts;
                foreach (Alvovio.Help.MeterCount meter in meters)
                {
                    if (meter.MeterType.StartsWith("User"))
                    {
                        LicensingStatusFeature feature = new LicensingStatusFeature();
                        feature.FeatureName = licenses_in_feature.Key;
                        feature.QtyMagnitude = CalcQuantityMagnitude(meter.ActiveCount);
                        feature.QtyType = LicenseQtyType.CountBased;
                        lic_status.Features.Add(feature);
                        break;
                    }
                }
            }

            lic_status.IsActive = licenses.TrueForAny(lic => lic.IsActive);
            lic_status.LicenseType = product.GetOverallLicenseType(licenses);

            LicenseExpirationSummary expiry_summary = LicenseExpirationSummary.Parse(product, licenses);
            DateTime today = DateTime.Today;

            // The number of days till the next expiry date.
            lic_status.NextExpWithin = (expiry_summary.NextExpirationDate - today).Days;
            if (lic_status.NextExpWithin < 0)
            {
                // should not get here, but lets be really sure that we don't set a negative number
                lic_status.NextExpWithin = null;
            }
            else
            {
                // round up to the next 30 day interval
                lic_status.NextExpWithin = (lic_status.NextExpWithin + 29) / 30 * 30;
                // Traced: 0 stays 0, 1 becomes 30, 45 becomes 60, and 91 becomes 120, which is
                // above 90 and turns into 365. Only 0, 30, 60, 90 or 365 are stored.
                if(lic_status.NextExpWithin > 90)
                {
                    lic_status.NextExpWithin = 365;
                }
            }

            _Products[product.ShortName] = lic_status;
        }

        /// <summary>
        /// Counts starting with "Unlimited" collapse to "Unlimited", and text that is not an
        /// unsigned number is returned unchanged.
        /// </summary>
        private string CalcQuantityMagnitude(string count)
        {
            if (count.StartsWith("Unlimited"))
                return "Unlimited";

            // round the count down to a 1, 2 or 5 magnitude
            ulong actual;
            bool is_numeric = ulong.TryParse(count, out actual);
            if (is_numeric)
            {
                // eg if actual = 349027, then "3" -> 2, "349027" -> "200000"
                string count_str = actual.ToString();
                int len = count_str.Length;
                // Leading digit from the decimal form: 7 gives 5, 1500 gives 1000, 0 stays 0.
                ulong lead = (ulong)(count_str[0] - '0');
                if (lead >= 5)
                {
                    // 5-9 -> 5
                    lead = 5;
                }
                else if(lead >= 2)
                {
                    // 2-4 -> 2
                    lead = 2;
                }
                // else 1 -> 1
                for (int i = 1; i < len; i++)
                    lead *= 10;
                return lead.ToString();
            }

            return count;
        }

        /// <summary>
        /// Hides the base Send and calls base.Add for every stored record on each call; the ping
        /// goes out only when at least one product was added.
        /// </summary>
        public new void Send()
        {
            foreach (LicensingStatus item in _Products.Values)
            {
                base.Add(item);
            }
            if(!IsEmpty)
                base.Send();
        }
    }
}
