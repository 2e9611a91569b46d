/*
 * Collects the shared component's LiveUpdate log into the database. Run gets the log path from
 * GetLogfile, runs LiveUpdateLogParser on that file, then writes a grid view over seven
 * LiveupdateLogTbl columns. All of this runs inside one database transaction, which is reset if
 * any exception occurs.
 */
using System;
using System.Linq;
using System.IO;

using Microsoft.Win32;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

using Alvovio.Help;


namespace Alvovio.Diag.Products
{
    public class ScLiveUpdateParser : Collector
    {
        public override SdCmdTbl.Status Run()
        {
            SdCmdTbl.Status status = SdCmdTbl.Status.NotFound;
            try
            {
                Sql.TransactionBegin(this.Db);
                string lsLogFileName = GetLogfile();
                // A null path from GetLogfile and a missing log file are handled the same way:
                // status stays NotFound and the transaction still ends normally.
                if (!lsLogFileName.IsNullOrEmpty() && File.Exists(lsLogFileName))
                {
                    LiveUpdateLogParser loParser = new LiveUpdateLogParser(this.Db, lsLogFileName);
                    loParser.Execute();
                    Sql poSql = new Sql(Db, LiveupdateLogTbl.ToString());
                    poSql.AddFields(
                        LiveupdateLogTbl.StartTime_LTH.ToString(),
                        LiveupdateLogTbl.EndTime_LTH.ToString(),
                        LiveupdateLogTbl.ErrorCode_LTH.ToString(),
                        LiveupdateLogTbl.ErrorDetails_LTH.ToString(),
                        LiveupdateLogTbl.AvailableUpdates_LTH.ToString(),
                        LiveupdateLogTbl.SuccessfulUpdates_LTH.ToString(),
                        LiveupdateLogTbl.FailesUpdates_LTH.ToString()
                    );
                    // The backslash-separated path places the view in a nested tree below
                    // DataByApplication.
                    new ScGridView(poSql, new ObjectName(this), @"DataByApplication_LT\Alvovio_LT\AlvovioShared_LT\LiveUpdate_LT\SessionInfo_LT").Write(Db); ;
                    status = SdCmdTbl.Status.Completed;
                }
                else
                {
                    status = SdCmdTbl.Status.NotFound;
                }

                Sql.TransactionEnd(this.Db);
                
            }
            catch (Exception ioException)
            {
                // The transaction is reset before the exception is reported to the same Db, and
                // Exception is returned in place of the current status.
                Sql.TransactionReset(this.Db);
                ioException.ReportTo(ReportException.To.Db, this.Db);
                return SdCmdTbl.Status.Exception;
            }

            return status;
            
        }
        

        private string GetLogfile()
        {
            // The base folder is the stored value of the OS variable named CommonApplicationData,
            // and an empty value makes this method return null.
            OsVar loVValues = OsVar.Lookup(this.Db, new SqlWhere(OsVarTbl.Name_LTH + "='CommonApplicationData'"), new OsVar());
            if (!loVValues.Value.IsNullOrEmpty())
            {
                return Path.Combine(loVValues.Value, @"Alvovio\LiveUpdate\log.liveupdate");
            }
            return null;
        }
    }    
}
