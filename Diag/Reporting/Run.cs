/*
 * Describes one SymDiag run as a row of the "run" ping table: CLR maker, run type, local admin
 * status, edition, machine id and an sdbz id, each parsed as a key/value. The class carries an
 * extra "lang" column that no property backs; it is filled through the Lang lookup. The class is
 * sealed and reports JSON version 0.
 */
using System;
using System.Linq;

namespace Alvovio.Diag.Reporting
{
    [ReportTable("run", IsForLuna = true, 
        Options = ReportTable.OptionsType.PingColumns, 
        Comment = "Information about the SymDiag run")]

    [ReportColumn("lang", Type = ReportColumn.DataType.String, Size = 100, Lookup = ReportColumn.LookupType.Lang, Comment = "The ping language")]
    public sealed class Run : JsonPingVersion
    {
        public override int CurrentJsonVersion
        {
            get { return 0; }
        }

        [ReportColumn("dotnetclr", Size = 10, Default = ReportColumn.DefaultType.Null, Comment = "The .Net manufacture.  Either Microsoft or Mono.")]
        [ReportParseForKeyValue]
        public string DotNetCLR { get; set; }

        [ReportColumn("runtype", Size = 10, Default = ReportColumn.DefaultType.Null, Comment = "silent or gui to indicate the type of run")]
        [ReportParseForKeyValue]
        public string RunType { get; set; }

        [ReportColumn("islocaladmin", Size = 10, Default = ReportColumn.DefaultType.Null, Comment = "yes if the user is a local admin, otherwise no")]
        [ReportParseForKeyValue]
        public string IsLocalAdmin { get; set; }

        [ReportColumn("edition", Size = 20, Default = ReportColumn.DefaultType.Null, Comment = "Indicates either Enterprise, Consumer, or null if viewer")]
        [ReportParseForKeyValue]
        public string Edition { get; set; }

        /// <summary>
        /// Unlike its neighbours, machine_id declares no null default.
        /// </summary>
        [ReportColumn("machine_id", Size = 40, Comment = "A machine id that is unique to the machine")]
        [ReportParseForKeyValue]
        public string Machine_Id { get; set; }


        /// <summary>
        /// The IdDateTime property feeds sdbz_id, the only column here marked as a key. It is at
        /// most 30 characters.
        /// </summary>
        [ReportColumn("sdbz_id", Size = 30, Key = ReportColumn.KeyType.Key, Default = ReportColumn.DefaultType.Null, Comment = "A string that matches up with the sdbz file name for matching with salesforce")]
        [ReportParseForKeyValue]
        public string IdDateTime { get; set; }
    }
}
