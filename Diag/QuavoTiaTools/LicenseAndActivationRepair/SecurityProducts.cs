namespace Alvovio.Diag.QuavoTiaTools.LicenseAndActivationRepair
{
    /// <summary>
    /// A security product Windows Security Center knows; the state fields hold text ids
    /// ("LA_Yes_LT", "LA_No_LT", "LA_NA_LT") or the formatted date.
    /// </summary>
    public abstract class SecurityProduct
    {
        public string ProductName { get; set; }
        public string IsEnabled { get; set; }
        public string LastModified { get; set; }
    }

    public class FirewallProduct : SecurityProduct
    {
    }

    public class AntiVirusProduct : SecurityProduct
    {
        public string IsUpdated { get; set; }
    }

    public class AntiSpywareProduct : SecurityProduct
    {
        public string IsUpdated { get; set; }
    }
}
