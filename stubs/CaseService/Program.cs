// Stand-in for the support-case servers that SfdcSession, OAuth and WshService call:
//  - the authentication proxy (user/password sign-in, and the SSO page's sign-in), which answers
//    with the signed-in user and a JWT;
//  - the OAuth server: /services/oauth2/token (HTTPS, as OAuth requires) turns that JWT into an
//    access token, /services/oauth2/revoke drops one;
//  - the case web service (SOAP Request(businessUnit, className, methodName, arguments)), see
//    WshStandIn.cs;
//  - the agent tools' session check, GET /services/session/validate?sessionId=&technicianId=:
//    the case number of the case its "sessions" row names, as {"ID":...}.
// Everything is held in memory. POST /admin/seed adds accounts, contacts, users, products,
// versions, entitlements, cases and sessions (JSON arrays by those names); GET /admin/state shows the store.
// Usage: mono CaseService.exe [--port N] [--https-port N]   (0 or missing: a free port)
// Prints "READY http://127.0.0.1:N https://127.0.0.1:M" once listening, then serves until killed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CaseService
{
    public static class Program
    {
        static readonly byte[] JwtKey = Guid.NewGuid().ToByteArray();
        static string HttpsBase;

        public static void Main(string[] args)
        {
            int port = IntArg(args, "--port"), httpsPort = IntArg(args, "--https-port");
            if (port == 0) port = Alvovio.Stubs.HttpStandIn.FreePort();
            if (httpsPort == 0) httpsPort = Alvovio.Stubs.HttpStandIn.FreePort();

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() => Serve(listener)) { IsBackground = true }.Start();

            var tls = new TcpListener(IPAddress.Loopback, httpsPort);
            tls.Start();
            HttpsBase = "https://127.0.0.1:" + httpsPort;
            var cert = MakeCertificate();
            new Thread(() => ServeTls(tls, cert)) { IsBackground = true }.Start();

            Console.WriteLine("READY http://127.0.0.1:" + port + " " + HttpsBase);
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
        }

        static int IntArg(string[] args, string name)
        {
            int i = Array.IndexOf(args, name);
            return i >= 0 && i + 1 < args.Length ? int.Parse(args[i + 1]) : 0;
        }

        static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                var ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        string body;
                        using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                        if (ctx.Request.HttpMethod == "GET") body = ctx.Request.Url.Query.TrimStart('?');    // a GET's fields
                        var answer = Handle(ctx.Request.HttpMethod, ctx.Request.Url.AbsolutePath, ctx.Request.ContentType, body);
                        var bytes = Encoding.UTF8.GetBytes(answer.Body);
                        ctx.Response.StatusCode = answer.Status;
                        ctx.Response.ContentType = answer.ContentType;
                        ctx.Response.ContentLength64 = bytes.Length;
                        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        ctx.Response.Close();
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e);
                        try { ctx.Response.Abort(); } catch { }
                    }
                });
            }
        }

        /// <summary>
        /// A plain HTTP/1.1 server over TLS for the OAuth token address, which must be https.
        /// </summary>
        static void ServeTls(TcpListener listener, X509Certificate2 cert)
        {
            for (;;)
            {
                var client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        using (client)
                        using (var ssl = new SslStream(client.GetStream()))
                        {
                            ssl.AuthenticateAsServer(cert, false, System.Security.Authentication.SslProtocols.Tls12, false);
                            string first = ReadLine(ssl), line, contentType = null;
                            int length = 0;
                            while (!string.IsNullOrEmpty(line = ReadLine(ssl)))
                            {
                                int colon = line.IndexOf(':');
                                string name = line.Substring(0, colon).Trim().ToLowerInvariant(), value = line.Substring(colon + 1).Trim();
                                if (name == "content-length") length = int.Parse(value);
                                if (name == "content-type") contentType = value;
                            }
                            // Only Content-Length decides how much body is read here. A request
                            // sent with Transfer-Encoding: chunked and no Content-Length is
                            // therefore treated as having an empty body, whereas an HTTP/1.1
                            // server is required to decode chunked request bodies.
                            var buf = new byte[length];
                            for (int read = 0; read < length;) read += ssl.Read(buf, read, length - read);
                            var parts = first.Split(' ');
                            var answer = Handle(parts[0], new Uri("https://x" + parts[1]).AbsolutePath, contentType, Encoding.UTF8.GetString(buf));
                            var bytes = Encoding.UTF8.GetBytes(answer.Body);
                            var head = "HTTP/1.1 " + answer.Status + " " + (answer.Status == 200 ? "OK" : "Error") + "\r\nContent-Type: " + answer.ContentType +
                                "\r\nContent-Length: " + bytes.Length + "\r\nDate: " + DateTime.UtcNow.ToString("r") + "\r\nConnection: close\r\n\r\n";
                            ssl.Write(Encoding.ASCII.GetBytes(head));
                            ssl.Write(bytes);
                            ssl.Flush();
                        }
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e.Message);
                    }
                });
            }
        }

        static string ReadLine(Stream s)
        {
            var sb = new StringBuilder();
            int c;
            while ((c = s.ReadByte()) >= 0 && c != '\n')
                if (c != '\r') sb.Append((char)c);
            return sb.ToString();
        }

        /// <summary>
        /// A self-signed certificate for 127.0.0.1, made with the openssl tool (Mono cannot make
        /// one itself) and packed in a form that Mono reads.
        /// </summary>
        static X509Certificate2 MakeCertificate()
        {
            string dir = Path.Combine(Path.GetTempPath(), "CaseService-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Run("openssl", "req -x509 -newkey rsa:2048 -nodes -keyout k.pem -out c.pem -days 2 -subj /CN=127.0.0.1", dir);
            Run("openssl", "pkcs12 -export -out c.pfx -inkey k.pem -in c.pem -passout pass:x -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1", dir);
            var cert = new X509Certificate2(File.ReadAllBytes(Path.Combine(dir, "c.pfx")), "x");
            Directory.Delete(dir, true);
            return cert;
        }

        static void Run(string exe, string args, string dir)
        {
            var p = Process.Start(new ProcessStartInfo(exe, args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true });
            p.StandardError.ReadToEnd();
            p.WaitForExit();
            if (p.ExitCode != 0) throw new Exception(exe + " " + args + " failed");
        }

        public class Answer
        {
            public int Status = 200;
            public string ContentType = "application/json";
            public string Body = "";
        }

        static Answer Json(int status, object o)
        {
            return new Answer { Status = status, Body = JsonConvert.SerializeObject(o) };
        }

        static Answer Handle(string method, string path, string contentType, string body)
        {
            Console.WriteLine(method + " " + path);
            if (path.EndsWith("/authenticate/saml") || path.EndsWith("/AuthenticationServices/sso"))
                return SignIn(JObject.Parse(body));
            if (path == "/services/oauth2/token")
                return Token(HttpUtility.ParseQueryString(body));
            if (path == "/services/oauth2/revoke")
            {
                lock (Store.Lock) Store.Tokens.Remove(HttpUtility.ParseQueryString(body)["token"] ?? "");
                return new Answer();
            }
            if (path == "/services/Soap/class/WSH")
                return WshStandIn.Soap(body);
            if (path == "/services/session/validate")
                return ValidateSession(HttpUtility.ParseQueryString(body));
            if (path == "/admin/seed")
            {
                Store.Seed(JObject.Parse(body));
                return new Answer { Body = "{}" };
            }
            if (path == "/admin/state")
                lock (Store.Lock) return new Answer { Body = Store.State().ToString() };
            return new Answer { Status = 404, Body = "{\"code\":\"NOT_FOUND\"}" };
        }

        /// <summary>
        /// The agent tools' session check: the case a remote-support session was opened for (a
        /// "sessions" row: SessionId, TechnicianId, CaseId) as {"ID": its case number}; 404 for a
        /// session or case it does not hold.
        /// </summary>
        static Answer ValidateSession(System.Collections.Specialized.NameValueCollection query)
        {
            lock (Store.Lock)
            {
                var session = Store.Rows("sessions").FirstOrDefault(s => (string)s["SessionId"] == query["sessionId"] && (string)s["TechnicianId"] == query["technicianId"]);
                var kase = session == null ? null : Store.ById("cases", (string)session["CaseId"]);
                return kase == null ? Json(404, new { code = "NOT_FOUND" }) : Json(200, new { ID = (string)kase["CaseNumber"] });
            }
        }

        /// <summary>
        /// The authentication proxy: a wrong user or password gets AUTHENTICATION_FAILURE, a user
        /// that is not a portal user SFDC_PORTAL_USER_NOT_FOUND, others their user and a JWT.
        /// </summary>
        static Answer SignIn(JObject request)
        {
            JObject user;
            lock (Store.Lock)
                user = Store.Table("users").Children<JObject>().FirstOrDefault(u =>
                    string.Equals((string)u["username"], (string)request["username"], StringComparison.OrdinalIgnoreCase));
            if (user == null || (string)user["password"] != (string)request["password"])
                return Json(401, new { status = "failure", code = "AUTHENTICATION_FAILURE", statusMsg = "Invalid user name or password" });
            if (user["portal"] != null && !(bool)user["portal"])
                return Json(401, new { status = "failure", code = "SFDC_PORTAL_USER_NOT_FOUND", statusMsg = "Not a portal user" });
            return Json(200, new
            {
                status = "success",
                statusMsg = "Authenticated",
                jwtresponse = MakeJwt((string)user["uid"]),
                authenticatedUser = new
                {
                    httpResponseCode = "200",
                    authenticated = true,
                    uid = (string)user["uid"],
                    firstName = (string)user["firstName"],
                    lastName = (string)user["lastName"],
                    email = (string)user["email"],
                }
            });
        }

        static string B64(byte[] b)
        {
            return Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        static byte[] UnB64(string s)
        {
            s = s.Replace('-', '+').Replace('_', '/');
            while (s.Length % 4 > 0) s += "=";
            return Convert.FromBase64String(s);
        }

        static string MakeJwt(string uid)
        {
            var head = B64(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            var claims = B64(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
            {
                iss = "CaseService",
                sub = uid,
                aud = HttpsBase,
                exp = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 300).ToString()
            })));
            using (var h = new HMACSHA256(JwtKey))
                return head + "." + claims + "." + B64(h.ComputeHash(Encoding.ASCII.GetBytes(head + "." + claims)));
        }

        /// <summary>
        /// Exchanges a JWT that this stand-in signed, and that has not expired, for an access token.
        /// </summary>
        static Answer Token(System.Collections.Specialized.NameValueCollection form)
        {
            var bad = Json(400, new { error = "invalid_grant", error_description = "invalid assertion" });
            if (form["grant_type"] != "urn:ietf:params:oauth:grant-type:jwt-bearer" || form["assertion"] == null)
                return bad;
            var parts = form["assertion"].Split('.');
            if (parts.Length != 3)
                return bad;
            // Only the HMAC signature and the exp claim are checked. The iss and aud claims are
            // never compared, unlike the JWT bearer grant of RFC 7523, whose server must reject an
            // assertion whose aud does not name that server.
            using (var h = new HMACSHA256(JwtKey))
                if (B64(h.ComputeHash(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]))) != parts[2])
                    return bad;
            var claims = JObject.Parse(Encoding.UTF8.GetString(UnB64(parts[1])));
            if (long.Parse((string)claims["exp"]) < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                return bad;
            string token = "00D!" + Guid.NewGuid().ToString("N");
            lock (Store.Lock) Store.Tokens[token] = (string)claims["sub"];
            return Json(200, new { access_token = token, token_type = "Bearer", instance_url = HttpsBase, id = HttpsBase + "/id/" + (string)claims["sub"] });
        }
    }
}
