/*
 * Turns a product's licenses into an expiration summary: which licenses are active or expired, the
 * next expiry date, days left and a status level, plus the overall license type and counts of
 * distinct serial numbers. LicenseExpirationSummary.Parse types each license by its serial-number
 * group, sorts it into lists, then derives dates and status from those lists. HomePageTrialLicense
 * reads a summary to choose trial, not-for-resale or temporary wording and a maintenance message.
 * HomePageEmptyLicense covers a product with no licenses, and LicenseMeterSummary gathers meter
 * counts for the applicable production licenses.
 */
using System;
using System.Collections.Generic;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Reporting;
using Alvovio.Help;
namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    class HomePageTrialLicense : HomePageLicense
    {
        public LtString TrialLicenseType { get; set; }
        public LtString LinkText { get; set; }
        public bool IsTrial { get; set; }
        public bool IsProductClickable { get; set; }
        public bool IsProductNotClickable { get { return !IsProductClickable; } }

        public HomePageTrialLicense(ILicensedProduct product, IEnumerable<License> licenses, LicenseExpirationSummary summary)
            : base(product, licenses, summary)
        {
            // The link text is the same for every license type.
            this.LinkText = (LtString)"PurchasingOptions_LT";
            // Only Trial sets IsTrial. NFR gets wording without a day count, and every other type
            // is worded as a temporary license using summary.TrialDays.
            if (summary.LicenseType == LicenseType.Trial)
            {
                this.TrialLicenseType = (LtString)LtString.Format("NDayTrialLicense_LT", summary.TrialDays);
                this.IsTrial = true;

                SetMaintenanceText(summary, "LicTrialEnded_LT");
            }
            else if (summary.LicenseType == LicenseType.NFR)
            {
                this.TrialLicenseType = (LtString)"NotForResaleVersion_LT";

                SetMaintenanceText(summary, "LicHasExpired_LT");
            }
            else
            {
                this.TrialLicenseType = (LtString)LtString.Format("NDayTemporaryLicense_LT", summary.TrialDays);

                SetMaintenanceText(summary, "LicHasExpired_LT");
            }
        }

        void SetMaintenanceText(LicenseExpirationSummary summary, string expired_text)
        {
            // ActiveCount counts distinct serials among active licenses of a known type, so zero
            // shows the caller's expired text at Error level. Otherwise the remaining days are
            // shown at Serious level, e.g. DaysLeft 12 gives "NDaysRemaining_LT" with 12, and
            // DaysLeft 1 switches to the singular "OneDayRemaining_LT".
            if (summary.ActiveCount == 0)
            {
                this.MaintenanceStatus = SdRptTbl.StatusType.Error;
                this.MaintenanceText = (LtString)expired_text;
            }
            else
            {
                this.MaintenanceStatus = SdRptTbl.StatusType.Serious;
                this.MaintenanceText = (LtString)LtString.Format("NDaysRemaining_LT", summary.DaysLeft);

                if (summary.DaysLeft == 1)
                {
                    this.MaintenanceText = (LtString)"OneDayRemaining_LT";
                }
            }
        }
    }


    [Localize]
    class HomePageEmptyLicense : HomePageLicense
    {
        public LtString LinkText { get; set; }
        public string LinkUrl { get; set; }

        public HomePageEmptyLicense(ILicensedProduct product, bool show_expired)
            : base(product, new License[0], null)
        {
            // When expired, the link is built from the product's short name, so a ShortName of
            // "xyz" gives "buynow.xyz" at Error level. Otherwise the entry points to activation at
            // Serious level.
            if (show_expired)
            {
                this.MaintenanceText = (LtString)"AllLicensesExpired_LT";
                this.LinkText = (LtString)"PurchasingOptions_LT";
                this.LinkUrl = "buynow." + product.ShortName;
                base.LicenseStatus = SdRptTbl.StatusType.Error;
            }
            else
            {
                this.MaintenanceText = (LtString)"NoLicensesFound_LT";
                this.LinkText = (LtString)"ActivatingAlvovioSoftware_LT";
                this.LinkUrl = "activate";
                base.LicenseStatus = SdRptTbl.StatusType.Serious;
            }
        }
    }


    class LicenseMeterSummary
    {
        public SdRptTbl.StatusType Status;
        public List<MeterCount> MeterCounts;

        public static LicenseMeterSummary Parse(ILicensedProduct product, IEnumerable<License> licenses)
        {
            // Meter counts come only from applicable production licenses, and Status is always
            // left at None.
            List<MeterCount> meter_counts = product.GetMeterCounts(product.GetApplicableProductionLicenses(licenses));
            
            SdRptTbl.StatusType status = SdRptTbl.StatusType.None;
            
            LicenseMeterSummary rval = new LicenseMeterSummary();
            rval.Status = status;
            rval.MeterCounts = meter_counts;
            return rval;
        }
    }


    public class LicenseExpirationSummary
    {
        public SdRptTbl.StatusType Status;
        public LicenseType LicenseType;
        public int ExpiredCount;
        public int ActiveCount;
        public DateTime NextExpirationDate;
        public DateTime NextProdExpirationDate;
        public int TrialDays;
        public bool HasActiveTemp;
        public bool AllProductionLicensesPastGrace;

        /// <summary>
        /// Licenses that share a serial number are typed together as one group by
        /// product.GetLicenseType, and the map is keyed by that serial.
        /// </summary>
        private static Dictionary<string, LicenseType> GetLicenseTypes(ILicensedProduct product, IEnumerable<License> licenses)
        {
            var licgroup = License.GroupBySerialNumber(licenses);
            var license_types = new Dictionary<string, LicenseType>();
            foreach (var kvp in licgroup)
            {
                license_types[kvp.Key] = product.GetLicenseType(kvp.Value);
            }
            return license_types;
        }

        /// <summary>
        /// A serial missing from the map gives Unknown, which Parse treats as invalid and keeps out
        /// of both the active and expired lists.
        /// </summary>
        private static LicenseType GetLicenseType(License lic, Dictionary<string, LicenseType> license_types)
        {
            LicenseType lt;
            if (license_types.TryGetValue(lic.SerialNumber, out lt))
            {
                return lt;
            }
            else
            {
                return LicenseType.Unknown;
            }
        }

        public static LicenseExpirationSummary Parse(ILicensedProduct product, IEnumerable<License> licenses)
        {
            LicenseExpirationSummary rval = new LicenseExpirationSummary();

            // Nonproduction licenses are used only when no applicable production license exists.
            // If neither kind exists, the method returns early with Not_Checked, Unknown type and
            // every other field at its default.
            List<License> lnc = product.GetApplicableProductionLicenses(licenses);
            if (lnc.Count == 0)
            {
                lnc = product.GetApplicableNonprodLicenses(licenses);
                if (lnc.Count == 0)
                {
                    rval.Status = SdRptTbl.StatusType.Not_Checked;
                    rval.LicenseType = LicenseType.Unknown;
                    return rval;
                }
            }

            List<License> active = new List<License>();
            List<License> act_prod = new List<License>();
            List<License> act_prod_nontemp = new List<License>();
            List<License> expired_prod = new List<License>();
            List<License> pastgrace = new List<License>();
            List<License> expired = new List<License>();
            DateTime now = DateTime.Today;

            var license_types = GetLicenseTypes(product, lnc);

            foreach (var lic in lnc)
            {
                // Unknown types are excluded. Production goes into act_prod and act_prod_nontemp,
                // Temporary goes only into act_prod_nontemp and sets HasActiveTemp, and any other
                // known type goes only into active.
                if (lic.IsActive)
                {
                    bool valid = true;
                    switch (GetLicenseType(lic, license_types))
                    {
                        case LicenseType.Unknown: valid = false; break;
                        case LicenseType.Production: act_prod.Add(lic); act_prod_nontemp.Add(lic); break;
                        case LicenseType.Temporary: rval.HasActiveTemp = true; act_prod_nontemp.Add(lic); break;
                    }
                    if (valid)
                        active.Add(lic);
                }
                else
                {
                    bool valid = true;
                    switch (GetLicenseType(lic, license_types))
                    {
                        case LicenseType.Unknown: valid = false; break;
                        // An expired Production license joins pastgrace only when
                        // GraceEndedEarlierThan(today) returns false. Other known types go only
                        // into expired.
                        case LicenseType.Production: 
                            expired_prod.Add(lic);
                            if (!lic.GraceEndedEarlierThan(now))
                                pastgrace.Add(lic);
                            break;
                    }
                    if (valid)
                        expired.Add(lic);
                }
            }

            if (active.Count > 0)
            {
                // When the active licenses include no Production but some Temporary, the latest
                // temporary expiry is used; otherwise the earliest expiry across all active
                // licenses. MinValue with nothing active makes DaysLeft return int.MaxValue.
                if(act_prod.Count == 0 && act_prod_nontemp.Count > 0)
                    rval.NextExpirationDate = GetLastExpirationDate(act_prod_nontemp);
                else
                    rval.NextExpirationDate = GetNextExpirationDate(active);
            }
            else
                rval.NextExpirationDate = DateTime.MinValue;

            if (act_prod.Count > 0)
                rval.NextProdExpirationDate = GetNextExpirationDate(act_prod);
            else
                rval.NextProdExpirationDate = DateTime.MinValue;

            // Precedence: nothing active gives Error. A non-empty pastgrace gives Serious only
            // when every license in it shares a Name with an active production license, else
            // Error. Otherwise DaysLeft decides, e.g. 10 is Serious, 45 is Caution, and 120 or no
            // date is OK.
            if (active.Count == 0)
            {
                rval.Status = SdRptTbl.StatusType.Error;
            }
            else if (pastgrace.Count > 0)
            {
                if (AllFeaturesStillActive(act_prod, pastgrace))
                    rval.Status = SdRptTbl.StatusType.Serious;
                else
                    rval.Status = SdRptTbl.StatusType.Error;
            }
            else 
            {
                if (rval.DaysLeft < 30)
                    rval.Status = SdRptTbl.StatusType.Serious;
                else if (rval.DaysLeft < 90)
                    rval.Status = SdRptTbl.StatusType.Caution;
                else
                    rval.Status = SdRptTbl.StatusType.OK;
            }

            int trial_days = 0;
            rval.LicenseType = product.GetOverallLicenseType(lnc, out trial_days);
            rval.TrialDays = trial_days;
            // Both counts are of distinct serial numbers, so several licenses with one serial
            // count once. ExpiredCount covers only expired Production licenses.
            rval.ExpiredCount = CountUniqueSerials(expired_prod);
            rval.ActiveCount = CountUniqueSerials(active);
            // True only when no Production or Temporary license is active, pastgrace is empty and
            // at least one Production license has expired.
            rval.AllProductionLicensesPastGrace = (act_prod_nontemp.Count == 0) && (pastgrace.Count == 0) && (expired_prod.Count > 0);

            return rval;
        }

        /// <summary>Get the nearest expiration date using all active licenses.</summary>
        private static DateTime GetNextExpirationDate(IEnumerable<License> licenses)
        {
            // Starting at MaxValue means a list with no qualifying license returns MaxValue, which
            // DaysLeft reports as int.MaxValue.
            DateTime earliest = DateTime.MaxValue;
            foreach (License lic in licenses)
            {
                if (lic.IsActive && lic.ExpiredEarlierThan(earliest))
                    earliest = lic.Expiry.Value;
            }
            return earliest;
        }

        /// <summary>Get the latest expiration date using all active licenses.</summary>
        private static DateTime GetLastExpirationDate(IEnumerable<License> licenses)
        {
            // Starting at MinValue means a list with no qualifying license returns MinValue.
            DateTime lastest = DateTime.MinValue;
            foreach (License lic in licenses)
            {
                if (lic.IsActive && lic.ExpiredLaterThan(lastest))
                    lastest = lic.Expiry.Value;
            }
            return lastest;
        }

        /// <summary>
        /// Licenses are matched by Name, not by serial number; an empty expired list returns true.
        /// </summary>
        private static bool AllFeaturesStillActive(IEnumerable<License> active, IEnumerable<License> expired)
        {
            Set<string> features = new Set<string>();
            foreach (License lic in active)
            {
                features.Add(lic.Name);
            }
            foreach (License lic in expired)
            {
                if (!features.Contains(lic.Name))
                    return false;
            }
            return true;
        }

        private static int CountUniqueSerials(IEnumerable<License> licenses)
        {
            return License.GroupBySerialNumber(licenses).Count;
        }

        public int DaysLeft
        {
            get
            {
                // Both sentinel dates mean there is no usable expiry. Otherwise the result is the
                // whole days from today to the expiry, floored at zero, e.g. an expiry 5 days
                // ahead gives 5 and yesterday gives 0.
                if ((NextExpirationDate == DateTime.MinValue) || (NextExpirationDate == DateTime.MaxValue))
                {
                    return int.MaxValue;
                }
                else
                {
                    return Math.Max(0, (int)((NextExpirationDate.Date - DateTime.Today).TotalDays));
                }
            }
        }
    }
}
