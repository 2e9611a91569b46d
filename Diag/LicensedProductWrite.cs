using System;
using System.Collections;
using System.Collections.Generic;

using Alvovio.Diag;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Os;

using Alvovio.Help;
using Alvovio.Help.Globals;

namespace Alvovio.Diag
{
    /// <summary>
    /// The ProductWrite subclass for licensed products is abstract and specializes the ProductWrite class so
    /// that licensed products can properly read the licensed feature of the product and the applicable
    /// license keys for the product, and then interpret those in the proper manner to determine the license
    /// type and the number of days in the license's validity.  It also obtains the meter count for all licenses
    /// applicable to the product in the collection, which may represent an XSP framework with licensed
    /// and/or unlicensed products under it.
    /// </summary>
    public abstract class LicensedProductWrite : ProductWrite, ILicensedProduct
    {
        /// <summary>
        /// This is an abstract definition of the dictionary of license features; the
        /// number of entries is either 1 if a product has only one license feature
        /// and number of entrines more than 1 if the product has multiple licenses,
        /// for instance in the multiproduct case.
        /// </summary>
        public abstract Dictionary<string, SdVersion> LicenseFeatures { get; }

        /// <summary>
        /// Classifies a license key and returns the license type.
        /// </summary>
        /// <param name="license"></param>
        /// <returns></returns>
        protected abstract Database.LicenseType ClassifyKey(License license);

        protected LicensedProductWrite() { }

        /// <summary>
        /// Returns a collection of meter counts (serial number and number of eMeters) for all
        /// collected licenses applicable to this produict.
        /// This is abstract since each subclass needs to implement its own algorithm for
        /// determining the meter counts, if in fact the product writer supports meter counts
        /// at all
        /// </summary>
        /// <param name="licenses"></param>
        /// <returns></returns>
        public abstract List<MeterCount> GetMeterCounts(List<License> licenses);

        #region Determining License Type
        /// <summary>
        /// Determines what the license type is overall from a set of licenses.
        /// The return value is one of the Database.LicenseType enum constants.
        /// </summary>
        /// <param name="licenses"></param>
        /// <returns></returns>
        public Database.LicenseType GetOverallLicenseType(IEnumerable<License> licenses)
        {
            int days;

            return GetOverallLicenseType(licenses, out days);
        }

        /// <summary>
        /// Determines what the license type is overall from a set of licenses, and returns days of validity.
        /// The return value is one of the Database.LicenseType enum constants.
        /// The licenses are grouped by serial number and each group is given a license type:
        /// 1) If the set is empty, the return is None with days of 0.
        /// 2) If any group is Licensed, the return is Licensed.
        /// 3) Otherwise the return is the type of the group holding a perpetual license or,
        ///    failing that, the license with the latest expiry.
        /// The days are those of the group holding a perpetual license or the latest expiry.
        /// </summary>
        /// <param name="licenses"></param>
        /// <returns></returns>
        public Database.LicenseType GetOverallLicenseType(IEnumerable<License> licenses, out int days)
        {
            // Licenses are grouped by serial number, so each group is classified on its own and
            // one serial's keys cannot change another serial's type.
            DictionaryList<string, License> license_keys = License.GroupBySerialNumber(licenses);

            days = 0;

            if (license_keys.Count == 0)
            {
                return Database.LicenseType.None;
            }

            // Starts at the minimum rather than null so the first dated license always replaces
            // it; a perpetual license then raises it to the maximum, which no dated expiry can
            // beat.
            DateTime? expiry = DateTime.MinValue;
            Database.LicenseType type = Database.LicenseType.None;
            var has_licensed = false;

            foreach (List<License> version_list in license_keys.Values)
            {
                int version_days = 0;
                Database.LicenseType version_license_type = GetLicenseType(version_list, out version_days);

                // Groups that classify as None contribute neither a type nor days, even if they
                // hold perpetual or dated keys.
                if (version_license_type != Database.LicenseType.None)
                {
                    if (version_license_type == Database.LicenseType.Licensed) 
                    { 
                        has_licensed = true; 
                    }

                    foreach (License license in version_list)
                    {
                        // A perpetual license sets type and days even when an earlier group also
                        // held one, so among several perpetual groups the last one visited wins.
                        if (license.IsPerpetual)
                        {
                            // Perpetual licenses trump timebomb licenses
                            expiry = DateTime.MaxValue;
                            type = version_license_type;
                            days = version_days;
                        }
                        else if (license.Expiry.HasValue)
                        {
                            // Expiry always has a value here, so this test only guards the
                            // comparison; an equal expiry keeps the group found first.
                            if (expiry.HasValue)
                            {
                                if (expiry.Value >= license.Expiry.Value)
                                {
                                    // Keep the later expiry already found
                                    continue;
                                }
                            }

                            expiry = license.Expiry.Value;
                            type = version_license_type;
                            days = version_days;
                        }
                    }
                }
            }

            // Licensed wins over every other result, but the days still come from the perpetual or
            // latest-expiring group, which may not be the Licensed one.
            if (has_licensed)
            {
                return Database.LicenseType.Licensed;
            }
            else
            {
                return type;
            }
        }
        #endregion Determining License Type

        #region Applicable Licenses
        public List<License> GetApplicableLicenses(IEnumerable<License> licenses)
        {
            // Copies the input so the removal below leaves the caller's sequence untouched.
            List<License> applicable = new List<License>(licenses);

            // Keeps only licenses matching one of this product's license features.
            applicable.RemoveAll((license) => !license.IsFor(LicenseFeatures));

            return applicable;
        }

        /// <summary>
        /// Returns Licensed keys plus Expiring (trial) keys, reduced by start date, activity and
        /// grace rules below.
        /// </summary>
        public List<License> GetApplicableProductionLicenses(IEnumerable<License> licenses)
        {
            List<License> production = new List<License>();
            List<License> trial = new List<License>();

            foreach (List<License> lic in License.GroupBySerialNumber(GetApplicableLicenses(licenses)).Values)
            {
                switch (GetLicenseType(lic))
                {
                    case Database.LicenseType.Licensed:
                        production.AddRange(lic);
                        break;
                    case Database.LicenseType.Expiring:
                        trial.AddRange(lic);
                        break;
                }
            }

            DateTime dToday = DateTime.Today;
            // Keys that start after today are dropped from both lists before any activity test, so
            // a future key never counts as active or expired.
            production.RemoveAll((key) => key.StartDate > dToday);
            trial.RemoveAll((key) => key.StartDate > dToday);

            List<License> active_lics         = production.FindAll( (license) =>  license.IsActive);
            List<License> expired_lics         = production.FindAll( (license) => !license.IsActive);
            List<License> active_trial_lics    = trial.FindAll(      (license) =>  license.IsActive);
            List<License> expired_trial_lics   = trial.FindAll(      (license) => !license.IsActive);
            List<License> grace_expired_lic    = production.FindAll( (license) => license.GraceEndedEarlierThan(dToday));

            // An expired trial is only reported when nothing else exists: no active production or
            // trial key and no expired production key.
            if ((active_lics.Count + active_trial_lics.Count > 0) || (expired_lics.Count > 0))
            {
                expired_trial_lics.Clear();
            }

            License latest_temp = null;
            // Of the remaining expired trials only the single one with the latest expiration is
            // kept.
            expired_trial_lics.ForEach((temp)=> { latest_temp = License.LaterExpirationOf(temp, latest_temp); });
            
            // Production keys past their grace period are removed when something else will be
            // reported: an active production key, a kept expired trial, or some expired production
            // key still within grace. If every expired production key is past grace and nothing
            // else exists, they are kept so the result is not empty.
            if ((active_lics.Count > 0) || (latest_temp != null) || (expired_lics.Count != grace_expired_lic.Count))             
            {
                // Remove expired license(s) from production grace, could be trial grace remains
                production.RemoveAll((license) => license.GraceEndedEarlierThan(dToday));
            }

            // Active trials are reported alongside production keys.
            production.AddRange(active_trial_lics);

            if (latest_temp != null) { production.Add(latest_temp); }

            return production;
        }

        /// <summary>
        /// Returns Unlicensed and ExpiringEval keys, narrowed to the single serial number holding
        /// the latest expiration.
        /// </summary>
        public List<License> GetApplicableNonprodLicenses(IEnumerable<License> licenses)
        {
            List<License> unlicensed = new List<License>();
            List<License> expiring_unlicensed = new List<License>();

            foreach (List<License> lic in License.GroupBySerialNumber(GetApplicableLicenses(licenses)).Values)
            {
                switch (GetLicenseType(lic))
                {
                    case Database.LicenseType.Unlicensed:
                        unlicensed.AddRange(lic);
                        break;
                    case Database.LicenseType.ExpiringEval:
                        expiring_unlicensed.AddRange(lic);
                        break;
                }
            }

            DateTime dToday = DateTime.Today;
            unlicensed.RemoveAll((key) => key.StartDate > dToday);
            expiring_unlicensed.RemoveAll((key) => key.StartDate > dToday);

            List<License> combined = new List<License>(expiring_unlicensed);
            // When any expiring evaluation key is active, plain unlicensed keys are dropped so the
            // active evaluation is reported.
            if (combined.TrueForAny((license) => license.IsActive)) { unlicensed.Clear(); }

            combined.AddRange(unlicensed);

            License latest = null;
            combined.ForEach((lic) => { latest = License.LaterExpirationOf(lic, latest); });
            
            // Latest is null only when the combined list is empty, so an empty result passes
            // straight through.
            if (latest != null)
            {
                // Keeps every key of the winning serial number, not just the latest one.
                combined.RemoveAll((lic) => lic.SerialNumber != latest.SerialNumber);
            }

            return combined;
        }
        #endregion Applicable Licenses

        #region Computer License Type
        /// <summary>
        /// Virtual license directories to also query for license
        /// Must implement if the product has customized searches
        /// </summary>
        public virtual List<string> LicenseDirectories { get { return null; } }

        /// <summary>
        /// Indicates if the product is licensable; this is FALSE ONLY when certain conditions
        /// must be met in order to license the product, and those conditions are not met
        /// (for instance, one condition can be that the execution container must be the real
        /// platform and not VMWare or similar VM systems)
        /// </summary>
        public virtual bool IsLicensable { get { return true; } }

        /// <summary>
        /// A wrapper for the overloaded method that calculates the license type and 
        /// returns the license type only.
        /// </summary>
        /// <param name="license_keys"></param>
        /// <returns></returns>
        public Database.LicenseType GetLicenseType(IEnumerable<License> license_keys)
        {
            int days;
            return GetLicenseType(license_keys, out days);
        }

        /// <summary>
        /// Determines the type of license on this computer, based on the list of keys collected.
        /// Each key is classified using the product's ClassifyKey method, and the result is:
        ///     No classified key                   - None
        ///     Any Unlicensed key                  - Unlicensed
        ///     Otherwise any Expiring key          - Expiring
        ///     Otherwise any ExpiringEval key      - ExpiringEval
        ///     Otherwise                           - Licensed
        /// The days are those of the key with the latest expiration in the chosen category.
        /// </summary>
        /// <param name="license_keys"></param>
        /// <returns></returns>
        public virtual Database.LicenseType GetLicenseType(IEnumerable<License> license_keys, out int days)
        {
            // Days stay 0 for None and Licensed results.
            days = 0;
            bool has_license_feature = false;
            License standardNone = null;
            License standardEval = null;
            License standardPerp = null;

            foreach (License license in license_keys)
            {
                switch (ClassifyKey(license))
                {
                    case Database.LicenseType.Licensed:
                        // A Licensed key only marks that a feature was found; it yields Licensed
                        // only when no Unlicensed, Expiring or ExpiringEval key is present.
                        has_license_feature = true;
                        break;
                    case Database.LicenseType.Unlicensed:
                        has_license_feature = true;
                        standardNone = License.LaterExpirationOf(standardNone, license);
                        break;
                    case Database.LicenseType.Expiring:
                        has_license_feature = true;
                        standardEval = License.LaterExpirationOf(standardEval, license);
                        break;
                    case Database.LicenseType.ExpiringEval:
                        has_license_feature = true;
                        // Despite its name, this holds the latest ExpiringEval key.
                        standardPerp = License.LaterExpirationOf(standardPerp, license);
                        break;
                }
            }

            // Keys that ClassifyKey places in any other category are ignored, so a list of only
            // such keys gives None.
            if (!has_license_feature)
            {
                return Database.LicenseType.None;
            }
            else if (standardNone != null)
            {
                days = standardNone.TotalDays;
                return Database.LicenseType.Unlicensed;
            }
            else if (standardEval != null)
            {
                days = standardEval.TotalDays;
                return Database.LicenseType.Expiring;
            }
            else if (standardPerp != null)
            {
                days = standardPerp.TotalDays;
                return Database.LicenseType.ExpiringEval;
            }
            else
            {
                return Database.LicenseType.Licensed;
            }
        }
        #endregion Computer License Type

        #region License Collection
        public void CollectLicenses(Db db) 
        {
            Set<string> directories = new Set<string>();

            // Nothing is collected for a product that is not installed, not even the default
            // directory.
            if (IsInstalled)
            {
                // The default license directory is always collected
                this.CollectLicenses(db, Slic.GetDefaultDir());

                // Add any additional license folders.
                try
                {
                    // A null directory list means no extra directories; any exception from the
                    // override is swallowed with the same result.
                    foreach (string dir in LicenseDirectories ?? new List<string>())
                    {
                        // The set removes duplicate directories, but the default directory is
                        // collected separately and may be collected twice if also listed.
                        directories.Add(dir);
                    }
                }
                catch
                {
                    // If this method is not implemented, no extra directories
                }
            }

            // Collect licenses from each of the directories in the set
            foreach (string dir in directories)
            {
                CollectLicenses(db, dir);
            }
        }

        /// <summary>
        /// Shared across all products; incremented before each use so each collection run gets a
        /// distinct name suffix, the first being 2.
        /// </summary>
        static int _CollectLicenseCount = 1;

        /// <summary>
        /// Collects license files for the product from the given directory.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="dir"></param>
        private void CollectLicenses(Db db, string dir)
        {
            if(dir != null)
            {
                try
                {
                    ScLicenseFiles collector = new ScLicenseFiles();

                    collector.Items.Add(new ScLicenseFile() { SystemView = SystemView.View64, ExpandBy = ExpandBy.File, Path = dir + @"\*.slf" });

                    collector.SetForProduct("*");

                    // The open transaction is ended around the collector run and always restarted
                    // afterwards, so the caller still holds an open transaction on return.
                    Sql.TransactionEnd(db);

                    try
                    {
                        collector.DirectCmd(new ObjectName(), "*-" + ++_CollectLicenseCount, null);
                    }
                    finally
                    {
                        Sql.TransactionBegin(db);
                    }                    
                }
                catch (Exception ex)
                {
                    // Failures are reported and not rethrown, so one bad directory does not stop
                    // collection of the others.
                    ex.ReportTo(ReportException.To.App, db);
                }
            }
        }
        #endregion License Collection

    }
}
