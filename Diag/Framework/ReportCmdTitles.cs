/*
 * Holds the three titles a report command shows for its ok, warning and error outcomes; the
 * two-argument constructor gives the warning and error outcomes the same text.
 */
using System.Xml.Serialization;

namespace Alvovio.Diag.Framework
{
    public class ReportCmdTitles
    {
        public string ErrorTitle { get; set; }
        public string WarningTitle { get; set; }
        public string OkTitle { get; set; }

        public ReportCmdTitles(string oktitle, string warningTitle, string errorTitle)
        {
            this.OkTitle = oktitle;
            this.WarningTitle = warningTitle;
            this.ErrorTitle = errorTitle;
        }
        /// <summary>
        /// Example: ("Passed", "Check settings") sets both WarningTitle and ErrorTitle to "Check
        /// settings".
        /// </summary>
        public ReportCmdTitles(string oktitle, string warningErrorTitle) : this(oktitle, warningErrorTitle, warningErrorTitle)
        {
        }

    }
}
