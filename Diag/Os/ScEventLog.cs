/*
 * Copies the entries of one named Windows event log into the event log table inside a transaction,
 * optionally keeping only the newest MaxEntries entries and those from the last MaxHours hours. It
 * then writes a fixed set of grid views over that table and, if AddLogNameView is set, one more
 * view for this log. ViewEventLogFilter turns a log name, source and comma-separated event ID list
 * into a SqlWhere that ANDs whichever of them are set. ViewEventLog ORs all its filters and an
 * optional extra clause into one query, newest rows first. Views are still written after a failed
 * collection, but not after a cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Diagnostics;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Sql_Conditions;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using EventLog = System.Diagnostics.EventLog;
using EventLogEntry = Alvovio.Diag.Tables.EventLogEntry;

namespace Alvovio.Diag.Os
{
    public class ScEventLog : Collector
    {
        public override string ProgressOperation
        {
            get { return "ScEventLogsDescription_LT"; }
        }

        protected override bool AddNameToSource
        {
            get { return true; }
        }

        /// <summary>
        /// Required: when it is null, Run logs an error and returns Exception without touching the
        /// database.
        /// </summary>
        public string LogName{ get; set; }
        public string LogSource{ get; set; }
        /// <summary>
        /// A MaxEntries of zero or less, and a MaxHours of zero, each turn that limit off.
        /// </summary>
        public int MaxEntries{ get; set; }
        public uint MaxHours{ get; set; }
        public bool AddLogNameView{ get; set; }

        public ScEventLog()
            : base()
        {
            AddLogNameView = false;
        }

        public override SdCmdTbl.Status Run()
        {
            if( LogName == null )
            {
                Log( new CmdLogEntry( new ObjectName(this), SdCmdLogTbl.EntryType.Error, "No event log specified." ) );

                return SdCmdTbl.Status.Exception;
            }
            string exceptMessage;
            SdCmdTbl.Status status;
            
            // Non-cancel failures come back as Exception status with the exception message, which
            // is logged here; a cancel propagates straight out of Run.
            status = Collect( out exceptMessage );
            if( status == SdCmdTbl.Status.Exception )
                Log( new CmdLogEntry( new ObjectName(this), SdCmdLogTbl.EntryType.Error, exceptMessage ) );
            WriteViews( Db );
            if( AddLogNameView )
            {
                WriteView7();
            }

            return status;
        }

        private SdCmdTbl.Status Collect( out string exceptMessage )
        {
            exceptMessage = string.Empty;
            Sql.TransactionBegin( Db );
            try
            {
                Collect();

                Sql.TransactionEnd( Db );
                return SdCmdTbl.Status.Completed;
            }
            catch( OperationCanceledException )
            {
                Sql.TransactionRollBack( Db );
                throw;
            }
            catch( Exception ex )
            {
                Sql.TransactionRollBack( Db );
                exceptMessage = ex.Message;
            }
            return SdCmdTbl.Status.Exception;
        }

        /// <summary>
        /// Needs only the database, so the shared views don't depend on any log having been
        /// collected.
        /// </summary>
        internal static void WriteViews( Db db )
        {
            WriteView1( db );
            WriteView2( db );
            WriteView3( db );
            WriteView4( db );
            WriteView5( db );
            WriteView6( db );
        }

        static void WriteView1( Db db )
        {
            ViewEventLog view = new ViewEventLog( @"Os_LT\EventViewer_LT\All_LT" );
            view.Write( db );
        }
        static void WriteView2( Db db )
        {
            ViewEventLog view = new ViewEventLog( new SqlWhere()
                .And<int>( EventLogTbl.EventTypeI, SqlWhere.Operator.EqualTo, 1 ),
                @"Os_LT\EventViewer_LT\Reports_LT\Errors_LT" );
            view.Write( db );
        }
        static void WriteView3( Db db )
        {
            ViewEventLog view = new ViewEventLog( @"Os_LT\EventViewer_LT\Reports_LT\NormalStopStart_LT" );
            // ViewEventLog.Sql ORs these two filters, so a row appears if it matches either the
            // EventLog IDs or the USER32 ID.
            view.Filters.Add( new ViewEventLogFilter() { LogName = "System", Source = "EventLog", EventIDs = "6005,6006,6009" } );
            view.Filters.Add( new ViewEventLogFilter() { LogName = "System", Source = "USER32", EventIDs = "1074" } );
            view.Write( db );
        }
        static void WriteView4( Db db )
        {
            ViewEventLog view = new ViewEventLog( @"Os_LT\EventViewer_LT\Reports_LT\UnexpectedShutdown_LT" );
            view.Filters.Add( new ViewEventLogFilter() { LogName = "System", Source = "EventLog", EventIDs = "6008" } );
            view.Write( db );
        }
        static void WriteView5( Db db )
        {
            ViewEventLog view = new ViewEventLog( @"Os_LT\EventViewer_LT\Reports_LT\Uptime_LT" );
            view.Filters.Add( new ViewEventLogFilter() { LogName = "System", Source = "EventLog", EventIDs = "6013" } );
            view.Write( db );
        }
        static void WriteView6( Db db )
        {
            ViewEventLog view = new ViewEventLog( @"Os_LT\EventViewer_LT\Reports_LT\WindowsUpdates_LT" );
            view.Filters.Add( new ViewEventLogFilter() { LogName = "System", Source = "Windows Update Agent", EventIDs = "19,20" } );
            view.Write( db );
        }
        private void WriteView7()
        {
            // Placed beneath the All view's path and filtered by log name only.
            ViewEventLog view = new ViewEventLog( @"Os_LT\EventViewer_LT\All_LT" + @"\" + LogName );
            view.Filters.Add( new ViewEventLogFilter(){ LogName = LogName } );
            view.Write( Db );
        }

        /// <summary>
        /// Lower-bound search that returns the first index whose TimeWritten is not earlier than
        /// target_date, or entries.Count when every entry is older. This holds only if the entries
        /// run in ascending TimeWritten order. Example with times 1,3,5,7 and target 4: mid 2 (5)
        /// sets right to 2, then mid 1 (3) sets left to 2, so the result is 2.
        /// </summary>
        int BinarySearch( EventLogEntryCollection entries, DateTime target_date )
        {
            int left = 0;
            int right = entries.Count; // current position can be at entries.Count

            while( left < right )
            {
                int mid = ( left + right ) / 2;
                if( mid >= right )
                    return left;

                if( entries[ mid ].TimeWritten < target_date )
                {
                    // move right
                    left = mid + 1;
                }
                else
                {
                    right = mid;
                }
            }
            return left;
        }

        private void Collect()
        {
            // The message is logged here with the log name and also thrown, so Collect(out) rolls
            // back and returns Exception, after which Run logs the same text again.
            if( !EventLog.Exists( LogName ) )
            {
                string message = "The event log \"" + LogName + "\" doesn't exist.";
                Log( new CmdLogEntry( new ObjectName(this, LogName), SdCmdLogTbl.EntryType.Error, message ) );
                throw new Exception( message );
            }

            using( EventLog evtLog = new EventLog( LogName ) )
            {
                evtLog.Source = string.IsNullOrEmpty( LogSource ) ? string.Empty : LogSource;

                ResetProgress( ProgressModeType.indeterminate, new LtStringEx( "GetEventLog_LT", LogName ), 100 );                
                
                // start_count stays 0 without an hour limit, so only the entry cap can then move
                // the window start.
                int start_count = 0;
                DateTime target_date = DateTime.MinValue;
                if( MaxHours > 0 )
                {
                    target_date = DateTime.Now.AddHours( -MaxHours );
                    start_count = BinarySearch( evtLog.Entries, target_date ); 
                }

                int count = evtLog.Entries.Count;            
                
                int start = 0;
                // Keep only the last MaxEntries entries of the collection.
                if( MaxEntries > 0 && count > MaxEntries )
                {
                    start = count - MaxEntries;
                    count = MaxEntries;
                }

                // finally apply params if we got a time limit on the log query
                if( start_count > start )
                {
                    // The later of the two starts wins, and the count shrinks by the gap. Example:
                    // 1000 entries with MaxEntries 200 give start 800 and count 200; a start_count
                    // of 900 then gives count 100 and start 900, covering indexes 900 to 999. If
                    // start_count equals the entry count, count becomes 0 and nothing is written.
                    count -= ( start_count - start );
                    start = start_count;
                }
                
                ResetProgress( ProgressModeType.upDownAlvovio, new LtStringEx( "GetEventLog_LT", LogName ), count, 13 );
                for( int idx = start; idx < start + count; ++idx )
                {
                    try
                    {
                        // Each entry is still checked, here by TimeGenerated. With no hour limit,
                        // target_date is MinValue and nothing is skipped.
                        if( evtLog.Entries[ idx ].TimeGenerated < target_date )
                            continue;

                        // Progress advances only for entries that pass the time check.
                        if( ScriptProgress != null )
                            ScriptProgress.Increment();

                        CheckForCancel();
                        new EventLogEntry( evtLog.Entries[ idx ], LogName ).Write( Db );

                    }
                    catch( Exception ex )
                    {
                        // A failure on any one entry is logged with the log's display name and
                        // index and then rethrown. This ends the log and makes Collect(out) roll
                        // back its transaction.
                        ex.ReportTo( ReportException.To.Log, Db, string.Format( "Exiting processing of event log: {0}, index: {1}", evtLog.LogDisplayName, idx ) );
                        throw;
                    }
                }
            }
        }
    }

    /// <summary>
    /// One set of conditions used by ViewEventLog; a property left null or empty adds no condition.
    /// </summary>
    public class ViewEventLogFilter
    {
        public string LogName { get; set; }

        public string Source { get; set; }

        public string EventIDs { get; set; }

        /// <summary>
        /// Splits EventIDs on commas and parses each part, so "19,20" gives 19 and 20. A part that
        /// isn't an integer, such as the empty part in "19,", makes int.Parse throw.
        /// </summary>
        public int[] IDs
        {
            get
            {
                if( string.IsNullOrEmpty( EventIDs ) )
                    return new int[ 0 ];

                return Array.ConvertAll( EventIDs.Split( new char[] { ',' } ), ( string id ) => { return int.Parse( id ); } );
            }
        }

        internal SqlWhere Where
        {
            get
            {
                SqlWhere where = new SqlWhere();
                // Values are lowercased and compared with Like; no wildcards are added here.
                if( !string.IsNullOrEmpty( LogName ) )
                    where.And<string>( EventLogTbl.LogName_LTH, SqlWhere.Operator.Like, LogName.ToLowerInvariant() );
                if( !string.IsNullOrEmpty( Source ) )
                    where.And<string>( EventLogTbl.Source_LTH, SqlWhere.Operator.Like, Source.ToLowerInvariant() );
                // IDs serves only as a check. If parsing throws, the catch drops the ID condition
                // and the filter matches on log name and source alone; otherwise the raw EventIDs
                // text goes to the In operator.
                try
                {
                    if( IDs.Length > 0 )
                    {
                        SqlWhere eventIDsWhere = new SqlWhere();
                        eventIDsWhere.Or<string>( EventLogTbl.EventID_LTH, SqlWhere.Operator.In, EventIDs );
                        where.And( eventIDsWhere );
                    }
                }
                catch { }
                return where;
            }
        }
    }

    /// <summary>
    /// XAML child elements of a ViewEventLog are added to Filters.
    /// </summary>
    [ContentProperty( "Filters" )]
    public class ViewEventLog : ScGridView
    {
        public override string DisplayedBy
        {
            get { return @"SdvData.WinEvtLog"; }
        }

        public List<ViewEventLogFilter> Filters{ get; set; }
        public SqlWhere where { get; set; }

        public ViewEventLog()
            : base( null, new ObjectName(), "" )
        {
            this.Filters = new List<ViewEventLogFilter>();
        }
        public ViewEventLog( string path )
            : this()
        {
            Path = path;
        }
        public ViewEventLog( SqlWhere where, string path = null )
            : this()
        {
            this.where = where;
            Path = path;
        }

        /// <summary>
        /// Built anew on every read from the current filters and where clause, and the setter
        /// discards its value. Each filter and the extra clause are ORed in, so a row is shown when
        /// it matches any of them; with neither present, no condition is added.
        /// </summary>
        public override Sql Sql
        {
            get
            {
                Sql eventlog_sql = new Sql( null, EventLogTbl.ToString() );
                eventlog_sql.AddFields( eventlog_fields );
                foreach( ViewEventLogFilter f in Filters )
                    eventlog_sql.Where.Or( f.Where );
                if( this.where != null )
                    eventlog_sql.Where.Or( this.where );
                eventlog_sql.AddOrderBy( EventLogTbl.Date_LTH, SqlInst.OrderBy.Descending );
                return eventlog_sql;
            }
            set { }
        }

        /// <summary>
        /// Columns fetched for every event log view, in this order.
        /// </summary>
        static Field[] eventlog_fields = new Field[] 
                                       { 
                                           EventLogTbl.Date_LTH,
                                           EventLogTbl.LogName_LTH,
                                           EventLogTbl.EventType_LTHD,
                                           EventLogTbl.Source_LTH,
                                           EventLogTbl.Computer_LTH,
                                           EventLogTbl.User_LTH,
                                           EventLogTbl.EventID_LTH,
                                           EventLogTbl.Message_LTH,
                                           EventLogTbl.Details_LTH
                                       };
    }
}
