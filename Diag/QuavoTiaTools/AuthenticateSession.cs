/*
 * Finds an LMI session id and technician id for this machine and authenticates them through SFDC
 * on a background worker, reporting progress through AuthenticateSessionEventPublisher.
 * StartSessionAuthentication either reports connected at once or starts _bwWorker_DoWork, which
 * makes up to three attempts, ten seconds apart. Each attempt looks first in the user database and
 * then in session.log files under the LMI folder in local application data. After a successful
 * authentication the ids are written back to the database on a pool thread, so later runs find
 * them there first. SFDC's own connected and error notices go to the same publisher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;

using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using Globals = Alvovio.Help.Globals;

namespace Alvovio.Diag.QuavoTiaTools
{
    class AuthenticateSession
    {
        #region Public/Protected/Private/Internal Members

        /// <summary>
        /// Folder under the user's local application data; each of its direct subfolders may hold a
        /// session.log.
        /// </summary>
        static readonly string LMI_FOLDER   = "LogMeIn Rescue Applet";       
		/// <summary>
		/// Joins a folder and a name with a backslash; used both for the base folder and for each
		/// session.log path.
		/// </summary>
		static readonly string FILE_PATH_FORMAT = "{0}\\{1}";
        static readonly string SESSION_LOG_FILE_NAME = "session.log";
        static readonly string TECHNICIAN_KEY = "TechnicianID";
        /// <summary>
        /// Total number of attempts, not retries after the first: with 3 the loop makes three
        /// attempts and pauses between them twice.
        /// </summary>
        static readonly int MAX_RETRY = 3;
        /// <summary>
        /// Pause in milliseconds after a failed attempt; it is skipped after the last attempt.
        /// </summary>
        static readonly int REST_INTERVAL = 10000; // 10 Seconds

        /// <summary>
        /// Names of the user variables that hold the ids; GetLMISessionInfoFromDB reads these names
        /// and SaveLMISessionInfo writes them.
        /// </summary>
        static readonly string LMI_SESSION_ID_NAME = "LMISessionId";
        static readonly string LMI_TECHNICIAN_ID_NAME = "LMITechnicianId";

        SFDC sfdc;
        /// <summary>
        /// Created on first need and then reused, so DoWork is wired only once however often
        /// authentication is started.
        /// </summary>
        BackgroundWorker _bwWorker;
        #endregion Public/Protected/Private/Internal Members

        #region Constructors

        public AuthenticateSession()
        {
            sfdc = new SFDC();
            // The instance progress event and the static connection event both go to the same
            // relay handler.
            sfdc.ProgressStatusUpdated += this.SFDC_ConnectionStatusChanged;
            SFDC.ConnectionStatusChanged += this.SFDC_ConnectionStatusChanged;
        }

        /// <summary>
        /// Detaches both handlers and disposes the worker if one was created.
        /// </summary>
        ~AuthenticateSession()
        {
            sfdc.ProgressStatusUpdated -= this.SFDC_ConnectionStatusChanged;
            SFDC.ConnectionStatusChanged -= this.SFDC_ConnectionStatusChanged;
            if (_bwWorker != null)
            {
                _bwWorker.Dispose();
            }
        }
        #endregion Constructors

        #region Methods (public,class,custom,eventhandling,override)

        /// <summary>
        /// Passes on only eConnected, with a message that carries the case number, and eError; any
        /// other SFDC status is dropped.
        /// </summary>
        void SFDC_ConnectionStatusChanged(object sender, SFDCProgressEventArgs e)
        {
            if (e._Status == SFDCProgressEventArgs.Progress.eConnected)
            {
                AuthenticateSessionEventPublisher.SendEvent(this, new AuthenticateSessionProgressEventArgs(AuthenticateSessionProgressEventArgs.Progress.eConnected,
                    LtString.Format("AgentTools_Connected_LT", SFDC.getCaseNumber())));
            }
            else if (e._Status == SFDCProgressEventArgs.Progress.eError)
            {
                AuthenticateSessionEventPublisher.SendEvent(this, new AuthenticateSessionProgressEventArgs(AuthenticateSessionProgressEventArgs.Progress.eError,
                    "AgentTools_Unable_To_Connect_LT"));
            }
        }

        /// <summary>
        /// Session Authentication
        /// </summary>
        public void StartSessionAuthentication()
        {
            // Counts as already authenticated when a case number exists and an auth code is set:
            // reports connected with an empty message and does not start the worker.
            if (!string.IsNullOrEmpty(SFDC.getCaseNumber()) && SFDC.isAuthCodeSet())
            {
                AuthenticateSessionEventPublisher.SendEvent(this, new AuthenticateSessionProgressEventArgs(AuthenticateSessionProgressEventArgs.Progress.eConnected, string.Empty));
                return;
            }

            if (_bwWorker == null)
            {
                _bwWorker = new BackgroundWorker();
                _bwWorker.DoWork += this._bwWorker_DoWork;
            }
            
            _bwWorker.RunWorkerAsync();
        }

        void _bwWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            bool isProcessRequired = true;
            // count is the number of the attempt in progress, starting at 1, and is shown to
            // subscribers as count of MAX_RETRY, for example 1 of 3.
            int count = 1;
            while (isProcessRequired)
            {
                string sessionid, technicianid;
                AuthenticateSessionEventPublisher.SendEvent(this, new AuthenticateSessionProgressEventArgs(AuthenticateSessionProgressEventArgs.Progress.eConnecting,
                        LtString.Format("AgentTools_Connecting_LT", count, MAX_RETRY)));
                // An attempt fails quietly when no ids are found or SFDC rejects them; both cases
                // fall through to the retry check below.
                if (GetLMISessionInfo(out sessionid, out technicianid))
                {
                    if (sfdc.AuthenticateSession(sessionid, technicianid))
                    {
                        // Saving runs on a pool thread so the worker ends without waiting for the
                        // database write; a failure there is only logged and does not undo the
                        // authentication.
                        System.Threading.ThreadPool.QueueUserWorkItem((o) => { 
                            try
                            {
                                SaveLMISessionInfo(sessionid, technicianid);
                            }
                            catch (Exception ex)
                            {
                                LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
                            } }
                        );
                        
                        isProcessRequired = false;
                        break;
                    }
                }

                // Trace with MAX_RETRY 3: after attempt 1 count becomes 2 and the worker sleeps;
                // after attempt 2 count becomes 3 and it sleeps; after attempt 3 count becomes 4,
                // so the error event is sent and the loop ends.
                if (++count > MAX_RETRY)
                {
                    if (isProcessRequired)
                    {
                        isProcessRequired = false;   //quit any way
                        AuthenticateSessionEventPublisher.SendEvent(this, new AuthenticateSessionProgressEventArgs(AuthenticateSessionProgressEventArgs.Progress.eError,
                            "AgentTools_Unable_To_Connect_LT"));
                    }
                }
                else
                {
                    Thread.Sleep(REST_INTERVAL);
                }
            }
        }

        /// <summary>
        /// Find the LMI session Id and Technician Id
        /// </summary>
        /// <param name="sessionId">LMI session Id</param>
        /// <param name="technicianId">LMI Technician Id</param>
        /// <returns>`true` if session info is found, `false` if not.</returns>
        private bool GetLMISessionInfo(out string sessionId, out string technicianId)
        {
            // Database values take precedence over log files; the logs are searched only when the
            // database lacks either id or reading it throws.
            if (GetLMISessionInfoFromDB(out sessionId, out technicianId))
            {
                LoggingHelper.LogNATEntry("LMI Session information loaded from DB.", SdCmdLogTbl.EntryType.Information);
                return true;
            }
            else if (GetLMISessionInfoFromLog(out sessionId, out technicianId))
            {
                LoggingHelper.LogNATEntry("LMI Session information loaded from session log file.", SdCmdLogTbl.EntryType.Information);
                return true;
            }
            else
            {   
                LoggingHelper.LogNATEntry("No LMI session information was found.", SdCmdLogTbl.EntryType.Error);
                return false;
            }
        }

        /// <summary>
        /// Returns true only when both stored ids are non-empty; an exception is logged and leaves
        /// both outputs empty.
        /// </summary>
        private bool GetLMISessionInfoFromDB(out string sessionId, out string technicianId)
        {
            try
            {
                using (Db db = Globals.UserSdb.Current.OpenDb())
                {
                    sessionId = SdVar.Get<string>(db, LMI_SESSION_ID_NAME, SdVarTbl.VarType.User);
                    technicianId = SdVar.Get<string>(db, LMI_TECHNICIAN_ID_NAME, SdVarTbl.VarType.User);
                }
                return !string.IsNullOrEmpty(sessionId) && !string.IsNullOrEmpty(technicianId);
            }
            catch (Exception ex)
            {
                LoggingHelper.LogNATEntry(ex.Message, SdCmdLogTbl.EntryType.Error);
                sessionId = technicianId = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Writes both ids as user variables tagged with this object's name as Source; exceptions
        /// are not caught here, and the pool-thread caller logs them.
        /// </summary>
        private void SaveLMISessionInfo(string sessionId, string technicianId)
        {
            using (var db = Globals.UserSdb.Current.OpenDb())
            {
                (new SdVar() { Source = new ObjectName(this).Name, VarType = SdVarTbl.VarType.User, Name = LMI_SESSION_ID_NAME, Value = sessionId }).Write(db);
                (new SdVar() { Source = new ObjectName(this).Name, VarType = SdVarTbl.VarType.User, Name = LMI_TECHNICIAN_ID_NAME, Value = technicianId }).Write(db);
            }
        }

        /// <summary>
        /// Returns the first session.log, in the order the folder listing gives, that yields both
        /// ids; with no folder or no match both outputs end up empty.
        /// </summary>
        private bool GetLMISessionInfoFromLog(out string sessionId, out string technicianId)
        {
            var LMIFilePathList = GetLMIFilePaths();
            foreach (var path in LMIFilePathList)
            {
                if (GetLMISessionInfoFromSessionPath(path, out sessionId, out technicianId))
                {
                    return true;
                }       
            }

            sessionId = technicianId = string.Empty;
            return false;
        }

        /// <summary>
        /// Collects session.log paths from each direct subfolder of the base folder and logs every
        /// subfolder that lacks one; a missing base folder gives an empty list.
        /// </summary>
        private List<string> GetLMIFilePaths()
        {
            List<string> lmiFilePathList = new List<string>();

            string localApplicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string lmiFileBaseFolder = string.Format(FILE_PATH_FORMAT, localApplicationDataPath, LMI_FOLDER);

            if (Directory.Exists(lmiFileBaseFolder))
            {
                foreach (string subDir in Directory.GetDirectories(lmiFileBaseFolder))
                {
                    string lmiFilePath = string.Format(FILE_PATH_FORMAT, subDir, SESSION_LOG_FILE_NAME);
                    if (File.Exists(lmiFilePath))
                    {
                        lmiFilePathList.Add(lmiFilePath);
                    }
                    else
                    {
                        LoggingHelper.LogNATEntry(string.Format("LMI Session log file doesn't exist in: {0}", lmiFilePath), SdCmdLogTbl.EntryType.Information);
                    }
                }
                LoggingHelper.LogNATEntry("No LMI Session log files found", SdCmdLogTbl.EntryType.Information);
            }
            else
            {
                LoggingHelper.LogNATEntry(string.Format("LMI base folder {0} was not found.", lmiFileBaseFolder), SdCmdLogTbl.EntryType.Error);
            }

            return lmiFilePathList;
        }

        private bool GetLMISessionInfoFromSessionPath(string sessionFilePath, out string sessionid, out string technicianid)
        {
            bool res = false;

            sessionid = string.Empty;
            technicianid = string.Empty;

            if (string.IsNullOrEmpty(sessionFilePath)){
                return res;
            }

            // Opened with FileShare.ReadWrite so the log can be read while another process still
            // has it open for writing; disposing the StreamReader also closes this stream.
            var lmiSessionFile = File.Open(sessionFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            string sLine = null;

            using (StreamReader sr = new StreamReader(lmiSessionFile))
            {
                while ((sLine = sr.ReadLine()) != null)
                {
                    // Only lines that contain TechnicianID are parsed, and the first line that
                    // parses fully ends the search.
                    if (!sLine.Contains(TECHNICIAN_KEY))
                    {   
                        continue;
                    }

                    // Expects at least four fields separated by |, with the session id third and a
                    // key=value pair fourth; a|b|S1|TechnicianID=T7 gives session S1 and
                    // technician T7, and the key part is not checked.
                    string[] splittedLine = sLine.Split('|');
                    if (splittedLine.Length < 4)
                    {
                        continue;
                    }

                    sessionid = splittedLine[2];

                    // A fourth field without exactly one '=' leaves res false and the loop moves
                    // on, but sessionid keeps this line's value until a later line replaces it.
                    string[] techSplit = splittedLine[3].Split('=');
                    if (techSplit.Length == 2)
                    {
                        technicianid = techSplit[1];
                        res = true;
                        break;
                    }
                }
            }
            return res;
        }
        #endregion Methods (public,class,custom,eventhandling,override)
    }

}
