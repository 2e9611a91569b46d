using System;
using System.Collections.Generic;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework.Win.SMR;

namespace Alvovio.Diag.Smr
{
    /// <summary>
    /// Represents an SmrFileRep with an SmrRep object.
    /// </summary>
    public class SmrFileRepEx : SmrFileRep
    {
        /// <summary>
        /// Gets and sets the smrRep.
        /// </summary>
        public SmrRep SmrRep
        {
            get;
            set;
        }

        /// <summary>
        /// Takes a regular SmrFileRep and a regular SmrReputation, and calls the supplementary constructor.
        /// Populates an SmrRep object with relevant information.
        /// </summary>
        /// <param name="smrFileRep"></param>
        /// <param name="smrReputation"></param>
        public SmrFileRepEx(SmrFileRep smrFileRep, SmrReputation smrReputation)
            : base(smrFileRep.FileId, smrFileRep.FullPath, smrFileRep.MD5Hash, smrFileRep.SHA256Hash)
        {
            // The reputation band and prevalence are derived with the same static helpers used
            // when writing to the database, so a file reads the same here as in the stored rows.
            SmrRep = new SmrRep(
                this.FileId,
                SmrFileRep.Reputation(smrReputation.Reputation, smrReputation.FirstSeen),
                smrReputation.FirstSeen,
                SmrFileRep.Prevelance(smrReputation.PrevalenceBand),
                smrReputation.Reputation
                );
        }

        /// <summary>
        /// Supplementary constructor. Takes ramaining information for raw creation of SmrFileRep object.
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="fullPath"></param>
        /// <param name="md5Hash"></param>
        /// <param name="sha256"></param>
        public SmrFileRepEx(long fileId, string fullPath, string md5Hash, string sha256)
            : base(fileId, fullPath, md5Hash, sha256)
        {
        }

        /// <summary>
        /// Given a list of SmrFileRep objects. A 50 file query list will be created at a time and submitted.
        /// This function will run until all files are submitted. The smrFileRepList is then populated, as well as
        /// the SmrRep objects. The a list of SmrFileRepEx is then put into a list of length 50, and submitted to ShasTa.
        /// The function continues until all SmrFileRepEx are populated, then returns and returns a list of SmrFileRepEx
        /// back to the caller.
        /// </summary>
        /// <param name="smrFileRepList"></param>
        /// <returns></returns>
        public static List<SmrFileRepEx> Resubmit(List<SmrFileRep> smrFileRepList, SmrProxyConfiguration proxy_config)
        {
            // Only files whose lookup succeeded are added, so the result can be shorter than the
            // input and is empty for an empty input.
            List<SmrFileRepEx> smrFileRepExList = new List<SmrFileRepEx>();
            List<SmrFileRep> tempSmrFileRep = null;
            SmrReputationQuery query = null;
            int count = 0;

            foreach (SmrFileRep file in smrFileRepList)
            {
                // A count of zero marks the start of a new batch, which gets its own query session
                // and its own list of files to match results against.
                if (count == 0)
                {
                    // The two lists must stay in step: the submitted list is later walked to fetch
                    // a result for every hash that was added to this query.
                    tempSmrFileRep = new List<SmrFileRep>();
                    query = new SmrReputationQuery();
                    query.BeginQuery(
                        "PUBLIC_KEY_PLACEHOLDER", // publicKey
                        Alvovio.Help.Settings.ApplicationSettings.Get("ReputationServer", "reputation-service.example"), //hostName,
                        "Support Tool", //applicationName,
                        proxy_config);                     //proxyConfig);
                }

                tempSmrFileRep.Add(file);
                // A fresh SmrFileRep is queued, so the query holds a copy built from the same id,
                // path and hashes rather than the caller's object.
                query.AddToQuery(new SmrFileRep(file.FileId, file.FullPath, file.MD5Hash, file.SHA256Hash));

                if (count++ > 50)
                {
                    AddToList(query, tempSmrFileRep, smrFileRepExList);
                    count = 0;
                }

            }

            //If less than 50, send the rest
            if (count > 0)
            {
                // A count above zero means the last batch was started but not yet sent; when the
                // input is empty this never runs and no query is created.
                AddToList(query, tempSmrFileRep, smrFileRepExList);
            }

            return smrFileRepExList;
        }

        /// <summary>
        /// helper function for collecting resubmission data.
        /// </summary>
        /// <param name="query"></param>
        /// <param name="submitList"></param>
        /// <param name="retList"></param>
        private static void AddToList(SmrReputationQuery query, List<SmrFileRep> submitList, List<SmrFileRepEx> retList)
        {
            // Submission comes before the wait; results can only be fetched after the whole batch
            // has been sent.
            query.SubmitQuery();
            SmrReputation smrReputation = null;

            try
            {
                // A single wait of up to 60000 ms covers the batch, and each lookup below may wait
                // up to another 60000 ms.
                query.WaitForResults(60000); //60 sec
                
                foreach (SmrFileRep file in submitList)
                {
                    try
                    {
                        // The service is keyed by the raw SHA-256 bytes, so the hex string is
                        // converted first; a null hash gives a null key.
                        byte[] sha2 = SmrLpRep.HexStrToData(file.SHA256Hash);
                        smrReputation = query.GetResult(sha2, 60000);
                        // A failure for one file is swallowed so the rest of the batch is still
                        // collected; that file is left out of the returned list.
                        retList.Add(new SmrFileRepEx(file, smrReputation));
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
    }
}
