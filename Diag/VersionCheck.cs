using System;
using Sd = Alvovio.Diag.Framework;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Database;
using Alvovio.Diag.Os;


namespace Alvovio.Diag
{
    /// <summary>
    /// This class is used during the JIT of the product XML file. It defines methods that check the
    /// applicability between a version number in the product XML node attributes and the version
    /// number of the product, thereby determining whether the product will indeed parse the node.
    /// </summary>
    public class VersionCheck
    {
        /// <summary>
        /// Determines whether the product XML node with the version number xmlNodeVersion will parsed
        /// based on the product version productVersion.
        /// </summary>
        /// <param name="xmlNodeVersion"></param>
        /// <param name="productVersion"></param>
        /// <returns></returns>
        public static bool WillNodeBeParsed(string xmlNodeVersion, string productVersion,
            bool accept_notinstalled = false)
		{
			Sd.DebugLog.Current.Write(Sd.DebugLog.EntryType.Verbose, "Checking XML version "
				+ (xmlNodeVersion ?? "(null)") + " to product version "
                + (productVersion ?? "(null)"));

			// With no product version (for instance not installed) or no node version, the result
			// is just the caller's accept flag.
			if (string.IsNullOrEmpty(productVersion) || string.IsNullOrEmpty(xmlNodeVersion))
			{
				Sd.DebugLog.Current.Write(Sd.DebugLog.EntryType.Verbose, "One or both null; returning accept_notinstalled = "
					+ accept_notinstalled.ToString());
				return accept_notinstalled;
			}

			if (xmlNodeVersion.Equals("any", StringComparison.OrdinalIgnoreCase) ||
				xmlNodeVersion.Equals("*", StringComparison.OrdinalIgnoreCase))
			{
				Sd.DebugLog.Current.Write(Sd.DebugLog.EntryType.Verbose, "Wildcard; returning true");
				return true;
			}

			bool result = true;
			if (xmlNodeVersion.Contains("+"))
			{
				// "+" means this version or later: with "6.*+", product 6.0 or higher passes and
				// anything below fails.
				string xmlVersion = xmlNodeVersion.Replace("+", "");
				xmlVersion = xmlVersion.Replace("*", "0");

				var cmp = new SdVersion(SdVersion.Type.Normal, productVersion).CompareTo(xmlVersion);
				Sd.DebugLog.Current.Write(Sd.DebugLog.EntryType.Verbose, "+ modifier; Compare to "
					+ xmlVersion + " yields " + cmp);

				if (cmp == SdVersion.Result.Less)
				{
					result = false;
				}
			}
			else if (xmlNodeVersion.Contains("-"))
			{
				// "-" means this version or earlier: with "6.1-", product 6.1 or lower passes.
				string xmlVersion = xmlNodeVersion.Replace("-", "");
				xmlVersion = xmlVersion.Replace("*", "0");

				var cmp = new SdVersion(SdVersion.Type.Normal, productVersion).CompareTo(xmlVersion);
				Sd.DebugLog.Current.Write(Sd.DebugLog.EntryType.Verbose, "- modifier; Compare to "
					+ xmlVersion + " yields " + cmp);

				if (cmp == SdVersion.Result.Less || cmp == SdVersion.Result.Equal)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			else
			{
				// Without a modifier the parts are compared as strings from the left; "*" accepts
				// any remaining parts. Node "6.1" matches product "6.1.2" since extra product
				// parts are not checked, but "6.01" does not match "6.1".
				string[] prodVer = productVersion.Split(new char[]{'.'});
				string[] nodeVer = xmlNodeVersion.Split(new char[]{'.'});
				int part = 0;
				foreach (string fragment in nodeVer)
				{
					if (fragment.Equals("*"))
					{
						Sd.DebugLog.Current.Write(Sd.DebugLog.EntryType.Verbose, "Found * wildcard at position "
							+ part + ": returning " + result.ToString());
						break;
					}

					if (part >= prodVer.Length)
					{
						Sd.DebugLog.Current.Write(Sd.DebugLog.EntryType.Verbose, "Product version missing at position "
							+ part + ": returning false");
						result = false;
						break;
					}

					if (!prodVer[part].Equals(fragment))
					{
						Sd.DebugLog.Current.Write(Sd.DebugLog.EntryType.Verbose, "Found difference at position "
							+ part + ": returning false");
						result = false;
						break;
					}

					part++;
				}

				if (result && part == nodeVer.Length)
				{
					Sd.DebugLog.Current.Write(Sd.DebugLog.EntryType.Verbose, "All positions match: returning true");
				}
			}

			return result;
		}
	}
}
