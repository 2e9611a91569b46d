/*
 * Reads and stores the SPE scan status: whether a report was saved, the definition status and
 * version, and the counts of bad or investigate rows in the scan table. Each read opens its own
 * database connection and falls back to a default on error. Save writes into a database supplied
 * by the caller. The static constructor assigns App.HasSpeRun when this type is first used.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Tables;
using Alvovio.Help;

namespace Alvovio.Diag.Smr
{
    /// <summary>
    /// Manages the status of the SPE scan report and definitions
    /// </summary>
    public class SpeStatus
    {
        static SpeStatus()
        {
            App.HasSpeRun = HasSpeRun;
        }

        /// <summary>
        /// Any exception, such as a database failure, reads as not run.
        /// </summary>
        private static bool HasSpeRun()
        {
            try
            {
                return new SpeStatus().IsReportSaved;
            }
            catch
            {
                return false;
            }
        }

        #region Report Status

        const string SpeReport = "SpeReport";
        const string SpeDefStatus = "SpeDefStatus";
        const string SpeDefVersion = "SpeDefVersion";

        /// <summary>
        /// Whether StartScan was completed and Report saved
        /// </summary>
        public bool IsReportSaved
        {
            get
            {
                // Any stored state other than NotRun (also read for a missing value) counts as saved.
                return LpaStatus.ReportStatus(SpeReport) != LpaStatus.StatusType.NotRun;
            }
        }

        public int CountBad 
        { 
            get { return CountFiles(SmrLpFileTbl.StatusType.Bad); }
        }

        public int CountInvestigate
        {
            get { return CountFiles(SmrLpFileTbl.StatusType.Investigate); }
        }

        /// <summary>
        /// Counts rows whose StatusI equals the enum's int value. An error inside the query returns
        /// 0, which cannot be told apart from no matching rows.
        /// </summary>
        private int CountFiles(SmrLpFileTbl.StatusType type)
        {
            using (var db = App.Current.Sdb.OpenDb())
            {
                try
                {
                    SqlInst sql = new Sql<SmrFileTbl>(db);
                    sql.Where.And(SmrFileTbl.StatusI, SqlWhere.Operator.Equals, (int)type);
                    return sql.RowCount();
                }
                catch
                {
                    return 0;
                }
            }
        }

        public Framework.Win.SMR.Smr.DefStatusType DefStatus
        {
            get { return Status<Framework.Win.SMR.Smr.DefStatusType>(SpeDefStatus, Framework.Win.SMR.Smr.DefStatusType.Unknown); }
        }

        public string DefVersion
        {
            get { return Status<string>(SpeDefVersion, String.Empty); }
        }

        #endregion

        /// <summary>
        /// Writes three variables in order, with the definition status stored as an int. An
        /// exception stops the writes at that point, keeps the earlier ones, and is swallowed. For
        /// example, a null def still saves the report and status values.
        /// </summary>
        public void Save(Db db, bool status, Framework.Win.SMR.Smr.DefStatusType defStatus, SmrDefinitions def)
        {
            var ignore = new ObjectName();

            try
            {
                DbVar.Set<bool>(db, SpeReport, status, ignore);
                DbVar.Set<int>(db, SpeDefStatus, (int)defStatus, ignore);
                DbVar.Set<string>(db, SpeDefVersion, def.ToString(), ignore);
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// A missing variable yields defaultValue through DbVar.Get. An exception falls through to
        /// default(T) instead, so DefVersion then returns null rather than empty and DefStatus
        /// returns the enum's zero value.
        /// </summary>
        private static T Status<T>(string osVarName, T defaultValue)
        {
            using (var db = App.Current.Sdb.OpenDb())
            {
                try
                {
                    return DbVar.Get<T>(db, osVarName, defaultValue);
                }
                catch (Exception)
                {
                }
            }

            return default(T);
        }

        /// <summary>
        /// Latest and Current share one label. Every other value, including Unknown, falls to the
        /// not-current label.
        /// </summary>
        public static LtString DefStatusTypeSingleWord(Framework.Win.SMR.Smr.DefStatusType defStatus)
        {
            switch (defStatus)
            {
                case Framework.Win.SMR.Smr.DefStatusType.Latest: 
                case Framework.Win.SMR.Smr.DefStatusType.Current: return "Current_LT";
                case Framework.Win.SMR.Smr.DefStatusType.Default: return "Default_LT";
                default: return "NotCurrent_LT";
            }
        }

        /// <summary>
        /// Uses the same grouping as DefStatusTypeSingleWord, with sentence-length keys.
        /// </summary>
        public static LtString DefStatusTypeSentence(Framework.Win.SMR.Smr.DefStatusType defStatus)
        {
            switch (defStatus)
            {
                case Framework.Win.SMR.Smr.DefStatusType.Latest: 
                case Framework.Win.SMR.Smr.DefStatusType.Current: return "CurrentDefs_LT";
                case Framework.Win.SMR.Smr.DefStatusType.Default: return "DefaultDefs_LT";
                default: return "DefsDlError_LT";
            }
        }
    }
}
