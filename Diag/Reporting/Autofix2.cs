/*
 * Describes one autofix operation as a ping row for the "autofix" report table. It extends
 * ProductShortName, so each row also carries a product short name and session id. It adds the
 * autofix result, exception and message text, a report guid and the scan id.
 */
#region

using System;

#endregion

namespace Alvovio.Diag.Reporting
{
    // An Autofix operation
    [ReportTable("autofix", IsForLuna = true,
        Options = ReportTable.OptionsType.PingColumns | ReportTable.OptionsType.InheritProperties,
        Comment = "An autofix2 operation")]
    public class Autofix2 : ProductShortName
    {
        /// <summary>
        /// Result is marked ReportAddColumns, not ReportColumn like Rpt_Guid and ScanId below.
        /// </summary>
        [ReportAddColumns] public AutofixResult Result { get; set; }

        public string Exception { get; set; }
        public string Message { get; set; }

        [ReportColumn("rpt_guid", Size = 200, Default = ReportColumn.DefaultType.Null,
            Comment = "The report guid id")]
        public string Rpt_Guid { get; set; }

        [ReportColumn("scan_id", Size = 40, Default = ReportColumn.DefaultType.Null,
            Comment = "The scan id the autofix used")]
        public string ScanId { get; set; }

        /// <summary>
        /// The JsonPingVersion constructor copies this 0 into JsonVersion.
        /// </summary>
        public override int CurrentJsonVersion
        {
            get { return 0; }
        }
    }
}
