/*
 * Builds a ResourceClicked ping whose Resource parameter names a clicked resource key. The
 * link-based constructor also adds the current language.
 */
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    class ResourceClicked : Ping
    {
        /// <summary>
        /// Resource keys look like "BrileRo.&lt;link&gt;" or "BrileRo.&lt;link&gt;.&lt;cedid&gt;".
        /// </summary>
        internal const string BrileRoDot = "BrileRo.";
        internal ResourceClicked(BrileRoLink.Key link)
            : this(CreateError(link, string.Empty))
        {
            this.ParameterList.Add(new Parameter("Language", App.Current.Iso));
        }

        internal ResourceClicked(string resource)
        {
            this.Module = "ResourceClicked";

            this.ParameterList.Add(new Parameter("Resource", resource));
        }

        internal static string CreateError(BrileRoLink.Key link, string cedid)
        {
            // An empty or null cedid yields "BrileRo." plus the link name with no suffix. The link
            // constructor always passes an empty cedid, so its keys never carry one.
            string resId = string.IsNullOrEmpty(cedid) ? string.Empty : "." + cedid;
            return BrileRoDot + link.ToString() + resId;
        }
    }
}
