using System;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Reporting;

namespace Alvovio.Diag.Smr
{
    /// <summary>
    /// Represents and SmrFileInfo Object with an added field FileId. Contains methods for writing the reputation to the database.
    /// </summary>
    public class SmrFileRep : SmrFileInfo
    {
        /// <summary>get sets FileId.
        /// 
        /// </summary>
        public long FileId
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the necessary parameters and passes it to the super class.
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="fullPath"></param>
        /// <param name="md5Hash"></param>
        /// <param name="sha256"></param>
        public SmrFileRep(long fileId, string fullPath, string md5Hash, string sha256)
            : base(fullPath, md5Hash, sha256)
        {
            FileId = fileId;
        }

        /// <summary>
        /// Writes the reputation, with the FileId as a FK to the leakPrevention table.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="rep"></param>
        public void WriteLpRep(Db db, SmrReputation rep)
        {
            // The stored row keeps both the mapped band and the raw score, so the band can be
            // worked out again if the thresholds change.
            SmrRep tbl = new SmrRep(FileId, Reputation(rep.Reputation, rep.FirstSeen),
                rep.FirstSeen, Prevelance(rep.PrevalenceBand), rep.Reputation);

            // The new row id is then written back onto the LP file record as its reputation key.
            long oid = tbl.Write(db);
            // update foreign key
            SmrLpFile.Update(db, FileId, oid);
        }

        /// <summary>
        /// Writes the reputation, with the (string rep MD5 hash) as a FK to the leakPrevention table.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="rep"></param>
        /// <param name="md5Hash"></param>
        public static void WriteLpRep(Db db, SmrReputation rep, string md5Hash)
        {
            // This overload keys the row by MD5 instead of a file id and does not update any LP
            // file record.
            SmrRep tbl = new SmrRep(md5Hash, Reputation(rep.Reputation, rep.FirstSeen),
                            rep.FirstSeen, Prevelance(rep.PrevalenceBand), rep.Reputation);
            tbl.Write(db);
        }

        /// <summary>
        /// Helper function to obtain reputation from shastas numbered system.
        /// </summary>
        /// <param name="rep"></param>
        /// <param name="FirstSeen"></param>
        /// <returns></returns>
        public static Tables.SmrRepTbl.RepType Reputation(int rep, DateTime FirstSeen)
        {
            // Scores map to bands as follows: 75 and above is Trustworthy, 8 to 74 is
            // ModeratelyTrustworthy, -14 to 7 is NotKnown, -19 to -15 is ModeratelyUntrustworthy,
            // and -20 and below is Untrustworthy. FirstSeen is not used in this mapping.
            if (rep >= 75)
                return Tables.SmrRepTbl.RepType.Trustworthy;

            if (rep >= 8)
                return Tables.SmrRepTbl.RepType.ModeratelyTrustworthy;

            if (rep > -15)
                return Tables.SmrRepTbl.RepType.NotKnown;

            if (rep > -20)
                return Tables.SmrRepTbl.RepType.ModeratelyUntrustworthy;

            return Tables.SmrRepTbl.RepType.Untrustworthy;
        }

        /// <summary>
        /// Helper function to obtain reputation prevelance from shastas numbered system.
        /// </summary>
        /// <param name="PrevalenceBand"></param>
        /// <returns></returns>
        public static Tables.SmrRepTbl.PrevalenceType Prevelance(UInt32 PrevalenceBand)
        {
            // A band of zero means New; 1 to 70 is Prevalent and 71 and above is HighlyPrevalent.
            if (PrevalenceBand == 0)
                return Tables.SmrRepTbl.PrevalenceType.New;

            if (PrevalenceBand >= 71)
                return Tables.SmrRepTbl.PrevalenceType.HighlyPrevalent;

            return Tables.SmrRepTbl.PrevalenceType.Prevalent;
        }
    }
}
