/*
 * Builds a disk gauge from a drive's total and free byte counts. Value holds the used percentage,
 * and Detail holds localized "free" text whose size unit is translated for the current UI
 * language. The size text comes from SdConvert.FormatSize. The first of KB, MB, GB or TB found in
 * it is replaced by its translation. Text with none of these units is inserted unchanged.
 */
using System;
using System.Linq;

using Alvovio.Diag.Framework;
using Alvovio.Help;
using Alvovio.Help.UI;

namespace Alvovio.Diag.Ui.Net3
{
    public class DriveGaugeItem : GaugeItem
    {
        public DriveGaugeItem(String name, Int64 total_bytes, Int64 available_bytes)
        {
            Name = name;
            Value = CalcUsedPercent(available_bytes, total_bytes);

            String available_size = SdConvert.FormatSize(available_bytes);
            // Units are tested in this order and only the first match is replaced, so a text
            // containing both "KB" and "MB" gets only its "KB" translated.
            if (!string.IsNullOrEmpty(available_size) && available_size.Contains("KB"))
            {
                available_size = available_size.Replace("KB", Help.LtStringEx.Translate("KB_LT", UiProperties.Current.Iso));
                Detail = LtString.Format("BytesFree1_LT", new object[] { available_size });
            }
            else if (!string.IsNullOrEmpty(available_size) && available_size.Contains("MB"))
            {
                available_size = available_size.Replace("MB", Help.LtStringEx.Translate("MB_LT", UiProperties.Current.Iso));
                Detail = LtString.Format("BytesFree1_LT", new object[] { available_size });
            }
            else if (!string.IsNullOrEmpty(available_size) && available_size.Contains("GB"))
            {
                available_size = available_size.Replace("GB", Help.LtStringEx.Translate("GB_LT", UiProperties.Current.Iso));
                Detail = LtString.Format("BytesFree1_LT", new object[] { available_size });
            }
            else if (!string.IsNullOrEmpty(available_size) && available_size.Contains("TB"))
            {
                available_size = available_size.Replace("TB", Help.LtStringEx.Translate("TB_LT", UiProperties.Current.Iso));
                Detail = LtString.Format("BytesFree1_LT", new object[] { available_size });
            }
            else
            {
                Detail = LtString.Format("BytesFree1_LT", new object[] { SdConvert.FormatSize(available_bytes) });
            }
        }

        /// <summary>
        /// Rounds the free share to the nearest whole percent by adding half of total before the
        /// integer division. It passes the result through Constrain(0, 100) and returns the
        /// complement. Example: free 1 of 3 gives (100 + 1) / 3 = 33, so used is 67. A total of
        /// zero throws DivideByZeroException.
        /// </summary>
        int CalcUsedPercent(Int64 free, Int64 total)
        {
            Int64 free_percent = ((free * 100) + (total / 2)) / total;

            free_percent = free_percent.Constrain(0, 100);
            return (int)(100 - free_percent);
        }
    }
}
