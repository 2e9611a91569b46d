/*
 * Holds one license's name, serial number, quantities and start and expiry dates, and derives
 * display strings and SdRptTbl status values from them. Null and DateTime.MinValue both count as
 * no date: they format as an empty string and give status Unknown. LicenseSummaryItem is a
 * separate display record of two texts, each with a brush that defaults to black.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Microsoft.Win32;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using static Alvovio.Diag.Ui.ViewModel;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    [Localize]
    class SlfLicenseInfo
    {
        public string LicenseName { get; set; }
        public string SerialNumber { get; set; }

        [Localize]
        public List<LtString> Quantities { get; set; }
        public string QuantityStr
        {
            // Null Quantities gives the same result as an empty list; each LtString's Text is
            // passed to ToDelimitedList with a CR LF separator.
            get { return (Quantities ?? new List<LtString>()).ConvertAll(ltstr => ltstr.Text).ToDelimitedList("\r\n"); }
        }

        public DateTime? StartDate { get; set; }
        public string StartDateStr
        {
            get { return FormatDate(StartDate); }
        }
        public SdRptTbl.StatusType StartDateStatus 
        {
            get
            {
                // A start date later than now gives Warning; a past start or no start date gives
                // Unknown, never Ok.
                if (StartDate.HasValue)
                {
                    if (StartDate.Value > DateTime.Now)
                    {
                        return SdRptTbl.StatusType.Warning;
                    }
                }
                return SdRptTbl.StatusType.Unknown;
            }
        }

        public DateTime? ExpDate { get; set; }
        public string ExpDateStr
        {
            get { return FormatDate(ExpDate); }
        }
        public SdRptTbl.StatusType ExpDateStatus 
        {
            get
            {
                if (ExpDate.HasValue)
                {
                    if (ExpDate.Value != DateTime.MinValue)
                    {
                        // The cast truncates toward zero, so only a full day past gives Error:
                        // 29.9 days gives 29 (Warning), 30 gives Unknown, -0.5 gives 0 (Warning),
                        // -1.2 gives -1 (Error).
                        int days = (int)(ExpDate.Value - DateTime.Today).TotalDays;
                        if (days < 0)
                        {
                            return SdRptTbl.StatusType.Error;
                        }
                        else if (days < 30)
                        {
                            return SdRptTbl.StatusType.Warning;
                        }
                    }
                }
                return SdRptTbl.StatusType.Unknown;
            }
        }

        string FormatDate(DateTime? d)
        {
            if (!d.HasValue || d.Value == DateTime.MinValue)
            {
                return "";
            }
            DateTime dt = d.Value;
            // The time part is dropped; ToShortDateString then formats in the current culture.
            dt = dt.Date;
            return dt.ToShortDateString();
        }

    }


    [Localize]
    class LicenseSummaryItem
    {
        public Brush TopBrush { get; set; }
        public Brush BottomBrush { get; set; }
        public LtString TopText { get; set; }
        public LtString BottomText { get; set; }

        public LicenseSummaryItem()
        {
            TopBrush = Brushes.Black;
            BottomBrush = Brushes.Black;
        }
    }
}
