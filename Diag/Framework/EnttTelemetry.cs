using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Text;
using System.Threading;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Builds /entt query strings from fixed and extended parameters. Failed pings are kept in a
    /// static queue and resent after the next successful ping.
    /// </summary>
    public class EnttTelemetry
    {
        internal const string PingParameter = "&ping";
        private string product;
        private string version;
        private string error;
        private string module;
        private string build;
        private string language;
        private List<EnttParameter> ext_params = new List<EnttParameter>();

        public static bool HasFailedPings
        {
            get
            {
                lock (FailedPings)
                {
                    return FailedPings.Count > 0;
                }
            }
        }

        public static bool ProxyRequiresAuthentication
        {
            get { return _ProxyRequiresAuthentication; }
        }

        /// <summary>
        /// Tracks information about an attempt to ping
        /// It is the responsibility of the caller to update attempts between retries
        /// </summary>
        private struct TelemetryParams
        {
            public string parameters;
            public bool use_https;
            public int attempts;

            public TelemetryParams(string p, bool u, int a)
            {
                parameters = p;
                use_https = u;
                attempts = a;
            }
        }

        // This store pings that have failed so that they can be sent later
        // Access should always be guarded with a lock on FailedPings
        private static List<TelemetryParams> FailedPings = new List<TelemetryParams>();

        // Callers: if a ping returns HTTP 407, you can use this to detect
        // that a proxy server might be between you and CED methods and that you
        // should call SpnegoAuthenticator and get credentials
        private static bool _ProxyRequiresAuthentication = false;

        // Called by AttemptThreadWorker to inform this class of a ping result
        private static void OnPingAttempt(string parameters, bool use_https, HttpStatusCode response, int attempt)
        {
            // This is overwritten by every ping result, so it reflects only the most recent
            // attempt.
            _ProxyRequiresAuthentication = (response == HttpStatusCode.ProxyAuthenticationRequired);

            // If the ping was successful, post any pings we might have been expecting to post.
            if ((response == HttpStatusCode.OK) || (response == HttpStatusCode.MovedPermanently) || (response == HttpStatusCode.Found))
            {
                // Success is defined here the same way as IsSuccess: 200, 301 or 302.
                PostQueuedPings();
            }
            else
            {
                // The ping failed and can be tried later
                lock (FailedPings)
                {
                    // However, the caller must know they might have to update the attempt count when resending
                    FailedPings.Add(new TelemetryParams(parameters, use_https, attempt));
                }
            }
        }

        // Post any pings that were unsuccessful previously
        private static void PostQueuedPings()
        {
            List<TelemetryParams> local_copy;
            lock (FailedPings)
            {
                // Copy the list within the lock, then clear
                local_copy = new List<TelemetryParams>(FailedPings);
                FailedPings.Clear();
            }

            foreach (TelemetryParams param in local_copy)
            {
                // Maintaining the same behavior as the old API by not retrying forever, but
                // this sort of logic *should* be implemented in sendCEDRequest
                if (param.attempts < 3)
                {
                    EnttTelemetryThread ettt = new EnttTelemetryThread(param.parameters, param.use_https, param.attempts);
                    // Each resend gets its own thread, and the requests are serialized by
                    // send_mutex inside Run.
                    Thread t = new Thread(ettt.Run);
                    t.Start();
                    // We really don't care if this ping succeeded, if it doesn't will be retried next time
                }
            }
        }

        public EnttTelemetry(string product, string version, string error = null,
                                string module = null,
                                string build = null,
                                string language = null)
        {
            this.product = product;
            this.version = version;
            this.error = error;
            this.module = module;
            this.build = build;
            this.language = language;
        }

        /// <summary>
        /// Reserved names, and null, are refused so that they cannot clash with the fixed fields or
        /// the ping flag. Matching is case-sensitive, so "Product" is accepted.
        /// </summary>
        public bool addExtendedParameter(string parameter_name, string parameter_value = null, bool replace_first_occurrence = true)
        {
            // Disallow invalid parameter names
            if (parameter_name == null || parameter_name.Equals("product") || parameter_name.Equals("version") ||
                parameter_name.Equals("error") || parameter_name.Equals("module") || parameter_name.Equals("build") ||
                parameter_name.Equals("language") || parameter_name.Equals("debug") || parameter_name.Equals("ping"))
            {
                return false;
            }

            if (replace_first_occurrence == true)
            {
                foreach (EnttParameter e in ext_params)
                {
                    // Only the first parameter with this name is updated. Passing false for
                    // replace_first_occurrence lets a name repeat.
                    if (e.name.Equals(parameter_name))
                    {
                        e.value = parameter_value;
                        return true;
                    }
                }
            }


            ext_params.Add(new EnttParameter(parameter_name, parameter_value));
            return true;
        }

        /// <summary>
        /// Returns a URL which can be used for Knowledge or Telemetry requests
        /// </summary>
        /// <param name="use_https">If this is true, use https</param>
        /// <returns>URL which can be used for Knowledge or Telemetry requests</returns>
        public string getCEDURL(bool use_https = false)
        {
            return "http" + (use_https ? "s" : "") + "://" + getServerName(false) + getURLPath();
        }

        /// <summary>
        /// Returns a URL which can be used for Telemetry requests
        /// </summary>
        /// <param name="use_https">If this is true, use https</param>
        /// <returns>URL which can be used for Telemetry requests</returns>
        public string getTelemetryURL(bool use_https = false)
        {
            return getCEDURL(use_https) + PingParameter;
        }

        /// <summary>
        /// Sends a Knowledge request
        /// </summary>
        /// <param name="use_https">If this is true, use https</param>
        /// <param name="timeout_ms">The time to wait for a response from the CED server</param>
        /// <returns>true on success; otherwise false</returns>
        public bool getKnowledgeURL(out string redirect_url, bool use_https = false, int timeout_ms = 10000)
        {
            // Do not allow debug server for Knowledge requests
            bool old_use_debug_server = use_debug_server;
            // This changes a static field that all instances share, so concurrent callers can see
            // the temporary value.
            use_debug_server = false;

            string xml_timestamp;

            bool ret = IsSuccess(sendCEDRequest(getPostData(), out redirect_url, out xml_timestamp, use_https, timeout_ms));
            use_debug_server = old_use_debug_server;

            return ret;
        }

        public int GetPingErrors()
        {
            lock (PingErrorsLock)
            {
                return PingErrors;
            }
        }

        /// <summary>
        /// Builds a comma-delineated string of pings with errors.
        /// </summary>
        /// <returns>A string listing of pings with errors.</returns>
        public string GetPingErrorString()
        {
            StringBuilder sb = new StringBuilder();
            lock (ErrorCounts)
            {
                foreach (KeyValuePair<string, int> kvp in ErrorCounts)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(kvp.Value.ToString() + "x " + kvp.Key);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Stores a copy of ping statistics for later retrieval.
        /// </summary>
        /// <param name="error">Can be anything but should be a unique string identifier.</param>
        private static void LogPingError(string error)
        {
            lock (ErrorCounts)
            {
                int count;
                if (!ErrorCounts.TryGetValue(error, out count))
                {
                    count = 0;
                }
                ErrorCounts[error] = count + 1;
            }
        }

        /// <summary>
        /// Ping the telemetry server.
        /// </summary>
        /// <param name="use_https">If true, https is used; otherwise http.</param>
        /// <param name="timeout_ms">The time to wait for a response in milliseconds.</param>
        /// <returns>true on success; otherwise false.</returns>
        public bool sendTelemetry(bool use_https = false, int timeout_ms = 10000)
        {
            // The ping flag is appended last. Example: product "p", version "1", error "e" gives
            // "product=p&version=1&error=e&ping".
            string post_data = getPostData() + PingParameter;
            string redirect_url;
            string xml_timestamp;
            HttpStatusCode response_code = sendCEDRequest(post_data, out redirect_url, out xml_timestamp, use_https, timeout_ms);
            // Counts as attempt 0. A failure is queued with 0 attempts and so gets three resends.
            OnPingAttempt(post_data, use_https, response_code, 0);
            return IsSuccess(response_code);

        }

        /// <summary>
        /// The CED server returns a response with the date from the server included in the header.
        /// If a call needs to go to LiveUpdate for instance, we can return just the data from the
        /// the header of the CED server response and avoid another server call which will save
        /// time
        /// </summary>
        /// <returns>GMT/UTC timestamp from CED response</returns>
        public string GetResponseTimestampUTC()
        {
            string redirect_url;
            string response_timestamp;
            string post_data = getPostData() + PingParameter;

            bool old_use_debug_server = use_debug_server;
            use_debug_server = false;

            HttpStatusCode response_code = sendCEDRequest(post_data, out redirect_url, out response_timestamp);
            use_debug_server = old_use_debug_server;

            OnPingAttempt(post_data, false, response_code, 0);
            return response_timestamp;
        }

        private bool IsSuccess(HttpStatusCode response_code)
        {
            return ((response_code == HttpStatusCode.MovedPermanently) ||
                    (response_code == HttpStatusCode.Found) ||
                    (response_code == HttpStatusCode.OK));
        }

        public void postTelemetry(bool use_https = false)
        {
            EnttTelemetryThread ettt = new EnttTelemetryThread(getPostData() + PingParameter, use_https);
            Thread t = new Thread(ettt.Run);
            t.Start();
        }

        /*
         * Internal details below
         */

        private string getURLPath()
        {
            return "/entt?" + getPostData();
        }

        private string getPostData()
        {
            StringBuilder postData = new StringBuilder();

            // Substring(1) drops the leading '&'. A null product gives "", and Substring(1) of ""
            // throws.
            postData.Append(encodeParameter("product", product).Substring(1)); // Required, trim "&"
            postData.Append(encodeParameter("version", version));
            postData.Append(encodeParameter("error", error));

            // Empty optional values are left out entirely, while the required fields are always
            // sent, even when null.
            if (language != null && !language.Equals(""))
            {
                postData.Append(encodeParameter("language", language));
            }
            if (module != null && !module.Equals(""))
            {
                postData.Append(encodeParameter("module", module));
            }
            if (build != null && !build.Equals(""))
            {
                postData.Append(encodeParameter("build", build));
            }

            if (ext_params.Count > 0)
            {
                foreach (EnttParameter e in ext_params)
                {
                    postData.Append(encodeParameter(e.name, e.value));
                }
            }

            return postData.ToString();
        }

        /// <summary>
        /// A null name gives "". A null value gives "&amp;name" with no '='.
        /// </summary>
        public static string encodeParameter(string name, string value)
        {
            if (name == null)
            {
                return "";
            }

            StringBuilder s = new StringBuilder("&");

            s.Append(percentEncode(name));

            if (value != null)
            {
                s.Append("=");
                s.Append(percentEncode(value));
            }

            return s.ToString();
        }

        /**
         *  Extended Percent Encoding (RFC5987)
         *  .NET has no way to URLencode a string of bytes, only *which* bytes are alnum vs. safe punctution
         *  http://msdn.microsoft.com/en-us/library/system.net.webutility.urlencode.aspx
         *  RFC5987 indicates that only unreserved characters are permitted to be encoded in their regular ASCII form:
         *  See RFC3986: Uniform Resource Identifier (URI): Generic Syntax
         *  All letters ALPHA (%41-%5a, %61-%7a)
         *  digits DIGIT (%30-%39)
         *  -._~ (%2D, %2E, %5F, %7E), and the rest must be encoded as %XX. 
         *    
         */
        private static string percentEncode(string s)
        {
            StringBuilder enc = new StringBuilder();
            // Encodes the UTF-8 bytes, so a character outside ASCII becomes several %XX groups.
            // Example: "é" gives "%C3%A9", and a space gives "%20".
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                enc.Append(percentEncode(b));
            }
            return enc.ToString();
        }

        private static string percentEncode(byte b)
        {
            try
            {
                if (((b >= 0x41 && b <= 0x5a) || (b >= 0x61 && b <= 0x7a) || (b >= 0x30 && b <= 0x39) || (b == 0x2d) || (b == 0x2e) || (b == 0x5f) || (b == 0x7e)))
                {
                    char ch = (char)b;
                    return ch.ToString();
                }
                else
                {
                    return string.Format("%{0:X2}", b);
                }
            }
            catch { }
            return string.Empty;
        }

        private static string getServerName(bool useDebugServer)
        {
            // The CedServer setting (host or host:port) points every request at another server.
            string server = Alvovio.Help.Settings.ApplicationSettings.Get("CedServer", null);
            if (server != null) return server;

            if (useDebugServer)
            {
                return "telemetry-stg.example";
            }
            else
            {
                return "telemetry.example";
            }
        }

        public static NetworkCredential ProxyCredentials { private get; set; }

        public static bool use_debug_server = false;

        // This class is for async ping support when we don't care about the result
        class EnttTelemetryThread
        {
            private bool use_https;
            private string post_data;
            private int attempts;

            // Pings handed to a thread and not yet answered or failed (WaitForPostedPings).
            internal static int Pending;

            public EnttTelemetryThread(string parameters, bool use_https, int prior_attempts = 0)
            {
                post_data = parameters;
                this.use_https = use_https;
                attempts = prior_attempts;
                Interlocked.Increment(ref Pending);
            }

            // NOTE: the thread calling sendCEDRequest completes a request then returns, but net_Framework doesn't actually
            //       terminate the socket as expected after returning. We need to serialize requests to not use too many sockets.

            private static Object send_mutex = new Object();

            public void Run()
            {
                string redirect_url, response_timestamp;
                HttpStatusCode response = 0;

                try
                {
                    // Only allow so many threads to get here at a time to not use so many sockets. Always allow a single request at a time.
                    lock (send_mutex)
                    {
                        response = sendCEDRequest(post_data, out redirect_url, out response_timestamp, use_https);
                    }
                }
                catch { }

                // Counts this send as one more attempt, and a failure is queued with that count.
                EnttTelemetry.OnPingAttempt(post_data, use_https, response, (attempts + 1));
                Interlocked.Decrement(ref Pending);
            }
        }

        /// <summary>
        /// Waits up to timeout_ms for the pings posted on their own threads; a process that ends
        /// at once (Environment.Exit) drops those still waiting for send_mutex.
        /// </summary>
        public static bool WaitForPostedPings(int timeout_ms)
        {
            return SpinWait.SpinUntil(() => Volatile.Read(ref EnttTelemetryThread.Pending) == 0, timeout_ms);
        }

        /// <summary>
        /// Posts the parameters to /entt on the CED server. Returns the server's status (0 when no
        /// answer came), the redirect target from Location and the server's Date header. Redirects
        /// are not followed, so a knowledge request gets its redirect target.
        /// </summary>
        static HttpStatusCode sendCEDRequest(string parameters, out string redirect_url, out string response_timestamp, bool use_https = false, int timeout_ms = 10000, int attempt = 0)
        {
            redirect_url = "";
            response_timestamp = "";
            HttpStatusCode status = 0;
            string error = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http" + (use_https ? "s" : "") + "://" + getServerName(use_debug_server) + "/entt");
                request.Method = "POST";
                request.KeepAlive = false;
                request.AllowAutoRedirect = false;
                request.Timeout = timeout_ms;
                request.ContentType = "application/x-www-form-urlencoded";
                if (ProxyCredentials != null && request.Proxy != null) request.Proxy.Credentials = ProxyCredentials;
                byte[] body = Encoding.UTF8.GetBytes(parameters);
                request.ContentLength = body.Length;
                using (var stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    status = response.StatusCode;
                    redirect_url = response.Headers[HttpResponseHeader.Location] ?? "";
                    response_timestamp = response.Headers[HttpResponseHeader.Date] ?? "";
                }
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response != null)
                {
                    using (response)
                    {
                        status = response.StatusCode;
                        response_timestamp = response.Headers[HttpResponseHeader.Date] ?? "";
                    }
                }
                error = e.Status.ToString();
            }
            catch (Exception e)
            {
                error = e.GetType().Name;
            }

            if (!((status == HttpStatusCode.OK) || (status == HttpStatusCode.MovedPermanently) || (status == HttpStatusCode.Found)))
            {
                lock (PingErrorsLock)
                {
                    PingErrors++;
                }
                LogPingError(status != 0 ? ((int)status).ToString() : error);
            }
            return status;
        }

        private static readonly object PingErrorsLock = new Object();
        private static int PingErrors = 0;
        private static readonly Dictionary<string, int> ErrorCounts = new Dictionary<string, int>();

        private class EnttParameter
        {
            public string name;
            public string value;

            public EnttParameter(string name, string value)
            {
                this.name = name;
                this.value = value;
            }
        }
    }
}
