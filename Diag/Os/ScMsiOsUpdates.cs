/*
 * Collects installed operating-system updates from WMI's Win32_QuickFixEngineering class into the
 * MSIOsUpdates table, then writes a grid view over that table. Run wraps the whole job in one
 * transaction: OSUpdatesInfo.CollectOsUpdates filters and stores one row per kept update,
 * WriteView publishes the view, and any exception rolls everything back. On the OS types that
 * IsOSSupportSBS rejects, an update is kept only if its registry Uninstall entry names
 * OperatingSystem as its parent and its release type is neither empty nor HotFix. On all other OS
 * types each update is stored straight from WMI. OSUpdatesInfo also holds one update's values and
 * can read the first stored row back through LookupUpdates.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Management;
using Microsoft.Win32;

using Alvovio.Help;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.Win;
using Alvovio.Diag.Tables;
using RegKey = Alvovio.Diag.Framework.Win.RegKey;

//MSIOsUpdatesTbl
//PatchID
//PatchName
//ReleaseType
//InstalledOn

namespace Alvovio.Diag.Os
{
    [DbSchemaVersion("1.0.1.0")] // Changed, include IsSbs
    [DbSchemaVersion("1.4.3.1")]	  //New function version
    [Description("OsUpdates_LT")]
    [DbSchemaVersion("1.5.3.0")]        // Removed deprecated Sql function support

    /// <summary> 
    /// Os Updates
    /// </summary>
    public class ScMsiOsUpdates : Collector
    {
        public override string ProgressOperation { get { return "OsUpdates_LT"; } }

        //---------------------------------------------------------------------------
        //
        public override SdCmdTbl.Status Run()
        {
            Sql.TransactionBegin(Db);
            try
            {
                // False means a registry open failed or every update threw, and maps to Partial;
                // true still allows some updates to have failed.
                bool completed = OSUpdatesInfo.CollectOsUpdates(Db, ScriptProgress);
                // Written inside the same transaction, so a failure while writing the view also
                // rolls back the collected rows.
                WriteView();
                Sql.TransactionEnd(Db);
                return completed ? SdCmdTbl.Status.Success : SdCmdTbl.Status.Partial;
            }
            catch (Exception exc)
            {
                // Undoes every row inserted so far, so the run reports Partial with nothing
                // stored.
                Sql.TransactionRollBack(Db);
                exc.ReportTo(ReportException.To.Log, Db);
            }

            return SdCmdTbl.Status.Partial;
        }


        //--------------------------------------------------------------------------
        //  Write view
        //
        private void WriteView()
        {
            Sql sqlz = new Sql(Db, MSIOsUpdatesTbl.ToString());
            sqlz.AddFields(
                MSIOsUpdatesTbl.PatchName_LTH,
                MSIOsUpdatesTbl.InstalledOn_LTH,
                MSIOsUpdatesTbl.ReleaseType_LTH
                );
            new ScGridView(sqlz, new ObjectName(this), @"MSIInstalledApps_LT\OSUpdates_LT").Write(Db);
        }
    }
}
// End of ScMsiOsUpdates class

// OSUpdatesInfo definitions


namespace Alvovio.Diag.Os
{
    public class OSUpdatesInfo
    {
        /// <summary>
        /// Column order matters: the DataRow constructor reads these four values by position, 0 to
        /// 3.
        /// </summary>
        private static Field[] columns = new Field[]
        {
            MSIOsUpdatesTbl.PatchID_LTH, 
            MSIOsUpdatesTbl.PatchName_LTH,
            MSIOsUpdatesTbl.ReleaseType_LTH,
            MSIOsUpdatesTbl.InstalledOn_LTH   
        };
        

        //---------------------------------------------------------------------------
        //
        public static OSUpdatesInfo LookupUpdates(Db db)
        {
            using( Sql<MSIOsUpdatesTbl> sqlUpdate = new Sql<MSIOsUpdatesTbl>(db) )
            {
                sqlUpdate.AddFields(columns);
                // Only the first returned row becomes an object; any further rows are ignored, and
                // an empty table gives null.
                System.Data.DataTable resultTable = sqlUpdate.ExecuteRows(0);
                if (resultTable.Rows.Count > 0)
                {
                    return new OSUpdatesInfo(resultTable.Rows[0]);
                }
                return null;
            }
        }


        //---------------------------------------------------------------------------
        // Below function Implement the WMI Query Win32_QuickFixEngineering, used to 
	    // collect the Installed Hotfix information on the machine, see WMI topic:
        //	http://msdn.microsoft.com/en-us/library/windows/desktop/aa394391(v=vs.85).aspx
	    //
        public static bool CollectOsUpdates(Db db, ProgressController progress)
        {
            bool bResult = false;
            RegKey pRegKey = null;
            string callProgress = "";
            int failedCount = 0;
 
            // Chooses between the registry-filtered path and the direct WMI path below.
            bool IsSBS = IsOSSupportSBS(db);

            if (progress != null)
            {
                // Shows a single-step progress while the WMI query runs; the progress is reset
                // again once the real count is known.
                progress.Reset(ProgressModeType.Value, "OsUpdates_LT", 1);
            }
            ObjectQuery query = new ObjectQuery(
                            "SELECT * FROM Win32_QuickFixEngineering");
            
            using (ManagementObjectSearcher gategories = new ManagementObjectSearcher(query))
            {
	            using (ManagementObjectCollection updateInfos = gategories.Get())
                {
                    if (progress != null)
                    {
                        progress.Reset(ProgressModeType.Collection, "OsUpdates_LT", updateInfos.Count);
                    }

                    foreach (ManagementObject updateInfo in updateInfos)
                    {
                        try
                        {
                            OSUpdatesInfo osinfo = new OSUpdatesInfo();
                            // Reopened for every update. A failed open ends collection at once
                            // with false, so later updates are not read, while rows already stored
                            // stay in the transaction that Run commits.
                            bResult = RegKey.TryOpen(RegHive.HkeyLocalMachine, SystemView.b64Bit, ref pRegKey);
                            if (!bResult)
                            {
                                return bResult;
                            }
                            osinfo.m_Patch_ID = (string)updateInfo["HotFixID"];
                            if (progress != null)
                            {
                                callProgress = osinfo.m_Patch_ID;
                                // Progress text is the hotfix ID and advances before any
                                // filtering, so skipped updates still count toward the total.
                                progress.Increment(callProgress, true);
                            }
                            
                            RegistryKey pKey = Microsoft.Win32.Registry.LocalMachine;
                            if (IsSBS == false)
                            {
                                // Not SBS
                                String keyPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\" + osinfo.m_Patch_ID;
                                RegKey pSubKey = null;
                                try
                                {
                                    // A failed open is swallowed and leaves pSubKey null, which
                                    // the parent check below turns into a skip.
                                    pSubKey = pRegKey.OpenSubkey(keyPath);
                                }
                                catch (Exception ex)
                                {
                                    string exceptionMsg = ex.Message;
                                }
                                string parentName = string.Empty;

                                if (pSubKey != null)
                                {
                                    parentName = pSubKey.GetStringValue("ParentKeyName", "");
                                }

                                // Skip if ParentKeyname is not "Operating System" or null
                                if (string.IsNullOrEmpty(parentName) || parentName.CompareTo("OperatingSystem") != 0)
                                {
                                    // Only a case-sensitive match of OperatingSystem passes; a
                                    // missing subkey or any other parent skips the update, and a
                                    // skip is not counted as a failure.
                                    continue;
                                }

                                // Skip if ReleaseType is "HotFix" or null
                                osinfo.m_release_type = pSubKey.GetStringValue("ReleaseType", "");
                                // For example, ReleaseType "Security Update" is kept, while
                                // "HotFix" or a missing value skips the update.
                                if (string.IsNullOrEmpty(osinfo.m_release_type) || osinfo.m_release_type.CompareTo("HotFix") == 0)
                                {
                                    continue;
                                }

                                osinfo.m_display_name = (string)updateInfo["Description"]; 
                                // Name and date come from WMI; the registry values only decide
                                // which updates are kept.
                                osinfo.m_install_date_string = (string)updateInfo["InstalledOn"];
                            }
                            else
                            {
                                // SBS
                                osinfo.m_release_type = (string)updateInfo["Description"];
                                // For example, Description "Update" with HotFixID "KB100" gives
                                // "Update for Microsoft Windows (KB100)", and the same Description
                                // becomes the release type.
                                osinfo.m_display_name = String.Format("{0} for Microsoft Windows ({1})", osinfo.m_release_type, osinfo.m_Patch_ID);
                                string strTmpInstalledOn = (string)updateInfo["InstalledOn"];
                                osinfo.m_install_date_string = (string)updateInfo["InstalledOn"];

                            }

                            // Store inserts with throwing enabled, so an insert error lands in the
                            // catch below and counts as a failure.
                            osinfo.Store(db);
                        }
                        catch (Exception)
                        {
                            // Any exception for one update, including a failed WMI property cast,
                            // is counted, and the loop moves on to the next update.
                            failedCount++;
                        }
                    }

                    if (failedCount != 0)
                    {
                        // updateInfos.Count includes skipped updates, so this is false only when
                        // every enumerated update threw: 10 updates with 4 skipped and 6 failing
                        // still return true, while 10 failing out of 10 return false.
                        return failedCount != updateInfos.Count;
                    }
                    return true;
                }
            }
        }

        //---------------------------------------------------------------------------
        //
        private static bool IsOSSupportSBS(Db db)
        {
            SdSystem system = DbVarClass<SdSystem>.Lookup(db, App.Current.ExecutionDir);

            // These listed OS types return false and take the registry-filtered path; every other
            // OS type, including any not named here, takes the direct WMI path.
            if (system.OsType == SdOs.OsType.Win2008R2 
                || system.OsType == SdOs.OsType.Win2003Small 
                || system.OsType == SdOs.OsType.Win2008 
                || system.OsType == SdOs.OsType.WinVista
                || system.OsType == SdOs.OsType.WinXp
                || system.OsType == SdOs.OsType.Win2000 )
            {
                return false;
            }
            return true;
        }
 
        public string m_Patch_ID { get; private set; }
        public string m_display_name { get; private set; }
        public string m_release_type { get; private set; }
        public DateTime m_install_date { get; private set; }
        /// <summary>
        /// Only the parsed DateTime is kept; the string is rebuilt as yyyyMMdd on each read.
        /// </summary>
        public string m_install_date_string
        {
        	get
            {
                return m_install_date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            }
            private set
            {
                // Reset first so that a failed parse leaves MinValue rather than an earlier date;
                // the getter then returns MinValue's yyyyMMdd text.
                m_install_date = DateTime.MinValue;
                // ParseExact throws on null or unmatched text, such as an empty InstalledOn, and
                // the catch swallows it.
                try
                {
                    // WMI's InstalledOn is month/day/year and a stored value yyyyMMdd, whatever the
                    // machine's regional culture.
                    m_install_date = DateTime.ParseExact(value, new[] { "yyyyMMdd", "M/d/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
                }
                catch (Exception) {}
            }
        }

        //---------------------------------------------------------------------------
        //
        private OSUpdatesInfo(System.Data.DataRow row)
        {
            // Positions follow the columns array: ID, name, release type, install date. The date
            // text goes through the setter, so a stored yyyyMMdd value parses back.
            m_Patch_ID = row[0].ToString();
            m_display_name = row[1].ToString();
            m_release_type = row[2].ToString();
            m_install_date_string = row[3].ToString();
        }

        //---------------------------------------------------------------------------
        //
        public OSUpdatesInfo()
        {
        }

        //--------------------------------------------------------------------------
        //
        private bool Store(Db db)
        {
            using (Sql<MSIOsUpdatesTbl> sqlUpdate = new Sql<MSIOsUpdatesTbl>(db))
            {
                sqlUpdate.AddField(MSIOsUpdatesTbl.PatchID_LTH, m_Patch_ID);
                sqlUpdate.AddField(MSIOsUpdatesTbl.PatchName_LTH, m_display_name);
                sqlUpdate.AddField(MSIOsUpdatesTbl.InstalledOn_LTH, m_install_date_string);
                sqlUpdate.AddField(MSIOsUpdatesTbl.ReleaseType_LTH, m_release_type);
                // With Throw.Yes, insert errors surface as exceptions rather than as a return
                // value, so this method only ever returns true.
                sqlUpdate.Insert(DbException.Throw.Yes);
                return true;
            }
        }
    }
}
// End of OSUpdatesInfo class
