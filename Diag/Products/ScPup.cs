/*
 * Downloads a JSON list of potentially unwanted programs from a configured URL and saves a PupData
 * record for each new entry found. Run fetches and deserializes the list, then ScanForPups drives
 * the matching. CollectPrerequisiteData loads two inputs on pool threads and waits for both: the
 * UUIDs already recorded in the database, and the machine's uninstall registry subkeys. Matching
 * uses the registry data when the named subkey exists, and the downloaded data otherwise. The
 * opened registry keys are held in a field until the finalizer disposes them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Newtonsoft.Json;
using Alvovio.Diag.Framework.Win;
using RegKey = Alvovio.Diag.Framework.Win.RegKey;
using System.Threading;
using System.ComponentModel;
using Alvovio.Help;

namespace Alvovio.Diag.Products
{
      /// <summary>
      /// The shape of one element of the downloaded JSON array; JsonConvert fills these properties
      /// by name.
      /// </summary>
      public class PupItem
    {
        public int id { get; set; }
        public String name { get; set; }
        public String version { get; set; }
        public String publisher { get; set; }
        public String kbLink { get; set; }
        public String uninstallRegKey { get; set; }
        public String uuid { get; set; }
        public Boolean enabled { get; set; }
    }

    public class ScPup : Collector
    {
        #region Constants
        private const String UNINSTALL_KEY = @"HKLM\Software\Microsoft\Windows\CurrentVersion\Uninstall";
        #endregion

        #region Members

        /// <summary>
        /// Keyed by uninstall subkey name; the RegKey objects stay open here so PupData can read
        /// from them later.
        /// </summary>
        private Dictionary<String, RegKey> m_UninstallKeys;
        /// <summary>
        /// UUIDs of PUPs already found in the database; any downloaded entry whose uuid is in this
        /// set is skipped.
        /// </summary>
        private HashSet<String> m_KnownPupIds;
        private List<PupItem> m_lPups;

        #endregion

        #region Constructors
        public ScPup()
            : base()
        {
        }

        /// <summary>
        /// The uninstall keys are released only here, so they stay open for the lifetime of the
        /// collector object.
        /// </summary>
        ~ScPup()
        {
            if (m_UninstallKeys != null)
            {
                foreach (RegKey key in m_UninstallKeys.Values)
                {
                    key.Dispose();
                }
            }
        }

        #endregion

        #region Overrides

        override public SdCmdTbl.Status Run()
        {
            try
            {
                ResetProgress(ProgressModeType.Continuous, "RetrievingPupList_LT", 2, 1);

                // The URL comes from the SelsarexPupUrl setting, with a built-in default; the
                // whole body is read and then deserialized in one step.
                Stream responseStream = SdWebRequest.GetHttpResponse(Alvovio.Help.Settings.ApplicationSettings.Get("SelsarexPupUrl", "https://pups.example/pup/"), null).GetResponseStream();
                m_lPups = null;
                using(StreamReader reader = new StreamReader(responseStream))
                {
                    m_lPups = JsonConvert.DeserializeObject<List<PupItem>>(reader.ReadToEnd());
                }

                // A null list or an empty uninstall-key set makes the scan return false, which
                // maps to CommandFailure.
                return ScanForPups() ? SdCmdTbl.Status.Success : SdCmdTbl.Status.CommandFailure;
            }
            catch (Exception e)
            {
                e.ReportToDb(base.Db, "ScPup exception: \n");
                return SdCmdTbl.Status.CommandFailure;
            }
        }

        private Boolean ScanForPups()
        {
            if (m_lPups == null) return false;

            // Progress is sized to the number of downloaded entries.
            ResetProgress(ProgressModeType.Continuous, "ScanningForPups_LT", m_lPups.Count, 1);

            // Load hashset of known pups site
            // Load the uinstall keys from the registry for comparison
            // Doing in parallell since reading from registry can be slow
            CollectPrerequisiteData();

            // An empty dictionary also covers the case where LoadUninstallKeys caught a
            // Win32Exception; nothing is saved then.
            if (m_UninstallKeys.Count == 0) return false;

            PupData cPupData = null;
            List<PupData> cPupFoundList = new List<PupData>();

            // Look through the list of PUPS and see if we have the uninstall key for it
            foreach(PupItem pup in m_lPups)
            {
                IncrementProgress(pup.name, false); // By marking the amount parameter as false, the progress will not advance
                // An entry is recorded whenever its uuid is unknown and it names an uninstall key,
                // even if that key is absent here; the registry lookup only decides where the data
                // comes from.
                if (!m_KnownPupIds.Contains(pup.uuid) && pup.uninstallRegKey != null)
                {
                    if (m_UninstallKeys.ContainsKey(pup.uninstallRegKey))
                    {
                        // When the named subkey exists, the record is built from it; an entry
                        // naming "X" with no "X" subkey falls to the else branch and uses the
                        // downloaded fields.
                        cPupData = new PupData(pup.uuid, pup.kbLink, m_UninstallKeys[pup.uninstallRegKey]);
                        if(String.IsNullOrEmpty(cPupData.m_sProductName))
                        {
                            // Something was wrong with the registry key, revert back to website info
                            cPupData = new PupData(pup);
                        }
                    }
                    else
                    {
                        cPupData = new PupData(pup);
                    }

                    cPupFoundList.Add(cPupData);
                }
            }
            
            // All new records are written together after the loop, so a failure during matching
            // saves none of them.
            SavePupData(cPupFoundList);
            return true;
        }

        private void SavePupData(IEnumerable<PupData> pupList)
        {
            // save the found list of pups
            Sql.TransactionBegin(base.Db);

            foreach(PupData pup in pupList)
            {
                pup.Save(base.Db);
            }

            Sql.TransactionEnd(base.Db);
        }

        private void CollectPrerequisiteData()
        {
            // Each loader gets its own event, passed in as the work-item state; the finally block
            // sets it so WaitAll returns even when a loader throws.
            var loadKnownPupsEv = new ManualResetEvent(false);
            var loadUninstallKeysEv = new ManualResetEvent(false);
            // Shared by both threads; if both loaders fail, the exception written last is the one
            // rethrown.
            Exception loadError = null;

            // Load known pups on separate thread
            ThreadPool.QueueUserWorkItem(delegate(Object handle)
            {
                try { LoadKnownPups(); }
                catch (Exception e) { loadError = e; }
                finally { (handle as ManualResetEvent).Set(); }
            }, loadKnownPupsEv);

            // Load the uninstall keys from the registry on seprate thread
            ThreadPool.QueueUserWorkItem(delegate(Object handle)
            {
                try { LoadUninstallKeys(); }
                catch (Exception e) { loadError = e; }
                finally { (handle as ManualResetEvent).Set(); }
            }, loadUninstallKeysEv);

            WaitHandle[] waitHandles = new ManualResetEvent[] { loadKnownPupsEv, loadUninstallKeysEv };
            // Blocks until both events are set, so both fields are fully loaded before matching
            // begins.
            WaitHandle.WaitAll(waitHandles);
            // Rethrowing here sends a loader failure up to Run's catch, which reports it and
            // returns CommandFailure.
            if (loadError != null) throw loadError;
        }

        private void LoadUninstallKeys()
        {
            // Created on first use and cleared on every call, so a repeated run starts from an
            // empty map.
            if (m_UninstallKeys == null)
            {
                m_UninstallKeys = new Dictionary<String, RegKey>();
            }
            m_UninstallKeys.Clear();

            try
            {
                RegKey rkUninstall = RegKey.Open(UNINSTALL_KEY);
                foreach (RegKey rkSubkey in rkUninstall.Subkeys)
                {
                    // Null subkeys are skipped, and for duplicate names the first subkey is kept.
                    if (rkSubkey != null && m_UninstallKeys.ContainsKey(rkSubkey.Name) == false)
                    {
                        m_UninstallKeys.Add(rkSubkey.Name, rkSubkey);
                    }
                }
            }
            catch (Win32Exception e)
            {
                e.ReportToDb(base.Db, "ScPup exception: \n");
            }
        }

        private void LoadKnownPups()
        {
            if (m_KnownPupIds == null)
            {
                m_KnownPupIds = new HashSet<String>();
            }
            m_KnownPupIds.Clear();
            // Check to see if there is an existing Database for non found PUPs

            if (PupData.RetrieveAllPupsFromDb(base.Db) == null) return;

            // Only PUPs already recorded as found contribute their UUIDs to the skip set.
            List<PupData> lKnownPups = PupData.RetrieveAllPupsFoundFromDb(base.Db);
            if (lKnownPups == null) return;

            foreach (PupData pup in lKnownPups)
            {
                m_KnownPupIds.Add(pup.m_sUUID);
            }
        }
        #endregion
    }
}
