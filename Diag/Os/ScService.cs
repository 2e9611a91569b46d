using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// One service or driver a product expects, with how each finding about it is judged
    /// (installed, exit code, running, start mode, logon account).
    /// </summary>
    public class ScService : ScriptItem
    {
        /// <summary>
        /// Start modes as flags, so a set of them can be accepted.
        /// </summary>
        [Flags]
        public enum StartMode
        {
            Boot = 1,
            System = 2,
            Auto = 4,
            Demand = 8,
            Disabled = 16,
            AnyNotDisabled = Boot | System | Auto | Demand,
            NotDisabled = AnyNotDisabled,
            Any = AnyNotDisabled | Disabled,
        }

        public ScService()
        {
            StatusIfNotInstalled = SdRptTbl.StatusType.Error;
            StatusIfRunning = SdRptTbl.StatusType.Ok;
            StatusIfNotRunning = SdRptTbl.StatusType.Ok;
            StatusIfLoginUserNotSystemAccount = SdRptTbl.StatusType.Ignore;
            AcceptableStartModes = StartMode.Any;
            OkExitCodes = new int[] { 0, 1077 };
            PrivsOn = new ServicePrivs();
            PrivsOff = new ServicePrivs();
        }

        public ScService(string serviceName)
            : this()
        {
            ServiceName = serviceName;
        }

        /// <summary>
        /// A service that must run (stopped is an Error), in one of the given start modes, ending
        /// with one of the given exit codes; the two flags turn on the logon account tests.
        /// </summary>
        public ScService(string serviceName, StartMode acceptableStartModes, int[] okExitCodes, bool mustBeRunning,
                         bool testLoginUserPermissionsIfNotSystemAccount, bool testLoginUserGroupMembershipIfNotSystemAccount)
            : this(serviceName)
        {
            AcceptableStartModes = acceptableStartModes;
            OkExitCodes = okExitCodes;
            if (mustBeRunning)
                StatusIfNotRunning = SdRptTbl.StatusType.Error;
            TestLoginUserPermissionsIfNotSystemAccount = testLoginUserPermissionsIfNotSystemAccount;
            TestLoginUserGroupMembershipIfNotSystemAccount = testLoginUserGroupMembershipIfNotSystemAccount;
        }

        public string ServiceName { get; set; }
        public bool IsADriver { get; set; }
        public SdRptTbl.StatusType StatusIfNotInstalled { get; set; }
        public SdRptTbl.StatusType StatusIfRunning { get; set; }
        public SdRptTbl.StatusType StatusIfNotRunning { get; set; }
        public SdRptTbl.StatusType StatusIfLoginUserNotSystemAccount { get; set; }
        public bool TestLoginUserPermissionsIfNotSystemAccount { get; set; }
        public bool TestLoginUserGroupMembershipIfNotSystemAccount { get; set; }
        public StartMode AcceptableStartModes { get; set; }
        public int[] OkExitCodes { get; set; }

        /// <summary>
        /// MSI features of which one must be installed locally for a missing service to matter;
        /// null when none is required.
        /// </summary>
        public IEnumerable<string> MSIFeatureList { get; set; }

        public ServicePrivs PrivsOn { get; set; }
        public ServicePrivs PrivsOff { get; set; }

        public SdRptTbl.StatusType InterpretInstallStatus(bool installed)
        {
            return installed ? SdRptTbl.StatusType.Ok : StatusIfNotInstalled;
        }

        public SdRptTbl.StatusType InterpretExitCode(int exitCode)
        {
            return (OkExitCodes == null || OkExitCodes.Contains(exitCode)) ? SdRptTbl.StatusType.Ok : SdRptTbl.StatusType.Error;
        }

        public SdRptTbl.StatusType InterpretStartMode(ServiceTbl.ServiceStartMode mode)
        {
            if (mode < ServiceTbl.ServiceStartMode.BootStart || mode > ServiceTbl.ServiceStartMode.Disabled)
                return SdRptTbl.StatusType.NoData;
            // ServiceStartMode numbers Boot..Disabled as 0..4, the flags as 1..16.
            var flag = (StartMode)(1 << (int)mode);
            return (AcceptableStartModes & flag) != 0 ? SdRptTbl.StatusType.Ok : SdRptTbl.StatusType.Error;
        }
    }

    /// <summary>
    /// A privilege (LSA account right) the logon account of a service must or must not hold.
    /// </summary>
    public class UserPrivs
    {
        public enum Privilege
        {
            SeServiceLogonRight,
            SeBatchLogonRight,
            SeInteractiveLogonRight,
            SeNetworkLogonRight,
            SeDenyServiceLogonRight,
            SeDenyBatchLogonRight,
            SeDenyInteractiveLogonRight,
            SeDenyNetworkLogonRight,
        }

        public UserPrivs() { }
        public UserPrivs(Privilege privItem) { PrivItem = privItem; }

        public Privilege PrivItem { get; set; }
    }

    public class ServicePrivs
    {
        public ServicePrivs() { Privs = new List<UserPrivs>(); }
        public List<UserPrivs> Privs { get; private set; }
    }

    /// <summary>
    /// Writes a ServiceTbl row for each listed service that the system has (through WMI, so
    /// drivers are found too); a service the system lacks gets no row.
    /// </summary>
    public class ScServices : Collector<ScService>
    {
        public ScServices() { }

        public ScServices(List<ScService> services)
        {
            Items = services;
        }

        public override string ProgressOperation
        {
            get { return "ScServicesDescription_LT"; }
        }

        public override SdCmdTbl.Status Run()
        {
            Sql.TransactionBegin(Db);
            var files = new FileInfoCollector(Db);
            foreach (var item in Items)
            {
                foreach (ManagementObject mo in ServiceQuery.Get("WHERE Name = '" + item.ServiceName.Replace("'", "\\'") + "'"))
                    using (mo) ServiceQuery.ToRow(mo, files).Write(Db);
            }
            Sql.TransactionEnd(Db);
            return SdCmdTbl.Status.Complete;
        }
    }

    /// <summary>
    /// Writes a ServiceTbl row for every service and driver of the system.
    /// </summary>
    public class ScServicesAll : Collector
    {
        public ScServicesAll() { }

        public ScServicesAll(ScriptBackgroundWorker bw)
            : base(bw)
        {
        }

        public override string ProgressOperation
        {
            get { return "ScServicesDescription_LT"; }
        }

        public override SdCmdTbl.Status Run()
        {
            Sql.TransactionBegin(Db);
            var files = new FileInfoCollector(Db);
            foreach (ManagementObject mo in ServiceQuery.Get(string.Empty))
            {
                using (mo) ServiceQuery.ToRow(mo, files).Write(Db);
                if (BackgroundWorker != null) BackgroundWorker.CheckForCancel();
            }
            Sql.TransactionEnd(Db);
            return SdCmdTbl.Status.Complete;
        }
    }

    internal static class ServiceQuery
    {
        internal static ManagementObjectCollection Get(string where)
        {
            var searcher = new ManagementObjectSearcher(@"\\.\ROOT\cimv2", "SELECT * FROM Win32_BaseService " + where);
            return searcher.Get();
        }

        internal static Service ToRow(ManagementObject mo, FileInfoCollector files)
        {
            var row = new Service();
            row.ServiceName = (string)mo["Name"];
            row.DisplayName = (string)mo["DisplayName"];
            row.ExitCode = Convert.ToInt32(mo["ExitCode"] ?? 0);
            row.LogonAs = (string)mo["StartName"];
            string type = (string)mo["ServiceType"] ?? string.Empty;
            // ServiceTypeBasic knows only Driver (0); every other service is stored as 1.
            row.ServiceTypeBasic = type.EndsWith("Driver") ? ServiceTbl.ServiceTypeBasic.Driver : (ServiceTbl.ServiceTypeBasic)1;
            row.ServiceStatus = ToStatus((string)mo["State"]);
            row.ServiceStartMode = ToStartMode((string)mo["StartMode"]);
            string image = ImagePath((string)mo["PathName"]);
            if (!string.IsNullOrEmpty(image))
            {
                try { row.FileId = files.CollectFileInfo(image, SystemView.Native); }
                catch (Exception) { }
            }
            return row;
        }

        /// <summary>
        /// Windows numbers: Stopped 1, Start Pending 2, Stop Pending 3, Running 4, Continue
        /// Pending 5, Pause Pending 6, Paused 7.
        /// </summary>
        static ServiceTbl.ServiceStatus ToStatus(string state)
        {
            int i = Array.IndexOf(new[] { "Stopped", "Start Pending", "Stop Pending", "Running", "Continue Pending", "Pause Pending", "Paused" }, state);
            return (ServiceTbl.ServiceStatus)(i + 1);
        }

        static ServiceTbl.ServiceStartMode ToStartMode(string mode)
        {
            switch (mode)
            {
                case "Boot": return ServiceTbl.ServiceStartMode.BootStart;
                case "System": return ServiceTbl.ServiceStartMode.SystemStart;
                case "Auto": return ServiceTbl.ServiceStartMode.AutoStart;
                case "Manual": return ServiceTbl.ServiceStartMode.DemandStart;
                case "Disabled": return ServiceTbl.ServiceStartMode.Disabled;
                default: return ServiceTbl.ServiceStartMode._Invalid;
            }
        }

        /// <summary>
        /// The executable of a service command line: quoted or up to ".exe"/".sys", with the
        /// kernel forms (\??\, \SystemRoot\, system32\...) made into ordinary paths.
        /// </summary>
        internal static string ImagePath(string pathName)
        {
            if (string.IsNullOrEmpty(pathName)) return null;
            string p = pathName.Trim();
            if (p.StartsWith("\""))
                p = p.Substring(1, Math.Max(0, p.IndexOf('"', 1) - 1));
            else
            {
                int i = p.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
                if (i > 0) p = p.Substring(0, i + 4);
            }
            if (p.StartsWith(@"\??\")) p = p.Substring(4);
            if (p.StartsWith(@"\SystemRoot\", StringComparison.OrdinalIgnoreCase)) p = "%SystemRoot%" + p.Substring(11);
            else if (p.StartsWith(@"system32\", StringComparison.OrdinalIgnoreCase)) p = @"%SystemRoot%\" + p;
            return Environment.ExpandEnvironmentVariables(p);
        }
    }
}
