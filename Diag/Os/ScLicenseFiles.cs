using System.Windows.Markup;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Collect files containing (possibly valid or possibly invalid) license information
    /// </summary>
    public class ScLicenseFiles : ScTextFiles<ScLicenseFile>
    {
        /// <summary>
        /// Resource key for the progress text, not a displayed string.
        /// </summary>
        protected override string ProgressText
        {
            get { return "CollectLicFile_LT"; }
        }
    }
}
