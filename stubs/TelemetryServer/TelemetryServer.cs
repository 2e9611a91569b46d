// Stand-in for the telemetry servers that Alvovio pings: the CED server (POST /entt, usage and
// error pings and knowledge requests) and the QARS server (SelsarexTelemetry, POST /n/p?module=...).
// It is not the real service. It listens on 127.0.0.1 and records every request it receives.
//  - /entt with a "ping" field: 200. Without it (knowledge request): 302 to /kb/<error> here.
//  - any other POST: 200, body = number of requests recorded so far.
//  - GET: a plain-text page listing the recorded requests, one a line.
// Run: TelemetryServer.exe [port]; prints "READY http://127.0.0.1:PORT", then one line a request.
// Point the CedServer setting at 127.0.0.1:PORT and the TelemetryUrl setting at http://127.0.0.1:PORT/n/p.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace Alvovio.Stubs
{
    /// <summary>One request as the stand-in received it.</summary>
    public class TelemetryRecord
    {
        public string Method { get; set; }
        public string Path { get; set; }
        public NameValueCollection Query { get; set; }
        public string Body { get; set; }
        /// <summary>The url-encoded body's fields.</summary>
        public NameValueCollection Form { get; set; }

        public override string ToString()
        {
            return Method + " " + Path + (Query.Count > 0 ? "?" + Query : "") + (Body.Length > 0 ? " " + Body : "");
        }
    }

    public class TelemetryServer : IDisposable
    {
        private readonly HttpListener _Listener;
        private readonly object _Busy = new object();
        private readonly List<TelemetryRecord> _Records = new List<TelemetryRecord>();

        public int Port { get; private set; }

        /// <summary>Starts listening on 127.0.0.1:port; port 0 takes a free port.</summary>
        public TelemetryServer(int port = 0)
        {
            Port = port != 0 ? port : HttpStandIn.FreePort();
            // One request at a time, so Dispose waits for the one being answered.
            _Listener = HttpStandIn.Listen(Port, context => { lock (_Busy) Answer(context); });
        }

        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }

        public List<TelemetryRecord> Records
        {
            get { lock (_Records) return new List<TelemetryRecord>(_Records); }
        }

        /// <summary>Waits until a recorded request matches, or the timeout passes (then null).</summary>
        public TelemetryRecord WaitFor(Func<TelemetryRecord, bool> match, int timeoutMs = 10000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (_Records)
            {
                while (true)
                {
                    TelemetryRecord found = _Records.FirstOrDefault(match);
                    if (found != null) return found;
                    int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0) return null;
                    Monitor.Wait(_Records, left);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var record = new TelemetryRecord
            {
                Method = request.HttpMethod,
                Path = request.Url.AbsolutePath,
                Query = HttpUtility.ParseQueryString(request.Url.Query),
                Body = body,
                Form = HttpUtility.ParseQueryString(body),
            };
            int count;
            if (request.HttpMethod != "GET")
            {
                lock (_Records)
                {
                    _Records.Add(record);
                    count = _Records.Count;
                    Monitor.PulseAll(_Records);
                }
                Console.WriteLine(record);
            }
            else
            {
                count = Records.Count;
            }

            HttpListenerResponse response = context.Response;
            string text;
            if (request.HttpMethod == "GET")
            {
                text = string.Join("\n", Records.Select(r => r.ToString())) + "\n";
                response.ContentType = "text/plain";
            }
            else if (record.Path == "/entt" && !record.Form.AllKeys.Contains("ping") && !(record.Form.GetValues(null) ?? new string[0]).Contains("ping"))
            {
                response.StatusCode = 302;
                response.RedirectLocation = BaseUrl + "/kb/" + Uri.EscapeDataString(record.Form["error"] ?? "");
                text = "";
            }
            else
            {
                text = count.ToString();
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>Closes the listener once the request being answered, if any, is done.</summary>
        public void Dispose()
        {
            lock (_Busy) _Listener.Close();
        }

        public static void Main(string[] args)
        {
            using (var server = new TelemetryServer(args.Length > 0 ? int.Parse(args[0]) : 0))
                HttpStandIn.Ready(server.Port);
        }
    }
}
