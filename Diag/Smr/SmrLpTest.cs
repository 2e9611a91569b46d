/*
 * Scores load-point files by running a fixed series of checks. Each check yields a test row
 * holding a signed score, a name key, a message key and a Yes/No result. The sum of those scores,
 * together with the reputation, is then turned into a status and a status source. The
 * parameterless Test reads untested files from the database, writes each row as soon as it is made
 * inside one transaction, and sums the stored rows with SQL. Test(items) keeps the rows in memory,
 * returns them, and puts the score and status on each scan item. In both paths a valid signature
 * ends the checks, and only a missing or Unproven reputation lets the date, size, OS-protection,
 * version and double-extension checks run.
 */
using System;
using System.Collections.Generic;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Os;

using Alvovio.Help;
using Alvovio.Help.DC;

namespace Alvovio.Diag.Smr
{
    /// <summary>
    /// Holds only the optional progress controller; every check is built from its arguments, so one
    /// instance can serve either Test overload.
    /// </summary>
    public class SmrLpTest
    {
        /// <summary>
        /// May be null; each use below is guarded, so the tests also run without progress
        /// reporting.
        /// </summary>
        private ProgressController _Progress;

        // It has been determined that some Low Reputation files should
        // get a better score than others. This is because of the prevalence
        // and recency of the files.

        // These can be adjusted if new tests are created
        const int LP_CHK_FILE_LASTDAYS = -60;
        /// <summary>
        /// Scores given to test rows: negative values pull a file's sum toward SuspProb or BadCert
        /// in CalculateLPScore, and positive values offset them.
        /// </summary>
        const int LP_FILE_NOGUID = -300;
        const int LP_FILE_CERT_BAD = -200;
        const int LP_FILE_CERT_NONE = -50;
        const int LP_FILE_SIZE_BAD = -50;
        const int LP_FILE_VERS_NONE = -50;
        const int LP_FILE_VERS_1 = -30;
        const int LP_FILE_COMPANY_BAD = -50;
        const int LP_FILE_EXT_BAD = -105;
        const int RepUnproven = 0;
        const int RepTrustSome = 200;
        const int RepAlvovioTrusted = 300;
        const int RepNoTrustSome = -400;
        const int RepNoTrustMany = -500;

        const int LP_REGVALUE_POS = -20;
        const int LP_FILE_PROTECTED = 250;
        const int LP_FILE_CERT_GOOD = 300;
        const int LP_FILE_SIZE_GOOD = 0;
        /// <summary>
        /// Score for files under 10000 bytes, and also the cap ScoreFileDate puts on the date
        /// score.
        /// </summary>
        const int LP_FILE_SIZE_GOOD_SMALL = 100;
        /// <summary>
        /// Day window for the date test: ScoreFileDate subtracts it from a file's age, and a file
        /// at least twice this old gets it as its score before the cap.
        /// </summary>
        const int LP_CHK_FILE_GREATER_LASTDAYS = 150;
        const int LP_FILE_CERT_NOT_SUPPORTED = 0;
        const int LP_CHK_FILE_LASTGOODDAYS = 60;

        /// <summary>
        /// Result markers for a row. Yes means the test's condition held (a recent date, a
        /// mid-range size, OS protection, or a version outside the placeholder list), which is not
        /// always a good sign.
        /// </summary>
        const string LpTestYes = "Yes_LT";
        const string LpTestNo = "No_LT";

        public SmrLpTest(ProgressController progress)
        {
            _Progress = progress;
        }

        public void Test()
        {
            using (Db db = App.Current.Sdb.OpenDb())
            {
                // All rows and status updates for the batch go into this one transaction, which is
                // ended after the last file.
                Sql.TransactionBegin(db);

                List<SmrLpFile> fileList = SmrLpFile.LookupListNotTested(db);

                if (_Progress != null)
                {
                    _Progress.Reset(ProgressModeType.ByItem, "RunningLoadPointTests_LT", Convert.ToInt32(fileList.Count), 1);
                }

                foreach (SmrLpFile lpFile in fileList)
                {
                    // The signature status, dates, size, protection flag and version used by every
                    // check come from this record.
                    IFileInfo file = FileInfo.Lookup(db, lpFile.FileId);

                    if (_Progress != null)
                    {
                        _Progress.Increment(file.NativePath);
                    }

                    // Stays Unproven when the signature is valid, because the reputation check is
                    // skipped then; CalculateLPScore relies on isSigValid in that case.
                    SmrRepTbl.RepType rep = SmrRepTbl.RepType.Unproven;
                    bool isSigValid = IsFileSigValid(db, file);
                    // Short-circuit order matters: NeedMoreTests, which writes the reputation row,
                    // runs only for an invalid signature. A signed file therefore gets just the
                    // +300 signature row.
                    if (!isSigValid && NeedMoreTests(db, file, out rep))
                    {
                        WasFileRecentlyChanged(db, file);
                        IsFileSize(db, file);
                        IsFileOSProtected(db, file);
                        IsFileVersion(db, file);
                        new LpaTests().IsFileDoubleExt(file).Write(db);
                    }

                    // grab all the scores and add them
                    CalculateLPScore(db, lpFile, rep, isSigValid);
                }

                Sql.TransactionEnd(db);
            }
        }

        public List<Diag.Tables.SmrLpTest> Test(IList<ThreatScan.Item> items)
        {
            List<Diag.Tables.SmrLpTest> result = new List<Diag.Tables.SmrLpTest>();

            // Opened only for FileInfo.Lookup; nothing is written and no transaction is started on
            // this path.
            using (Db db = App.Current.Sdb.OpenDb())
            {
                if (_Progress != null)
                {
                    _Progress.Reset(ProgressModeType.ByItem, "RunningLoadPointTests_LT",
                        items.Count, 1);
                }

                var fileTests = new List<Diag.Tables.SmrLpTest>();
                var lpTests = new LpaTests();

                foreach (ThreatScan.Item item in items)
                {
                    // Rows are kept per item; AddRange copies them into result before the next
                    // clear.
                    fileTests.Clear();
                    if (_Progress != null)
                    {
                        _Progress.Increment(item.NativePath);
                    }

                    bool isSigValid = false;
                    SmrRepTbl.RepType rep = SmrRepTbl.RepType.Unproven;
                    try
                    {
                        // Get the sig test            
                        fileTests.Add(CheckFileSig(item.UID, item.sigStatus, out isSigValid));
                        // A valid signature skips the reputation and all later checks, so the item
                        // is scored on the +300 signature row alone.
                        if (!isSigValid)
                        {
                            // Get the reputation
                            SmrRep smrRep = LpaData.BuildSmrRep(item.UID, item.ReputationResponse);
                            bool needsMore;
                            fileTests.Add(CheckFileRep(item.UID, smrRep, out needsMore, out rep));

                            // Only a missing or Unproven reputation asks for the date, size,
                            // protection, version and double-extension rows.
                            if (needsMore)
                            {
                                IFileInfo file = FileInfo.Lookup(db, item.UID);

                                fileTests.Add(CheckFileDate(file));

                                fileTests.Add(CheckFileSize(file));

                                fileTests.Add(CheckFileOsProtected(file));

                                fileTests.Add(CheckFileVersion(file));

                                fileTests.Add(lpTests.IsFileDoubleExt(file));
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation must reach the caller. Any other failure is swallowed, so
                        // the rows gathered up to that point are still scored and returned, and
                        // rep keeps whatever value it had reached.
                        throw;
                    }
                    catch
                    {
                        // We should never get to this point if a C++ exception leaked, 
                        // but put the code here just in case.
                    }

                    // Also runs after a swallowed failure. For example, a failure right after the
                    // -50 missing-signature row leaves the score at -50 with rep Unproven, which
                    // gives SuspProb.
                    CalculateLPScore(fileTests, item, rep, isSigValid);

                    result.AddRange(fileTests);
                }
            }

            return result;
        }

        // -----------------------------------------------
        // Signature Test
        // -----------------------------------------------
        private bool IsFileSigValid(Db db, IFileInfo file)
        {
            // Writes the signature row immediately so the SQL sum in CalculateLPScore includes it.
            bool IsValid;

            // File Certificate and Signature check
            CheckFileSig(file.UID, file.SigStatus, out IsValid).Write(db);

            return IsValid;
        }

        /// <summary>
        /// Maps the signature status to a row: Valid gives +300 and sets is_valid, NotSupported
        /// gives 0 with an N_A result, and every other status gives -50 marked No.
        /// </summary>
        private Diag.Tables.SmrLpTest CheckFileSig(long uid, SigStatusType sigstatus, out bool is_valid)
        {
            is_valid = false;

            switch (sigstatus)
            {
                case SigStatusType.Valid:
                    is_valid = true;
                    return new Diag.Tables.SmrLpTest(uid, LP_FILE_CERT_GOOD, "FileSigValidTest_LT", "ValidSig_LT", LpTestYes);
                case SigStatusType.NotSupported:
                    return new Diag.Tables.SmrLpTest(uid, LP_FILE_CERT_NOT_SUPPORTED, "FileSigValidTest_LT", "SigNotSupported_LT", "N_A_LT");
                case SigStatusType.NotPresent:  // Other status similiar to "NotPresent" are ignored.
                default:
                    return new Diag.Tables.SmrLpTest(uid, LP_FILE_CERT_NONE, "FileSigValidTest_LT", "SigNotPresent_LT", LpTestNo);
            }
        }

        // -----------------------------------------------
        // Reputation Test
        // -----------------------------------------------
        public static string ConvertRepType(SmrRepTbl.RepType type)
        {
            // Returns the message key for a reputation; Unproven and any type not listed fall to
            // the not-enough-data key.
            switch (type)
            {
                case SmrRepTbl.RepType.Bad:
                    return "RepNoTrustManyStr_LT";
                case SmrRepTbl.RepType.GoodVeryLow:
                    return "RepNoTrustSomeStr_LT";
                case SmrRepTbl.RepType.GoodLow:
                    return "RepSymTrustedStr_LT";
                case SmrRepTbl.RepType.GoodUV:
                    return "RepSomeTrustStr_LT";
                default:
                    return "RepNotEnoughStr_LT";
            }
        }

        /// <summary>
        /// Gives a key only for Low and High. CheckFileRep calls it only in those two cases, so the
        /// empty return is never reached there.
        /// </summary>
        public static string ConvertPrevalenceType(SmrRepTbl.PrevalenceType type)
        {
            switch (type)
            {
                case SmrRepTbl.PrevalenceType.Low:
                    return "RepPrevalenceFew_LT";
                case SmrRepTbl.PrevalenceType.High:
                    return "RepPrevalenceMany_LT";
            }
            return "";
        }

        /// <summary>
        /// Reads the stored reputation for the file, writes the reputation row, and returns whether
        /// the later checks should run. rep is passed out so the status decision can use it.
        /// </summary>
        private bool NeedMoreTests(Db db, IFileInfo file, out SmrRepTbl.RepType rep)
        {
            SmrRep smrRep = SmrRep.Lookup(db, file.UID);

            bool needs;
            CheckFileRep(file.UID, smrRep, out needs, out rep).Write(db);

            return needs;
        }

        /// <summary>
        /// Scores the reputation. No record or Unproven gives 0 and asks for more checks; GoodLow
        /// gives +300, GoodUV +200, GoodVeryLow -400 and Bad -500, and all of these end the checks.
        /// A Rep value matching no case keeps score 0 with empty keys and also ends them.
        /// </summary>
        private Diag.Tables.SmrLpTest CheckFileRep(long uid, SmrRep smrRep, out bool needs_more, out SmrRepTbl.RepType rep)
        {
            needs_more = true;
            rep = SmrRepTbl.RepType.Unproven;

            // Determine the reputation of the file, some point are awarded at this point.
            int score = 0;
            string msg_key = String.Empty, name_key = String.Empty;
            if (smrRep != null)  // Bypass processing if rep is unknown
            {
                rep = smrRep.Rep;
                needs_more = false; // assume no other tests are needed, change to true in case.
                // The reputation is equal to the number of points given back.
                switch (smrRep.Rep)
                {
                    case SmrRepTbl.RepType.Unproven:
                        score = LP_FILE_SIZE_GOOD;
                        msg_key = ConvertRepType(SmrRepTbl.RepType.Unproven);
                        name_key = "RepUnproven_LT";
                        needs_more = true;   // Unproven files still need subsequent tests
                        break;
                    case SmrRepTbl.RepType.GoodLow:
                        // GoodLow reuses the +300 of a good certificate, the same value as
                        // RepAlvovioTrusted.
                        score = LP_FILE_CERT_GOOD;
                        msg_key = ConvertRepType(SmrRepTbl.RepType.GoodLow);
                        name_key = "RepSymTrusted_LT";
                        break;
                    case SmrRepTbl.RepType.GoodUV:
                        score = RepTrustSome;
                        msg_key = ConvertRepType(SmrRepTbl.RepType.GoodUV);
                        name_key = "RepSomeTrust_LT";
                        break;
                    case SmrRepTbl.RepType.GoodVeryLow:
                        score = RepNoTrustSome;
                        msg_key = ConvertRepType(SmrRepTbl.RepType.GoodVeryLow);
                        name_key = "RepNoTrust_LT";
                        break;
                    case SmrRepTbl.RepType.Bad:
                        score = RepNoTrustMany;
                        msg_key = ConvertRepType(SmrRepTbl.RepType.Bad);
                        name_key = "RepNoTrust_LT";
                        break;
                }

                // Add more details to the reputation about prevalence and first seen
                if (smrRep.Rep != SmrRepTbl.RepType.Unproven)
                {
                    // Known reputations get their prevalence and first-seen date appended to the
                    // message. For Bad with High prevalence, the message lists the Bad key, then
                    // the many-prevalence key, then the seen key followed by the short date; other
                    // prevalences leave out the middle line.
                    string date = smrRep.FirstSeen.ToShortDateString();

                    switch (smrRep.Prevalence)
                    {
                        case SmrRepTbl.PrevalenceType.Low:
                        case SmrRepTbl.PrevalenceType.High:
                            {
                                string prevalence = ConvertPrevalenceType(smrRep.Prevalence);
                                msg_key = LtString.Format("{1}\r\n{2}\r\n{3} {4}", msg_key, prevalence, "RepFileSeen_LT", date);
                            }
                            break;
                        default:
                            msg_key = LtString.Format("{1}\r\n{2} {3}", msg_key, "RepFileSeen_LT", date);
                            break;
                    }
                }
            }
            else  // Set the LT test results for Unproven
            {
                // Same score and flags as the Unproven case, but with a different message key and
                // no prevalence or date.
                score = LP_FILE_SIZE_GOOD;
                msg_key = "RepUnprovenStr_LT";
                name_key = "RepUnproven_LT";
            }
            return new Diag.Tables.SmrLpTest(uid, score, "FileRepTest_LT", msg_key, name_key);
        }

        //Look is the file signature and reputation were found or not and come up with overall file score
        private void CalculateLPScore(Db db, Diag.Tables.SmrLpFile smrLpFile, SmrRepTbl.RepType rep, bool isFileSigValid)
        {
            // Sums every row stored under this file id, not only those from this pass, so it must
            // run after all of this file's rows are written.
            string sql = string.Format("select sum(Score_LTH) from SmrLpTestTbl where FileIdFK='{0}'", smrLpFile.FileId);
            try
            {
                // A DbException from this query or from UpdateScore is caught below and ignored,
                // so the file then keeps its earlier stored status.
                int prevScore = Sql.ExecuteScalar<int>(db, sql);
                // Starts at SafeProb from Internal, and the branches are tried in order. A Bad or
                // GoodVeryLow reputation wins over any sum. Otherwise a sum of -100 or less gives
                // BadCert and -99 to -1 gives SuspProb. A sum of 0 or more stays SafeProb, with
                // Certificate as the source for a valid signature or Reputation for GoodLow or
                // GoodUV.
                Diag.Tables.SmrLpFileTbl.StatusType LPStatus = Diag.Tables.SmrLpFileTbl.StatusType.SafeProb;
                Diag.Tables.SmrLpFileTbl.StatusSourceType LPStatusSource = Diag.Tables.SmrLpFileTbl.StatusSourceType.Internal;

                //Decide the LPScore and LPStatus based on the signature and reputation value
                if ((rep == SmrRepTbl.RepType.Bad) || (rep == SmrRepTbl.RepType.GoodVeryLow))
                {
                    LPStatus = Diag.Tables.SmrLpFileTbl.StatusType.BadProb;
                    LPStatusSource = Diag.Tables.SmrLpFileTbl.StatusSourceType.Reputation;
                }
                else if (prevScore < -99)
                {
                    LPStatus = Diag.Tables.SmrLpFileTbl.StatusType.BadCert;
                }
                else if (prevScore < 0)
                {
                    LPStatus = Diag.Tables.SmrLpFileTbl.StatusType.SuspProb;
                }
                else if (isFileSigValid)
                {
                    LPStatusSource = Diag.Tables.SmrLpFileTbl.StatusSourceType.Certificate;
                }
                else if ((rep == SmrRepTbl.RepType.GoodLow) || (rep == SmrRepTbl.RepType.GoodUV))
                {
                    LPStatusSource = Diag.Tables.SmrLpFileTbl.StatusSourceType.Reputation;
                }

                //Update the file status for the file
                smrLpFile.UpdateScore(db, LPStatus, LPStatusSource, prevScore);
            }
            catch (DbException)
            {
            }
        }

        //Calculate the scores used by LP here
        private void CalculateLPScore(IEnumerable<Diag.Tables.SmrLpTest> tests, ThreatScan.Item item, SmrRepTbl.RepType rep, bool isFileSigValid)
        {
            try
            {
                // Same rules as the database overload, but the sum comes from the rows passed in
                // and the results go onto the scan item. Example: no signature (-50) plus a GoodUV
                // reputation (+200) gives 150, so SafeProb with source Reputation.
                int score = 0;
                foreach (Diag.Tables.SmrLpTest test in tests)
                {
                    score += test.Score;
                }

                Diag.Tables.SmrLpFileTbl.StatusType LPStatus = Diag.Tables.SmrLpFileTbl.StatusType.SafeProb;
                Diag.Tables.SmrLpFileTbl.StatusSourceType LPStatusSource = Diag.Tables.SmrLpFileTbl.StatusSourceType.Internal;

                //Decide the LPScore and LPStatus based on the signature and reputation value
                if ((rep == SmrRepTbl.RepType.Bad) || (rep == SmrRepTbl.RepType.GoodVeryLow))
                {
                    LPStatus = Diag.Tables.SmrLpFileTbl.StatusType.BadProb;
                    LPStatusSource = Diag.Tables.SmrLpFileTbl.StatusSourceType.Reputation;
                }
                else if (score < -99)
                {
                    LPStatus = Diag.Tables.SmrLpFileTbl.StatusType.BadCert;
                }
                else if (score < 0)
                {
                    LPStatus = Diag.Tables.SmrLpFileTbl.StatusType.SuspProb;
                }
                else if (isFileSigValid)
                {
                    LPStatusSource = Diag.Tables.SmrLpFileTbl.StatusSourceType.Certificate;
                }
                else if ((rep == SmrRepTbl.RepType.GoodLow) || (rep == SmrRepTbl.RepType.GoodUV))
                {
                    LPStatusSource = Diag.Tables.SmrLpFileTbl.StatusSourceType.Reputation;
                }

                item.LPScore = score;
                item.LPStatusSource = LPStatusSource;
                item.LPStatus = LPStatus;
            }
            catch (DbException)
            {
            }
        }

        // -----------------------------------------------
        // Last Modified/Created Test
        // -----------------------------------------------
        private void WasFileRecentlyChanged(Db db, IFileInfo file)
        {
            CheckFileDate(file).Write(db);
        }

        /// <summary>
        /// Scores the later of creation and modification time, using modification on a tie. The row
        /// is marked Yes when that date gives a negative score, that is, under 150 days old or in
        /// the future. The message carries both dates and which one was used.
        /// </summary>
        private Diag.Tables.SmrLpTest CheckFileDate(IFileInfo file)
        {
            DateTime scoreDate;
            string fileDate = string.Empty;
            if (file.TimeCreated > file.TimeModified)
            {
                scoreDate = file.TimeCreated;
                fileDate = "SmrTestShowDates_Created_LT";
            }
            else
            {
                scoreDate = file.TimeModified;
                fileDate = "SmrTestShowDates_Modified_LT";
            }

            int score = ScoreFileDate(scoreDate);
            string fileInfo = score < 0 ? LpTestYes : LpTestNo;
            string msg_key = LtString.Format("SmrTestShowDates_LT", file.TimeCreated.ToShortDateString(), file.TimeModified.ToShortDateString(), fileDate);

            return new Diag.Tables.SmrLpTest(file.UID, score, "SmrTestRecentDate_LT", msg_key, fileInfo);
        }

        // This test is score when the file is first found on the system.
        // It may have a positive value.
        // If the file is newer or attention from the user is required a
        // negative value is given.
        private int ScoreFileDate(DateTime scoreDate)
        {
            int lastDays = LP_CHK_FILE_GREATER_LASTDAYS;

            int score = lastDays;

            // diff.Days counts whole elapsed days. Under 300 days the score is age minus 150,
            // otherwise it stays 150, and either way it is capped at 100. So 10 days gives -140,
            // 150 gives 0, 200 gives 50, and 280 or 400 give 100; a future date makes diff
            // negative and the score -150 or lower.
            TimeSpan diff = DateTime.Now.Subtract(scoreDate);
            if (diff.Days < lastDays * 2)
            {
                score = diff.Days - lastDays;
            }

            if (score > LP_FILE_SIZE_GOOD_SMALL)
            {
                score = LP_FILE_SIZE_GOOD_SMALL;
            }

            return score;
        }

        // -----------------------------------------------
        // File Size Test
        // -----------------------------------------------
        private void IsFileSize(Db db, IFileInfo file)
        {
            CheckFileSize(file).Write(db);
        }

        /// <summary>
        /// Under 10000 bytes scores +100. From 10000 to 499999 bytes scores -50 and is marked Yes.
        /// At 500000 bytes or more scores 0. The message is the size formatted for display.
        /// </summary>
        private Diag.Tables.SmrLpTest CheckFileSize(IFileInfo file)
        {
            int score = 0;
            string fileInfo = LpTestNo;
            if (file.Size < 10000)
            {
                score = LP_FILE_SIZE_GOOD_SMALL;

            }
            else if (file.Size < 500000)
            {
                score = LP_FILE_COMPANY_BAD;
                fileInfo = LpTestYes;
            }
            return new Diag.Tables.SmrLpTest(file.UID, score, "SmrTestFileSize_LT", SdConvert.FormatSize(Convert.ToInt64(file.Size)), fileInfo);
        }

        // -----------------------------------------------
        // OS Protected File Test
        // -----------------------------------------------
        private void IsFileOSProtected(Db db, IFileInfo file)
        {
            CheckFileOsProtected(file).Write(db);
        }

        /// <summary>
        /// Protected files score +250 and are marked Yes; all others score 0 and are marked No,
        /// with an empty message.
        /// </summary>
        private Diag.Tables.SmrLpTest CheckFileOsProtected(IFileInfo file)
        {
            int score = 0;
            string fileInfo = LpTestNo;
            if (file.IsProtected)
            {
                score = LP_FILE_PROTECTED;
                fileInfo = LpTestYes;
            }

            return new Diag.Tables.SmrLpTest(file.UID, score, "SmrTestOsProtected_LT", String.Empty, fileInfo);
        }

        // -----------------------------------------------
        // File Version Test
        // -----------------------------------------------
        private void IsFileVersion(Db db, IFileInfo file)
        {
            CheckFileVersion(file).Write(db);
        }

        private Diag.Tables.SmrLpTest CheckFileVersion(IFileInfo file)
        {
            string smrStatus = String.Empty;

            List<string> noShow = new List<string>(new string[] { "1", "1.0", "1.0.0", "1.0.0.1" });
            int score = 0;
            string fileInfo = LpTestYes;
            // A missing version object or an empty version string scores -50 and is marked No. A
            // listed placeholder scores -30 and is marked No. Any other version scores 0 and is
            // marked Yes. The version text becomes the message, or stays empty when there is none.
            if (file.Version == null || string.IsNullOrEmpty(file.Version.Version))
            {
                score = LP_FILE_VERS_NONE;
                fileInfo = LpTestNo;
            }
            else
            {
                smrStatus = file.Version.Version;

                foreach (string x in noShow)
                {
                    if (file.Version.Version.Equals(x))
                    {
                        score = LP_FILE_VERS_1;
                        fileInfo = LpTestNo;
                        break;
                    }
                }
            }

            return new Diag.Tables.SmrLpTest(file.UID, score, "SmrTestFileVersion_LT", smrStatus, fileInfo);
        }
    }
}
