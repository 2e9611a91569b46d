using System;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Tables
{
    /// <summary>
    /// The base parameterless constructor runs first, so Time is set to now and CmdIdFk stays 0.
    /// </summary>
    public class CmdLogEntry : SdCmdLog
    {
        public CmdLogEntry(ObjectName source, SdCmdLogTbl.EntryType type, string message)
        {
            this.Source = source;
            this.EntryType = type;
            this.Entry = message;
        }
    }//End: CmdLogEntry : SdCmdLog

    public class SdCmdLog : TableRow<SdCmdLog, SdCmdLogTbl>
    {
        [FieldProperty(typeof(SdCmdLogTbl), SdCmdLogTbl.Fields.CmdIdFk)]
        public long CmdIdFk { get; set; }

        /// <summary>
        /// Local time taken from DateTime.Now, not UTC.
        /// </summary>
        [FieldProperty(typeof(SdCmdLogTbl), SdCmdLogTbl.Fields.Time_LTH)]
        public DateTime Time { get; set; }

        /**
         * Maps to both the integer column and the human readable column.
         */
        [FieldProperty(typeof(SdCmdLogTbl), SdCmdLogTbl.Fields.EntryTypeI, SdCmdLogTbl.Fields.EntryType_LTH)]
        public SdCmdLogTbl.EntryType EntryType { get; set; }

        [FieldProperty(typeof(SdCmdLogTbl), SdCmdLogTbl.Fields.Entry_LTH)]
        public string Entry { get; set; }

        [FieldProperty(typeof(SdCmdLogTbl), SdCmdLogTbl.Fields.Source_LTH)]
        public ObjectName Source { get; set; }

        /// <summary>
        /// Every constructor shown ends up here, so Time is always set when a row object is
        /// created.
        /// </summary>
        public SdCmdLog()
        {
            Time = DateTime.Now;
        }

        /// <summary>
        /// Passes 0 as cmdIdFk for entries that have no command id.
        /// </summary>
        public SdCmdLog(ObjectName source, SdCmdLogTbl.EntryType entryType, string entry)
            : this(0, source, entryType, entry)
        {
        }

        /**
         * In order to not have to update this call as well as the (source, entryType, entry) variant with the addition of a new parameter, put it in the full-parameter call as a "default" parameter.
         * 
         * Time has no parameter and is set to current time.
         */
        public SdCmdLog(long cmdIdFk, ObjectName source, SdCmdLogTbl.EntryType entryType, string entry)
            : this()
        {
            this.CmdIdFk = cmdIdFk;
            this.Source = source;
            this.EntryType = entryType;
            this.Entry = entry;
        }
    }
}
