/*
 * Gathers one product's licence details for the panel. It finds the product's plugin, reads every
 * License row from the database, keeps the rows the plugin says apply, and maps each one to an
 * SlfLicenseInfo. Viewing the details and saving reminders are both logged through LicensingPing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Alvovio.Help.Globals;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The licence details of one scanned product, as the report holds them (LicenseTbl): one
    /// entry per applicable licence, and its expiry dates saved as calendar reminders.
    /// </summary>
    [Localize]
    class LicenseDetailsPanelVM : UserControlViewModel<LicenseDetailsPanel>
    {
        public LicenseDetailsPanelVM(string product_short_name)
        {
            ProductShortName = product_short_name;
            ProductDisplayName = AppUi3.GetProductDisplayName(product_short_name);
            Licenses = new List<SlfLicenseInfo>();

            IProductPlugin plugin;
            // If there is no product registry, or the plugin is not an ILicensedProduct, the
            // constructor stops here: Licenses stays empty and no view is logged.
            var licensed = PelnoFenucts.Current != null && PelnoFenucts.Current.Plugins.TryGetValue(product_short_name, out plugin)
                ? plugin as ILicensedProduct : null;
            if (licensed == null)
                return;
            List<License> all;
            // The database is held open only while the full list is read; filtering happens after
            // it is disposed.
            using (Db db = App.Current.Sdb.OpenDb())
            {
                all = License.LookupList(db);
            }
            foreach (var lic in licensed.GetApplicableLicenses(all))
            {
                // LicenseName falls back to Name, and a Count of 5 becomes the single quantity "5"
                // while no count gives null. Perpetual licences get no expiry date, which later
                // keeps them out of the calendar.
                Licenses.Add(new SlfLicenseInfo
                {
                    LicenseName = lic.LicenseName ?? lic.Name,
                    SerialNumber = lic.SerialNumber,
                    Quantities = lic.Count.HasValue ? new List<LtString> { new LtString(lic.Count.Value.ToString()) } : null,
                    StartDate = lic.StartDate,
                    ExpDate = lic.IsPerpetual ? (DateTime?)null : lic.EndDate,
                });
            }
            Singleton<LicensingPing>.Current.LogAction(ProductShortName, LicensingPing.ActionType.Viewed);
        }

        public string ProductShortName { get; private set; }

        public string ProductDisplayName { get; private set; }

        [Localize]
        public List<SlfLicenseInfo> Licenses { get; private set; }

        /// <summary>
        /// Saves an iCalendar file with a reminder on each licence's expiry date.
        /// </summary>
        public void SaveCalendarRemindersAs()
        {
            var dlg = new SaveFileDialog { Filter = "iCalendar (*.ics)|*.ics", FileName = ProductShortName + ".ics" };
            if (dlg.ShowDialog() != true)
                return;
            var ics = new StringBuilder();
            // Lines end in CRLF as the iCalendar format requires, and the calendar is still
            // written if no licence has an expiry.
            ics.Append("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//").Append(UiNames.ThisApp).Append("//EN\r\n");
            foreach (var lic in Licenses)
            {
                if (!lic.ExpDate.HasValue)
                    continue;
                ics.Append("BEGIN:VEVENT\r\n");
                // The UID joins product and serial, so product abc with serial 123 gives abc-123,
                // one event per licence.
                ics.Append("UID:").Append(ProductShortName).Append('-').Append(lic.SerialNumber).Append("\r\n");
                ics.Append("DTSTAMP:").Append(DateTime.UtcNow.ToString("yyyyMMdd'T'HHmmss'Z'")).Append("\r\n");
                // VALUE=DATE makes the reminder an all-day event on the expiry day.
                ics.Append("DTSTART;VALUE=DATE:").Append(lic.ExpDate.Value.ToString("yyyyMMdd")).Append("\r\n");
                ics.Append("SUMMARY:").Append(ProductDisplayName).Append(": ").Append(lic.LicenseName).Append("\r\n");
                ics.Append("END:VEVENT\r\n");
            }
            ics.Append("END:VCALENDAR\r\n");
            File.WriteAllText(dlg.FileName, ics.ToString());
            Singleton<LicensingPing>.Current.LogAction(ProductShortName, LicensingPing.ActionType.AddedReminder);
        }
    }
}
