/*
 * Product plugin that works with licenses: it lists license directories and features, filters
 * licenses into applicable, production and nonproduction sets, derives a license type per product
 * or overall, counts meters and collects licenses into a database. Each license-type method has an
 * overload that also returns a day count through an out parameter.
 */
using Alvovio.Diag;
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Webrep;
using Alvovio.Help;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Alvovio.Help
{
	public interface ILicensedProduct : IProductPlugin
	{
		bool IsLicensable { get; }
		List<string> LicenseDirectories { get; }
		Dictionary<string, SdVersion> LicenseFeatures { get; }
		List<MeterCount> GetMeterCounts(List<License> licenses);
		LicenseType GetLicenseType(IEnumerable<License> licenses);
		LicenseType GetLicenseType(IEnumerable<License> licenses, out int days);
		LicenseType GetOverallLicenseType(IEnumerable<License> licenses);
		LicenseType GetOverallLicenseType(IEnumerable<License> licenses, out int days);
		List<License> GetApplicableLicenses(IEnumerable<License> licenses);
		List<License> GetApplicableProductionLicenses(IEnumerable<License> licenses);
		List<License> GetApplicableNonprodLicenses(IEnumerable<License> licenses);
		void CollectLicenses(Db db);
	}
}
