/*
 * Works out, once per process, which product variant is installed by probing registry values, and
 * caches one settings object per product family in static fields. Each getter reads the registry
 * only on its first call and falls back to a not-installed default when nothing is found or the
 * probe throws, so it never returns null. An installed hit also overwrites the shared
 * CurrentSelsarexProdBuildSetting. An installed hit in the NIS/NS or N360/NSBU getter clears
 * checkForNAV, so the NAV getter must run after those two for the flag to matter. Installed walks
 * four families in a fixed order and stops at the first install.
 */
namespace Alvovio.Diag.Products
{
    public class ProductSettingsFactory
    {
        /// <summary>
        /// Public and mutable. It holds the settings of whichever installed product a getter
        /// detected most recently and stays null until some getter finds an install.
        /// </summary>
        static public SelsarexProductSettings CurrentSelsarexProdBuildSetting = null;

        static private SelsarexProductSettings CurrentNISProdBuildSetting = null;
        static private SelsarexProductSettings CurrentN360ProdBuildSetting = null;
        static private SelsarexProductSettings CurrentNAVProdBuildSetting = null;
        static private SelsarexProductSettings CurrentNSTProdBuildSetting = null;
        static private SelsarexProductSettings CurrentSEPCProdBuildSetting = null;
        /// <summary>
        /// Cleared by an installed NIS/NS or N360/NSBU result. If it is already false when the NAV
        /// getter first runs, NAV is reported as not installed without reading the registry.
        /// </summary>
        static private bool checkForNAV = true;

        /// <summary>
        /// Probes NIS/NS, then N360/NSBU, then NAV, then NST, and returns the first installed one
        /// through product; SEPC is not checked. When none is installed, product ends as the NST
        /// default settings and the result is false. Because the first two getters run before NAV,
        /// a NAV install is hidden whenever either of them finds an install.
        /// </summary>
        internal bool Installed(out SelsarexProductSettings product)
        {
            product = GetCurrentNISProductBuildSetting();
            if (product != null && product.IsInstalled)
                return true;

            product = GetCurrentN360ProductBuildSetting();
            if (product != null && product.IsInstalled)
                return true;

            product = GetCurrentNAVProductBuildSetting();
            if (product != null && product.IsInstalled)
                return true;

            product = GetCurrentNSTProductBuildSetting();
            return product != null && product.IsInstalled;
        }

        public static SelsarexProductSettings GetCurrentNISProductBuildSetting()
        {
            if (CurrentNISProdBuildSetting == null)
            {
                SelsarexProductSettings productSettings = null;

                try
                {
                    // NS is checked before NIS, so when both installed-app values are present the
                    // NS settings are chosen.
                    if (SelsarexRegistryUtils.CheckRegistryForNS())
                    {
                        productSettings = new NSProductSettings {IsInstalled = true};
                    }
                    else if (SelsarexRegistryUtils.CheckRegistryForNIS())
                    {
                        productSettings = new NISProductSettings {IsInstalled = true};
                    }
                }
                catch
                {
                }

                // A negative or failed probe leaves null, which is replaced by a not-installed NS
                // settings object; caching that object means later calls do not read the registry
                // again, even if the product is installed afterwards.
                productSettings = productSettings ?? new NSProductSettings();

                CurrentNISProdBuildSetting = productSettings;
                if (productSettings.IsInstalled)
                {
                    checkForNAV = false;
                    CurrentSelsarexProdBuildSetting = productSettings;
                }
            }
            return CurrentNISProdBuildSetting;
        }

        public static SelsarexProductSettings GetCurrentN360ProductBuildSetting()
        {
            if (CurrentN360ProdBuildSetting == null)
            {
                SelsarexProductSettings productSettings = null;

                try
                {
                    if (SelsarexRegistryUtils.CheckRegistryForN360())
                    {
                        productSettings = new N360ProductSettings {IsInstalled = true};
                    }
                    else if (SelsarexRegistryUtils.CheckRegistryForNSBU())
                    {
                        productSettings = new NSBUProductSettings {IsInstalled = true};
                    }
                }
                catch
                {
                }

                // The not-installed fallback for this family is the NSBU settings, not the N360
                // settings.
                productSettings = productSettings ?? new NSBUProductSettings();

                CurrentN360ProdBuildSetting = productSettings;
                if (productSettings.IsInstalled)
                {
                    checkForNAV = false;
                    CurrentSelsarexProdBuildSetting = productSettings;
                }
            }
            return CurrentN360ProdBuildSetting;
        }

        public static SelsarexProductSettings GetCurrentNAVProductBuildSetting()
        {
            if (CurrentNAVProdBuildSetting == null)
            {
                SelsarexProductSettings productSettings = null;

                try
                {
                    // checkForNAV is read only on this getter's first call; if the getter is
                    // called before the NIS and N360 getters, clearing the flag later does not
                    // change the cached result.
                    if (checkForNAV && SelsarexRegistryUtils.CheckRegistryForNAV())
                    {
                        productSettings = new NAVProductSettings { IsInstalled = true };
                    }                    
                }
                catch
                {
                }

                productSettings = productSettings ?? new NAVProductSettings();

                CurrentNAVProdBuildSetting = productSettings;
                // Unlike the NIS and N360 getters, a NAV hit leaves checkForNAV unchanged.
                if (productSettings.IsInstalled)
                {
                    CurrentSelsarexProdBuildSetting = productSettings;
                }
            }
            return CurrentNAVProdBuildSetting;
        }

        public static SelsarexProductSettings GetCurrentNSTProductBuildSetting()
        {
            if (CurrentNSTProdBuildSetting == null)
            {
                SelsarexProductSettings productSettings = null;

                try
                {
                    if (SelsarexRegistryUtils.CheckRegistryForNST())
                    {
                        productSettings = new NSTProductSettings { IsInstalled = true };
                    }
                }
                catch
                {
                }

                productSettings = productSettings ?? new NSTProductSettings();

                CurrentNSTProdBuildSetting = productSettings;
                if (productSettings.IsInstalled)
                {
                    // Each installed hit overwrites CurrentSelsarexProdBuildSetting, so the last
                    // getter called with an install decides its value.
                    CurrentSelsarexProdBuildSetting = productSettings;
                }
            }
            return CurrentNSTProdBuildSetting;
        }

        public static SelsarexProductSettings GetCurrentSEPCProductBuildSetting()
        {
            if (CurrentSEPCProdBuildSetting == null)
            {
                SelsarexProductSettings productSettings = null;

                try
                {
                    // SEPC is resolved only when this getter is called directly, because Installed
                    // never probes it.
                    if (SelsarexRegistryUtils.CheckRegistryForSEPC())
                    {
                        productSettings = new SEPCProductSettings { IsInstalled = true };
                    }
                }
                catch
                {
                }

                productSettings = productSettings ?? new SEPCProductSettings();

                CurrentSEPCProdBuildSetting = productSettings;
                if (productSettings.IsInstalled)
                {
                    CurrentSelsarexProdBuildSetting = productSettings;
                }
            }
            return CurrentSEPCProdBuildSetting;
        }
    }
}
