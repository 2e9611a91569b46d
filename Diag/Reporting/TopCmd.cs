/*
 * Records a name and a seconds count for the "top_cmd" table, at JSON version 0.
 */
namespace Alvovio.Diag.Reporting
{
    [ReportTable("top_cmd", IsForLuna = true,
        Options = ReportTable.OptionsType.PingColumns | ReportTable.OptionsType.InheritProperties,
        Comment = "Information about the users OS")]
    
    public class TopCmd : JsonPingVersion
    {
        public override int CurrentJsonVersion
        {
            get { return 0; }
        }

        /// <summary>
        /// Secs is a long with no nullable type, so an unset value is stored as 0.
        /// </summary>
        [ReportColumn("secs", Default = ReportColumn.DefaultType.Null)]
        public long Secs { get; set; }
        
        [ReportColumn("name", Size = 200, Default = ReportColumn.DefaultType.Null)]
        public string Name { get; set; }
    }
}
