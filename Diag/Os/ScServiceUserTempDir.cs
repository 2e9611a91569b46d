using System;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using System.Windows.Markup;
using DC = Alvovio.Help.DC;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Collects the TEMP directory of the account that the named service logs on as, resolved
    /// through the service table, the user SID table and the registry.
    /// </summary>
    public class ScServiceUserTempDir : ScDir
    {
        /// <summary>
        /// Gets the service name.
        /// </summary>
        public String ServiceName { get; set; }

        /// <summary>
        /// The ScriptCmd used in this collector. This is used to retrieve the database handle
        /// </summary>
        private Collector ScriptCmd = null;

        /// <summary>
        /// Set by GetPathFromSID when the TEMP value was found and added to Path.
        /// </summary>
        private bool _TempPathFound = false;

        /// <summary>
        /// Main Run method
        /// </summary>
        /// <param name="collector"></param>
        /// <param name="scriptCmd"></param>
        /// <param name="outRelativePathMap"></param>
        public override void CollectItem(DC.IFileInfoCollector collector, Collector scriptCmd, System.Collections.Generic.Dictionary<long, PathMap> outRelativePathMap = null)
        {
            // The helpers below need the database and log, so this must be set before any of them
            // runs.
            ScriptCmd = scriptCmd;   // We are using ScriptCmd even though we are not, technically, a sub-class of ScriptCmd

            string userAccount = GetUserAccountFromService();
            if (!string.IsNullOrEmpty(userAccount))
            {
                string sid = GetSIDFromUserAccount(userAccount);   // call GetSIDFromUserAccount(userAccount);
                if (!string.IsNullOrEmpty(sid))
                {
                    // GetPathFromSID sets Path and returns nothing; unless the TEMP value was
                    // found, collection is skipped.
                    GetPathFromSID(sid);                          // -> call GetPathFromSID method to find the temp directory path
                    if (!_TempPathFound)
                        return;
                    CollectFiles = true;
                    Collect = CollectType.SinglePath;
                    base.CollectItem(collector, scriptCmd, outRelativePathMap);    
                }                
            }           
        }


        /// <summary>
        /// Gets the user account from the service name. This is usually in the "domain/user" format.
        /// </summary>
        /// <returns></returns>
        private string GetUserAccountFromService()
        {
            string logOnAsAccount = string.Empty;
            using (var sqlGetUserAccountFromService = new Sql(ScriptCmd.Db, "ServiceTbl"))
            {
                sqlGetUserAccountFromService.AddField("LogonAs_LTH");
                var whereClause = new SqlWhere();
                whereClause.And(ServiceTbl.ServiceName_LTH, SqlWhere.Operator.Equal, ServiceName);
                sqlGetUserAccountFromService.Where = whereClause;

                try
                {
                    // No matching service row gives an empty or null result, and the caller then
                    // skips collection without logging anything.
                    logOnAsAccount = sqlGetUserAccountFromService.ExecuteScalar<string>();
                }
                catch
                {
                    ScriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.Error, "Unable to find the user account name from the service name: " + ServiceName));
                    _CmdStatus = SdCmdTbl.Status.Error;
                    return logOnAsAccount;
                }
            
                return logOnAsAccount;
            }
        }


        /// <summary>
        /// Gets the SID from the user account using the UserSids table
        /// </summary>
        /// <param name="userAccount"></param>
        /// <returns></returns>
        private string GetSIDFromUserAccount(string userAccount)
        {
            string domain = string.Empty;
            string name = string.Empty;

            if (userAccount != string.Empty)
            {
                if (userAccount.Contains(@"\"))
                {
                    domain = userAccount.BisectAt('\\', out name);
                }
                else
                {
                    name = userAccount;
                }
            }

            using (var sqlGetSIDFromUserAccount = new Sql(ScriptCmd.Db, "UserSids"))
            {
                sqlGetSIDFromUserAccount.AddField("SID_LTH");
                var whereClause = new SqlWhere();
                
                // Without a domain the query can match more than one row, and only the first
                // scalar result is used.
                if (domain != string.Empty)
                {
                    whereClause.And(UserSids.Domain_LTH, SqlWhere.Operator.Equal, domain);
                }

                whereClause.And(UserSids.Name_LTH, SqlWhere.Operator.Equal, name);
                sqlGetSIDFromUserAccount.Where = whereClause;

                string sid = string.Empty;
                try
                {
                    sid = sqlGetSIDFromUserAccount.ExecuteScalar<string>();
                }
                catch
                {
                    ScriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.Error, "Unable to find the user SID from the user (domain/)name: "+ userAccount));
                    _CmdStatus = SdCmdTbl.Status.Error;
                    return string.Empty;
                }

                return sid;
            }
        }


        /// <summary>
        /// Gets the %userprofile% + %temp% from the given SID
        /// </summary>
        /// <param name="theSID"></param>
        /// <returns></returns>
        private void GetPathFromSID(string theSID)
        {
            string keyPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList\" + theSID;   
                    
            _TempPathFound = false;
            RegistryCollector regCollector = new RegistryCollector(ScriptCmd);
            long regValueId = 0;
            try
            {                
                regValueId = regCollector.CollectValue(
                    keyPath,                     
                    "ProfileImagePath",
                    SystemView.Effective);
            }
            catch
            {
                ScriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.Error, "Unable to find the ProfileImagePath for the user SID: "+theSID));
                _CmdStatus = SdCmdTbl.Status.Error;
                return;
            }                        

            if (regValueId != 0)
            {
                // Path starts as the profile folder; the TEMP value is added after it.
                Path = StRegValue.Lookup(ScriptCmd.Db, regValueId).Value;

                keyPath = @"HKEY_USERS\" + theSID + @"\Environment";
                regCollector = new RegistryCollector(ScriptCmd);
                regValueId = 0;
                try
                {
                    // SdvTools have trouble collecting any files below HKEY_USERS, so we will start collecting at the sub-key level
                    regValueId = regCollector.CollectValue(
                        keyPath,
                        "TEMP",
                        SystemView.Effective);
                }
                catch
                {
                    ScriptCmd.Log(new CmdLogEntry(new ObjectName(this), SdCmdLogTbl.EntryType.Error, "Unable to find the TEMP directory path for the user SID: " + theSID));
                    _CmdStatus = SdCmdTbl.Status.Error;
                    return;
                }
            
                if (regValueId != 0)
                {
                    string tempPath = StRegValue.Lookup(ScriptCmd.Db, regValueId).Value;
                    // Removing "%USERPROFILE%" turns "%USERPROFILE%\AppData\Local\Temp" into a
                    // path relative to the profile folder. Other variables stay unexpanded, and a
                    // rooted TEMP value would be concatenated as is.
                    Path += tempPath.Replace("%USERPROFILE%", "");
                    _TempPathFound = true;
                }
            }
        }

    }

}
