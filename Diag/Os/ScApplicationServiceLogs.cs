/*
 * Copies up to MaxEntries entries of one Applications and Services event log, named by LogName,
 * into EventLogTbl, and for four known logs also writes a matching event-log view. Run rejects a
 * null LogName. The private Collect(Collector, out string) then opens a database transaction
 * around the parameterless Collect. It commits on success, rethrows cancellation, and rolls back
 * on any other exception, turning it into a Failed status and message. The parameterless Collect
 * loads SdEventReader.dll from the executable's folder, calls its
 * ReadApplicationAndServiceEventLogs by reflection and inserts one row per entry. The view is
 * written after collection whether or not collection failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Os
{
    public class ScApplicationServiceLogs : Collector
    {
        /// <summary>
        /// Run compares LogName to these four names by exact string equality to pick a view; any
        /// other name gets no view.
        /// </summary>
        public const string conststrCodeIntegrity = "Microsoft-Windows-CodeIntegrity/Operational";
        public const string constStrCAPI2 = "Microsoft-Windows-CAPI2/Operational";
        public const string constStrAdminMDM = "Microsoft-Windows-DeviceManagement-Enterprise-Diagnostics-Provider/Admin";
        public const string constStrOperationalMDM =
            "Microsoft-Windows-DeviceManagement-Enterprise-Diagnostics-Provider/Operational";

        public override string ProgressOperation { get { return "ScApplicationServiceLogsDescription_LT"; } }

        protected override bool AddNameToSource { get { return true; } }

        public string LogName { get; set; }

        public string LogSource { get; set; }

        /// <summary>
        /// Left at 0, Take(0) keeps nothing, so no rows are inserted even though Collect reports
        /// Done.
        /// </summary>
        public int MaxEntries { get; set; }

        /// <summary>
        /// Stays InComplete unless the parameterless Collect catches an exception not raised
        /// through Invoke. Run returns the status from Collect, not this field.
        /// </summary>
        public SdCmdTbl.Status _CmdStatus = SdCmdTbl.Status.InComplete;  

        /// <summary>
        /// The collector whose Db receives the rows; Collect(Collector, out string) sets it before
        /// the parameterless Collect reads it.
        /// </summary>
        Collector _scriptCmd;

        public ScApplicationServiceLogs()
        {
        }

        public override SdCmdTbl.Status Run()
        {
            if (LogName == null)
            {
                Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.ExceptionFault, "No event log specified."));
                return SdCmdTbl.Status.Failed;
            }
            string exceptMessage;
            var status = Collect(this, out exceptMessage);
            // A failure is logged, but Run still goes on to write the view and then returns
            // Failed.
            if(status == SdCmdTbl.Status.Failed) Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.ExceptionFault, exceptMessage));
            if (LogName == constStrCAPI2)
            {
                WriteCAPI2Views(Db);
            }
            else if (LogName == conststrCodeIntegrity)
            {
                WriteCodeIntegrityView(Db);
            }
            else if (LogName == constStrAdminMDM)
            {
                WriteMDMAdminView(Db);

            }
            else if (LogName == constStrOperationalMDM)
            {
                WriteMDMOperationalView(Db);
            }

            return status;
        }

        private SdCmdTbl.Status Collect(Collector scriptCmd, out string exceptMessage)
        {
            exceptMessage = string.Empty;
            _scriptCmd = scriptCmd;

            Sql.TransactionBegin(scriptCmd.Db);
            try
            { 
                Collect();
                Sql.TransactionEnd(scriptCmd.Db);

                return SdCmdTbl.Status.Done;
            }
            catch (OperationCanceledException)
            {
                // Cancellation propagates to the caller instead of becoming a Failed status.
                throw;
            }
            catch (Exception e)
            {
                // Rolling back discards rows inserted before the failure, so a failed run leaves
                // no partial log.
                Sql.TransactionRollBack(scriptCmd.Db);
                exceptMessage = e.Message;
            }
            return SdCmdTbl.Status.Failed;
        }

        internal static void WriteCAPI2Views(Db db)
        {
            new ViewEventLog("Os_LT\\EventViewer_LT\\AppServiceLogs_LT\\Microsoft_LT\\Windows_LT\\CAPI2_LT")
            {
                Filters = { new ViewEventLogFilter { LogName = ScApplicationServiceLogs.constStrCAPI2, Source = "CAPI2" } }
            }.Write(db);
        }

        private static void WriteCodeIntegrityView(Db db)
        {
            new ViewEventLog("Os_LT\\EventViewer_LT\\AppServiceLogs_LT\\Microsoft_LT\\Windows_LT\\CodeIntegrity_LT")
            {
                Filters = { new ViewEventLogFilter { LogName = conststrCodeIntegrity, Source = "CodeIntegrity" } }
            }.Write(db);
        }

        private static void WriteMDMAdminView(Db db)
        {
            new ViewEventLog("Os_LT\\EventViewer_LT\\AppServiceLogs_LT\\Microsoft_LT\\Windows_LT\\MDMAdmin_LT")
            {
                Filters = { new ViewEventLogFilter { LogName = constStrAdminMDM, Source = "MDM_Admin" } }
            }.Write(db);
        }

        private static void WriteMDMOperationalView(Db db)
        {
            new ViewEventLog("Os_LT\\EventViewer_LT\\AppServiceLogs_LT\\Microsoft_LT\\Windows_LT\\MDMOperational_LT")
            {
                Filters = { new ViewEventLogFilter { LogName = constStrOperationalMDM, Source = "MDM_Operational" } }
            }.Write(db);
        }

        /// <summary>
        /// Exceptions are reported here and rethrown to the outer Collect, which rolls back and
        /// reports Failed. _CmdStatus also records the exception.
        /// </summary>
        void Collect()
        {
            try
            {
                var eventLogReader = Activator.CreateInstance(
                    VerifiedAssembly.LoadFromExeDir("SdEventReader.dll")
                        .GetType("Alvovio.Diag.SdEventReader.SdEventReader"));

                var eventLogType =
                    eventLogReader.GetType()
                        .GetMethod("ReadApplicationAndServiceEventLogs");

                // If the method is not found, nothing is inserted and the empty transaction still
                // commits as Done.
                if (eventLogType != null)
                {
                    // If the call returns anything other than a List<EventLogEntry>, the as-cast
                    // gives null and Take throws ArgumentNullException, which the general catch
                    // below handles.
                    var serviceApplicationLogEntries =
                        (eventLogType.Invoke(eventLogReader, new object[] { LogName }) as List<EventLogEntry>).Take(
                            MaxEntries).ToList();

                    foreach (var serviceApplicationLogEntry in serviceApplicationLogEntries)
                    {
                        // A fresh Sql builder per entry, each inserted as its own row.
                        var sql = new Sql<EventLogTbl>(_scriptCmd.Db);

                        sql.AddField(EventLogTbl.Date_LTH, serviceApplicationLogEntry.Date);
                        sql.AddField(EventLogTbl.LogName_LTH, serviceApplicationLogEntry.LogName);
                        sql.AddField(EventLogTbl.Source_LTH, serviceApplicationLogEntry.Source);
                        sql.AddField(EventLogTbl.Index_LTH, serviceApplicationLogEntry.Index);
                        sql.AddField(EventLogTbl.EventType_LTHD,
                            Convert.ToString(serviceApplicationLogEntry.EventType));
                        sql.AddField(EventLogTbl.Computer_LTH, serviceApplicationLogEntry.Computer);
                        sql.AddField(EventLogTbl.EventID_LTH,
                            serviceApplicationLogEntry.EventID);
                        sql.AddField(EventLogTbl.User_LTH, serviceApplicationLogEntry.User);
                        sql.AddField(EventLogTbl.Message_LTH, serviceApplicationLogEntry.Message);
                        sql.AddField(EventLogTbl.InstanceID_LTH, serviceApplicationLogEntry.InstanceID);
                        sql.AddField(EventLogTbl.Strings_LTH, serviceApplicationLogEntry.Strings);
                        sql.AddField(EventLogTbl.Data_LTH, serviceApplicationLogEntry.Data);
                        sql.AddField(EventLogTbl.CategoryI, serviceApplicationLogEntry.Category);
                        // The high 32 bits come from the log name's hash and the low 32 from the
                        // index. Casting the index to uint keeps a negative index from
                        // sign-extending over the hash bits. For example, hash 0x00000002 and
                        // index 7 give 0x0000000200000007.
                        sql.AddField(EventLogTbl.UID_LTH,
                            ((long)LogName.GetHashCode() << 32) | (uint)serviceApplicationLogEntry.Index);
                        sql.AddField(EventLogTbl.Details_LTH, serviceApplicationLogEntry.Details);

                        sql.Insert();
                    }
                }
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                // Invoke wraps exceptions thrown inside the reader in TargetInvocationException.
                // These go to the event log and leave _CmdStatus unchanged.
                ex.ReportTo(ReportException.To.EventLog);
                throw;
            }
            catch (Exception ex)
            {
                // Any exception not raised through Invoke is reported to MethodSupport instead.
                ex.ReportTo(ReportException.To.MethodSupport);
                _CmdStatus = SdCmdTbl.Status.Exception;
                throw;
            }
        }
    }
}
