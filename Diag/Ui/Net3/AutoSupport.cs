using Alvovio.Diag.Framework;
using Alvovio.Help;
using Alvovio.Help.UI;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Whether uploading to a support case (Sfdc) is offered: only with the Sfdc brand displayed,
    /// as the report's "EnableSfdc" variable says ("0" off, "1" or missing on, any other value the
    /// lowest application version it is on for).
    /// </summary>
    public static class AutoSupport
    {
        public enum Status { Disabled, Enabled, NewerVersionOnly }

        /// <summary>The lowest application version named by "EnableSfdc", when it names one.</summary>
        public static string RequiredVersion { get; private set; }

        public static Status IsAutoSupportEnabled()
        {
            if (!UiProperties.Current.IsUiProductDisplayed(ProductBrand.Sfdc))
                return Status.Disabled;

            using (var db = App.Current.Sdb.OpenDb())
            {
                string enabled = DbVar.Get<string>(db, "EnableSfdc", "1");
                switch (enabled)
                {
                    case "0":
                        return Status.Disabled;
                    case "1":
                        return Status.Enabled;
                    default:
                        RequiredVersion = enabled;
                        return new SdVersion(SdVersion.Type.Application, App.Current.Version).CompareTo(new SdVersion(SdVersion.Type.Application, enabled)) == -1
                            ? Status.NewerVersionOnly : Status.Enabled;
                }
            }
        }
    }
}
