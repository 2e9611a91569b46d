using System;
using System.Collections.Generic;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// License keys read from product license files (ScLicenseFile), one row per key.
    /// </summary>
    public class LicenseTbl : Table
    {
        private const string _tableName = "LicenseTbl";

        public static new string ToString() { return _tableName; }
        public Fields Columns { get; private set; }

        public static Field Product { get { return new Field(_tableName, Fields.Product); } }
        public static Field Name_LTH { get { return new Field(_tableName, Fields.Name_LTH); } }
        public static Field SerialNumber_LTH { get { return new Field(_tableName, Fields.SerialNumber_LTH); } }
        public static Field FulfillmentID_LTH { get { return new Field(_tableName, Fields.FulfillmentID_LTH); } }

        public enum Fields
        {
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            Product,
            [FieldEnum(FieldType.String)]
            Name_LTH,
            [FieldEnum(FieldType.String)]
            Version_LTH,
            [FieldEnum(FieldType.String)]
            LicenseName_LTH,
            [FieldEnum(FieldType.String)]
            FulfillmentID_LTH,
            [FieldEnum(FieldType.String)]
            SerialID_LTH,
            [FieldEnum(FieldType.String, FieldIndex.Index)]
            SerialNumber_LTH,
            [FieldEnum(FieldType.DateTime)]
            SignDate_LTH,
            [FieldEnum(FieldType.Boolean)]
            IsTrial_LTH,
            [FieldEnum(FieldType.DateTime)]
            StartDate_LTH,
            [FieldEnum(FieldType.DateTime)]
            EndDate_LTH,
            [FieldEnum(FieldType.Integer)]
            Count_LTH,
            [FieldEnum(FieldType.Integer)]
            WarnPeriod_LTH,
            [FieldEnum(FieldType.Integer)]
            GracePeriod_LTH,
            [FieldEnum(FieldType.Boolean)]
            IsActive_LTHD,
            [FieldEnum(FieldType.Integer)]
            DaysLeft_LTH,
        }
    }

    /// <summary>
    /// One license key. A key with no end date (MinValue) never expires; periods of -1 are not
    /// given.
    /// </summary>
    public class License : TableRow<License, LicenseTbl>
    {
        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.Product)]
        public string Product { get; set; }

        /// <summary>The feature the key licenses.</summary>
        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.Name_LTH)]
        public string Name { get; set; }

        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.Version_LTH)]
        public string Version { get; set; }

        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.LicenseName_LTH)]
        public string LicenseName { get; set; }

        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.FulfillmentID_LTH)]
        public string FulfillmentID { get; set; }

        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.SerialID_LTH)]
        public string SerialID { get; set; }

        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.SerialNumber_LTH)]
        public string SerialNumber { get; set; }

        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.SignDate_LTH)]
        public DateTime SignDate { get; set; }

        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.IsTrial_LTH)]
        public bool IsTrial { get; set; }

        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.StartDate_LTH)]
        public DateTime StartDate { get; set; }

        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.EndDate_LTH)]
        public DateTime EndDate { get; set; }

        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.Count_LTH)]
        public int? Count { get; set; }

        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.WarnPeriod_LTH)]
        public int WarnPeriod { get; set; }

        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.GracePeriod_LTH)]
        public int GracePeriod { get; set; }

        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.IsActive_LTHD)]
        bool StoredIsActive { get; set; }

        [FieldProperty(typeof(LicenseTbl), LicenseTbl.Fields.DaysLeft_LTH)]
        int StoredDaysLeft { get; set; }

        public License()
        {
            WarnPeriod = -1;
            GracePeriod = -1;
        }

        /// <summary>True for a key without an end date.</summary>
        public bool IsPerpetual { get { return EndDate == DateTime.MinValue; } }

        /// <summary>The end date, or null for a perpetual key.</summary>
        public DateTime? Expiry { get { return IsPerpetual ? (DateTime?)null : EndDate; } }

        /// <summary>Whole days from today to the end date; int.MaxValue for a perpetual key.</summary>
        public int TotalDays { get { return IsPerpetual ? int.MaxValue : (int)(EndDate.Date - DateTime.Today).TotalDays; } }

        /// <summary>True when the key has started and has not expired.</summary>
        public bool IsActive
        {
            get { return StartDate <= DateTime.Now && (IsPerpetual || EndDate >= DateTime.Today); }
        }

        public bool ExpiredEarlierThan(DateTime date)
        {
            return Expiry.HasValue && Expiry.Value < date;
        }

        public bool ExpiredLaterThan(DateTime date)
        {
            return Expiry.HasValue && Expiry.Value > date;
        }

        /// <summary>True when the key has expired and its grace period (if any) ended before date.</summary>
        public bool GraceEndedEarlierThan(DateTime date)
        {
            return !IsPerpetual && EndDate.AddDays(Math.Max(GracePeriod, 0)) < date;
        }

        /// <summary>
        /// True when the key's feature is one of the features, at a license version of at least
        /// the feature's version where both are known.
        /// </summary>
        public bool IsFor(Dictionary<string, SdVersion> features)
        {
            SdVersion version;
            if (Name == null || !features.TryGetValue(Name, out version))
                return false;
            if (SdVersion.IsNullOrEmpty(version) || string.IsNullOrEmpty(Version))
                return true;
            return SdVersion.IsResultLessThanOrEqual(version.CompareTo(Version));
        }

        /// <summary>
        /// Of two keys (either may be null) the one that expires later; a perpetual key is later
        /// than any dated one.
        /// </summary>
        public static License LaterExpirationOf(License first, License second)
        {
            if (first == null) return second;
            if (second == null) return first;
            if (first.IsPerpetual) return first;
            if (second.IsPerpetual) return second;
            return second.EndDate > first.EndDate ? second : first;
        }

        public static DictionaryList<string, License> GroupBySerialNumber(IEnumerable<License> licenses)
        {
            var groups = new DictionaryList<string, License>();
            foreach (var license in licenses)
                groups.Add(license.SerialNumber ?? string.Empty, license);
            return groups;
        }

        public static Dictionary<string, List<License>> GroupByFeature(IEnumerable<License> licenses)
        {
            var groups = new Dictionary<string, List<License>>();
            foreach (var license in licenses)
            {
                List<License> list;
                if (!groups.TryGetValue(license.Name ?? string.Empty, out list))
                    groups.Add(license.Name ?? string.Empty, list = new List<License>());
                list.Add(license);
            }
            return groups;
        }

        /// <summary>
        /// Fixes the stored status columns (active, days left) from the dates as of now.
        /// </summary>
        public void SetStatusInfo()
        {
            StoredIsActive = IsActive;
            StoredDaysLeft = TotalDays;
        }

        /// <summary>
        /// True when a key of this product and serial number is already stored.
        /// </summary>
        public bool IsCollected(Db db)
        {
            using (var sql = new Sql<LicenseTbl>(db))
            {
                sql.Where.And(LicenseTbl.Product, SqlWhere.Operator.Equal, Product ?? string.Empty);
                sql.Where.And(LicenseTbl.SerialNumber_LTH, SqlWhere.Operator.Equal, SerialNumber ?? string.Empty);
                return sql.IsRowsReturned();
            }
        }

        /// <summary>
        /// Stores the key with its status columns brought up to date.
        /// </summary>
        public long WriteAndUpdateSummary(Db db)
        {
            SetStatusInfo();
            return Write(db);
        }
    }
}
