/*
 * Looks up cloud reputation for scanned files in batches and records the results, and also counts
 * reputation rows in the database. Collect picks the files either from given ThreatScan.Item
 * objects, which receive their answers in ReputationResponse, or from database queries, whose rows
 * are written back through SmrFileRep.WriteLpRep. Each batch opens a new SmrReputationQuery, adds
 * the files that have both hashes, submits, waits up to 60 seconds, then fetches each result by
 * its SHA-256 bytes. Progress goes to the BackgroundWorker when it reports progress, otherwise to
 * the ProgressController, otherwise nowhere.
 */
using System;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win.SMR;
using System.ComponentModel;
using System.Collections.Generic;
using Alvovio.Diag.Tables;
using System.Data;
using System.Text;
using Alvovio.Help;

namespace Alvovio.Diag.Smr
{
    /// <summary>
    /// Implements collecting leak prevention reputation information.
    /// </summary>
    public class SmrLpRep
    {
        ProgressController _Progress;
        int _total;
        int _count;

        public SmrLpRep(ProgressController progress)
        {
            _Progress = progress;
        }

        /// <summary>
        /// Used for progress reporting instead of the progress controller when set
        /// </summary>
        public BackgroundWorker BackgroundWorker { get; set; }

        /// <summary>
        /// Starts a new progress pass of count steps. Collect calls it before each GetRep so the
        /// percentage restarts for each file set.
        /// </summary>
        void ResetProgress(int count)
        {
            if (BackgroundWorker != null && BackgroundWorker.WorkerReportsProgress)
            {
                _total = count;
                _count = 0;
                BackgroundWorker.ReportProgress(0);
            }
            else if(_Progress != null)
            {
                _Progress.Reset(ProgressModeType.Multiple, "CollectingReputationInformation_LT", count, 1);
            }
        }

        void IncrementProgress(string path)
        {
            if (BackgroundWorker != null && BackgroundWorker.WorkerReportsProgress)
            {
                ++_count;
                // Percent is count times 100 divided by total with integer division, so 3 of 8
                // files gives 37. A zero total reports 0 instead of dividing by zero.
                BackgroundWorker.ReportProgress(_total == 0 ? 0 : (_count * 100) / _total);
            }
            else if (_Progress != null)
            {
                _Progress.Increment(path, false);
            }
        }

        /// <summary>
        /// Collects the LP reputation information for each file and makes the calls to the GetRep, Write.... 
        /// </summary>
        /// <param name="proxy_config"></param>
        /// <param name="files">If the files is null all files with no signatures and processes</param>
        /// <param name="force"></param>
        public void Collect(SmrProxyConfiguration proxy_config, IEnumerable<ThreatScan.Item> files = null, bool force = false)
        {
            // One connection serves every query and write below and is disposed when collection
            // ends.
            using (Db db = App.Current.Sdb.OpenDb())
            {
                // With given items and force set, every item is queried again. Without force,
                // GetRepNoSig keeps only items that have no response yet and are either unsigned
                // or belong to a process.
                if (files != null)
                {
                    // use "force" Resubmit
                    List<ThreatScan.Item> itemList = force ? new List<ThreatScan.Item>(files) : GetRepNoSig(db, files);

                    ResetProgress(itemList.Count);
                    GetRep(db, itemList, proxy_config);

                }
                else
                {
                    
                    // Without items, two database passes run: first the files that are not signed,
                    // then the signed files referenced by processes. Each pass gets its own
                    // progress reset.
                    DataTable smrFileInfoList = GetRepNoSig(db);

                    ResetProgress(smrFileInfoList.Rows.Count);
                    GetRep(db, smrFileInfoList, proxy_config);

                    smrFileInfoList = GetRepProcesses(db);

                    ResetProgress(smrFileInfoList.Rows.Count);
                    GetRep(db, smrFileInfoList, proxy_config);
                }
            }
        }

        void GetRep(Db db, DataTable dt, SmrProxyConfiguration proxy_config)
        {
            int count = 0;
            SmrReputationQuery query = null;
            List<SmrFileRep> smrFileRepList = null;
            foreach (DataRow row in dt.Rows)
            {
                // Column order matters: 0 is the file id (cast to long), 1 the directory, 2 the
                // file name, 3 the MD5 and 4 the SHA-256, matching the fields added in GetRepNoSig
                // and GetRepProcesses.
                string dir = row.ItemArray[1].ToString();
                string file = row.ItemArray[2].ToString();
                string path = System.IO.Path.Combine(dir, file);

                IncrementProgress(path);

                // A fresh query is opened at the start of each batch, since WriteRepData submits
                // each query once.
                if (count == 0)
                {
                    query = new SmrReputationQuery();
                    query.BeginQuery(
                        "PUBLIC_KEY_PLACEHOLDER", // publicKey
                        Alvovio.Help.Settings.ApplicationSettings.Get("ReputationServer", "reputation-service.example"), //hostName,
                        "Support Tool", //applicationName,
                        proxy_config);                     //proxyConfig);

                    smrFileRepList = new List<SmrFileRep>();
                }

                SmrFileRep smrFileRep = new SmrFileRep((long)row.ItemArray[0], path, row.ItemArray[3].ToString(), row.ItemArray[4].ToString());
                // Rows lacking either hash stay in the list but are not queried; WriteRepData
                // writes an empty reputation for them.
                if (!String.IsNullOrEmpty(smrFileRep.SHA256Hash) && !String.IsNullOrEmpty(smrFileRep.MD5Hash))
                {
                    query.AddToQuery(smrFileRep);
                }
                smrFileRepList.Add(smrFileRep);

                // The test compares count before incrementing, so it first succeeds on the 52nd
                // row of a batch (count 51) and flushes 52 rows. Any remainder after the loop is
                // flushed when count is above zero.
                if (count++ > 50)
                {
                    WriteRepData(db, query, smrFileRepList);
                    count = 0;
                }
            }

            //If less than BatchSize, send the rest
            if (count > 0)
            {
                WriteRepData(db, query, smrFileRepList);
            }
        }

        /// <summary>
        /// This item version puts results onto each ThreatScan.Item instead of the database.
        /// Batches hold exactly 50 items, checked after each add.
        /// </summary>
        void GetRep(Db db, List<ThreatScan.Item> files, SmrProxyConfiguration proxy_config)
        {
            SmrReputationQuery query = null;
            List<ThreatScan.Item> batch = new List<ThreatScan.Item>();
            foreach (ThreatScan.Item item in files)
            {
                IncrementProgress(item.NativePath);

                if (batch.Count == 0)
                {
                    query = new SmrReputationQuery();

                    query.BeginQuery(
                            "PUBLIC_KEY_PLACEHOLDER", // publicKey
                            Alvovio.Help.Settings.ApplicationSettings.Get("ReputationServer", "reputation-service.example"), //hostName,
                            "Support Tool", //applicationName,
                            proxy_config);                     //proxyConfig);
                }

                // The SmrFileRep uses the item UID as its FileId and is kept on the item, so
                // SubmitQuery can find its hashes later.
                item.ReputationQuery = new SmrFileRep(item.UID, item.NativePath, item.MD5, item.SHA256);
                batch.Add(item);

                if (!String.IsNullOrEmpty(item.ReputationQuery.SHA256Hash) && !String.IsNullOrEmpty(item.ReputationQuery.MD5Hash))
                {
                    query.AddToQuery(item.ReputationQuery);
                }

                if (batch.Count >= 50)
                {
                    SubmitQuery(query, batch);
                    // Clearing here is harmless because SubmitQuery has already handled every item
                    // before returning. The now-empty batch makes the next item open a new query.
                    batch.Clear();
                }
            }

            //If less than BatchSize, send the rest
            if (batch.Count > 0)
            {
                SubmitQuery(query, batch);
            }
        }


        /// <summary>
        /// Returns the leak prevention file rows whose file is not Signed, with the five columns
        /// GetRep reads. A DbException, as when the table is missing, gives an empty table, so the
        /// pass does nothing.
        /// </summary>
        DataTable GetRepNoSig(Db db)
        {
            try
            {
                Sql<SmrLpFileTbl> sql = new Sql<SmrLpFileTbl>(db);
                sql.AddFields(SmrLpFileTbl.FileIdFK, FsDirectories.Path_LTH,  FsFiles.Filename_LTH, FsFiles.MD5_LTH, FsFiles.SHA256_LTH);
                sql.Join(SqlInst.JoinType.Left, FsFiles.UID, SmrLpFileTbl.FileIdFK);
                sql.Join(SqlInst.JoinType.Left, FsDirectories.UID, FsFiles.ParentDirectory_LTH);
                sql.Where.And(FsFiles.SigStatusI, SqlWhere.Operator.NotEqual, (int)SigStatusType.Signed);

                return sql.ExecuteRows(0);
            }
            catch (DbException)
            {
                // table does not exist
            }

            return new DataTable();
        }

        /// <summary>
        /// For a forced refresh, we must INCLUDE existing reputation for the process files. We cannot include this for general re-queries because it can add
        /// many files that would not otherwise need to be queried.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="files"></param>
        /// <returns></returns>
        List<ThreatScan.Item> GetRepNoSig(Db db, IEnumerable<ThreatScan.Item> files)
        {
            // Items that already have a response are skipped. Signed items are queried only when a
            // process row points at their UID.
            var processes = GetRepProcessList(db);
            var query = new List<ThreatScan.Item>();
 
            foreach (var item in files)
            {
                if (item.ReputationResponse == null)
                {
                    if (item.sigStatus != SigStatusType.Signed || processes.Contains(item.UID))
                    {
                        query.Add(item);
                    }
                }
            }
            return query;
        }

        Set<long> GetRepProcessList(Db db)
        {
            var processes = new Set<long>();
            var sql = new Sql<ProcessTbl>(db);
            sql.AddField(ProcessTbl.FileIdFK);
            foreach (DataRow row in sql.ExecuteRows(0).Rows)
            {
                var value = row[0];
                // Values that are not long, such as null foreign keys, are skipped.
                if (value is long)
                {
                    processes.Add(SdConvert.ChangeType<long>(value));
                }
            }
            return processes;
        }

        DataTable GetRepProcesses(Db db)
        {
            try
            {
                Sql<ProcessTbl> sql = new Sql<ProcessTbl>(db);
                sql.AddFields(ProcessTbl.FileIdFK, FsDirectories.Path_LTH, FsFiles.Filename_LTH, FsFiles.MD5_LTH, FsFiles.SHA256_LTH);
                // Inner joins drop process rows with no matching file or directory. Only Signed
                // files are returned, complementing the unsigned pass.
                sql.Join(SqlInst.JoinType.Inner, FsFiles.UID, ProcessTbl.FileIdFK);
                sql.Join(SqlInst.JoinType.Inner, FsDirectories.UID, FsFiles.ParentDirectory_LTH);
                sql.Where.And(FsFiles.SigStatusI, SqlWhere.Operator.Equal, (int)SigStatusType.Signed);

                return sql.ExecuteRows(0);
            }
            catch (DbException)
            {
                // table does not exist
            }

            return new DataTable();
        }

        /// <summary>
        /// Counts by the table's source status, not by the file signature status that
        /// GetSignedFileCount joins on, so the two counts need not add up to the table size.
        /// </summary>
        public int GetUnSignedFileCount(Db db)
        {
            return FileCnt(db, SqlWhere.Operator.NotEqual, SmrLpFileTbl.StatusSourceType.Signed);
        }

        public int GetSignedFileCount(Db db)
        {
            Sql<SmrLpFileTbl> sql = new Sql<SmrLpFileTbl>(db);
            sql.Join(SqlInst.JoinType.Inner, FsFiles.UID, SmrLpFileTbl.FileIdFK);
            sql.Where.And(FsFiles.SigStatusI, SqlWhere.Operator.Equal, (int)SigStatusType.Signed);
            return sql.RowCount();
        }

        int FileCnt(Db db, SqlWhere.Operator whereOp, SmrLpFileTbl.StatusSourceType sourceType)
        {
            Sql<SmrLpFileTbl> sql = new Sql<SmrLpFileTbl>(db);
            sql.Where.And(SmrLpFileTbl.SourceStatusI, whereOp, (int)sourceType);
            return sql.RowCount();
        }

        /// <summary>
        /// The good and bad counts include only cloud-sourced rows whose status is Trustworthy or
        /// Untrustworthy respectively.
        /// </summary>
        public int GetGoodRep(Db db)
        {
            Sql<SmrLpFileTbl> sql = new Sql<SmrLpFileTbl>(db);
            sql.Where.And(SmrLpFileTbl.SourceStatusI, SqlWhere.Operator.Equal, (int)SmrLpFileTbl.StatusSourceType.Cloud);
            sql.Where.And(SmrLpFileTbl.StatusI, SqlWhere.Operator.Equal, (int)SmrLpFileTbl.StatusType.Trustworthy);
            return sql.RowCount();
        }

        public int GetBadRep(Db db)
        {
            Sql<SmrLpFileTbl> sql = new Sql<SmrLpFileTbl>(db);
            sql.Where.And(SmrLpFileTbl.SourceStatusI, SqlWhere.Operator.Equal, (int)SmrLpFileTbl.StatusSourceType.Cloud);
            sql.Where.And(SmrLpFileTbl.StatusI, SqlWhere.Operator.Equal, (int)SmrLpFileTbl.StatusType.Untrustworthy);
            return sql.RowCount();
        }

        public int GetInvestigated(Db db)
        {
            Sql<SmrLpFileTbl> sql = new Sql<SmrLpFileTbl>(db);
            // A single Or condition acts as a plain equality test.
            sql.Where.Or(SmrLpFileTbl.StatusI, SqlWhere.Operator.Equal, (int)SmrLpFileTbl.StatusType.NotKnownAndInvestigated);
            return sql.RowCount();
        }

        public int GetSubmitted(Db db)
        {
            Sql<SmrLpFileTbl> sql = new Sql<SmrLpFileTbl>(db);
            // Either status counts, so investigated rows are included in the submitted total.
            sql.Where.Or(SmrLpFileTbl.StatusI, SqlWhere.Operator.Equal, (int)SmrLpFileTbl.StatusType.SubmittedForAnalysis);
            sql.Where.Or(SmrLpFileTbl.StatusI, SqlWhere.Operator.Equal, (int)SmrLpFileTbl.StatusType.NotKnownAndInvestigated);
            return sql.RowCount();
        }
        void SubmitQuery(SmrReputationQuery query, List<ThreatScan.Item> files)
        {
            // Per-item failures and missing hashes give an empty SmrReputation. A failure in the
            // wait leaves the batch's items without a response, and only cancellation is rethrown
            // to the caller.
            query.SubmitQuery();
            try
            {
                query.WaitForResults(60000); //60 sec

                foreach (ThreatScan.Item file in files)
                {
                    try
                    {
                        if (!String.IsNullOrEmpty(file.ReputationQuery.SHA256Hash) && !String.IsNullOrEmpty(file.ReputationQuery.MD5Hash))
                        {
                            byte[] sha2 = HexStrToData(file.ReputationQuery.SHA256Hash);
                            file.ReputationResponse = query.GetResult(sha2, 60000);
                        }
                        else
                        {
                            file.ReputationResponse = new SmrReputation();
                        }
                    }
                    catch
                    {
                        file.ReputationResponse = new SmrReputation();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes each file's reputation through SmrFileRep.WriteLpRep, which stores an SmrRep row
        /// and links it from the leak prevention file row. An exception on one file is swallowed,
        /// so the rest are still written.
        /// </summary>
        void WriteRepData(Db db, SmrReputationQuery query, List<SmrFileRep> smrFileRepList)
        {
            query.SubmitQuery();
            SmrReputation smrReputation = null;

            UnicodeEncoding unicodeEncoder = new UnicodeEncoding();

            try
            {
                query.WaitForResults(60000); //60 sec

                foreach (SmrFileRep file in smrFileRepList)
                {
                    try
                    {
                        // Files without both hashes were never added to the query, so they are
                        // written with an empty reputation instead of being looked up.
                        if (!String.IsNullOrEmpty(file.SHA256Hash) && !String.IsNullOrEmpty(file.MD5Hash))
                        {
                            byte[] sha2 = HexStrToData(file.SHA256Hash);
                            smrReputation = query.GetResult(sha2, 60000);
                        }
                        else
                        {
                            smrReputation = new SmrReputation();
                        }

                        file.WriteLpRep(db, smrReputation);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public static byte[] HexStrToData(string str)
        {
            if (str == null)
                return null;

            // An odd length is padded with a leading zero, so "abc" becomes "0abc" and yields the
            // two bytes 0x0A and 0xBC. A character that is not hex makes Convert.ToByte throw
            // FormatException.
            if ((str.Length % 2) == 1)
                str = "0" + str;

            byte[] data = new byte[str.Length / 2];
            for (int i = 0; i < data.Length; i++)
                data[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
            return data;
        }
    }
}
