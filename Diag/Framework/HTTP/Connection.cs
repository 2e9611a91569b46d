/*
 * Opens WinHTTP request handles on a connection handle that an InternetSession produced, and wraps
 * each new handle in an HttpRequest that keeps a reference back to this connection.
 */
using System;
using System.Net.Sockets;

namespace Alvovio.Diag.Framework.HTTP
{
    internal class Connection : WinHttpObject
    {
        internal Connection(InternetSession session, IntPtr hConnection)
            : base(hConnection)
        {
            Session = session;
        }
        private static readonly string[] AcceptTypes = new string[] { "*/*", null };
        public HttpRequest OpenRequest(
            String path,
            String verb = "GET",
            bool secure = false)
        {
            WinHttp.Flags flags = secure ? WinHttp.Flags.Secure : WinHttp.Flags.None;
            IntPtr request = Check(WinHttp.WinHttpOpenRequest(Handle, verb, path, null, null, AcceptTypes, flags));
            return new HttpRequest(this, request);
        }

        // Provide upstream access to the owning session.
        public InternetSession Session
        {
            get;
            private set;
        }
    }
}
