/*
 * Starts the local servers that the support-case jobs use and the app domains that talk to them,
 * for one test class. The case service and the telemetry receiver are objects here, and a Python
 * FTP server (pyftpdlib) runs as a child process serving a new temporary directory. The
 * constructor starts the servers, waits for the FTP port, seeds the case data and then creates two
 * SettingsDomains with their runners: one whose upload addresses point at the FTP port, and one
 * whose upload addresses point at a port nothing listens on. Dispose releases them in turn and
 * ignores failures when killing the process or deleting the directory.
 */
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
    /// and the telemetry stand-in for the pings. The product runs in a SettingsDomain whose
    /// application settings point every address at these.
    /// </summary>
    public sealed class SfdcStandIns : IDisposable
    {
        /// <summary>
        /// First URL of the case service, used for the domains' settings and the admin calls; Https
        /// is its second URL, passed to the runners.
        /// </summary>
        public string Http { get; }
        public string Https { get; }
        /// <summary>
        /// Directory that the FTP server writes uploads into, so tests can read the uploaded file
        /// back from disk.
        /// </summary>
        public string FtpRoot { get; }
        public int FtpPort { get; }
        /// <summary>
        /// Free port with no listener started on it, used as the upload address of DownRunner.
        /// </summary>
        public int DeadPort { get; }
        public SfdcRunner Runner { get; }
        /// <summary>
        /// The same, in a domain whose upload server is down (nothing listens on its port).
        /// </summary>
        public SfdcRunner DownRunner { get; }

        readonly StubProcess _CaseService = new StubProcess("CaseService");
        readonly Process _Ftp;
        readonly TelemetryServer _Ced = new TelemetryServer();
        /// <summary>
        /// Every domain created, so Dispose can delete their configuration files.
        /// </summary>
        readonly List<SettingsDomain> _Domains = new List<SettingsDomain>();

        public SfdcStandIns()
        {
            Http = _CaseService.Urls[0];
            Https = _CaseService.Urls[1];

            FtpRoot = Path.Combine(Path.GetTempPath(), "sfdc-ftp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(FtpRoot);
            FtpPort = HttpStandIn.FreePort();
            _Ftp = Start("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + FtpPort + " -w -d \"" + FtpRoot + "\" -u UPLOAD_USER -P UPLOAD_PASSWORD");
            // Reads the FTP server's stderr until it closes; the pipe is redirected, and if its
            // buffer filled, the server would block on writing to it.
            new Thread(() => { while (_Ftp.StandardError.ReadLine() != null) { } }) { IsBackground = true }.Start();
            // The constructor does not go on until the FTP server accepts connections, so the
            // first upload does not race its start.
            WaitForPort(FtpPort);
            DeadPort = HttpStandIn.FreePort();

            // Seeds the accounts, products, entitlements and cases before any runner exists.
            Post("/admin/seed", Seed);
            // The working runner uploads to the live FTP port; the second domain differs only in
            // its upload port.
            Runner = StartDomain(FtpPort);
            DownRunner = StartDomain(DeadPort);
        }

        /// <summary>
        /// Creates a domain named "sfdc" plus its index, for example "sfdc0" then "sfdc1". Its
        /// settings send sign-in, web-service and revoke calls to the case service, all three
        /// upload servers to ftpPort, and pings to the telemetry receiver.
        /// </summary>
        SfdcRunner StartDomain(int ftpPort)
        {
            var domain = new SettingsDomain("sfdc" + _Domains.Count, SettingsDomain.PingsTo(_Ced.Port,
                "SfdcAuthProxy", Http + "/AuthenticationServices/rest/identity/1.0/authenticate/saml",
                "SfdcWebService", Http + "/services/Soap/class/WSH",
                "SfdcOAuthRevoke", Http + "/services/oauth2/revoke",
                "EvidenceUploadServer", "ftp://127.0.0.1:" + ftpPort,
                "AgentPickupUploadServer", "ftp://127.0.0.1:" + ftpPort,
                "MFTUploadServer", "ftp://127.0.0.1:" + ftpPort));
            _Domains.Add(domain);
            // The runner is made inside the new domain, so it reads that domain's settings; Init
            // then sets its certificate check.
            var runner = domain.Create<SfdcRunner>();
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

        /// <summary>
        /// Streams are redirected so the process writes nothing to the test's console.
        /// </summary>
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

        /// <summary>
        /// Tries to connect 100 times with 100 ms pauses, about ten seconds plus connect time, and
        /// returns at the first connection that succeeds.
        /// </summary>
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
            // Reached only when every attempt failed, so the fixture fails instead of the tests
            // timing out later.
            throw new InvalidOperationException("nothing listens on port " + port);
        }

        /// <summary>
        /// Waits up to ten seconds for a ping whose text holds every one of parts.
        /// </summary>
        public bool WaitForPing(params string[] parts)
        {
            // A ping matches when its text contains every part given; with no parts, the first
            // ping matches.
            return _Ced.WaitFor(r => Array.TrueForAll(parts, r.ToString().Contains)) != null;
        }

        /// <summary>
        /// Posts JSON as UTF-8 to a path of the case service and returns the response body.
        /// </summary>
        public string Post(string path, string json)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.Encoding = Encoding.UTF8;
                return client.UploadString(Http + path, json);
            }
        }

        /// <summary>
        /// The case service's data as JSON; the tests read tokens and notes from it.
        /// </summary>
        public string State()
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                return client.DownloadString(Http + "/admin/state");
        }

        /// <summary>
        /// Domains first, so their configuration files are deleted; the FTP process is killed and
        /// waited on for up to five seconds, and errors from an exited process or a locked
        /// directory are swallowed.
        /// </summary>
        public void Dispose()
        {
            _Domains.ForEach(d => d.Dispose());
            _CaseService.Dispose();
            try { _Ftp.Kill(); _Ftp.WaitForExit(5000); } catch { }
            _Ced.Dispose();
            try { Directory.Delete(FtpRoot, true); } catch { }
        }
    }
}
