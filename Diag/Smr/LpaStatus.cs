/*
 * Stores and reports the LPA scan status kept in database variables, and counts LP file rows by
 * status. The static constructor hooks App.HasLpaRun to a check that the stored LpaReport status
 * is something other than NotRun. Save writes the status and a knowledge-base link, then sends a
 * stats ping. When the star.send.pings variable reads true, it also sends per-file reputation
 * pings. Read failures fall back to zero counts or NotRun.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Tables;
using Alvovio.Help.Pings;
using d = System.Diagnostics;
using io = System.IO;

namespace Alvovio.Diag.Smr
{
    public class LpaStatus
    {
        public const string LpaReport = "LpaReport";
        public const string KbLink = LpaReport + ".KbLink";

        /// <summary>
        /// A static constructor runs only when LpaStatus is first used, so App.HasLpaRun stays
        /// unhooked until some code touches this type.
        /// </summary>
        static LpaStatus()
        {
            App.HasLpaRun = HasLpaRun;
        }

        #region Properties

        public StatusType Status
        {
            get { return ReportStatus(LpaReport); }
        }

        public int CountBad
        {
            get { return CountFiles(SmrLpFileTbl.StatusType.Bad); }
        }

        public int CountInvestigate
        {
            // Each count opens its own connection. Example: 2 Submit and 3 Suspect files give 5.
            get { return CountFiles(SmrLpFileTbl.StatusType.Submit) + CountFiles(SmrLpFileTbl.StatusType.Suspect); }
        }

        private int CountFiles(SmrLpFileTbl.StatusType type)
        {
            using (var db = App.Current.Sdb.OpenDb())
            {
                // Query failures count as zero. A failure opening the database happens before the
                // try and propagates.
                try
                {
                    var sql = new Sql<SmrLpFileTbl>(db);
                    sql.Where.And(SmrLpFileTbl.StatusI, SqlWhere.Operator.Equals, (int)type);
                    return sql.RowCount();
                }
                catch
                {
                    return 0;
                }
            }
        }
        #endregion

        #region methods

        public void Save(StatusType status, RepOnlineStatus repOnlineStatus)
        {
            using (var db = App.Current.Sdb.OpenDb())
            {
                Save(db, status, repOnlineStatus);
            }
        }
        #endregion

        public void Save(Db db, StatusType status, RepOnlineStatus repOnlineStatus)
        {
        var objectName = new ObjectName();
        // Failures writing the status variables are ignored, so the pings below still go out.
        try
        {
            DbVar.Set(db, LpaReport, (int)status, objectName);
            DbVar.Set(db, KbLink, CED.UrlForCedKb(LpaReport), objectName);
        }
        catch (System.Exception)
        {}

        PingStats(db, repOnlineStatus);
        if (DbVar.Get(db, "star.send.pings", true))
            new FileRepInfo(db).Pings();
        }

        #region Pings
        private void PingStats(Db db, RepOnlineStatus repOnlineStatus)
        {
            // Files counts every LP file row, and each of the four source counts runs its own
            // query.
            new JsonPing<ThreatScanStats>(new ThreatScanStats
            {
                RepOnlineStatus = repOnlineStatus,
                Files = new Sql<SmrLpFileTbl>(db).RowCount(),
                None = Cnt(db, SmrLpFileTbl.StatusSourceType.None),
                LpaTests = Cnt(db, SmrLpFileTbl.StatusSourceType.LpaTest),
                Reputations = Cnt(db, SmrLpFileTbl.StatusSourceType.Reputation),
                Signatures = Cnt(db, SmrLpFileTbl.StatusSourceType.Signature),
            }).Send();
        }

        private int Cnt(Db db, SmrLpFileTbl.StatusSourceType statusSourceType)
        {
            var sql = new Sql<SmrLpFileTbl>(db);
            sql.Where.And(SmrLpFileTbl.SourceStatusI, SqlWhere.Operator.Equals, (int)statusSourceType);
            return sql.RowCount();
        }
        #endregion

        internal static StatusType ReportStatus(string osVarName)
        {
            using (var db = App.Current.Sdb.OpenDb())
                try
                {
                    // Any exception reading or casting the variable is caught, and NotRun is
                    // returned.
                    return (StatusType)DbVar.Get<int>(db, osVarName);
                }
                catch (System.Exception)
                { }

            return StatusType.NotRun;
        }

        private static bool HasLpaRun()
        {
            try
            {
                // Each call opens the database through Status and rereads LpaReport; any failure
                // counts as not run.
                return new LpaStatus().Status != StatusType.NotRun;
            }
            catch
            {
                return false;
            }
        }

        #region Status Enumeration
        /// <summary>
        /// Statuses are saved as integer positions, with NotRun as 0, so reordering members changes
        /// the meaning of stored values.
        /// </summary>
        public enum StatusType
        {
            NotRun,
            NeedReputation,
            Completed,
            Attention,
            ResultsComplete,
            ResultsEmpty,
            Available,
            Unavailable,
            Submitted
        }
        #endregion
    }
}
