using System;
using System.Collections.Generic;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Database;

namespace Alvovio.Diag.Products
{
    // Begin Alvovio Advisories Class -----------------------------------
    /// <summary>
    /// LMR Report for showing the security advisories whose advisory
    /// condition is present in the current version of the installed product.
    /// </summary>
    public class RHC_SecurityAdvisories : ParameterizedReporter
    {
        private string _ReportName;

        private bool _isAdvisory;
        private const string DefaultReportName = "RptSecAdv";
        private const string AlertReportName = "RptProdAlert";

        private Dictionary<string, RptKb> kbs_for_advisories = new Dictionary<string, RptKb>();

        /// <summary>
        /// Selects the report name, the no-results text and whether advisories or alerts are looked
        /// up.
        /// </summary>
        public enum ReportType
        {
            ProductAdvisory,  // Default and existing behavior; <report name="RptSecAdv">
            ProductAlert      // New behavior; <report name="RptProdAlert">
        }

        public ReportType TypeOfReport { get; set; }

        public RHC_SecurityAdvisories()
        {
            SetCategory = ProdScan.CategoryType.Application;
            TypeOfReport = ReportType.ProductAdvisory;
        }

        protected override string ReportName
        {
            // Null until Run has got past the product lookup.
            get { return _ReportName; }
        }

        string _TitleForReporting;
        public override string TitleForReporting
        {
            get { return _TitleForReporting; }
        }

        protected string FullName { get; private set; }

        public override string Overview
        {
            get { return BuildLT("Overview", FullName); }
        }

        public override string Title
        {
            get { return BuildLT("Title", FullName); }
        }

        /// <summary>
        /// The total, high, and medium severity advisories counts for the product.
        /// </summary>
        public SecurityAdvisoriesCount SecurityAdvisoriesCount { get; private set; }

        public override SdCmdTbl.Status Run()
        {
            string no_advisories_found = string.Empty;
            SecurityAdvisoriesCount = new SecurityAdvisoriesCount(this.Name);

            // Replaced by the lookup result; a failed lookup leaves the catch block to report
            // instead.
            SdProd product = new SdProd();

            try
            {
                product = SdProd.Lookup(Db, ShortName);
                FullName = product.Name;
            }
            catch
            {
                // A failed lookup still writes the count, marked not valid, so readers see that
                // this run happened.
                AddTest(new RptTestSingleCol("NoData", SdRptTbl.StatusType.Unknown, "RptSecAdv_NoName_LT"));
                SecurityAdvisoriesCount.Write(Db, false);
                return SdCmdTbl.Status.Completed;
            }

            if (TypeOfReport == ReportType.ProductAlert)
            {
                _ReportName           = AlertReportName;
                no_advisories_found   = "RptSecAdv_NoAlerts_LT";
                _isAdvisory           = false;
            }
            else
            {
                _ReportName           = DefaultReportName;
                no_advisories_found = LtString.Format("RptSecAdv_NoAdvisories_LT", product.Name);
                _isAdvisory           = true;
            }

            if (product != null)
            {
                _TitleForReporting = string.Format("Known security advisories for {0}", product.Name);

                if (product.Status == ProductStatus.Installed)
                {
                    
                    // The second argument chooses advisories when true and alerts when false.
                    foreach (SdSecurityAdvisory advisory in SdSecurityAdvisory.Lookup(Db, ShortName, _isAdvisory))
                    {
                        // Only advisories for the installed version are counted and shown, unless
                        // a subclass reports its own tests for them.
                        if (advisory.AppliesToVersion(product.Version))
                        {

                            SecurityAdvisoriesCount.Add(advisory.Severity);
                            ShowKbForAdvisory(advisory);
                        
                            List<RptTest> conflicts_found = CheckVersionDependentConfig(advisory, product);
                            if (conflicts_found.Count > 0)
                            {
                                // When a subclass finds its own tests, they replace the default
                                // vulnerable-version test.
                                conflicts_found.ForEach(test => AddTest(test));
                            }
                            else
                            {
                                AddTest(new RptTestSingleCol(advisory.AdvisoryId, advisory.SeverityAsStatus, BuildLT(advisory, product)));
                            }
                        }

                        // Runs for every advisory, whether or not it applies to the installed
                        // version.
                        List<RptTest> assettype_conflicts_found = CheckVersionIndependentConfig(advisory, product);
                        assettype_conflicts_found.ForEach(test => AddTest(test));

                        if (assettype_conflicts_found.Count > 0)
                        {
                            // An advisory that both applies to the version and has
                            // version-independent tests is counted again here; its KB is only
                            // stored once, because the dictionary is keyed by advisory ID.
                            SecurityAdvisoriesCount.Add(advisory.Severity);
                            ShowKbForAdvisory(advisory);
                        }
                    }
                }

                // The "none found" test is added only when nothing was counted, including when the
                // product is not installed.
                if (!SecurityAdvisoriesCount.HasAny)
                {
                    AddTest(new RptTestSingleCol("NoAdvisories", SdRptTbl.StatusType.Good, no_advisories_found));
                }

                AddTest(new RptTestSingleCol("InstalledVersion", SdRptTbl.StatusType.NotInstall, BuildLT("InstalledVersion", product.Name, product.Version)));
            }

            // Collect KBs associated with advisories after sorting KBs by name.
            // The Caller may want a particular KB and can search by associated advisory ID.
            RptKbList.AddRange(kbs_for_advisories.Values);
            // Sorting by source name gives a stable KB order whatever order the advisories came
            // in.
            RptKbList.Sort((a, b) => a.Source.Name.CompareTo(b.Source.Name));

            // Marked valid only after a complete pass, unlike the lookup-failure path.
            SecurityAdvisoriesCount.IsValid = true;
            SecurityAdvisoriesCount.Write(Db, false);

            return SdCmdTbl.Status.Completed;
        }

        private void ShowKbForAdvisory(SdSecurityAdvisory advisory)
        {
            // Keyed by advisory ID, so repeat calls for the same advisory replace the entry rather
            // than adding a duplicate KB.
            kbs_for_advisories[advisory.AdvisoryId] = 
                new RptKb(BuildLT("Advisory", advisory.AdvisoryId, advisory.AdvisoryId + "_LT"),
                          new ObjectName(advisory.AdvisoryId + "." + this.ShortName),
                          advisory.AdvisoryGuid, "Security advisory " + advisory.AdvisoryId, advisory.AdvisoryUrl);
        }

        /// <summary>
        /// Check whether a version dependent configuration issue exists for
        /// the prpoduct.  Version dependetn configuration issues are identified
        /// (and filtered out by results from the Lookup method in 
        /// SdSecurityAdvisory, so this method is provided for any exceptional/corner
        /// cases require'asset specific' related checking for a specific advisory.
        /// </summary>
        /// <param name="product">Product object for the product to check.</param>
        /// <returns>A test object null/No Errors, the test object with 
        /// error details for any issue found.</returns>
        protected virtual List<RptTest> CheckVersionDependentConfig(SdSecurityAdvisory advisory, SdProd product)
        {
            // Default finds nothing; override it to add advisory-specific tests that replace the
            // default test.
            return new List<RptTest>();
        }

        /// <summary>
        /// Check whether a version Independent configuration issue exists for
        /// the prpoduct.  Version Independent configuration issues are identified
        /// (and filtered out by results from the Lookup method in 
        /// SdSecurityAdvisory, so this method is provided for any exceptional/corner
        /// cases require'asset specific' related checking for a specific advisory.
        /// </summary>
        /// <param name="product">Product object for the product to check.</param>
        /// <returns>A test object null/No Errors, the test object with 
        /// error details for any issue found.</returns>
        protected virtual List<RptTest> CheckVersionIndependentConfig(SdSecurityAdvisory advisory, SdProd product)
        {
            // Default finds nothing; override it to add tests, each non-empty result counts the
            // advisory again.
            return new List<RptTest>();
        }

        private string BuildLT(SdSecurityAdvisory advisory, SdProd product)
        {
            return BuildLT("VulnerableVersion", product.Name, product.Version, advisory.AdvisoryId, advisory.AdvisoryId + "_LT");
        }
    }
    // End Alvovio Advisories Class
}
