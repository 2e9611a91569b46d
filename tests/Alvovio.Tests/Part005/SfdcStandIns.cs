using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Alvovio.Stubs;

namespace Alvovio.Tests
{
    /// <summary>
    /// Starts what the support-case jobs talk to, all on 127.0.0.1: the CaseService stand-in
    /// (sign-in, OAuth, case web service), Debian's pyftpdlib FTP server as the upload server,
    /// and a listener that collects telemetry pings. The product runs in its own AppDomain whose
    /// application settings point every address at these.
    /// </summary>
    public sealed class SfdcStandIns : IDisposable
    {
        public string Http { get; }
        public string Https { get; }
        public string FtpRoot { get; }
        public int FtpPort { get; }
        public int DeadPort { get; }
        public SfdcRunner Runner { get; }
        /// <summary>
        /// The same, in a domain whose upload server is down (nothing listens on its port).
        /// </summary>
        public SfdcRunner DownRunner { get; }

        readonly Process _CaseService, _Ftp;
        readonly HttpListener _Ced;
        readonly List<string> _Pings = new List<string>();
        readonly List<AppDomain> _Domains = new List<AppDomain>();
        readonly List<string> _Configs = new List<string>();

        public SfdcStandIns()
        {
            var exe = FindCaseService();
            _CaseService = Start("mono", "\"" + exe + "\"");
            var ready = _CaseService.StandardOutput.ReadLine() ?? "";
            if (!ready.StartsWith("READY"))
                throw new InvalidOperationException("CaseService did not start: " + ready + _CaseService.StandardError.ReadToEnd());
            var parts = ready.Split(' ');
            Http = parts[1];
            Https = parts[2];
            new Thread(() => { while (_CaseService.StandardOutput.ReadLine() != null) { } }) { IsBackground = true }.Start();

            FtpRoot = Path.Combine(Path.GetTempPath(), "sfdc-ftp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(FtpRoot);
            FtpPort = HttpStandIn.FreePort();
            _Ftp = Start("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + FtpPort + " -w -d \"" + FtpRoot + "\" -u UPLOAD_USER -P UPLOAD_PASSWORD");
            new Thread(() => { while (_Ftp.StandardError.ReadLine() != null) { } }) { IsBackground = true }.Start();
            WaitForPort(FtpPort);
            DeadPort = HttpStandIn.FreePort();

            int cedPort = HttpStandIn.FreePort();
            _Ced = new HttpListener();
            _Ced.Prefixes.Add("http://127.0.0.1:" + cedPort + "/");
            _Ced.Start();
            new Thread(CollectPings) { IsBackground = true }.Start();

            Post("/admin/seed", Seed);
            Runner = StartDomain(cedPort, FtpPort);
            DownRunner = StartDomain(cedPort, DeadPort);
        }

        SfdcRunner StartDomain(int cedPort, int ftpPort)
        {
            var config = Path.GetTempFileName();
            _Configs.Add(config);
            File.WriteAllText(config, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" +
                Setting("SfdcAuthProxy", Http + "/AuthenticationServices/rest/identity/1.0/authenticate/saml") +
                Setting("SfdcWebService", Http + "/services/Soap/class/WSH") +
                Setting("SfdcOAuthRevoke", Http + "/services/oauth2/revoke") +
                Setting("EvidenceUploadServer", "ftp://127.0.0.1:" + ftpPort) +
                Setting("AgentPickupUploadServer", "ftp://127.0.0.1:" + ftpPort) +
                Setting("MFTUploadServer", "ftp://127.0.0.1:" + ftpPort) +
                Setting("CedServer", "127.0.0.1:" + cedPort) +
                Setting("TelemetryUrl", "http://127.0.0.1:" + cedPort + "/n/p") +
                "</appSettings></configuration>");
            var domain = AppDomain.CreateDomain("sfdc" + _Domains.Count, null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = config
            });
            _Domains.Add(domain);
            var runner = (SfdcRunner)domain.CreateInstanceAndUnwrap(typeof(SfdcRunner).Assembly.FullName, typeof(SfdcRunner).FullName);
            runner.Init(Https);
            return runner;
        }

        /// <summary>
        /// Alice's account holds one entitlement with two products and an open and a closed case;
        /// Bob's account holds none; Carol can sign in but is not a portal user.
        /// </summary>
        const string Seed = @"{
  'users': [
    { 'username': 'alice@example.com', 'password': 'right-pw', 'uid': 'UID-A', 'email': 'alice@example.com', 'firstName': 'Alice', 'lastName': 'Able' },
    { 'username': 'bob@example.com', 'password': 'bob-pw', 'uid': 'UID-B', 'email': 'bob@example.com', 'firstName': 'Bob', 'lastName': 'Baker' },
    { 'username': 'carol@example.com', 'password': 'carol-pw', 'uid': 'UID-C', 'email': 'carol@example.com', 'portal': false } ],
  'accounts': [ { 'Id': 'ACC-A', 'Name': 'Acme' }, { 'Id': 'ACC-B', 'Name': 'Bobco' } ],
  'contacts': [
    { 'Id': 'CON-A', 'AccountId': 'ACC-A', 'Email': 'alice@example.com', 'SymAccount_User_ID__c': 'UID-A', 'Name': 'Alice Able' },
    { 'Id': 'CON-B', 'AccountId': 'ACC-B', 'Email': 'bob@example.com', 'SymAccount_User_ID__c': 'UID-B', 'Name': 'Bob Baker' } ],
  'products': [
    { 'Id': 'PRD-EP', 'Name': 'Endpoint Protection', 'Product_Family__c': 'Endpoint', 'InActive__c': false },
    { 'Id': 'PRD-DLP', 'Name': 'Data Loss Prevention', 'Product_Family__c': 'Information', 'InActive__c': false } ],
  'versions': [
    { 'Id': 'VER-1', 'Name': '14.3', 'Product__c': 'PRD-EP', 'EOPS__c': '2099-12-31' },
    { 'Id': 'VER-2', 'Name': '14.2', 'Product__c': 'PRD-EP' },
    { 'Id': 'VER-OLD', 'Name': '12.1', 'Product__c': 'PRD-EP', 'EOPS__c': '2001-01-01' },
    { 'Id': 'VER-DLP', 'Name': '16.0', 'Product__c': 'PRD-DLP', 'EOPS__c': '2099-12-31' } ],
  'entitlements': [
    { 'Id': 'ENT-A', 'AccountId': 'ACC-A', 'Name': 'Support Essential', 'Type': 'Essential', 'Status': 'Active', 'ProductIds': [ 'PRD-EP', 'PRD-DLP', 'PRD-EP' ] } ],
  'cases': [
    { 'Id': 'CASE-42', 'CaseNumber': '00000042', 'AccountId': 'ACC-A', 'ContactId': 'CON-A', 'Product_ESS__c': 'PRD-EP', 'Product_Version_ESS__c': 'VER-1', 'Subject': 'Old open case', 'Status': 'Open' },
    { 'Id': 'CASE-43', 'CaseNumber': '00000043', 'AccountId': 'ACC-A', 'ContactId': 'CON-A', 'Product_ESS__c': 'PRD-EP', 'Subject': 'Old closed case', 'Status': 'Closed' } ]
}";

        static string Setting(string key, string value)
        {
            return "<add key=\"" + key + "\" value=\"" + value + "\" />";
        }

        /// <summary>
        /// The stand-in's build output, built here first when it is not there yet.
        /// </summary>
        static string FindCaseService()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs", "CaseService")))
                dir = dir.Parent;
            if (dir == null)
                throw new InvalidOperationException("stubs/CaseService not found");
            var project = Path.Combine(dir.FullName, "stubs", "CaseService");
            var exe = Path.Combine(project, "bin", "Debug", "net48", "CaseService.exe");
            if (!File.Exists(exe))
            {
                var build = Start("dotnet", "build \"" + project + "\" -nologo -v:q");
                build.StandardOutput.ReadToEnd();
                build.WaitForExit();
            }
            return exe;
        }

        static Process Start(string exe, string args)
        {
            return Process.Start(new ProcessStartInfo(exe, args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
            });
        }

        static void WaitForPort(int port)
        {
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("nothing listens on port " + port);
        }

        void CollectPings()
        {
            while (_Ced.IsListening)
            {
                try
                {
                    var ctx = _Ced.GetContext();
                    using (var r = new StreamReader(ctx.Request.InputStream))
                    {
                        var text = ctx.Request.Url.Query + "&" + r.ReadToEnd();
                        lock (_Pings) _Pings.Add(text);
                    }
                    ctx.Response.StatusCode = 200;
                    ctx.Response.Close();
                }
                catch
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Waits up to ten seconds for a ping whose text holds every one of parts.
        /// </summary>
        public bool WaitForPing(params string[] parts)
        {
            for (int i = 0; i < 100; i++)
            {
                lock (_Pings)
                    foreach (var p in _Pings)
                        if (Array.TrueForAll(parts, part => p.Contains(part)))
                            return true;
                Thread.Sleep(100);
            }
            return false;
        }

        public string Post(string path, string json)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.Encoding = Encoding.UTF8;
                return client.UploadString(Http + path, json);
            }
        }

        public string State()
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                return client.DownloadString(Http + "/admin/state");
        }

        public void Dispose()
        {
            foreach (var d in _Domains)
                try { AppDomain.Unload(d); } catch { }
            foreach (var p in new[] { _CaseService, _Ftp })
                try { p.Kill(); p.WaitForExit(5000); } catch { }
            try { _Ced.Close(); } catch { }
            try { Directory.Delete(FtpRoot, true); _Configs.ForEach(File.Delete); } catch { }
        }
    }
}
