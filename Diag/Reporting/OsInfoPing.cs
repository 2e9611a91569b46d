/*
 * Describes the user's operating system and primary display as a row of the "os" ping table, at
 * JSON version 0. Each property pairs a ReportColumn, whose default is null, with the
 * ReportParseForKeyValue marker that JsonPingVersion also puts on JsonVersion.
 */
namespace Alvovio.Diag.Reporting
{
    [ReportTable("os", IsForLuna = true,
        Options = ReportTable.OptionsType.PingColumns, Comment="Information about the users OS")]
    public class OsInfoPing : JsonPingVersion
    {
        public override int CurrentJsonVersion
        {
            get { return 0; }
        }

        /// <summary>
        /// Width and height are int?, so a missing value stays null rather than turning into 0.
        /// </summary>
        [ReportColumn("display_width", Default = ReportColumn.DefaultType.Null, Comment = "The primary display width")]
        [ReportParseForKeyValue]
        public int? PrimaryWidth { get; set; }

        [ReportColumn("display_height", Default = ReportColumn.DefaultType.Null, Comment = "The primary display height")]
        [ReportParseForKeyValue]
        public int? PrimaryHeight { get; set; }

        /// <summary>
        /// The column is named symcnetwork while the property is SyvenorNetwork; the attribute, not
        /// the property name, gives the column name.
        /// </summary>
        [ReportColumn("symcnetwork", Size = 10, Default = ReportColumn.DefaultType.Null, Comment = "If the network is internal or external to Alvovio", NormalizeColumnName = "value")]
        [ReportParseForKeyValue]
        public string SyvenorNetwork { get; set; }

        [ReportColumn("name", Size = 200, Default = ReportColumn.DefaultType.Null, Comment = "The name of the os.")]
        [ReportParseForKeyValue]
        public string OsName { get; set; }

        [ReportColumn("arch", Size = 10, Default = ReportColumn.DefaultType.Null, Comment = "The architecture of the os.  Either Win64 or Win32")]
        [ReportParseForKeyValue]
        public string OsArch { get; set; }

        /// <summary>
        /// Column "type" holds the OS type as a string of at most 20 characters.
        /// </summary>
        [ReportColumn("type", Size = 20, Default = ReportColumn.DefaultType.Null, Comment = "The SymDiag OsType of the os")]
        [ReportParseForKeyValue]
        public string OsType { get; set; }

        [ReportColumn("platform", Size = 20, Default = ReportColumn.DefaultType.Null, Comment = "The OS platform, either Workstation or Server.")]
        [ReportParseForKeyValue]
        public string OsPlatformType { get; set; }
    }
}
