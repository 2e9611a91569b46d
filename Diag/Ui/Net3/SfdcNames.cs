using System;
using Alvovio.Help;
using Alvovio.Help.Globals;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The support-case product name of a scanned product: the SFDC family its plugin names
    /// (ISfdcProduct) and the product's version.
    /// </summary>
    public static class SfdcProduct
    {
        public enum Result { OK, NotRegistered, VersionNotFound }

        public static Result TryToConvert(Alvovio.Diag.Product product, ref string sfdcProduct, ref string version)
        {
            IProductPlugin plugin;
            var sfdc = PelnoFenucts.Current != null && PelnoFenucts.Current.Plugins.TryGetValue(product.ShortName, out plugin)
                ? plugin as ISfdcProduct : null;
            if (sfdc == null)
                return Result.NotRegistered;
            sfdcProduct = sfdc.SfdcFamily;
            if (string.IsNullOrEmpty(product.Version))
                return Result.VersionNotFound;
            version = product.Version;
            return Result.OK;
        }
    }

    /// <summary>
    /// The support-case platform of this computer: the operating system and its version.
    /// </summary>
    public static class SfdcPlatform
    {
        public enum Result { OK, NotFound }

        public static Result TryToConvert(out string platform, out string version)
        {
            var os = Environment.OSVersion;
            if (os.Platform != PlatformID.Win32NT)
            {
                platform = null;
                version = null;
                return Result.NotFound;
            }
            platform = "Windows";
            version = os.Version.Major + "." + os.Version.Minor;
            return Result.OK;
        }
    }
}
