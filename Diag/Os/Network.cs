/*
 * Gathers network and OS diagnostics. MtrIpAddress pings one hop five times per SendPings call and
 * derives loss and round-trip figures from its MtrPingStat entries; MtrResult holds a host with
 * its list of hops. ScPathMTUDiscovery binary-searches the largest ping payload that goes through
 * with DontFragment set and stores the result as two DbVar values. ScDCOM writes one DCOM row per
 * WMI Win32_DCOMApplicationSetting instance and remembers each AppID. It then uses those AppIDs to
 * collect registry permission values and to update the permission columns of the matching rows.
 * ServiceLaunchProtectedInfo asks the service control manager for a service's launch-protected
 * setting and returns Unknown whenever a step fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;
using System.Net.Sockets;
using Alvovio.Diag.Tables;
using Alvovio.Diag.Framework;
using System.Net;
using Alvovio.Help;
using Win = Alvovio.Diag.Framework.Win;

namespace Alvovio.Diag.Os
{
    #region Mtr ping statistics
    /// <summary>
    /// One hop: Ttl, IpAddress and Status are set by the caller, SendPings fills _stats, and the
    /// statistic properties below are recomputed from _stats on every read.
    /// </summary>
    public class MtrIpAddress
    {
        public int Ttl { get; set; }
        public string IpAddress { get; set; }
        public string DnsName { get; set; }
        public IPStatus Status { get; set; }
        public long RoundtripTime { get; set; }

        /// <summary>
        /// Gains one entry per ping attempt that returns a reply or throws. Nothing clears it, so a
        /// second SendPings call adds five more attempts to the same totals.
        /// </summary>
        readonly List<MtrPingStat> _stats = new List<MtrPingStat>();

        /// <summary>
        /// Only Success and TtlExpired pass; for any other Status, SendPings returns without
        /// resolving the name or pinging, so the statistics stay at their empty values.
        /// </summary>
        public bool IsValidHost { get { return Status == IPStatus.Success || Status == IPStatus.TtlExpired; } }
        /// <summary>
        /// Loss is computed from byte counts rather than ping counts, and the int cast truncates
        /// any fraction. With no stats it reports 100. Five attempts of which none is answered give
        /// Sent 320 and Received 0, so 100; five successes give 0.
        /// </summary>
        public int LostPercent { get { return _stats.Count == 0 ? 100 : (int)((1 - (float)Received / (float)Sent) * 100); } }
        /// <summary>
        /// Each attempt records 64 bytes sent, so five attempts sum to 320.
        /// </summary>
        public int Sent { get { return _stats.Count == 0 ? 0 : _stats.Select(stat => stat.Sent).Sum(); } }
        /// <summary>
        /// Sums Recived, which is 64 only for a Success reply and 0 otherwise.
        /// </summary>
        public int Received { get { return _stats.Count == 0 ? 0 : _stats.Select(stat => stat.Recived).Sum(); } }
        /// <summary>
        /// Min and average count only received pings, so the 0 recorded for failed or unanswered
        /// pings does not pull them down.
        /// </summary>
        public long MaxRoundtripTime { get { return _stats.Count == 0 ? 0 : _stats.Select(stat => stat.RoundtripTime).Max(); } }
        /// <summary>
        /// Checking Received first keeps Min off an empty filtered sequence, which would throw;
        /// with no received ping the value is 0.
        /// </summary>
        public long MinRoundtripTime { get { return Received == 0 ? 0 : _stats.Where(stat => stat.Recived > 0).Select(stat => stat.RoundtripTime).Min(); } }
        /// <summary>
        /// Same guard as MinRoundtripTime: Average of an empty sequence would throw, so 0 is
        /// returned when nothing was received.
        /// </summary>
        public double AvgRoundtripTime { get { return Received == 0 ? 0 : _stats.Where(stat => stat.Recived > 0).Select(stat => stat.RoundtripTime).Average(); } }

        public void SendPings()
        {
            if (!IsValidHost)
                return;

            // Name resolution runs before the pings, and its failure does not stop them.
            SetDnsName();
            Ping();
        }

        /// <summary>
        /// Reverse-resolves IpAddress. Any exception is swallowed, which leaves DnsName unchanged,
        /// often null.
        /// </summary>
        void SetDnsName()
        {
            try
            {
                var hostEntry = Dns.GetHostByAddress(IpAddress);
                DnsName = hostEntry.HostName;
            }
            catch { }
        }

        /// <summary>
        /// Milliseconds per Send, so five unanswered attempts can take about 50 seconds for one
        /// hop.
        /// </summary>
        const int Timeout = 10000;
        const int BufferSize = 64;

        void Ping()
        {
            var buffer = new byte[BufferSize];
            // One random payload is generated and reused for all five attempts.
            new Random().NextBytes(buffer);

            var ping = new System.Net.NetworkInformation.Ping();
            var pingOptions = new PingOptions
            {
                DontFragment = true,
            };

            // Exactly five attempts per call, whatever their outcome.
            for (var i = 0; i < 5; ++i)
            {
                try
                {
                    var reply = ping.Send(IpAddress, Timeout, buffer, pingOptions);

                    // A null reply adds nothing, so it counts neither as sent nor as lost.
                    if (reply == null)
                        continue;

                    // Received equals the full buffer size only for a successful reply, so
                    // non-success replies count as lost here.
                    _stats.Add(new MtrPingStat(reply.Status, reply.RoundtripTime, BufferSize, reply.Status == IPStatus.Success ? BufferSize : 0));
                }
                catch
                {
                    // A throwing Send is recorded as sent but not received. It therefore raises
                    // LostPercent, is excluded from min and average, and its 0 cannot raise the
                    // maximum.
                    _stats.Add(new MtrPingStat(IPStatus.Unknown, 0, BufferSize, 0));
                }
            }
        }
        
        /// <summary>
        /// The first argument of each header is spelled exactly like a property of this class, and
        /// the order here is the order in which the headers are listed.
        /// </summary>
        public static List<Ui.SdDataGridHeader> CreateHeaders()
        {
            return new List<Ui.SdDataGridHeader>
            {
                new Ui.SdDataGridHeader("Ttl", "MtrTtl_LT"),
                new Ui.SdDataGridHeader("IpAddress", "MtrIpAddress_LT"),
                new Ui.SdDataGridHeader("DnsName", "MtrDnsName_LT"),
                new Ui.SdDataGridHeader("LostPercent", "MtrLostPercent_LT"),
                new Ui.SdDataGridHeader("Sent", "MtrSent_LT"),
                new Ui.SdDataGridHeader("Received", "MtrReceived_LT"),
                new Ui.SdDataGridHeader("AvgRoundtripTime", "MtrAvgRoundtripTime_LT"),
                new Ui.SdDataGridHeader("MinRoundtripTime", "MtrMinRoundtripTime_LT"),
                new Ui.SdDataGridHeader("MaxRoundtripTime", "MtrMaxRoundtripTime_LT"),
            };
        }

    }

    /// <summary>
    /// Outcome of one attempt; Sent and Recived are byte counts, not ping counts.
    /// </summary>
    public class MtrPingStat
    {
        public IPStatus Status { get; set; }
        public long RoundtripTime { get; set; }
        public int Sent { get; set; }
        public int Recived { get; set; }

        public MtrPingStat(IPStatus status, long roundtripTime, int sent, int received)
        {
            Status = status;
            RoundtripTime = roundtripTime;
            Sent = sent;
            Recived = received;
        }
    }

    #endregion
    #region MtrResult

    [Serializable]
    public class MtrResult : DbVarClass<MtrResult>
    {
        #region DbVarClass
        /// <summary>
        /// Together with Source, these are the values this type supplies to DbVarClass.
        /// </summary>
        protected override string Dll { get { return "Os.dll"; } }
        ObjectName _source;
        protected override ObjectName Source { get { return _source; } }
        #endregion

        public string Host { get; set; }
        public List<MtrIpAddress> MtrIpAddresses { get; set; }

        public MtrResult() { }
        /// <summary>
        /// Only this constructor sets _source; the parameterless one leaves Source null.
        /// </summary>
        public MtrResult(string name, string host)
        {
            _source = new ObjectName(name);
            Host = host;
        }
    }

    #endregion

    #region Path MTU discovery
    public class ScPathMTUDiscovery : Collector
    {
        /// <summary>
        /// These public fields are plain inputs and the output of Run; set TargetName and IPAddress
        /// before calling it.
        /// </summary>
        public string TargetName;
        public string IPAddress;
        public int Timeout;
        public int MaxPacketByteSize;
        public int Result;

        /// <summary>
        /// Defaults: loopback target, 1000 ms per ping, a largest payload of 1472 bytes and Result
        /// 0.
        /// </summary>
        public ScPathMTUDiscovery()
        {
            IPAddress = "127.0.0.1";
            Timeout = 1000;
            MaxPacketByteSize = 1472;
            Result = 0;
        }
        /// <summary>
        /// Finds the largest unfragmented packet size towards the target
        ///   by a binary search over ping payload sizes.
        /// </summary>
        public override Tables.SdCmdTbl.Status Run()
        {

            // Both exit paths below end this transaction: the failed-send return and the normal
            // end after the DbVar writes.
            Db.TransactionBegin();
            {
                using (var ping = new System.Net.NetworkInformation.Ping())
                {

                    var pingOptions = new PingOptions();
                    pingOptions.DontFragment = true;

                    // lowerPacketSize is the largest payload known to pass (0 at first), and
                    // upperPacketSize is the smallest known to fail, or the maximum; the search
                    // always tries the maximum first.
                    int sizeToUse = MaxPacketByteSize;
                    int upperPacketSize = MaxPacketByteSize;
                    int lowerPacketSize = 0;

                    // Stops once the bounds are adjacent; Result then holds the last passing size
                    // plus 28.
                    while (upperPacketSize - lowerPacketSize > 1)
                    {
                        PingReply pingReply = null;
                        try
                        {
                            // The payload is sizeToUse ASCII 'a' characters, so its byte length
                            // equals sizeToUse.
                            pingReply = ping.Send(IPAddress, Timeout, System.Text.Encoding.ASCII.GetBytes(CreateStringBytes(sizeToUse)), pingOptions);
                        }
                        catch (Exception exception)
                        {
                            // Any send error aborts the whole search and stores nothing, then
                            // ends the transaction.
                            Result = 0;
                            exception.ReportTo(ReportException.To.ServerLegacy | ReportException.To.User, Db, exception.Message + " : " + exception.StackTrace);
                            Db.TransactionEnd();
                            return Tables.SdCmdTbl.Status.Failed;
                        }

                        // Compares the status name as text, which matches only IPStatus.Success;
                        // any other status is handled as too large.
                        if ((pingReply).Status.ToString().Equals("Success"))
                        {
                            // The stored value is the payload plus 28; a passing 1472-byte payload
                            // gives 1500.
                            Result = sizeToUse + 28;
                            // If the maximum passes on the first try, the search ends at once with
                            // Result 1500 at the default maximum.
                            if (sizeToUse == MaxPacketByteSize)
                            {
                                break;
                            }
                            lowerPacketSize = sizeToUse;
                            // With upper 1472, a pass at 736 sets lower to 736 and tries
                            // (736+1472)/2 = 1104 next.
                            sizeToUse = ((sizeToUse + upperPacketSize) / 2);
                        }

                        else
                        {
                            upperPacketSize = sizeToUse;
                            // From the first try at 1472, a failure sets upper to 1472 and tries
                            // (1472+0)/2 = 736 next.
                            sizeToUse = ((sizeToUse + lowerPacketSize) / 2);
                        }
                    }
                }

                // Stored as WSS.<TargetName>.PMTU; with TargetName Gw and Result 1500 the key is
                // WSS.Gw.PMTU and the value 1500.
                DbVar.Set(Db, "WSS." + TargetName + ".PMTU", Result.ToString(), new ObjectName(this));
                string pmtuIP = Result.ToString() + " (" + IPAddress + ")";
                DbVar.Set(Db, "WSS." + TargetName + ".PMTU_IP", pmtuIP, new ObjectName(this));
                Db.TransactionEnd();

            }

            return Tables.SdCmdTbl.Status.Ok;
        }

        /// <summary>
        /// Builds a string of number 'a' characters. For number 3, tempNo is compared as 1, 2 and 3
        /// before 4 ends the loop, giving "aaa"; zero or a negative number gives an empty string.
        /// </summary>
        private string CreateStringBytes(int number)
        {
            string result = string.Empty;
            int tempNo = 1;
            while (tempNo++ <= number)
            {
                result += "a";
            }
            return result;
        }
    }
    #endregion
    #region Advanced COM
    public class ScDCOM : Collector
    {
        /// <summary>
        /// Filled by CollectDCOMProperties and read by the two registry steps, so Run must collect
        /// before those steps.
        /// </summary>
        readonly ArrayList AppIds = new ArrayList();


        public override string ProgressOperation { get { return "ScDCOMDescription_LT"; } }
        /// <summary>
        /// Order matters: rows and AppIds must exist before CollectApplicationPermission and
        /// UpdateDCOMProperties, because the update step selects rows by AppID.
        /// </summary>
        public override Tables.SdCmdTbl.Status Run()
        {
            Db.TransactionBegin();
            CollectDCOMProperties();
            CreateView();
            CollectApplicationPermission();
            UpdateDCOMProperties();
           
            Db.TransactionEnd();
            return Tables.SdCmdTbl.Status.Ok;
        }
       /// <summary>
       /// Defines a grid over six DCOMTbl columns, sorted by caption ascending, under the
       /// Os_LT\DCOM_LT\Applications_LT path.
       /// </summary>
       private void CreateView()
        {
        
            var sql = new Sql(Db, Tables.DCOMTbl.ToString());
        
            sql.AddFields(Tables.DCOMTbl.Caption_LTH,
                                  Tables.DCOMTbl.AuthenticationLevel_LTHD,
                                  Tables.DCOMTbl.RunAsUser_LTH,
                                  Tables.DCOMTbl.LocalService_LTH,
                                  Tables.DCOMTbl.RemoteServerName_LTH,
                                  Tables.DCOMTbl.AppID_LTH);
            sql.AddOrderBy(Tables.DCOMTbl.Caption_LTH, Sql.OrderBy.Ascending);

          new ScGridView(sql,
                               new ObjectName(),
                               @"Os_LT\DCOM_LT\Applications_LT").Write(Db);
        }

        private void CollectDCOMProperties()
        {
            // A fresh row object is made for every WMI instance, so a property missing on one
            // instance stays unset.
            var row = new DCOM();
            // Progress is indeterminate until the WMI count is known; it switches to an item count
            // below.
            ResetProgress(ProgressModeType.Unknown, "GetDCOMSettings_LT");
            try
            {
                using (var managementObjectSearcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_DCOMApplicationSetting"))
                using (var managementObjectCollection = managementObjectSearcher.Get())
                {
                    // With no instances, nothing is written and AppIds stays empty, so the later
                    // registry steps do nothing.
                    if (managementObjectCollection != null && managementObjectCollection.Count > 0)
                    {
                        ResetProgress(ProgressModeType.Items, "GetDCOMSettings_LT", managementObjectCollection.Count);

                        foreach (ManagementObject queryObj in managementObjectCollection)
                        {
                 
                            CheckForCancel();
                            // A fresh row per instance, so a property that is null on this
                            // instance stays unset instead of keeping the previous instance's
                            // value.
                            row = new DCOM();
                            if (queryObj["AppID"] != null)
                            {
                                row.AppID = queryObj["AppID"].ToString();
                                // Only instances that report an AppID are added; duplicates are
                                // not filtered, so a repeated AppID is processed again in the
                                // later steps.
                                AppIds.Add(row.AppID);
                            }
                            if (queryObj["AuthenticationLevel"] != null)
                            {
                                
                                // The numeric WMI value is cast straight to the enum; a number
                                // outside its named members is kept as that number.
                                row.AuthenticationLevel = (DCOMTbl.AuthLevelType)Convert.ToInt32(queryObj["AuthenticationLevel"]);
                            }

                            if (queryObj["Caption"] != null)
                            {

                                row.Caption = queryObj["Caption"].ToString();
                            }
                            if (queryObj["CustomSurrogate"] != null)
                            {

                                row.CustomSurrogate = queryObj["CustomSurrogate"].ToString();
                            }
                            if (queryObj["Description"] != null)
                            {

                                row.Description = queryObj["Description"].ToString();
                            }
                            if (queryObj["EnableAtStorageActivation"] != null)
                            {

                                row.EnableAtStorageActivation = queryObj["EnableAtStorageActivation"].ToString();
                            }
                            if (queryObj["LocalService"] != null)
                            {

                                row.LocalService = queryObj["LocalService"].ToString();
                            }
                            if (queryObj["RemoteServerName"] != null)
                            {

                                row.RemoteServerName = queryObj["RemoteServerName"].ToString();
                            }
                            if (queryObj["RunAsUser"] != null)
                            {

                                row.RunAsUser = queryObj["RunAsUser"].ToString();
                            }
                            if (queryObj["ServiceParameters"] != null)
                            {

                                row.ServiceParameters = queryObj["ServiceParameters"].ToString();
                            }
                            if (queryObj["SettingID"] != null)
                            {

                                row.SettingID = queryObj["SettingID"].ToString();
                            }
                            if (queryObj["UseSurrogate"] != null)
                            {

                                row.UseSurrogate = queryObj["UseSurrogate"].ToString();
                            }

                            // Each row is written as soon as it is filled, so rows written before
                            // an error remain.
                            row.Write(Db);
                            IncrementProgress();
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation goes to the caller rather than being reported like the errors
                // handled below.
                throw;
            }
            catch (Exception e)
            {
                // Any other error ends the loop, is reported to Db and the user, and Run continues
                // with the AppIDs gathered so far.
                e.ReportTo(ReportException.To.Db | ReportException.To.User, Db);
            }
        }
        void CollectApplicationPermission()
        {
            foreach (string appId in AppIds)
            {
                
                // A new collector for each AppID reads two values under that AppID's key with the
                // default registry view.
                RegistryCollector registryCollector = new RegistryCollector(this);                
                registryCollector.CollectValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\AppID\" + appId, "LaunchPermission", SystemView.Default);
                registryCollector.CollectValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\AppID\" + appId, "AccessPermission", SystemView.Default);
            }
        }
        
        void UpdateDCOMProperties()
        {
            foreach (string appId in AppIds)
            {
                // A missing key skips only that AppID; later AppIDs are still examined.
                using (var key = Win.RegKey.Open(string.Format(@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\AppID\{0}", appId)))
                {
                    // A missing key skips only that AppID; later AppIDs are still examined.
                    if (key == null) continue;

                    // The value names are given in lower case here but in mixed case in
                    // CollectApplicationPermission.
                    var data = ReadPermission(key, "launchpermission");
                    if (data != null)
                        ReadLaunchPermission(data, appId);

                    data = ReadPermission(key, "accesspermission");
                    if (data != null)
                        ReadAccessPermission(data, appId);
                }
            }
        }
        private byte[] ReadPermission(Win.RegKey key, string permissionName)
        {
            var __Data = key.GetValue(permissionName);
            // Returns null when the value is absent, and both callers then skip that permission.
            return __Data == null ? null : __Data.Data;
        }

        private void ReadLaunchPermission(byte[] permissionInfo, string appId)
        {
            // The registry bytes are parsed as a binary security descriptor starting at offset 0.
            var sd = permissionInfo == null ?
                       new System.Security.AccessControl.RawSecurityDescriptor(string.Empty) :
                        new System.Security.AccessControl.RawSecurityDescriptor(permissionInfo, 0);
            System.Security.AccessControl.RawAcl dacl = sd.DiscretionaryAcl;
            if (dacl != null)
            {

                // Every ACE before the Network Service one issues an update, so the column ends
                // with the AceType of the last such ACE, or of the last ACE if none matches.
                for (var i = dacl.GetEnumerator(); i.MoveNext(); )
                {
                    var ace = (System.Security.AccessControl.CommonAce)i.Current;
                    if (ace.SecurityIdentifier.IsWellKnown(System.Security.Principal.WellKnownSidType.NetworkServiceSid))
                    {
                        // The combined mask adds 2|4|8|16 = 30 to that ACE. The break then ends
                        // the loop, so neither this ACE nor any later one is written to the table.
                        ace.AccessMask |= ComACLRights.COM_RIGHTS_EXECUTE_LOCAL |   // identifies the right to invoke the COM class locally
                                          ComACLRights.COM_RIGHTS_EXECUTE_REMOTE |  // identifies the right to invoke the COM class remotely
                                          ComACLRights.COM_RIGHTS_ACTIVATE_LOCAL |  // identifies the right to create COM objects locally
                                          ComACLRights.COM_RIGHTS_ACTIVATE_REMOTE;  // identifies the right to create COM objects remotely
                        break;
                    }

                    var dcom = new DCOM();
                    dcom.LaunchPermission = ace.AceType.ToString();
                    var sWhere = new SqlWhere();
                    sWhere.And(Tables.DCOMTbl.AppID_LTH, SqlWhere.Operator.Equal, appId);
                    // Updates only the LaunchPermission column of every row whose AppID equals
                    // appId.
                    dcom.Update(Db, new List<Field> {Tables.DCOMTbl.LaunchPermission_LTH}, sWhere);
                }
            }
        }

        private void ReadAccessPermission(byte[] permissionInfo, string CurrentAppId)
        {
            System.Security.AccessControl.RawSecurityDescriptor sd;
            if (permissionInfo == null)
            {
                 sd = new System.Security.AccessControl.RawSecurityDescriptor(string.Empty);
            }
            else
            {
                 byte [] tempPermissionInfo = null;
                 try
                 {
                     // The descriptor is parsed from a copy twice the original length, with the
                     // second half zero; a 100-byte value gives a 200-byte buffer whose bytes 100
                     // to 199 are 0.
                     tempPermissionInfo = new byte[permissionInfo.Length * 2];
                     for (int count = 0; count < permissionInfo.Length; count++)
                     {
                         tempPermissionInfo[count] = permissionInfo[count];
                     }
                     sd = new System.Security.AccessControl.RawSecurityDescriptor(tempPermissionInfo, 0);
                 }
                 catch (ArgumentException excep)
                 {
                     // A descriptor that fails to parse is reported with its length and AppID, and
                     // no row is updated for this AppID.
                     excep.ReportToAlvovio(string.Format("permissionInfo.Length: {0}, CurrentAppId: {1}", permissionInfo.Length, CurrentAppId));
                     return;
                 }
                
            }
            System.Security.AccessControl.RawAcl dacl = sd.DiscretionaryAcl;
            
           if (dacl != null)
                {

                    for (var i = dacl.GetEnumerator(); i.MoveNext(); )
                    {
                        var ace = (System.Security.AccessControl.CommonAce)i.Current;
                        if (ace.SecurityIdentifier.IsWellKnown(System.Security.Principal.WellKnownSidType.NetworkServiceSid))
                        {
                            ace.AccessMask |= ComACLRights.COM_RIGHTS_EXECUTE_LOCAL |   // identifies the right to invoke the COM class locally
                                              ComACLRights.COM_RIGHTS_EXECUTE_REMOTE |  // identifies the right to invoke the COM class remotely
                                              ComACLRights.COM_RIGHTS_ACTIVATE_LOCAL |  // identifies the right to create COM objects locally
                                              ComACLRights.COM_RIGHTS_ACTIVATE_REMOTE;  // identifies the right to create COM objects remotely
                            break;
                        }

                        var dcom = new DCOM();
                        dcom.AccessPermission = ace.AceType.ToString();
                        var sWhere = new SqlWhere();
                        sWhere.And(Tables.DCOMTbl.AppID_LTH, SqlWhere.Operator.Equal, CurrentAppId);
                        // Same overwrite pattern as in ReadLaunchPermission, applied to the
                        // AccessPermission column.
                        dcom.Update(Db, new List<Field> { Tables.DCOMTbl.AccessPermission_LTH }, sWhere);
                    }
                }
        }
    }

    /// <summary>
    /// Single-bit flags meant to be OR-ed into an access mask: 2, 4, 8 and 16 together give 30.
    /// </summary>
    public class ComACLRights
    {
        public const int COM_RIGHTS_EXECUTE = 1;
        public const int COM_RIGHTS_EXECUTE_LOCAL = 2;
        public const int COM_RIGHTS_EXECUTE_REMOTE = 4;
        public const int COM_RIGHTS_ACTIVATE_LOCAL = 8;
        public const int COM_RIGHTS_ACTIVATE_REMOTE = 16;
    }

    #endregion

    /// <summary>
    /// Service ilaunch protected info collector
    /// </summary> 
    public class ServiceLaunchProtectedInfo
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ServiceLaunchProtectedInfo()
        {

        }
        #endregion
        /// <summary>
        /// This method interops with DLL functions to get ilaunch protect type
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static Tables.ServiceTbl.LaunchProtectedType GetLaunchProtectedConfiguration(string serviceName)
        {
            // Open handle to the service control manager.
           IntPtr scmHandle = IntPtr.Zero;
           IntPtr serviceHandle = IntPtr.Zero;
            try
            {
                // Null machine and database names select the local machine's default service
                // database; a zero handle means the call failed.
                scmHandle = OpenSCManager(null, null, SCM_AccessRights.SC_MANAGER_ALL_ACCESS);
                if (scmHandle == IntPtr.Zero)
                {
                    return Tables.ServiceTbl.LaunchProtectedType.Unknown;
                }

                // Open handle to the service.
                serviceHandle = OpenService(scmHandle, serviceName, Service_AccessRights.SERVICE_ALL_ACCESS);
                if (serviceHandle == IntPtr.Zero)
                {
                    return Tables.ServiceTbl.LaunchProtectedType.Unknown;
                }
                uint bytesNeeded;
                // Query service for launch protected information  
                QueryServiceConfig2(serviceHandle, Service_InfoLevel.SERVICE_CONFIG_LAUNCH_PROTECTED, new IntPtr(0), 0, out bytesNeeded);

                IntPtr buffer = IntPtr.Zero;
                // If a call fails, the exception path returns Unknown.
                buffer = Marshal.AllocHGlobal((int)bytesNeeded);
                QueryServiceConfig2(serviceHandle, Service_InfoLevel.SERVICE_CONFIG_LAUNCH_PROTECTED, buffer, bytesNeeded, out bytesNeeded);

                // The buffer is freed right after being copied into the struct, before the value
                // is returned.
                _SERVICE_LAUNCH_PROTECTED_INFO launchProtectedInfo = (_SERVICE_LAUNCH_PROTECTED_INFO)Marshal.PtrToStructure(buffer, typeof(_SERVICE_LAUNCH_PROTECTED_INFO));
                Marshal.FreeHGlobal(buffer);
                return launchProtectedInfo.ServiceType;
            }
            catch
            {
                return Tables.ServiceTbl.LaunchProtectedType.Unknown;
            }
            finally
            {
                // Runs on every return, including the early Unknown ones, and closes the service
                // handle before the manager handle.
                if (serviceHandle != IntPtr.Zero)
                    CloseServiceHandle(serviceHandle);
                if (scmHandle != IntPtr.Zero)
                    CloseServiceHandle(scmHandle);
            }
         }

            #region Enums

            /// <summary>
            /// System Control Manager Service Access Rights values enum.
            /// </summary>
            public enum SCM_AccessRights : uint
            {
                SC_MANAGER_ALL_ACCESS = 0xF003F, // Includes STANDARD_RIGHTS_REQUIRED,SC_MANAGER_CREATE_SERVICE,SC_MANAGER_ENUMERATE_SERVICE,SC_MANAGER_LOCK,SC_MANAGER_MODIFY_BOOT_CONFIG,SC_MANAGER_QUERY_LOCK_STATUS,SC_MANAGER_CONNECT
                SC_MANAGER_CREATE_SERVICE = 0x0002,
                SC_MANAGER_CONNECT = 0x0001,
                SC_MANAGER_ENUMERATE_SERVICE = 0x0004,
                SC_MANAGER_LOCK = 0x0008,
                SC_MANAGER_MODIFY_BOOT_CONFIG = 0x0020,
                SC_MANAGER_QUERY_LOCK_STATUS = 0x0010
            }

            /// <summary>
            /// Service Access Rights values enum.
            /// </summary>
            public enum Service_AccessRights
            {
                SERVICE_ALL_ACCESS = 983551,
                SERVICE_CHANGE_CONFIG = 2,
                SERVICE_ENUMERATE_DEPENDENTS = 8,
                SERVICE_INTERROGATE = 128,
                SERVICE_PAUSE_CONTINUE = 64,
                SERVICE_QUERY_CONFIG = 1,
                SERVICE_QUERY_STATUS = 4,
                SERVICE_START = 16,
                SERVICE_STOP = 32,
                SERVICE_USER_DEFINED_CONTROL = 256
            }

            /// <summary>
            /// Service launch protecte information enum values
            /// </summary>
            public enum Service_InfoLevel
            {
                SERVICE_CONFIG_DELAYED_AUTO_START_INFO = 3,
                SERVICE_CONFIG_DESCRIPTION = 1,
                SERVICE_CONFIG_FAILURE_ACTIONS = 2,
                SERVICE_CONFIG_FAILURE_ACTIONS_FLAG = 4,
                SERVICE_CONFIG_PREFERRED_NODE = 9,
                SERVICE_CONFIG_PRESHUTDOWN_INFO = 7,
                SERVICE_CONFIG_REQUIRED_PRIVILEGES_INFO = 6,
                SERVICE_CONFIG_SERVICE_SID_INFO = 5,
                SERVICE_CONFIG_TRIGGER_INFO = 8,
                /// <summary>
                /// Info level 12 selects the launch-protected record that
                /// GetLaunchProtectedConfiguration reads.
                /// </summary>
                SERVICE_CONFIG_LAUNCH_PROTECTED = 0x0000000C,
            }
            #endregion

            #region DllImports
            [DllImport("advapi32.dll", SetLastError = true)]
            static extern IntPtr OpenSCManager(string lpMachineName, string lpDatabaseName, ServiceLaunchProtectedInfo.SCM_AccessRights dwDesiredAccess);

            [DllImport("advapi32.dll", SetLastError = true)]
            static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName, ServiceLaunchProtectedInfo.Service_AccessRights dwDesiredAccess);

            [DllImport("advapi32.dll", SetLastError = true)]
            private static extern bool QueryServiceConfig2(IntPtr hService, Service_InfoLevel dwInfoLevel, IntPtr lpBuffer,
                                                            uint cbBufSize, out uint pcbBytesNeeded);

            [DllImport("advapi32.dll", SetLastError = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            private static extern bool CloseServiceHandle(IntPtr hSCObject);

            /// <summary>
            /// Sequential layout lets Marshal.PtrToStructure read the single field directly from
            /// the start of the buffer returned by QueryServiceConfig2.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct _SERVICE_LAUNCH_PROTECTED_INFO
            {
                
                public Tables.ServiceTbl.LaunchProtectedType ServiceType;
            }
            #endregion
    }

}
