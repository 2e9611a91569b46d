/*
 * Describes one security advisory: a product, the version range it covers, identifiers, a link, an
 * optional patched version and a severity. FieldProperty attributes map each of these to a
 * SdSecurityAdvisoryTbl column. Lookup fetches a product's rows through the TableRow base.
 * AppliesToVersion and IsVersionPatchable test a version string against the stored bounds with
 * SdVersion. HasSecurityAdvisory combines these to give the worst severity among the advisories
 * that cover a version, and SeverityAsStatus turns a severity into the SdRptTbl report status.
 */
using System.Collections.Generic;
using System.Linq;

using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// A security advisory for a range of product versions.
    /// </summary>
    public class SdSecurityAdvisory : TableRow<SdSecurityAdvisory, SdSecurityAdvisoryTbl>
    {
        public SdSecurityAdvisory() { }

        /// <summary>
        /// PatchedVersion is not set here, so it stays null and IsVersionPatchable returns false
        /// until it is assigned.
        /// </summary>
        public SdSecurityAdvisory(string product, string version_since, string version_until, string advisory_id,
            int advisory_guid, string url, SdSecurityAdvisoryTbl.SeverityType severity, bool isAdvisory = true)
        {
            Product = product;
            SinceVersion = version_since;
            UntilVersion = version_until;
            AdvisoryId = advisory_id;
            AdvisoryGuid = advisory_guid;
            AdvisoryUrl = url;
            IsAdvisory = isAdvisory;
            Severity = severity;
        }

        // KEEP: Corresponds to SdSecurityAdvisoryTbl, the object
        //       that you read from/write to the database.
        // NOTE: KEEP the attributes if you have and they still apply;
        //       some columns may be deleted.
        [FieldProperty(typeof(SdSecurityAdvisoryTbl), SdSecurityAdvisoryTbl.Fields.RowId)]
        public long RowId { get; set; }

        [FieldProperty(typeof(SdSecurityAdvisoryTbl), SdSecurityAdvisoryTbl.Fields.Product)]
        public string Product { get; set; }

        [FieldProperty(typeof(SdSecurityAdvisoryTbl), SdSecurityAdvisoryTbl.Fields.SinceVersion)]
        public string SinceVersion { get; set; }

        [FieldProperty(typeof(SdSecurityAdvisoryTbl), SdSecurityAdvisoryTbl.Fields.UntilVersion)]
        public string UntilVersion { get; set; }

        [FieldProperty(typeof(SdSecurityAdvisoryTbl), SdSecurityAdvisoryTbl.Fields.AdvisoryId)]
        public string AdvisoryId { get; set; }

        [FieldProperty(typeof(SdSecurityAdvisoryTbl), SdSecurityAdvisoryTbl.Fields.AdvisoryGuid)]
        public int AdvisoryGuid { get; set; }

        [FieldProperty(typeof(SdSecurityAdvisoryTbl), SdSecurityAdvisoryTbl.Fields.AdvisoryUrl)]
        public string AdvisoryUrl { get; set; }

        [FieldProperty(typeof(SdSecurityAdvisoryTbl), SdSecurityAdvisoryTbl.Fields.PatchedVersion)]
        public string PatchedVersion { get; set; }

        [FieldProperty(typeof(SdSecurityAdvisoryTbl), SdSecurityAdvisoryTbl.Fields.IsAdvisory)]
        public bool IsAdvisory { get; set; }

        [FieldProperty(typeof(SdSecurityAdvisoryTbl), SdSecurityAdvisoryTbl.Fields.SeverityI,
                       SdSecurityAdvisoryTbl.Fields.Severity_LTHD, MinDbVersion="2.1.255")]
        public SdSecurityAdvisoryTbl.SeverityType Severity { get; set; }

        /// <summary>
        /// Only Low becomes a Warning; every other severity, Ok and Na included, becomes Error.
        /// </summary>
        public SdRptTbl.StatusType SeverityAsStatus
        {
            get
            {
                return Severity == SdSecurityAdvisoryTbl.SeverityType.Low ?
                    SdRptTbl.StatusType.Warning : SdRptTbl.StatusType.Error;
            }
        }

        /// <summary>
        /// True when the version is not less than SinceVersion and less than UntilVersion, so the
        /// lower bound is inclusive and the upper one exclusive; with 2.0 and 2.5, version 2.0
        /// matches but 2.5 does not.
        /// </summary>
        public bool AppliesToVersion(string version)
        {
            SdVersion v = new SdVersion(SdVersion.Type.Product, version);
            return v.CompareTo(SinceVersion) != SdVersion.Result.Less &&
                   v.CompareTo(UntilVersion) == SdVersion.Result.Less;
        }

        /// <summary>
        /// Returns Ok when the query yields null or no advisory covers the version; the explicit
        /// true selects the overload that also filters on IsAdvisory.
        /// </summary>
        public static SdSecurityAdvisoryTbl.SeverityType HasSecurityAdvisory(Db db, string version, string shortName)
        {
            ICollection<SdSecurityAdvisory> matches = Lookup(db, shortName, true);
            if (matches == null) { return SdSecurityAdvisoryTbl.SeverityType.Ok; }
            SdSecurityAdvisoryTbl.SeverityType ret = SdSecurityAdvisoryTbl.SeverityType.Ok;
            foreach (var sec in matches)
            {
                if (sec.AppliesToVersion(version))
                {
                    // If we see an Na, it is the highest value for the severity -- just return it.  Ditto: if
                    // we see a High, it is the highest value that we have -- return it; no sense looking 
                    // any further.  Anything else, we SAVE the value because it might be the highest value.
                    // The Low value is lower than 'Medium', therefore "Low/Medium" will be set to 'Medium'.
                    if (sec.Severity == SdSecurityAdvisoryTbl.SeverityType.Na || 
                        sec.Severity == SdSecurityAdvisoryTbl.SeverityType.High)
                    {
                        return SdSecurityAdvisoryTbl.SeverityType.High;
                    }
                    // Relies on the enum order Na 0, Ok 1, Low 2, Medium 3, High 4. If Low and
                    // Medium both apply, ret goes Ok to Low to Medium, and Medium is returned; an
                    // applying Na or High returns High at once.
                    if (sec.Severity >= ret)
                    {
                        ret = sec.Severity;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Uses the same test as AppliesToVersion, with PatchedVersion as the lower bound: a
        /// version at or above the patched one but still below UntilVersion counts as patchable.
        /// </summary>
        public bool IsVersionPatchable(string version)
        {
            if (PatchedVersion == null) { return false; }

            SdVersion v = new SdVersion(SdVersion.Type.Product, version);
            return v.CompareTo(PatchedVersion) != SdVersion.Result.Less &&
                   v.CompareTo(UntilVersion) == SdVersion.Result.Less;
        }

        /// <summary>
        /// Filters only on Product, so rows with either IsAdvisory value are returned. A
        /// two-argument call binds here rather than to the overload with the optional flag.
        /// </summary>
        public static ICollection<SdSecurityAdvisory> Lookup(Db db, string shortName)
        {
            SqlWhere sqlWhere = new SqlWhere().And<string>(SdSecurityAdvisoryTbl.Product,
                SqlWhere.Operator.EQUALS, shortName);
            return TableRow<SdSecurityAdvisory, SdSecurityAdvisoryTbl>.LookupList(db, sqlWhere);
        }
        /// <summary>
        /// Adds an IsAdvisory equality test to the product filter.
        /// </summary>
        public static ICollection<SdSecurityAdvisory> Lookup(Db db, string shortName, bool isAdvisory = true)
        {
            SqlWhere sqlWhere = new SqlWhere().And(SdSecurityAdvisoryTbl.Product, SqlWhere.Operator.EQUALS, shortName)
                                              .And(SdSecurityAdvisoryTbl.IsAdvisory, SqlWhere.Operator.EQUALS, isAdvisory);
            return TableRow<SdSecurityAdvisory, SdSecurityAdvisoryTbl>.LookupList(db, sqlWhere);
        } 
    }
}
