/*
 * Writes log entries to the application's database on thread-pool threads, so callers don't wait
 * for the write. Both shortcuts tag the entry with ObjectName.ParentMethod; LogCTUEntry defaults
 * to Debug and LogNATEntry to Error. Because each entry is queued separately, entries may reach
 * the database out of call order.
 */
using System;
using System.Threading;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Ui;
namespace Alvovio.Diag.QuavoTiaTools
{
    public abstract class LoggingHelper
    {
        
        public static void LogCTUEntry(string message, SdCmdLogTbl.EntryType entryType = SdCmdLogTbl.EntryType.Debug)
        {
            LogEntryAsync(ObjectName.ParentMethod, message, entryType);
        }

        public static void LogNATEntry(string message, SdCmdLogTbl.EntryType entryType = SdCmdLogTbl.EntryType.Error)
        {
            LogEntryAsync(ObjectName.ParentMethod, message, entryType);
        }

        public static void LogEntryAsync(ObjectName objectName, string message, SdCmdLogTbl.EntryType entryType)
        {
            ThreadPool.QueueUserWorkItem(o => LogEntry(objectName, message, entryType));
        }

        private static void LogEntry(ObjectName objectName, string message, SdCmdLogTbl.EntryType entryType)
        {
            try
            {
                // With no database configured the entry is dropped without notice.
                if (App.Current.Sdb == null)
                    return;

                using (var db = App.Current.Sdb.OpenDb())
                {
                    var cmdLog = new SdCmdLog(objectName, entryType, message);
                    if (cmdLog != null)
                        cmdLog.Write(db);                    
                }
            }
            catch (DbException)
            {
                // A database error drops the entry.
            }
            catch (Exception ex)
            {                
                // Any non-database failure is shown in a message box built from the
                // CTU_Logging_Failed_LT format and the exception message.
                LtMessageBox.Show(LtString.Format("CTU_Logging_Failed_LT", ex.Message));               
            }
        }
    }
}
