// Stand-in for the file reputation service that the scan engine queries (BeginQuery host name;
// the ReputationServer setting points it here). It is not the real service. It listens on
// 127.0.0.1 and answers the engine stand-in's queries (stubs/SmrEngine):
//   POST /query, body one "sha256 md5 path" a line
//   -> 200, one "sha256 reputation first-seen(unix seconds) prevalence trusted community" a line
// for every queried hash. Known files come from a data file, one a line:
//   sha256 reputation first-seen(yyyy-MM-dd) prevalence trusted(0|1)
// A hash it does not know gets reputation 0, first seen 0, prevalence 0 and no community data.
// Run: RepServer.exe data-file [port]; prints "READY http://127.0.0.1:PORT".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace Alvovio.Stubs
{
    public class RepServer : IDisposable
    {
        class Known { public int Reputation, Prevalence; public long FirstSeen; public bool Trusted; }

        readonly HttpListener _Listener;
        readonly Dictionary<string, Known> _Known = new Dictionary<string, Known>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> _Queried = new List<string>();

        public int Port { get; private set; }

        /// <summary>Hashes asked for so far, in order.</summary>
        public List<string> Queried { get { lock (_Queried) return new List<string>(_Queried); } }

        public RepServer(string dataFile, int port = 0)
        {
            foreach (string line in File.ReadAllLines(dataFile))
            {
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 5 || f[0].StartsWith("#"))
                    continue;
                DateTime first = DateTime.ParseExact(f[2], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                _Known[f[0]] = new Known
                {
                    Reputation = int.Parse(f[1], CultureInfo.InvariantCulture),
                    FirstSeen = (long)(first - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds,
                    Prevalence = int.Parse(f[3], CultureInfo.InvariantCulture),
                    Trusted = f[4] == "1",
                };
            }
            Port = port != 0 ? port : HttpStandIn.FreePort();
            _Listener = HttpStandIn.Listen(Port, Answer);
        }

        void Answer(HttpListenerContext ctx)
        {
            var reply = new StringBuilder();
            int status = 200;
            if (ctx.Request.HttpMethod != "POST" || ctx.Request.Url.AbsolutePath != "/query")
                status = 404;
            else
            {
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                foreach (string line in body.Split('\n'))
                {
                    string[] f = line.Trim().Split(' ');
                    if (f[0].Length == 0)
                        continue;
                    lock (_Queried)
                        _Queried.Add(f[0]);
                    Known k;
                    if (_Known.TryGetValue(f[0], out k))
                        reply.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} 1\n", f[0], k.Reputation, k.FirstSeen, k.Prevalence, k.Trusted ? 1 : 0);
                    else
                        reply.AppendFormat("{0} 0 0 0 0 0\n", f[0]);
                }
            }
            byte[] data = Encoding.UTF8.GetBytes(reply.ToString());
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/plain";
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.Close();
        }

        public void Dispose()
        {
            _Listener.Close();
        }

        static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: RepServer data-file [port]");
                Environment.Exit(2);
            }
            using (var server = new RepServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 0))
                HttpStandIn.Ready(server.Port);
        }
    }
}
