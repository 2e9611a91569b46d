/*
 * Sends one ping per report, the first time that report is opened. The report's short name and
 * source name form a key, and a key already seen is skipped. The set of seen keys is static, so
 * all instances share it until Clear replaces it.
 */
using System.Collections.Generic;
using Alvovio.Diag.Reporting;
using Alvovio.Help;
using Alvovio.Help.Pings;

using Alvovio.Help.SymLib;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.Ui
{
    public class ReportOpenedPing
    {
        private static List<string> _ReportsOpened = new List<string>();

        public void Clear()
        {
            _ReportsOpened = new List<string>();
        }

        public void Send(IOpenProductReportPing report)
        {
            // For example, short name X with a source named Y gives the key "X.Y", which is used
            // both for de-duplication and as the ping's Data.
            string title = string.Format("{0}.{1}", report.ShortName, report.Source.Name);
            if (_ReportsOpened.Contains(title)) {
                return;
            }

            _ReportsOpened.Add(title);

            var ping = new UiActionProducts2();
            ping.Mode = UiModeType.Unset;
            ping.Activity = UiActivityType.ReportOpened;
            ping.Data = title;

            ping.Data2 = report.TitleForReporting;
            ping.DataVersion = Globals.UserSdb.Current.Sdb.Settings.Version;
            ping.Category = report.Category;
            ping.Products = new List<ProductShortName> {
                new ProductShortName {
                    ShortName = report.ShortName,
                    SessionId = Globals.UserSdb.Current.Sdb.Settings.SessionId
                }
            };
            var packaged_ping = new JsonPing<UiActionProducts2>(ping);
            packaged_ping.Send();
        }
    }
}
