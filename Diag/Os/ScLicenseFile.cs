/*
 * Reads a collected text file as XML and turns each license element into License records, one per
 * key child, written to the database. CollectFile lets the base class collect the file first, and
 * then ParseLicenses reads the stored text back. For each license element, ParseKeyNode builds a
 * default record from the element's own children, and each key is parsed against that default.
 * FinalizeLicense then copies the shared identifiers onto each key. Missing or unparsable values
 * become "", DateTime.MinValue, null or -1, which lets key values fall back to the default's.
 * Parse failures are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using DC = Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Collect files containing licensing information.
    /// </summary>
    public class ScLicenseFile : ScTextFile
    {
        /// <summary>
        /// Name used by the extrapolator for licensing.
        /// This string will only be recognized by the extrapolator
        /// if it indicates a file that is known to contain licensing 
        /// information.
        /// </summary>
        public String PingName { get; set; }

        /// <summary>
        /// Parse the Licenses into the sdc db
        /// </summary>
        public void ParseLicenses(Db db, string product, long id)
        {
            // Any failure here, such as a missing file or malformed XML, is logged below and stops
            // parsing of the remaining license elements. License elements already written stay
            // written.
            try
            {
                DC.IFileInfo info = FileInfo.Lookup(db, id);

                string file = TextFileCollector.GetFile(db, id,
                    FormatType.AsPlainText);

                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities that the file
                // refers to.
                doc.XmlResolver = null;
                doc.LoadXml(file);
                // GetElementsByTagName matches license elements at any depth, not only under the
                // root.
                foreach (XmlNode licenseNode in doc.GetElementsByTagName("license"))
                {
                    // Passing null means nothing falls back. The license element's own name,
                    // version, dates, count, trial and policy children become the defaults for its
                    // keys.
                    License licDefault = ParseKeyNode(licenseNode, null);
                    licDefault.Product = product;

                    List<License> licenses = new List<License>();
                    foreach (XmlNode subNode in licenseNode.ChildNodes)
                    {
                        // Only direct children are examined. Keys take version, dates, count,
                        // trial and period fallbacks when they are parsed here. The identifiers
                        // set in the branches below are copied later by FinalizeLicense, so those
                        // elements may appear before or after the keys.
                        if (subNode.Name == "key")
                        {
                            try
                            {
                                // A key that throws is dropped, and the other keys of the same
                                // element are still kept.
                                licenses.Add(ParseKeyNode(subNode, licDefault));
                            }
                            catch { }
                        }
                        else if (subNode.Name == "fulfillment_id")
                            licDefault.FulfillmentID = subNode.InnerText;
                        else if (subNode.Name == "serial_id")
                            licDefault.SerialID = subNode.InnerText;
                        else if (subNode.Name == "serial_number")
                            licDefault.SerialNumber = subNode.InnerText;
                        else if (subNode.Name == "product_name")
                            licDefault.LicenseName = subNode.InnerText;
                        else if (subNode.Name == "sign_date")
                            licDefault.SignDate = ParseISODate(subNode.InnerText);
                        else if (subNode.Name == "trial")
                            licDefault.IsTrial = subNode.InnerText.StartsWith("1");
                    }

                    // When the default record is already collected, none of this element's keys
                    // are written. Otherwise ending and restarting the transaction after each
                    // element separates one license element's writes from the next.
                    if (!licDefault.IsCollected(db))
                    {
                        foreach (License lic in licenses)
                        {
                            FinalizeLicense(lic, licDefault, product);
                            lic.WriteAndUpdateSummary(db);
                        }
                        Sql.TransactionEnd(db);
                        Sql.TransactionBegin(db);
                    }
                }
            }
            catch (Exception e)
            {
                DebugLog.Current.Write(DebugLog.EntryType.Err, "Error parsing license File: " + e.Message);
            }
        }

        /// <summary>
        /// These fields are overwritten unconditionally, even with an empty default. SetStatusInfo
        /// runs last so that it sees every copied field.
        /// </summary>
        private static void FinalizeLicense(License license, License licDefault, string product)
        {
            license.Product = product;
            license.FulfillmentID = licDefault.FulfillmentID;
            license.SerialID = licDefault.SerialID;
            license.SerialNumber = licDefault.SerialNumber;
            license.LicenseName = licDefault.LicenseName;
            license.SignDate = licDefault.SignDate;
            license.SetStatusInfo();
        }

        /// <summary>
        /// Each field keeps the key's own value and uses the default only when the key's is absent.
        /// Absent means an empty version, MinValue dates, a count of 0, trial false, or a negative
        /// warn or grace period.
        /// </summary>
        private License ParseKeyNode(XmlNode key, License defaultLic)
        {
            // New License
            License license = new License();

            license.Name = GetInnerText(key, "name");
            license.Version = GetInnerText(key, "version");

            // If the default license have a version and this license is missing it, use the default license's.
            if (defaultLic != null && String.IsNullOrEmpty(license.Version) && !String.IsNullOrEmpty(defaultLic.Version))
            {
                license.Version = defaultLic.Version;
            }

            license.StartDate = GetDateValue(key, "start_date");
            if (defaultLic != null && license.StartDate == DateTime.MinValue)
            {
                if (defaultLic.StartDate != DateTime.MinValue)
                    license.StartDate = defaultLic.StartDate;
            }

            license.EndDate = GetDateValue(key, "end_date");
            if (defaultLic != null && license.EndDate == DateTime.MinValue)
            {
                if (defaultLic.EndDate != DateTime.MinValue)
                    license.EndDate = defaultLic.EndDate;
            }

            license.Count = GetIntValue(key, "count");
            if (defaultLic != null && license.Count == 0)
            {
                if (defaultLic.Count > 0)
                    license.Count = defaultLic.Count;
            }

            // A missing or non-numeric trial gives null, which is treated as 0. Any other integer,
            // such as 2, marks a trial.
            license.IsTrial = (GetIntValue(key, "trial") ?? 0) != 0;
            if (defaultLic != null && !license.IsTrial)
                license.IsTrial |= defaultLic.IsTrial;


            // WarnPeriod
            string warnSplit = GetInnerText(key, "warn_policy");
            if (!String.IsNullOrEmpty(warnSplit))
            {
                // Only the second comma-separated field is read. "x,30" gives 30, while "30" or
                // "x,abc" give -1. Without the tag the period keeps the value License starts with.
                string[] strArr = warnSplit.Split(new Char[] { ',' });
                if (strArr != null && strArr.Length > 1)
                {
                    try { license.WarnPeriod = int.Parse(strArr[1]); }
                    catch { license.WarnPeriod = -1; }
                }
                else
                {
                    license.WarnPeriod = -1;
                }
            }

            // The fallback applies only when the key's period is negative and the default has a
            // non-negative one.
            if (defaultLic != null && license.WarnPeriod < 0 && defaultLic.WarnPeriod >= 0)
                license.WarnPeriod = defaultLic.WarnPeriod;

            // GracePeriod
            string graceSplit = GetInnerText(key, "grace_policy");
            if (!String.IsNullOrEmpty(graceSplit))
            {
                string[] strArr = graceSplit.Split(new Char[] { ',' });
                if (strArr != null && strArr.Length > 1)
                {
                    try { license.GracePeriod = int.Parse(strArr[1]); }
                    catch { license.GracePeriod = -1; }
                }
                else
                {
                    license.GracePeriod = -1;
                }
            }

            if (defaultLic != null && license.GracePeriod < 0 && defaultLic.GracePeriod >= 0)
                license.GracePeriod = defaultLic.GracePeriod;

            return license;
        }

        private string GetInnerText(XmlNode node, string tagname)
        {
            try
            {
                // The indexer returns the first child element with that name, or null. Reading
                // InnerText on null throws, so a missing tag is logged and yields "".
                return node[tagname].InnerText;
            }
            catch (Exception)
            {
                DebugLog.Current.Write(DebugLog.EntryType.Err,
                    "Value not found for node " + tagname);
                return "";
            }
        }

        private DateTime GetDateValue(XmlNode node, string tagname)
        {
            try
            {
                // A missing tag is logged and returns MinValue. A present but malformed date also
                // returns MinValue, without logging.
                return ParseISODate(node[tagname].InnerText);
            }
            catch (Exception)
            {
                DebugLog.Current.Write(DebugLog.EntryType.Err,
                    "Value not found for node " + tagname);
                return DateTime.MinValue;
            }
        }

        private int? GetIntValue(XmlNode node, string tagname)
        {
            try
            {
                // Missing, empty, non-numeric or overflowing text all throw here and yield null.
                return int.Parse(node[tagname].InnerText);
            }
            catch (Exception)
            {
                DebugLog.Current.Write(DebugLog.EntryType.Err,
                    "Value not found for node " + tagname);
                return null;
            }
        }

        private static DateTime ParseISODate(string str)
        {
            DateTime dt;
            // The layout must be exactly a four-digit year, then a two-digit month and a two-digit
            // day joined by hyphens. A time part or any other layout returns MinValue.
            if (DateTime.TryParseExact(str, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, 
                System.Globalization.DateTimeStyles.None, out dt))
                return dt;

            return DateTime.MinValue;
        }

        protected override bool CollectFile(ScriptCmd scriptCmd, DC.IFileInfoCollector collector, long uid)
        {
            // Licenses are parsed only when the base collected the file. Parse exceptions are
            // swallowed, so a collected file still reports true.
            if (base.CollectFile(scriptCmd, collector, uid))
            {
                try
                {
                    ParseLicenses(scriptCmd.Db, scriptCmd.ForProduct, uid);
                }
                catch
                {
                }
                return true;
            }
            return false;
        }
    }
}
