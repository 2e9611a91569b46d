/*
 * Turns an installed product and its licenses into the license card model for the home page.
 * CreateFrom picks the card subclass from three things: whether the product is licensable, whether
 * a license list exists, and the license type in the expiration summary. It then sets
 * CEDTrainingLink from the short name. The protected constructor copies display data from the
 * product. It runs ParseSummary only when a summary, a license list and a licensed product are all
 * present. ReloadProtectionScore is called separately with an open database. Only the two
 * protection score properties raise change notifications.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;

using Alvovio.Help;
using Alvovio.Help.Globals;
using Alvovio.Help.UI;
using Alvovio.Diag.Framework;

using Alvovio.Diag.Database;
using Alvovio.Diag.Tables;

using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    public class HomePageLicense:NotifyPropertyChanged
    {
        [LocalizeFromCollected]
        public LtStringProd ProductDisplayName { get; set; } = null;
        public String ProductShortName { get; set; } = null;
        public String ProductNameLTID { get; set; } = null; // LT ID of Product so it can be translated even out of the current language (like in exe_ui)
        public String ProductDisplayVersion { get; set; } = null;
        public ProductBrand ProductBrand { get; set; } = ProductBrand.Unknown;
        public SdRptTbl.StatusType LicenseStatus { get; set; } = SdRptTbl.StatusType.STATUS_UNKNOWN;
        public Boolean IsUnsupported { get; set; } = false;
        public Boolean IsDisplayed { get; set; } = true;

        double? _ProtectionScore = null;
        /// <summary>
        /// A null score with HasProtectionScore true means a score exists but is not exact;
        /// ReloadProtectionScore produces that combination.
        /// </summary>
        public Nullable<double> ProtectionScore { get { return _ProtectionScore; } set { _ProtectionScore = value; OnPropertyChanged("ProtectionScore"); } }
        bool _HasProtectionScore = false;
        public bool HasProtectionScore { get { return _HasProtectionScore; } set { _HasProtectionScore = value; OnPropertyChanged("HasProtectionScore"); } }

        [Localize]
        public List<LtString> MeterCounts { get; set; } = null; // Null unless there are metered licenses

        /// <summary>
        /// Each meter's Text is added through AppendDelimited with CRLF as the delimiter. A null
        /// MeterCounts yields an empty string.
        /// </summary>
        [DependsOn("MeterCounts")]
        public String LicenseUsage // Usage strings are parsed to a single line string
        {
            get
            {
                var usage = new StringBuilder();
                if(MeterCounts != null)
                {
                    foreach(var val in MeterCounts)
                        usage.AppendDelimited(val.Text, "\r\n");
                }
                return usage.ToString();
            }
        }
        
        public SdRptTbl.StatusType MaintenanceStatus { get; set; } = SdRptTbl.StatusType.STATUS_UNKNOWN;
        public LtString MaintenanceText { get; set; } = null;

        public ICommand ProtectionScoreClick 
        {
            get
            {
                // A new RelayCommand is built on every get. It opens the report page with the
                // argument "PS|" followed by the product's short name.
                return new RelayCommand(o =>
                {
                    AppUi3.Current.Navigate("Report_LT", "PS|" + ProductShortName);
                });
            }
        }

        public String CEDTrainingLink { get; set; } = null;

        /// <summary>
        /// A license qualifies when LicenseFeatures has an entry under the license's name and the
        /// license version, parsed as an application version, is at least the mapped version. A
        /// version that throws while parsing or comparing counts as not licensed.
        /// </summary>
        static Boolean IsLicensedFor(License lic, ILicensedProduct product)
        {
            Diag.Framework.SdVersion SdpVersion = null;

            if (product.LicenseFeatures.TryGetValue(lic.Name, out SdpVersion))
            {
                // Acceptable license - see if version is good enough
                try
                {
                    if (new Diag.Framework.SdVersion(Diag.Framework.SdVersion.Type.Application, lic.Version) >= SdpVersion)
                        return true;
                } catch
                {
                }
            }

            return false;
        }

        public static HomePageLicense CreateFrom(IProductPlugin product, List<License> licenses)
        {
            // A product that is not an ILicensedProduct keeps this plain card, with license fields
            // at their defaults.
            var plicense = new HomePageLicense(product, null, null); // Default
            var licensed_product = product as ILicensedProduct;
            if(licensed_product != null)
            {
                // A null list gives a placeholder card. An empty list still goes through the
                // summary below.
                if(licenses == null)
                plicense = new HomePagePlaceholderLicense(licensed_product);
                else
                {
                    // Trial and retail cards receive only the licenses that match the product's
                    // features, while the summary is parsed from the full list.
                    var lics = licenses.FindAll(lic => IsLicensedFor(lic, licensed_product));
                    var summary = LicenseExpirationSummary.Parse(licensed_product, licenses);
                        switch (summary.LicenseType)
                        {
                            case LicenseType.ProductionDateless:
                                plicense = new HomePageEmptyLicense(licensed_product, false);
                                break;
                            case LicenseType.TrialFewDays:
                            case LicenseType.Trial:
                            case LicenseType.TrialOld:
                                plicense = new HomePageTrialLicense(licensed_product, lics, summary);
                                break;

                          default:
                                // HomePageEmptyLicense gets true here and false for dateless
                                // production licenses.
                                if (summary.AllProductionLicensesPastGrace)
                                    plicense = new HomePageEmptyLicense(licensed_product, true);
                                else
                                    plicense = new HomePageRetailLicense(licensed_product, lics, summary);
                                break;
                        }
                }
            }
            // IsDefined with a string matches a member name exactly and case-sensitively. A short
            // name matching no member leaves CEDTrainingLink null.
            if (Enum.IsDefined(typeof(SdProd.ProductShortName), plicense.ProductShortName) == true)
            {

                // Parse cannot fail after the exact-name check. Members not listed fall to the
                // generic key, which is the same one NAM gets.
                switch ((SdProd.ProductShortName)Enum.Parse(typeof(SdProd.ProductShortName), plicense.ProductShortName))
                {
                    case SdProd.ProductShortName.Sep12:
                    case SdProd.ProductShortName.Sep14:
                        plicense.CEDTrainingLink = "symhelp.producttraining.endpoint";
                        break;
                    case SdProd.ProductShortName.Vip:
                        plicense.CEDTrainingLink = "symhelp.producttraining.vip";
                        break;
                    case SdProd.ProductShortName.DCS:
                        plicense.CEDTrainingLink = "symhelp.producttraining.dcs";
                        break;
                    case SdProd.ProductShortName.DLP10:
                    case SdProd.ProductShortName.DLP14:
                    case SdProd.ProductShortName.DLP15:
                        plicense.CEDTrainingLink = "symhelp.producttraining.dlp";
                        break;
                    case SdProd.ProductShortName.NAM:
                        plicense.CEDTrainingLink = "symhelp.producttraining";
                        break;
                    default:
                        plicense.CEDTrainingLink = "symhelp.producttraining";
                        break;

                }
            }
            return plicense;
        }

        protected HomePageLicense(IProductPlugin product, IEnumerable<License> licenses, LicenseExpirationSummary summary)
        {

            ProductDisplayName = (LtStringProd)Alvovio.Help.LtStringEx.Translate(product.DisplayName, UiProperties.Current.Iso);
            ProductShortName = product.ShortName;
            ProductBrand = product.Brand;
            ProductNameLTID = product.DisplayName; // By default, set to XLT tag
            ProductDisplayVersion = product.InstalledVersion.ToString();
            IsDisplayed = product.IsDisplayed;
            // Any exception while reading VersionStatus is swallowed, leaving IsUnsupported false.
            try
            {
                IsUnsupported = product.VersionStatus == Alvovio.Diag.Tables.SdProdVersionTbl.VersionStatus.Unsupported;  
            }
            catch
            {

            }

            // Placeholder and plain cards pass a null summary, so LicenseStatus, MeterCounts and
            // the maintenance fields keep their defaults.
            if (summary != null && licenses != null && (product as ILicensedProduct) != null)
            {
                ParseSummary(summary, product as ILicensedProduct, licenses);
            }   
        }

        /// <summary>
        /// LicenseStatus and MeterCounts come from a meter summary of the given licenses. The
        /// maintenance fields come from the expiration summary. MaintenanceText is chosen in this
        /// order: any expired licenses, then the MaxValue/MinValue never-expires dates, then
        /// DaysLeft. Examples: DaysLeft 120 shows the short date, 0 shows today, 1 shows one day,
        /// and 30 shows the N-days text with 30.
        /// </summary>
        private void ParseSummary(LicenseExpirationSummary expsummary, ILicensedProduct product, IEnumerable<License> licenses)
        {
            var msummary = LicenseMeterSummary.Parse(product, licenses);
            LicenseStatus = msummary.Status;
            MeterCounts = msummary.MeterCounts.ConvertAll(m => new LtString(m.ToLTID()));

            MaintenanceStatus = expsummary.Status;
            // Update Maintenance [X ago]
            if (expsummary.ExpiredCount > 0)
            {
                // The count is put in front of the tag, so 2 gives "2 Expired_LT" before the
                // implicit conversion to LtString.
                MaintenanceText = expsummary.ExpiredCount + " Expired_LT";
            }
            else if (expsummary.NextExpirationDate == DateTime.MaxValue || expsummary.NextExpirationDate == DateTime.MinValue)
            {
                MaintenanceText = "NeverExpires_LT";
                // SL expiration date will be set to minDateTime which can overflow
            }
            else
            {
                if (expsummary.DaysLeft > 90) // Show format 05/22/2002
                    MaintenanceText = LtString.Format("NextExpirationDate_LT",
                                                     expsummary.NextExpirationDate.ToShortDateString());
                else if (expsummary.DaysLeft == 0)
                    MaintenanceText = "NextExpirationToday_LT";
                else if (expsummary.DaysLeft == 1)
                    MaintenanceText = "NextExpirationInOneDay_LT";
                else
                    MaintenanceText = LtString.Format("NextExpirationInNDays_LT",
                                                     expsummary.DaysLeft);
            }

        }

        /// <summary>
        /// A null database or any exception clears HasProtectionScore. Scores are looked up under
        /// the execution directory and matched by short name. A missing entry or Unknown status
        /// also clears the flag. Exact status stores the score, and any other status stores null.
        /// ProtectionScore is not reset on the paths that clear the flag.
        /// </summary>
        internal void ReloadProtectionScore(Db db)
        {
            if (db == null)
            {
                HasProtectionScore = false;
                return;
            }
            try
            {
                var scores = Diag.Tables.DbVarClass<POScore>.LookupList(db, SymHelpProperties.Current.ExecutionDir);
                var product = scores.Find(p => p.ProductShortName == ProductShortName);
                if (product == null || product.Status == POScore.StatusType.Unknown)
                {
                    HasProtectionScore = false;
                    return;
                }
                HasProtectionScore = true;
                if (product.Status == POScore.StatusType.Exact)
                    ProtectionScore = product.Score;
                else
                    ProtectionScore = null;
            }
            catch
            {
                HasProtectionScore = false;
            }
        }
    }
}
