/*
 * Records a report or test run for a product in the "report" table. It adds a status string, guid,
 * info text and scan id to the short name and session id from ProductShortName, at JSON version 0.
 */
#region


#endregion

namespace Alvovio.Diag.Reporting
{
    [ReportTable("report", IsForLuna = true,
        Options =
            ReportTable.OptionsType.PingColumns | ReportTable.OptionsType.InheritProperties)]
    public class ReportStatus : ProductShortName
    {
        /// <summary>
        /// Report is 0 and Test is 1 by declaration order.
        /// </summary>
        public enum ReportStatusType
        {
            Report,
            Test
        }

        public override int CurrentJsonVersion
        {
            get { return 0; }
        }

        /// <summary>
        /// The enum is declared as a String column of up to 20 characters.
        /// </summary>
        [ReportColumn("type", Type = ReportColumn.DataType.String, Size = 20)]
        public ReportStatusType Type { get; set; }

        [ReportColumn("status", Size = 20, Default = ReportColumn.DefaultType.Null)]
        public string Status { get; set; }

        /// <summary>
        /// Guid and Info carry the Limit option along with their 200-character size.
        /// </summary>
        [ReportColumn("guid", Size = 200, Default = ReportColumn.DefaultType.Null, Options = ReportColumn.OptionType.Limit)]
        public string Guid { get; set; }

        [ReportColumn("info", Size = 200, Default = ReportColumn.DefaultType.Null, Options = ReportColumn.OptionType.Limit)]
        public string Info { get; set; }

        /// <summary>
        /// Scan_Id fills scan_id, up to 40 characters with a null default.
        /// </summary>
        [ReportColumn("scan_id", Size = 40, Default = ReportColumn.DefaultType.Null,
            Comment = "The report guid id")]
        public string Scan_Id { get; set; }
    }
}
