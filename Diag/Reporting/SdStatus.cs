/*
 * Records a diagnostic status event in the "status" table: its type from StatusType, plus info
 * text, a group id, a partial stack trace, source, title and scan id. The text columns carry the
 * Limit option with sizes from 100 to 1000, and all default to null. The class reports JSON
 * version 0.
 */
#region

using System;

#endregion

namespace Alvovio.Diag.Reporting
{
    [ReportTable("status", IsForLuna = true,
        Options = ReportTable.OptionsType.PingColumns | ReportTable.OptionsType.InheritProperties)]
    public class SdStatus : JsonPingVersion
    {
        /// <summary>
        /// Values are numbered by position (ExceptionCaught 0 through Diagnostic 16), so new names
        /// belong at the end to keep existing numbers.
        /// </summary>
        public enum StatusType
        {
            ExceptionCaught,
            ExceptionNotCaught,
            ScanCmdError,
            KbClickError,
            SfdcResult,
            SfdcApi,
            UnknownVersion,
            DatabaseAuthentication,
            ProactiveScore,
            SfdcPlatformError,
            SfdcValueError,
            DbOpensWhenSave,
            Company,
            SmrWppError,
            SdbzSaveError,
            UntranslatedMessage,
            Diagnostic,
        }

        public override int CurrentJsonVersion
        {
            get { return 0; }
        }

        /// <summary>
        /// Declared as a String column of up to 40 characters, enough for the longest name listed.
        /// </summary>
        [ReportColumn("type", Type = ReportColumn.DataType.String, Size = 40, Default = ReportColumn.DefaultType.Null)]
        public StatusType Type { get; set; }

        [ReportColumn("info", Size = 400, Default = ReportColumn.DefaultType.Null, Options=ReportColumn.OptionType.Limit)]
        public string Info { get; set; }

        [ReportColumn("groupid", Size = 100, Default = ReportColumn.DefaultType.Null, Options=ReportColumn.OptionType.Limit)]
        public string GroupId { get; set; }

        /// <summary>
        /// The stack trace gets the widest column here, 1000 characters.
        /// </summary>
        [ReportColumn("stacktrace_partial", Size = 1000, Default = ReportColumn.DefaultType.Null, Options=ReportColumn.OptionType.Limit)]
        public string Stacktrace { get; set; }

        [ReportColumn("source", Size = 400, Default = ReportColumn.DefaultType.Null, Options=ReportColumn.OptionType.Limit)]
        public string Source { get; set; }

        [ReportColumn("title", Size = 400, Default = ReportColumn.DefaultType.Null, Options=ReportColumn.OptionType.Limit)]
        public string Title { get; set; }

        /// <summary>
        /// scan_id has no Limit option, unlike the text columns above.
        /// </summary>
        [ReportColumn("scan_id", Size = 40, Default = ReportColumn.DefaultType.Null)]
        public string ScanId { get; set; }
    }
}
