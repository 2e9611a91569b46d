// Stand-in for the downloads server of the agent tools; it is not the real service. It listens on
// 127.0.0.1 (HttpListener) and serves the files of a folder, as the downloads server does:
//  - GET /<path> : the file <folder>/<path> (application/octet-stream, .json as application/json),
//    404 when there is none. The dynamic-fix list is /MAT_DynamicFixes.json (setting
//    DynamicFixesDataFileLocation = http://127.0.0.1:PORT/), the fix tools /tools/<name>.exe
//    (setting DynamicFixDownloadLocation = http://127.0.0.1:PORT/tools/).
//  - GET /admin/requests : how many requests were answered, for tests that check a fetch happened.
// Run: DynamicFixServer.exe <folder> [port]; prints "READY http://127.0.0.1:PORT".
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Alvovio.Stubs
{
    public static class DynamicFixServer
    {
        static string _Root;
        static int _Requests;

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: DynamicFixServer.exe <folder> [port]");
                return 2;
            }
            _Root = Path.GetFullPath(args[0]);
            int port = args.Length > 1 ? int.Parse(args[1]) : HttpStandIn.FreePort();
            HttpStandIn.Serve(port, Answer);
            return 0;
        }

        static void Answer(HttpListenerContext context)
        {
            int count = Interlocked.Increment(ref _Requests);
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            int code = 200;
            string type = "application/octet-stream";
            byte[] body;
            if (path == "admin/requests")
            {
                type = "text/plain";
                body = Encoding.UTF8.GetBytes(count.ToString());
            }
            else
            {
                string file = Path.GetFullPath(Path.Combine(_Root, path.Replace('/', Path.DirectorySeparatorChar)));
                if (context.Request.HttpMethod == "GET" && file.StartsWith(_Root) && File.Exists(file))
                {
                    body = File.ReadAllBytes(file);
                    if (file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                        type = "application/json";
                }
                else
                {
                    code = 404;
                    type = "text/plain";
                    body = Encoding.UTF8.GetBytes("Not Found");
                }
            }
            try
            {
                context.Response.StatusCode = code;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (HttpListenerException)
            {
            }
        }
    }
}
