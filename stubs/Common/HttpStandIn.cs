// Shared by the HTTP stand-ins in stubs/ (test servers, not product code): a free loopback port, and the
// listener loop that hands each request to the stand-in's answer on the thread pool.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Alvovio.Stubs
{
    static class HttpStandIn
    {
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Listens on 127.0.0.1:port, prints "READY http://127.0.0.1:PORT" and answers until the process ends.</summary>
        public static void Serve(int port, Action<HttpListenerContext> answer)
        {
            Listen(port, answer);
            Ready(port);
        }

        /// <summary>
        /// Listens on 127.0.0.1:port and answers on the thread pool until the listener is closed; an answer that
        /// fails is written to stderr.
        /// </summary>
        public static HttpListener Listen(int port, Action<HttpListenerContext> answer)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        try { answer(context); }
                        catch (Exception e) { Console.Error.WriteLine(e); }
                    });
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        /// <summary>Prints "READY http://127.0.0.1:PORT" (the line the tests wait for) and waits until the process ends.</summary>
        public static void Ready(int port)
        {
            Console.WriteLine("READY http://127.0.0.1:" + port);
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
