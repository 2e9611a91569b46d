// Stand-in for the servers that the management-server and cloud checks reach; it is not the real
// service. It listens on 127.0.0.1 (HttpListener) and answers:
//  - GET /secars/secars.dll?hello,secars : the management server's hello page, "<body><h1>OK.</h1>"
//    (SecarsTest judges exactly that text).
//  - GET /status : the SPOC status page, 200 while healthy, 503 while not (SpocTest judges the code).
//  - GET /r3_epmp_i/status : the R3 security cloud health, JSON {"message":...,"status":...};
//    status 0 / "Overall health is healthy" while healthy, status 1 otherwise (R3SecurityCloudTest).
//  - GET /bucket/ : the storage bucket, 403 AccessDenied as for an anonymous request (AmazonAwsS3Test
//    counts any 4xx as reachable).
//  - POST /admin/health with body "healthy" or "unhealthy" switches the state; every request is
//    counted, GET /admin/requests gives the count.
// Run: UpdateServer.exe [port]; prints "READY http://127.0.0.1:PORT". Point the manager row at
// 127.0.0.1:PORT and the settings SepCloudSpocUrl, SepCloudR3Url, SepCloudS3Url at the pages above.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Alvovio.Stubs
{
    public static class UpdateServer
    {
        static volatile bool _Healthy = true;
        static int _Requests;

        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : HttpStandIn.FreePort();
            HttpStandIn.Serve(port, Answer);
            return 0;
        }

        static void Answer(HttpListenerContext context)
        {
            Interlocked.Increment(ref _Requests);
            var request = context.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            int code = 200;
            string type = "text/html";
            string body;
            if (request.HttpMethod == "POST" && path == "/admin/health")
            {
                using (var reader = new StreamReader(request.InputStream))
                    _Healthy = reader.ReadToEnd().Trim() != "unhealthy";
                body = _Healthy ? "healthy" : "unhealthy";
            }
            else if (path == "/admin/requests")
                body = _Requests.ToString();
            else if (path == "/secars/secars.dll" && request.Url.Query.TrimStart('?') == "hello,secars")
                body = _Healthy ? "<body><h1>OK.</h1>" : "<body><h1>Server busy.</h1>";
            else if (path == "/status")
            {
                code = _Healthy ? 200 : 503;
                body = _Healthy ? "OK" : "Service Unavailable";
            }
            else if (path == "/r3_epmp_i/status")
            {
                type = "application/json";
                body = _Healthy ? "{\"message\":\"Overall health is healthy\",\"status\":0}"
                                : "{\"message\":\"Overall health is degraded\",\"status\":1}";
            }
            else if (path == "/bucket")
            {
                code = 403;
                type = "application/xml";
                body = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Error><Code>AccessDenied</Code><Message>Access Denied</Message></Error>";
            }
            else
            {
                code = 404;
                body = "Not found";
            }
            byte[] data = Encoding.ASCII.GetBytes(body);
            context.Response.StatusCode = code;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }
    }
}
