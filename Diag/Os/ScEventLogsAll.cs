/*
 * Runs an ScEventLog for each event log on the machine, passing on MaxEntries and MaxHours and
 * running each one through DirectCmd under a name built from this collector and the log name.
 * Cancellation is checked after each log, and the statuses of individual logs are not examined.
 */
using System.Diagnostics;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using EventLog = System.Diagnostics.EventLog;

namespace Alvovio.Diag.Os
{
    public class ScEventLogsAll : Collector
    {
        public override string ProgressOperation
        {
            get { return "ScEventLogsDescription_LT"; }
        }

        public int MaxEntries{ get; set; }
        public uint MaxHours{ get; set; }

        public override SdCmdTbl.Status Run()
        {
            // In consumer mode the property itself is overwritten with 5000 before any log runs.
            MaxEntries = Alvovio.Help.Settings.ApplicationSettings.IsConsumerMode() ?
                5000 : MaxEntries;
            foreach( EventLog log in EventLog.GetEventLogs() )
            {
                ScEventLog evtLog = new ScEventLog();
                evtLog.LogName = log.Log;
                evtLog.MaxEntries = MaxEntries;
                evtLog.MaxHours = MaxHours;
                evtLog.DirectCmd( new ObjectName(this, log.Log) , log.Log, null );
				CheckForCancel();
            }

            return SdCmdTbl.Status.Completed;
        }
    }
}
