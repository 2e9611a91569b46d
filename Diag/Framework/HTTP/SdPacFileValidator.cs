/*
 * Checks a PAC script by having WinHTTP fetch it from the given URL and run it to pick a proxy for
 * one target URL, with auto-detection and automatic logon off. Success returns nothing and the
 * proxy result is discarded.
 */
using System;

namespace Alvovio.Diag.Framework.HTTP
{
    public class SdPacFileValidator
    {


        public static void ValidatePacFile(string pacFileUrl, string targetUrl)
        {
            using (InternetSession session = InternetSession.Create(null, true) )
            {
                var pacOptions = new WinHttp.WINHTTP_AUTOPROXY_OPTIONS
                {
                    Flags = WinHttp.AutoProxyFlags.AutoProxyConfigUrl,
                    AutoDetectFlags = WinHttp.AutoDetectType.None,
                    AutoConfigUrl = pacFileUrl,
                    AutoLogonIfChallenged = false
                };  

                WinHttp.WINHTTP_PROXY_INFO info = new WinHttp.WINHTTP_PROXY_INFO();
                if (!WinHttp.WinHttpGetProxyForUrl(session.Handle, targetUrl, ref pacOptions, out info))
                {
                    // This line is reached only when WinHttpGetProxyForUrl returns false, so a PAC
                    // file that cannot be fetched or evaluated ends the call here.
                    WinHttp.ThrowExceptionForLastError();
                }

              
            }
        }
    }
}
