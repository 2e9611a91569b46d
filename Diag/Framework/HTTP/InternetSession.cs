/*
 * Opens a WinHTTP session, fixes its TLS protocol set and hands out Connection objects for server
 * and port pairs. Create is the only way in, since the constructor is private: it checks platform
 * support and opens the session, and then the constructor sets the protocols. Timeout and
 * ReadWriteTimeout both write the session's four WinHTTP timeouts and share _Timeout.
 */
using System;

namespace Alvovio.Diag.Framework.HTTP
{
    internal class InternetSession : WinHttpObject
    {
        /// <summary>
        /// SetTimeOut overrides the dwConnect
        /// </summary>
        private int? _Timeout = null;

        InternetSession(IntPtr hSession)
            : base(hSession)
        {
            WinHttp.SecureProtocols secure_protocols = WinHttp.SecureProtocols.TLS1 | WinHttp.SecureProtocols.TLS1_1 | WinHttp.SecureProtocols.TLS1_2;
            // If the system rejects TLS 1.0, 1.1 and 1.2 together, this falls back to TLS 1.0
            // alone; if that also fails, Check throws.
            if (!WinHttp.WinHttpSetOption(hSession, WinHttp.Option.SecureProtocols, ref secure_protocols))
            {
                secure_protocols = WinHttp.SecureProtocols.TLS1;
                Check(WinHttp.WinHttpSetOption(hSession, WinHttp.Option.SecureProtocols, ref secure_protocols));
            }
        }

        public static InternetSession Create(String user_agent, bool disable_proxy = false)
        {
            if (!WinHttp.WinHttpCheckPlatform())
                throw new PlatformNotSupportedException();

            return new InternetSession(Check(WinHttp.WinHttpOpen(user_agent, disable_proxy ? WinHttp.AccessType.NoProxy : WinHttp.AccessType.DefaultProxy)));
        }

        public Connection Connect(String server, UInt16 port)
        {
            return new Connection(this, Check(WinHttp.WinHttpConnect(Handle, server, port)));
        }

        public bool AllowRedirect
        {
            set
            {
                // true allows redirects except from HTTPS to HTTP; false turns redirects off.
                WinHttp.RedirectPolicy policy = value ?
                    WinHttp.RedirectPolicy.DisallowHttpsToHttp : WinHttp.RedirectPolicy.Never;
                Check(WinHttp.WinHttpSetOption(Handle, WinHttp.Option.RedirectPolicy, ref policy));
            }
        }

        public int Timeout
        {
            get
            {
                // Returns -1 until Timeout has been set.
                return _Timeout??(-1);
            }
            set {
                _Timeout = value;

                Check(WinHttp.WinHttpSetTimeouts(Handle, value, value, value, value));
            }
        }
        public int ReadWriteTimeout
        {
            // Example: setting Timeout = 5000 and then ReadWriteTimeout = 20000 gives resolve
            // 5000, connect 5000, send 20000 and receive 20000; without a prior Timeout, all four
            // become 20000.
            set
            {
                // honors the timeout set with set-timeout
                Check(WinHttp.WinHttpSetTimeouts(Handle, _Timeout??value, _Timeout??value, value, value));
            }
        }
    }
}
