/*
 * Probes each endpoint manager's HTTP and/or HTTPS port with a fixed hello request and records a
 * pass or fail row for each distinct address, port and protocol. The constructor does all the
 * work: it loads and sorts the managers, builds ManagerTest entries and runs DoSecarsTest for each
 * on a pool of ten workers. It then gathers each ManagerTest.result and writes them to the
 * database. Workers share AddyPorts and TestUris under locks, and each ManagerTest is locked when
 * its result is set or read.
 */
using Alvovio.Diag.Database;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.HTTP;
using Alvovio.Diag.Tables;
using Alvovio.Help;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using static Alvovio.Diag.Tables.EPClientManagerTbl;
using static Alvovio.Diag.Tables.EPClientSecarsTestTbl;

namespace Alvovio.Diag.Products
{
    public class SecarsTest
    {
        private Db dB;
        public List<EPClientManager> Managers { get; private set; }
        public List<EPClientSecarsTest> Tests { get; private set; }
        private List<string> AddyPorts;

        public List<ManagerTest> ManagerTests;

        //configure ServicePointManager to bypass the check for SSL certificate on the test requests
        private RemoteCertificateValidationCallback mIgnoreCertificates;
        private List<Uri> TestUris = new List<Uri>();

        /// <summary>
        /// A certificate with no policy errors is accepted. One with errors is accepted only for an
        /// HttpWebRequest whose URI theSecarsTest added to TestUris, so other requests made while
        /// the callback is registered still get false.
        /// </summary>
        private bool IgnoreCertificatesForTests(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;
            var webRequest = sender as HttpWebRequest;
            if (webRequest == null)
                return false;
            lock (TestUris)
                return TestUris.Contains(webRequest.RequestUri);
        }

        public SecarsTest(Db db, Derivation derivation)
        {
            dB = db;
            mIgnoreCertificates = IgnoreCertificatesForTests;
            Managers = EPClientManager.LookupForSecarsTest(db, derivation);

            // Sorting by resolved address, ignoring case, fixes the order in which tests are built
            // and queued.
            Managers.Sort((a, b) => { return StringComparer.InvariantCultureIgnoreCase.Compare(a.ResolvedIP, b.ResolvedIP); });

            Tests = new List<EPClientSecarsTest>();
            AddyPorts = new List<string>();

            ServicePointManager.ServerCertificateValidationCallback += mIgnoreCertificates;

            try
            {
                SymThreadPool p = new SymThreadPool(10);

                CreateManagerTests();

                foreach (ManagerTest manager_test in ManagerTests)
                {
                    ManagerTest threadlocal_manager = manager_test;

                    p.Begin(pool => {
                        DoSecarsTest(threadlocal_manager);
                    });
                }
                // If the pool has not finished within the wait, the remaining work is cancelled;
                // tests that never set a result are left out below.
                if (p.Wait(30000) == false)
                    p.Cancel();
            }
            finally
            {
                // Removed in finally so the process-wide callback does not stay attached if
                // building or running the tests throws.
                ServicePointManager.ServerCertificateValidationCallback -= mIgnoreCertificates;
            }

            //Look for the results of the tests.

            foreach (ManagerTest managerTest in ManagerTests)
            {
                // Locked to match the write in theSecarsTest. A null result means the test was
                // skipped for an empty or repeated address, or did not finish.
                lock (managerTest)
                    if (managerTest.result != null)
                        Tests.Add(managerTest.result);
            }

            //Insert the results
            Tests.ForEach(delegate (EPClientSecarsTest test)
            {
                test.Write(dB);
            });
        }

        /// <summary>
        /// One probe: a manager plus the protocol to use. The port comes from the manager's
        /// HttpsPort for https and from HttpPort otherwise, and a worker thread fills in result.
        /// </summary>
        public class ManagerTest
        {
            public EPClientManager manager;
            public int port;
            public Protocol protocol;
            public EPClientSecarsTest result;
            public ManagerTest(EPClientManager m)
            {
                manager = m;
                protocol = m.Protocol;
                SetPort();
            }
            public ManagerTest(EPClientManager m, Protocol p)
            {
                manager = m;
                protocol = p;
                SetPort();
            }
            private void SetPort()
            {
                if (protocol == Protocol.https)
                    port= manager.HttpsPort;
                else
                    port =  manager.HttpPort;
            }
        }

        private void CreateManagerTests()
        {
            ManagerTests = new List<ManagerTest>();

            foreach (EPClientManager manager in Managers)
            {
                var proto = manager.Protocol;
                // A manager that allows either or both protocols gets two entries, one for http
                // and one for https, each with its own port.
                if (proto == Protocol.either || proto == Protocol.both)
                {
                    //Add both http and https tests
                    ManagerTests.Add(new ManagerTest(manager, Protocol.http));
                    ManagerTests.Add(new ManagerTest(manager, Protocol.https));
                }
                else //Protocal Http or Https
                {
                    ManagerTests.Add(new ManagerTest(manager));
                }
            }
        }

        private void DoSecarsTest(ManagerTest manager_test)
        {
            EPClientManager manager = manager_test.manager;
            var protocol = "http://";
            if (manager_test.protocol == Protocol.https)
                protocol = "https://";

            if ((manager.ResolvedIP != "") && IsNewAddress(manager.ResolvedIP, manager_test.port, manager_test.protocol))
                theSecarsTest(protocol, manager_test);
        }

        private bool IsNewAddress(string address, int port, Protocol proto)
        {
            var isNewAddress = true;

            // Key example: address Host1, port 8014 and http give host1|8014|http, so a second
            // manager resolving to HOST1 on the same port and protocol is not tested again.
            var hashKey = address.ToLowerInvariant() + "|" + port + "|" + proto.ToString();

            lock (AddyPorts)
            {
                if (AddyPorts.Contains(hashKey))
                {
                    isNewAddress = false;
                }
                else
                {
                    AddyPorts.Add(hashKey);
                }
            }

            return isNewAddress;
        }

        private void theSecarsTest(string protocol, ManagerTest manager_test)
        {
            var hostname = manager_test.manager.ResolvedIP;

            var theIP = hostname;
            // An address containing a colon is treated as IPv6 and bracketed, e.g. fe80::1 becomes
            // [fe80::1], so the port separator that follows stays unambiguous.
            if (theIP.Contains(":"))
            {
                //We need this to be in brackets to be IPv6 compliant

                theIP = "[" + theIP + "]";
            }

            var port = manager_test.port;

            ResultType result = ResultType.failed;

            string request = protocol + theIP + ":" + port + "/secars/secars.dll?hello,secars";
            lock (TestUris)
                TestUris.Add(new Uri(request));
            var function = WebRequestandResponse(request);

            // The test passes only when the trimmed body exactly matches the expected marker.
            // Otherwise the body, or the Error: text from WebRequestandResponse, is kept with a
            // failed result. A passing HTTPS test gets a message key prefixed to its body.
            if (function.Trim().Equals("<body><h1>OK.</h1>"))
            {
                result = ResultType.passed;

                if (string.Equals(protocol, "https://"))
                    function = "SecarsTest_HTTPS_Message_LT " + function;
            }

            var ethohell = new EPClientSecarsTest(hostname, port, function, result);

            lock (manager_test)
                manager_test.result = ethohell;
        }

        /// <summary>
        /// Reads the whole body as ASCII. Any exception, including a connection or HTTP error, is
        /// returned as Error: followed by its message instead of being thrown.
        /// </summary>
        private string WebRequestandResponse(string httpRequest)
        {
            try
            {
                using (SdWebResponse response = SdWebRequest.GetResponse(httpRequest, null, true))
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader sr = new StreamReader(stream, Encoding.ASCII))
                        {
                            return sr.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return "Error: " + ex.Message;
            }
        }
    }
}
